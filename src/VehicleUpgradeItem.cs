using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A garage row for one attribute: the next level's cost, or the max flag at the last level.
/// </summary>
public class VehicleUpgradeItem : MonoBehaviour
{
    public Text txtGold;
    public GameObject btnLevelUp;
    public GameObject maxFlag;

    public void SetLevelUpInfo(VehicleLevelUpInfo info, int index)
    {
        bool hasNext = info != null;
        btnLevelUp.SetActive(hasNext);
        txtGold.gameObject.SetActive(hasNext);
        maxFlag.SetActive(!hasNext);
        if (hasNext)
        {
            txtGold.text = info.consumeGold[index].ToString();
        }
    }
}

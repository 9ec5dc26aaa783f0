/*
 * One row of the daily prize list. Init stores the prize, fills the title and gold text, and sets
 * the take button and taken flag from CanTakeDailyPrize. OnTake records the claim, credits the
 * gold and hides the panel two levels up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDailyItem : MonoBehaviour
{
    public Text txtHeader;
    public Text txtGold;
    public GameObject takenFlag;
    public GameObject btnTake;
    private DailyPrizeItem _prizeItem;
   
	void Start ()
	{
	    
	}
	
	void Update () {
	
	}

    public void OnTake()
    {
        if(_prizeItem == null)
        {
            Debug.LogError("Error");
            return;
        }

        DailyPrizeManager.instance.TakeDailyPrize(_prizeItem.id);

        takenFlag.SetActive(true);
        btnTake.SetActive(false);
        PlayerData.instance.gold += _prizeItem.gold;

        // Hides the grandparent, so this item must sit exactly two levels below the panel it
        // closes.
        transform.parent.parent.gameObject.SetActive(false);
    }

    public void Init(DailyPrizeItem item)
    {
        _prizeItem = item;

        txtHeader.text = Language.instance.GetText(item.title);
        txtGold.text = item.gold.ToString();

        var canTake = DailyPrizeManager.instance.CanTakeDailyPrize(item.id);
        // 0 shows the taken flag, 1 an active button and 2 a disabled button. Other values leave
        // both objects unchanged.
        if(canTake == 0)
        {
            btnTake.SetActive(false);
            takenFlag.SetActive(true);
        }else if(canTake == 1)
        {
            btnTake.SetActive(true);
            takenFlag.SetActive(false);
            btnTake.GetComponent<Button>().interactable = true;
        }else if(canTake == 2)
        {
            btnTake.SetActive(true);
            takenFlag.SetActive(false);
            btnTake.GetComponent<Button>().interactable = false;
        }
    }
}

using UnityEngine;

public class UIDailyPanel : MonoBehaviour
{
    public GameObject itemsPanel;

    // Use this for initialization
    void Start()
    {
        var items = itemsPanel.GetComponentsInChildren<UIDailyItem>();
        var prizeList = DailyPrizeManager.instance.dailyPrizeList;

        // Items and prizes pair up by index, so child order must match dailyPrizeList. On a count
        // mismatch no item is initialised.
        if(prizeList.Count != items.Length)
        {
            Debug.LogError("Cfg Error!");
            return;
        }

        for(int i = 0; i < items.Length; i++)
        {
            items[i].Init(prizeList[i]);
        }
    }

    // Update is called once per frame
    void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.A))
        {
            PlayerPrefs.DeleteAll();
        }
#endif
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}

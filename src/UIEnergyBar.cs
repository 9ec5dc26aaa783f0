/*
 * Shows a level as the child images under barTrans, with the first curLevel using fullSprite, and
 * prints a value scaled between initVal and maxVal.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEnergyBar : MonoBehaviour
{
    public Sprite emptySprite;
    public Sprite fullSprite;
    public Text txtDesc;
    public Transform barTrans;

    Image[] _items;
    int _itemCount = 0;

    private void Awake()
    {
        _itemCount = barTrans.childCount;
        _items = new Image[_itemCount];
        for (int i =0; i < _itemCount;i++)
        {
            Transform tr = barTrans.GetChild(i);
            _items[i] = tr.GetComponent<Image>();
        }
    }

    private void Update()
    {
    }

    public void Show(int curLevel,int initVal,int maxVal)
    {
        for (int i = 0; i < _itemCount; i++)
        {
            _items[i].sprite = emptySprite;
            if(i < curLevel)
            {
                _items[i].sprite = fullSprite;
            }
        }

        // Integer maths over ten steps: initVal 100, maxVal 200 and curLevel 3 give 100 + 3*100/10
        // = 130.
        int showVal = initVal + curLevel*(maxVal - initVal)/10;
        txtDesc.text = "<color=#FEB201FF>" +showVal+ "</color>/" + maxVal;
    }
}

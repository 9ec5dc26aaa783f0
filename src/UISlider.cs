/*
 * Marks one page point. SetIndex gives imgPoints[idx] pointSprites[0] and every other point
 * pointSprites[1], so an out-of-range idx leaves all points on pointSprites[1].
 */
using UnityEngine;
using UnityEngine.UI;

public class UISlider : MonoBehaviour
{
    private int _index;
    public Sprite[] pointSprites;
    public Image[] imgPoints;

    // Use this for initialization
    void Awake()
    {
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetIndex(int idx)
    {
        _index = 0;
        for (int i = 0; i < imgPoints.Length; i++)
        {
            imgPoints[i].sprite = i == idx ? pointSprites[0] : pointSprites[1];
        }
    }
}

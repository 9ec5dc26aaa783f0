/*
 * Turns the mode index saved under "SelectedModeIndex" into one of four fixed level id strings for
 * level tracking.
 */
using UnityEngine;

public class LorroFenUmengId
{
    //当前关卡Id
    public const string Level_1 = "单向模式";//0；
    public const string Level_2 = "双向模式";//1
    public const string Level_3 = "计时模式";//2
    public const string Level_4 = "爆炸模式"; //3
    //关卡编号
    public static string CurLevelId
    {
        get
        {
            // A missing key reads as 0 and gives Level_1; any index other than 0, 1 or 2,
            // negatives included, gives Level_4.
            switch (PlayerPrefs.GetInt("SelectedModeIndex", 0))
            {
                case 0://单向模式
                    return Level_1;
                case 1://双向模式
                    return Level_2;
                case 2://计时模式
                    return Level_3;
                default://爆炸模式
                    return Level_4;
            }
        }
    }
}

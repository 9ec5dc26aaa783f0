using UnityEngine;

/// <summary>
/// On the Global prefab: the windows shared by every scene. hud is the current level's HUD.
/// </summary>
public class UIManager : MonoBehaviour
{
    static UIManager _instance;
    public static UIManager instance { get { return _instance; } }

    public HUD hud;
    public UICommonWnd commonWnd;
    public UICommonWnd freeGoldsWnd;
    public GameObject settingWindow;
    public Transform loadingPanel;

    void Awake()
    {
        _instance = this;
    }
}

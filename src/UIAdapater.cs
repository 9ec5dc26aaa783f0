using UnityEngine;

public class UIAdapater : MonoBehaviour
{
    public UISettlement settlement;
    public HUD hud;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Registers this scene's HUD with UIManager. It must run before UISettlement or others read
    /// UIManager.instance.hud.
    /// </summary>
    public void Init()
    {
        UIManager.instance.hud = hud;
    }

    // Update is called once per frame
    void Update()
    {

    }
}

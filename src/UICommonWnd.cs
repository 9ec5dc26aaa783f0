/*
 * A confirm/cancel dialog. Show sets the text and stores the confirm callback. OnDoSth runs that
 * callback and then plays the Hide animation, while OnCancle only plays Hide. Awake records the
 * latest instance in a static field.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 使用于可通用的面板 只有确定和取消
/// </summary>
public class UICommonWnd : MonoBehaviour {
    
    public Text txtContent;
    private static UICommonWnd _instance;
    public System.Action onSure;
    public System.Action onClose;
	public AnimationTools animation;

	// Use this for initialization
	void Awake() {
        _instance = this;
    }

	void Start () {
	
	}

	void Update () {

    }

    public void Show(string content, System.Action doSth)
    {
        Debug.Log("打开面板");
        gameObject.SetActive(true);
        // Replaces any callback stored by an earlier Show.
        onSure = doSth;
        if(txtContent != null)
        {
            txtContent.text = content;
        }
        
    }

    public void Show(int txtId, System.Action doSth)
    {
        var content = Language.instance.GetText(txtId);
        Show(content, doSth);
    }

    public void OnDoSth()
    {
        // With no callback stored, a confirm press does nothing, not even hide the dialog.
        if(onSure != null)
        {
			onSure ();
			animation.Trigger ("Hide");
        }
    }

    public void OnCancle()
    {
		animation.Trigger ("Hide");
    }
}

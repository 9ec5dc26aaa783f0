/*
 * Runs the settings window. Start shows the control-scheme icon and the on/off text for sound and
 * music, and sets the touch and gravity toggles from GameStateManager.controllerType. The touch
 * toggle decides the scheme: OnChangeTouchType and OnSelect both write Touch when it is on and
 * Tilt otherwise, then update the preview or the icon. The sound and music handlers flip the
 * global flags and relabel them; the music handler also stops or starts playback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetting : MonoBehaviour
{
    public GameObject mainPage;
    public GameObject oprationPage;
    public Toggle touch;
    public Toggle gravity;
	public Sprite[] operationTypeSprites;
	public Sprite[] operationPreviewSprites;
	public Image operationIcon;
	public Image operationPreview;
	public Text txtSound;
	public Text txtMusic;
	public Text operationTxt;
	/// <summary>
	/// Only read in this class, so it keeps the enum's default value. If that is neither CN nor EN,
	/// the sound and music labels are never set.
	/// </summary>
	private LaunguageType _type;

    // Use this for initialization
    void Start()
    {
		// Both sprite arrays are indexed by the ControllerType integer value, so their order must
		// follow the enum.
		operationIcon.sprite = operationTypeSprites[(int)GameStateManager.controllerType];
		if (_type == LaunguageType.CN) {
			txtSound.text = GameStateManager.enableSound?"开":"关";
			txtMusic.text = GameStateManager.enableMusic?"开":"关";
		} else if (_type == LaunguageType.EN) 
		{
			txtSound.text = GameStateManager.enableSound?"ON":"OFF";
			txtMusic.text = GameStateManager.enableMusic?"ON":"OFF";
		}

        if (GameStateManager.controllerType == ControllerType.Touch)
        {
            touch.isOn = true;
        }
        else
        {
            gravity.isOn = true;
            touch.isOn = false;
        }
        // Applies the toggle state at once. The argument is only logged; touch.isOn is what
        // decides the scheme.
        OnChangeTouchType(true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickOperation()
    {
        mainPage.SetActive(false);
        oprationPage.SetActive(true);
    }

    public void OnChangeTouchType(bool val)
    {
        Debug.Log("touchtype:"+val);
        GameStateManager.controllerType = touch.isOn ? ControllerType.Touch : ControllerType.Tilt;
		operationPreview.sprite = operationPreviewSprites [(int)GameStateManager.controllerType];
		operationTxt.text = (GameStateManager.controllerType == ControllerType.Touch)?Language.instance.GetText(56):Language.instance.GetText(55);
    }

    public void OnSelect()
    {
        GameStateManager.controllerType = touch.isOn ? ControllerType.Touch : ControllerType.Tilt;
        mainPage.SetActive(true);
        oprationPage.SetActive(false);
		operationIcon.sprite = operationTypeSprites[(int)GameStateManager.controllerType];
    }

    public void OnToggleSound()
    {
		GameStateManager.enableSound = !GameStateManager.enableSound;
		if (_type == LaunguageType.CN) 
		{
			txtSound.text = GameStateManager.enableSound?"开":"关";
		} else if (_type == LaunguageType.EN) 
		{
			txtSound.text = GameStateManager.enableSound?"ON":"OFF";
		}
    }

    public void OnToggleMusic()
    {
		GameStateManager.enableMusic = !GameStateManager.enableMusic;
		if(_type == LaunguageType.CN)
		{
			txtMusic.text = GameStateManager.enableMusic?"开":"关";
		}else if(_type == LaunguageType.EN)
		{
			txtMusic.text = GameStateManager.enableMusic?"ON":"OFF";
		}

		if(!GameStateManager.enableMusic)
		{
			MusicManager.instance.StopMusic();
		}else
		{
			MusicManager.instance.PlayMusic();
		}
    }
}

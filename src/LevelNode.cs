/*
 * Level-select button bound to one LevelInfo. It colours the panel, shows the lock icon and
 * enables the button from the player's unlock state, and on click loads that level through
 * LevelManager. specailLevelGroup picks the mode: 0 is a regular node filled by Init from outside,
 * a positive value binds that fixed group in Start, and -1 binds group 1 only for a new player.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelNode : MonoBehaviour
{
    Text _txtName;
    Image _imgLock;
    LevelInfo _levelInfo;
    public int specailLevelGroup = 0;
    Image _imgPanel;
    public MultiImageButton btn;
    /// <summary>
    /// Init uses these references and btn, so Awake must run before any Init call. The name and
    /// lock children are looked up only for regular nodes.
    /// </summary>
    void Awake()
    {
        _imgPanel = gameObject.GetComponent<Image>();
        if (specailLevelGroup == 0)
        {
            _txtName = transform.FindChild<Text>("Text_Name");
            _imgLock = transform.FindChild<Image>("Icon_Lock");
        }
        btn = transform.GetComponent<MultiImageButton>();
        btn.onClick.AddListener(OnEnterLevel);
    }
    void Start()
    {
        if (specailLevelGroup > 0)
        {
            LevelInfo tempInfo = LevelManager.instance.GetLevelFromGroup(specailLevelGroup);
            if (tempInfo != null)
            {
                Init(0, tempInfo);
            }
        }
        else if (specailLevelGroup == -1 && PlayerData.instance.newBie)
        {
            LevelInfo commonInfo = LevelManager.instance.GetLevelFromGroup(1);
            Init(0, commonInfo);
        }

    }
    public void Init(int index, LevelInfo levelInfo)
    {
        // A null level, or a group of zero or less, leaves the node unchanged.
        if (levelInfo != null)
        {
            if (levelInfo.group > 0)
            {
                _levelInfo = levelInfo;
                // Green marks the node whose group equals PlayerData.curUnlockLevelGroup.
                if (_levelInfo.group == PlayerData.instance.curUnlockLevelGroup)
                {
                    _imgPanel.color = Color.green;
                }
                else
                {
                    _imgPanel.color = Color.white;
                }
                if (_txtName != null)
                {
                    _txtName.text = index.ToString();
                }
                if (specailLevelGroup == 0)
                {
                    _imgLock.gameObject.SetActive(!PlayerData.instance.IsUnlock(_levelInfo.group));
                }
                if (!PlayerData.instance.IsUnlock(_levelInfo.group))
                {
                    btn.interactable = false;
                }
                else
                {
                    btn.interactable = true;
                }
            }
        }
        
    }
    void Update()
    {

    }
    /// <summary>
    /// All three paths load _levelInfo. Group 1001 also opens the common window with text 57 and
    /// special levels load directly. For other levels the unlock check only writes a log line, so
    /// locking depends on btn.interactable from Init.
    /// </summary>
    void OnEnterLevel()
    {
        GameObject.Find("Canvas/MainPanel").GetComponent<AudioSource>().Play();
        if (_levelInfo == null)
        {
            return;
        }

        if (specailLevelGroup == 1001)
        {
            Debug.Log(111);
            LevelManager.instance.LoadLevel(_levelInfo);
            UIManager.instance.commonWnd.Show(57, ()=> { });
            return;
        }

        if (_levelInfo.special)
        {
            Debug.Log(333);
            LevelManager.instance.LoadLevel(_levelInfo);
            return;
        }
        if (PlayerData.instance.IsUnlock(_levelInfo.group))
        {
            Debug.Log(444);
        }
        LevelManager.instance.LoadLevel(_levelInfo);
    }


}

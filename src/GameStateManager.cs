using UnityEngine;

public enum GameState
{
    Running,
    Finished,
    NewBie,
}

/// <summary>
/// The order matters: UISetting indexes its sprite arrays with it.
/// </summary>
public enum ControllerType
{
    Touch = 0,
    Tilt = 1,
}

/// <summary>
/// Run state and the player's settings; the settings are kept in PlayerPrefs.
/// </summary>
public static class GameStateManager
{
    public static GameState state = GameState.Finished;

    public static System.Action onChangeControllerType;

    public static ControllerType controllerType
    {
        get { return (ControllerType)PlayerPrefs.GetInt("ControllerType", 0); }
        set
        {
            PlayerPrefs.SetInt("ControllerType", (int)value);
            if (onChangeControllerType != null)
            {
                onChangeControllerType();
            }
        }
    }

    public static bool enableSound
    {
        get { return PlayerPrefs.GetInt("EnableSound", 1) == 1; }
        set { PlayerPrefs.SetInt("EnableSound", value ? 1 : 0); }
    }

    public static bool enableMusic
    {
        get { return PlayerPrefs.GetInt("EnableMusic", 1) == 1; }
        set { PlayerPrefs.SetInt("EnableMusic", value ? 1 : 0); }
    }
}

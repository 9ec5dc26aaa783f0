public enum LevelType
{
    LimitTime,
    LimitSpeed,
    Sub,
    Gold,
    Overtake,
    Endless,
}

public enum SceneType
{
    Coast,
    Random,
}

public enum SceneTime
{
    Noon,
    Dusk,
    Night,
}

/// <summary>
/// One level row of Cfg/CommonLevel or Cfg/SpecailLevel. Sections of a Sub group share the group
/// and have consecutive ids. param1/param2: LimitSpeed km/h and seconds, Overtake the count.
/// </summary>
public class LevelInfo
{
    public int id;
    public int group;
    public int distance;
    public int passTime;
    public int param1;
    public int param2;
    public int prize;
    public bool special;
    public LevelType levelType;
    public SceneType sceneType;
    public SceneTime sceneTime;
}

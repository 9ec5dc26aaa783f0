using System.Collections.Generic;

public enum LaunguageType
{
    CN,
    EN,
}

/// <summary>
/// Texts by id from Cfg/Language.
/// </summary>
public class Language
{
    public class TextItem
    {
        public int id;
        public string text;
    }

    static Language _instance;
    public static Language instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Language();
            }
            return _instance;
        }
    }

    Dictionary<int, string> _texts = new Dictionary<int, string>();

    Language()
    {
        foreach (TextItem item in Utils.LoadXML<TextItem>("Cfg/Language"))
        {
            _texts[item.id] = item.text;
        }
    }

    /// <summary>
    /// The text for id, or the id itself when the table lacks it.
    /// </summary>
    public string GetText(int id)
    {
        string text;
        return _texts.TryGetValue(id, out text) ? text : id.ToString();
    }
}

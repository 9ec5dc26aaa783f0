using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Reads the TextAsset at a Resources path as a list of T (root element ArrayOfT).
    /// </summary>
    public static List<T> LoadXML<T>(string path)
    {
        TextAsset asset = Resources.Load(path) as TextAsset;
        return FromXML<T>(asset.text);
    }

    public static List<T> FromXML<T>(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<T>));
        using (StringReader reader = new StringReader(xml))
        {
            return (List<T>)serializer.Deserialize(reader);
        }
    }

    public static string ToXML<T>(List<T> list)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<T>));
        using (StringWriter writer = new StringWriter())
        {
            serializer.Serialize(writer, list);
            return writer.ToString();
        }
    }

    /// <summary>
    /// Depth-first search below trans for a child with that name, returning its T.
    /// </summary>
    public static T FindChild<T>(this Transform trans, string name) where T : Component
    {
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            T result = child.name == name ? child.GetComponent<T>() : child.FindChild<T>(name);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// The older name of LO: the same interface strings, looked up through LO.
/// </summary>
public class csLocalizeString : MonoBehaviour
{
    public static csLocalizeString _instance = null;

    public static csLocalizeString GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("LocalizeString");
            obj.AddComponent<csLocalizeString>();
            _instance = obj.GetComponent<csLocalizeString>();
        }

        return _instance;
    }

    public string UILabelString(string _key)
    {
        return LO.UILabelString(_key);
    }
}

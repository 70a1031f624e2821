using UnityEngine;
using System.Collections;

/// <summary>
/// Saved-state string store behind every GetString/SetString of the game, kept in the engine's
/// PlayerPrefs. A key that was never set reads as an empty string.
/// </summary>
public class csPlayerSecure : MonoBehaviour
{
    public static csPlayerSecure _instance = null;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csPlayerSecure GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("PlayerSecure");
            obj.AddComponent<csPlayerSecure>();
            _instance = obj.GetComponent<csPlayerSecure>();
        }

        return _instance;
    }

    public string GetString(string _key)
    {
        return PlayerPrefs.GetString(_key, string.Empty);
    }

    public void SetString(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
    }
}

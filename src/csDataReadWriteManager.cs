using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Save manager: writes the saved state (csPlayerSecure, kept in PlayerPrefs) to storage and wipes
/// it for a new or reset player. There is no server save; a "server" save is done locally.
/// </summary>
public class csDataReadWriteManager : MonoBehaviour
{
    public static csDataReadWriteManager _instance = null;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csDataReadWriteManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("DataReadWriteManager");
            obj.AddComponent<csDataReadWriteManager>();
            _instance = obj.GetComponent<csDataReadWriteManager>();
        }

        return _instance;
    }

    /// <summary>
    /// _save: write the saved state now. _serverSave (the options "save" button) and _gemChange
    /// (gems were spent) save the same way. Each save stamps the user data version with its time.
    /// </summary>
    public void SaveData(bool _save, bool _flag = false, bool _serverSave = false, bool _gemChange = false)
    {
        if (_save || _serverSave || _gemChange)
        {
            csPlayerSecure.GetInstance().SetString("UserDataVersion", DateTime.Now.ToString("yyyyMMddHHmmss"));
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Run after the server date check at start.
    /// </summary>
    public void ActionAutoSave()
    {
        SaveData(true, false, false, false);
    }

    /// <summary>
    /// Wipes every saved value; the caller then writes a new player's defaults.
    /// </summary>
    public void ClearAllDataReload()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Prefab factory: every runtime object of the game is an instance of a prefab under Resources,
/// made here.
/// </summary>
public class csGameObjectManager : MonoBehaviour
{
    public static csGameObjectManager _instance = null;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csGameObjectManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("GameObjectManager");
            obj.AddComponent<csGameObjectManager>();
            _instance = obj.GetComponent<csGameObjectManager>();
        }

        return _instance;
    }

    /// <summary>
    /// Instantiates the prefab at _path (e.g. "ui/SlotExtendPanel"). _parentName names an object to
    /// put the new instance under; every caller passes it empty and sets the parent itself.
    /// </summary>
    public GameObject GetGameObjectFromPrefabString(string _path, string _parentName = "")
    {
        GameObject prefab = Resources.Load(_path) as GameObject;
        GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;

        if (_parentName != string.Empty)
        {
            obj.transform.parent = GameObject.Find(_parentName).transform;
        }

        return obj;
    }
}

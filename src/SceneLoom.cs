using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the main-thread dispatcher (Loom) that runs callbacks from other threads, such as the
/// sign-in result, on the game loop.
/// </summary>
public class SceneLoom : MonoBehaviour
{
    public static SceneLoom _instance = null;

    public Loom Loom;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static SceneLoom GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("SceneLoom");
            obj.AddComponent<SceneLoom>();
            _instance = obj.GetComponent<SceneLoom>();
            _instance.Loom = obj.AddComponent<Loom>();
        }

        return _instance;
    }
}

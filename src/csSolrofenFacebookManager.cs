using UnityEngine;

/// <summary>
/// Holder of the Facebook SDK, created at intro; the game uses none of its members.
/// </summary>
public class csSolrofenFacebookManager : MonoBehaviour
{
	public static csSolrofenFacebookManager _instance = null;

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	public static csSolrofenFacebookManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("SolrofenFacebookManager");
			obj.AddComponent<csSolrofenFacebookManager>();
			_instance = obj.GetComponent<csSolrofenFacebookManager>();
		}

		return _instance;
	}
}

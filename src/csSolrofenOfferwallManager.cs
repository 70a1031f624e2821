using UnityEngine;

/// <summary>
/// Holder of the offer wall SDKs, created at intro; the game uses none of its members.
/// </summary>
public class csSolrofenOfferwallManager : MonoBehaviour
{
	public static csSolrofenOfferwallManager _instance = null;

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	public static csSolrofenOfferwallManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("SolrofenOfferwallManager");
			obj.AddComponent<csSolrofenOfferwallManager>();
			_instance = obj.GetComponent<csSolrofenOfferwallManager>();
		}

		return _instance;
	}
}

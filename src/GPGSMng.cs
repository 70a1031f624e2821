using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play Games sign-in. InitializeGPGS makes Play Games the active social platform and signs
/// in; callers read the result from Social.localUser.authenticated (a leaderboard or achievements
/// button signs in first and opens the view on the next press).
/// </summary>
public class GPGSMng : MonoBehaviour
{
	public static GPGSMng _instance = null;

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	public static GPGSMng GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("GPGSMng");
			obj.AddComponent<GPGSMng>();
			_instance = obj.GetComponent<GPGSMng>();
		}

		return _instance;
	}

	public void InitializeGPGS()
	{
		PlayGamesPlatform.Activate();
		LoginGPGS();
	}

	public void LoginGPGS()
	{
		PlayGamesPlatform.Instance.Authenticate(LoginCallback);
	}

	void LoginCallback(bool _success)
	{
		Debug.Log("GPGS Login === " + _success);
	}
}

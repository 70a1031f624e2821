using System;
using UnityEngine;

/// <summary>
/// Social sharing: SendTwitter shares the salary the last deal reached as a Twitter post link.
/// "TwitterState" marks a share in this session (the intro resets it to "N").
/// </summary>
public class csSolrofenSocialManager : MonoBehaviour
{
	public static csSolrofenSocialManager _instance = null;

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	public static csSolrofenSocialManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("SolrofenSocialManager");
			obj.AddComponent<csSolrofenSocialManager>();
			_instance = obj.GetComponent<csSolrofenSocialManager>();
		}

		return _instance;
	}

	public void SendTwitter()
	{
		string salary = csPlayerSecure.GetInstance().GetString("NextYear");
		string url = "https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(salary);

		csAndroidPlugInManager.GetInstance().MoveOtherProcess(url);
		csPlayerSecure.GetInstance().SetString("TwitterState", "Y");
	}
}

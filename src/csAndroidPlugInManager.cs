using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bridge to the phone: the root check that gates Play Games reports, and opening outside links.
/// On this machine the phone is never rooted and links are printed and kept instead of opened.
/// </summary>
public class csAndroidPlugInManager : MonoBehaviour
{
	public static csAndroidPlugInManager _instance = null;

	/// <summary>
	/// Links handed to MoveOtherProcess, in order.
	/// </summary>
	public List<string> mOpenUrlList = new List<string>();

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	public static csAndroidPlugInManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("AndroidPlugInManager");
			obj.AddComponent<csAndroidPlugInManager>();
			_instance = obj.GetComponent<csAndroidPlugInManager>();
		}

		return _instance;
	}

	public bool IsRootingPhone()
	{
		return false;
	}

	/// <summary>
	/// Opens the link outside the game (store page, cafe, Facebook page).
	/// </summary>
	public void MoveOtherProcess(string _url)
	{
		Debug.Log("MoveOtherProcess === " + _url);
		mOpenUrlList.Add(_url);
	}
}

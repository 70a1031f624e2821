using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PvP emblem picker. Emblems "2" to "7" (the Emblem table) open with the rank (GRADE_KEY): an
/// emblem above the rank stays locked. The choice goes to the lobby, which saves it with the team.
/// </summary>
public class csPvpEmblemSettingPopup : MonoBehaviour
{
	public csPvpEnterController mPvpEnterController;

	/// <summary>
	/// One entry a emblem: index i is emblem i+2.
	/// </summary>
	public List<GameObject> mLockObj = new List<GameObject>();
	public List<GameObject> mSelectObj = new List<GameObject>();

	private int mRank = 0;

	public void ShowPopup(string _rank, string _emblem)
	{
		gameObject.SetActive(true);
		mRank = int.Parse(_rank);
		for (int i = 0; i < mLockObj.Count; i++)
		{
			mLockObj[i].SetActive(i + 2 > mRank);
			mSelectObj[i].SetActive((i + 2).ToString() == _emblem);
		}
	}

	public void ButtonActionSelect(string _emblem)
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if (int.Parse(_emblem) <= mRank)
		{
			mPvpEnterController.SetEmblemInfo(_emblem);
		}
	}

	public void ButtonActionClose()
	{
		gameObject.SetActive(false);
		mPvpEnterController.ServerSaveData(false);
	}
}

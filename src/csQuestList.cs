using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One daily quest slot of the quest popup. "Y" shows the quest at that index (icon and
/// progress) and selecting it fills the popup's right page; "N" shows an empty slot when the slot
/// is open (index up to mOpenCount) and a locked one otherwise.
/// </summary>
public class csQuestList : MonoBehaviour
{
	public csQuestPopupController mQuestControlelr;
	public int mOpenCount;

	public GameObject mQuestObj;
	public GameObject mEmptyObj;
	public GameObject mLockObj;
	public UISprite mIconSprite;
	public UILabel mCountLabel;

	private int mIndex;
	private string mState = "N";

	public void RefreshList(int _index, string _state)
	{
		mIndex = _index;
		mState = _state;
		mQuestObj.SetActive(false);
		mEmptyObj.SetActive(false);
		mLockObj.SetActive(false);

		if (_state == "Y")
		{
			mQuestObj.SetActive(true);
			Dictionary<string, string> quest = csPlayerInfoManager.GetInstance().GetQuestInfo(_index);
			if (quest["Type"] == "Wave")
			{
				mIconSprite.spriteName = "Ui_Icon_Tower";
			}
			else if (quest["Type"] == "Monster")
			{
				mIconSprite.spriteName = "Icon_Monster_" + quest["Key"].Replace("Monster", string.Empty);
			}
			else
			{
				mIconSprite.spriteName = "Icon_Middle_" + quest["Key"].Replace("Middle", string.Empty);
			}
			mCountLabel.text = quest["CurrentCount"] + "/" + quest["Count"];
		}
		else if (_index <= mOpenCount)
		{
			mEmptyObj.SetActive(true);
		}
		else
		{
			mLockObj.SetActive(true);
		}
	}

	public void ButtonActionSelect()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if (mState == "Y")
		{
			mQuestControlelr.RefreshRightPage(mIndex, "Y");
		}
	}
}

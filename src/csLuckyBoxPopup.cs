/*
 * Lists the lucky box stages with their names, HP and clear marks, and lets the player enter one
 * while entries remain out of three. Entry counts and clear flags live in csPlayerSecure strings,
 * which OnEnable reads and Listener updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Csluckyboxpopup.
/// </summary>
public class csLuckyBoxPopup : csPopupBase
{
	public UILabel mCountLabel;
	/// <summary>
	/// Entries left, read in OnEnable; used to gate entering.
	/// </summary>
	private int mCount;

	public List<GameObject> mClearObj = new List<GameObject>();

	public List<UILabel> mNameList = new List<UILabel>();
	public List<UILabel> mHpList = new List<UILabel>();
	public List<UILabel> mMaxHpList = new List<UILabel>();

	private void OnEnable()
	{
		string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        
		// A missing language setting falls back to "kr", which selects the "Name_kr" column.
		if(currentLanguage == string.Empty)
		{
			currentLanguage = "kr";
		}
        
		// Rows follow luckybox_1, luckybox_2 and so on; the other lists need as many entries as
		// mHpList.
		for(int i = 0; i < mHpList.Count; ++i)
		{
			var infoValue = csGameInfoController.GetInstance().GetItemXmlInfo("LuckBox", "luckybox_" + (i + 1));
            
			mNameList[i].text = infoValue["Name_" + currentLanguage];
			mHpList[i].text = infoValue["MaxHp"];
			mMaxHpList[i].text = "/" + infoValue["MaxHp"];
            
			var value = csPlayerSecure.GetInstance().GetString("LuckBoxStage_" + (i + 1) + "_Clear");

			if(value == "Y")
			{
				mClearObj[i].SetActive(true);
			}
		}

		var count = csPlayerSecure.GetInstance().GetString("LuckBoxEnterCount");
		count = count.Replace("Count_", string.Empty);

		// Stored as "Count_N"; no saved value means a full 3 entries.
		if(count == string.Empty)
		{
			count = "3";
		}

		mCountLabel.text = count + "/3";
		mCount = int.Parse(count);
	}

	public override void Listener( string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "EnterLuckyBox")
		{
			string result = _info["RESULT"];

			var clear = csPlayerSecure.GetInstance().GetString("LuckBoxStage_" + result + "_Clear");

			// Entering needs an uncleared stage and an entry left. The saved count is read again
			// and decremented, and the chosen level is saved as "Level_<stage>" before entering.
			if(clear != "Y" && mCount > 0)
			{
				csPlayerSecure.GetInstance().SetString("LuckyBoxLevel", "Level_" + result);

				var count = csPlayerSecure.GetInstance().GetString("LuckBoxEnterCount");
				count = count.Replace("Count_", string.Empty);

				if(count == string.Empty)
				{
					count = "3";
				}

				int num = int.Parse(count);

				--num;

				csPlayerSecure.GetInstance().SetString("LuckBoxEnterCount", "Count_" + num);

				mMainController.mEnemyCreateController.EnterLuckyBox(result);
				ButtonActionClose();
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_604"), 3.0f);
			}
		}
	}

	public void ButtonActionTestReset()
	{
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_1_Clear", "N");
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_2_Clear", "N");
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_3_Clear", "N");
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_4_Clear", "N");
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_5_Clear", "N");

		csPlayerSecure.GetInstance().SetString("LuckBoxEnterCount", "Count_3");

		// Reruns OnEnable so the labels show the reset values.
		OnEnable();
	}

	public override void ButtonActionClose ()
	{
		// Clears the main controller's popup flag and the popup controller's state before this
		// object is destroyed.
		mMainController.mPopupState = false;

		mMainController.mPopupController.ResetState();

		Destroy(this.gameObject);
	}
}

/*
 * Shows the player's held quests in eight slots with a detail pane for the selected one, and lets
 * the player claim its reward or give it up. ShowQuestPopup fills every slot from
 * csPlayerInfoManager's quest count and the secure "QuestSlotOpen_" flags, then hands slot 0 to
 * RefreshRightPage. RefreshRightPage loads that quest into mSelectQuest, finds and saves a map
 * name when none is stored, and sets mRewardType and mRewardValue, which ButtonActionGet later
 * pays out. Claiming or giving up removes the quest at mSelectIndex and rebuilds the whole list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csQuestPopupController : csPopupBase
{
	public csWeekQuestBaseController mWeekController;
	public GameObject mDailyObj;
	public GameObject mWeekObj;
	
	public GameObject mDailyOnObj;
	public GameObject mWeekOnObj;
	
	public List<csQuestList> mQuestList = new List<csQuestList>();
	public GameObject mGiveUpPopup;
	
	/// <summary>
	/// Field map of the quest on the detail pane; set to null when no quest is shown, which
	/// ButtonActionGet checks before paying.
	/// </summary>
	private Dictionary<string,string> mSelectQuest = new Dictionary<string, string>();
	
	public GameObject mEmptyObj;
	public GameObject mHaveObj;
	
	public UISprite mMiddleSprite;
	public UISprite mMonsterSprite;
	public UILabel mInfoLabel;
	public UISprite mMoneyType;
	public UILabel mRewardLabel; 
	
	/// <summary>
	/// Slot of the quest on the detail pane; RemoveQuestInfo in ButtonActionGet and
	/// ButtonActionGiveUpOk removes this index.
	/// </summary>
	private int mSelectIndex = 0;
	/// <summary>
	/// Highest slot index whose open flag is "Y" seen so far in the loop, so an empty slot i
	/// receives the highest open index among slots 0..i.
	/// </summary>
	private int mOpenCount =  0;
	/// <summary>
	/// Currency name that ButtonActionGet prefixes with "Current" to form the item key, e.g. "Gold"
	/// becomes "CurrentGold".
	/// </summary>
	public string mRewardType = string.Empty;
	public string mRewardValue = string.Empty;

	void Enable()
	{
		ShowQuestPopup();
	}

	public void ShowQuestPopup()
	{
		int mQuestCount = csPlayerInfoManager.GetInstance().GetQuestCount();
		string mIsSelect = "N";

		// Expects mQuestList to hold at least eight entries; held quests fill slots 0..count-1 in
		// order.
		for (int i = 0; i<8; i++)
		{
			mQuestList[i].mQuestControlelr = this;
			string mOpenKey = csPlayerSecure.GetInstance().GetString("QuestSlotOpen_" + i.ToString());

			if(mOpenKey == "Y")
				mOpenCount = i;

			// Example: with 3 quests, slots 0-2 refresh as "Y" and slots 3-7 as "N"; slot 0 being
			// filled makes mIsSelect "Y".
			if(mQuestCount > i)
			{
				mQuestList[i].RefreshList(i,"Y");
				if(i == 0)
					mIsSelect = "Y";
			}
			else
			{
				mQuestList[i].mOpenCount = mOpenCount;
				mQuestList[i].RefreshList(i,"N");
			}
		}
		// The pane always focuses slot 0; with no quests "N" shows the empty view.
		RefreshRightPage(0,mIsSelect);
	}

	/// <summary>
	/// Fills the detail pane for quest _index when _state is not "N", branching on the quest's
	/// Type; each branch first checks its required keys and abandons the quest if one is missing.
	/// </summary>
	public void RefreshRightPage(int _index, string _state = "N")
	{
		string mCurLang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(mCurLang == string.Empty)
			mCurLang = "kr";

		if(_state == "N")
		{
			mSelectQuest = null;
			mEmptyObj.SetActive(true);
			mHaveObj.SetActive(false);
		}
		else
		{
			mSelectIndex = _index;
			mSelectQuest = csPlayerInfoManager.GetInstance().GetQuestInfo(_index);

			if(mSelectQuest["Type"] == "Wave")
			{
				if(!mSelectQuest.ContainsKey("Count") || !mSelectQuest.ContainsKey("RewardValue"))
				{
					// mSelectIndex was just set to this quest, so the incomplete quest is removed,
					// one QuestCount refunded, and ShowQuestPopup rebuilds the list and calls back
					// into this method for slot 0.
					ButtonActionGiveUpOk();
					return;
				}
				mMiddleSprite.gameObject.SetActive(false);
				mMonsterSprite.gameObject.SetActive(true);
			
				mMonsterSprite.spriteName = "Ui_Icon_Tower";

				mInfoLabel.text = mSelectQuest["Count"] + LO.UILabelString("Text_1_145") + " Clear";
				mMoneyType.spriteName = "Ui_Icon_Badge";
				mRewardLabel.text = "[FFF9D4FF]" + mSelectQuest["RewardValue"];
				mRewardType = "Honor";
				mRewardValue = mSelectQuest["RewardValue"];
			}
			else if(mSelectQuest["Type"] == "Monster")
			{
				if(!mSelectQuest.ContainsKey("Key") || !mSelectQuest.ContainsKey("EnemyKey") || !mSelectQuest.ContainsKey("RewardValue") || !mSelectQuest.ContainsKey("Count"))
				{
					ButtonActionGiveUpOk();
					return;
				}
				mMiddleSprite.gameObject.SetActive(false);
				mMonsterSprite.gameObject.SetActive(true);

				string mKey = mSelectQuest["Key"];
				// Example: Key "Monster07" becomes "07", giving sprite "Icon_Monster_07".
				mKey = mKey.Replace("Monster",string.Empty);
				mMonsterSprite.spriteName = "Icon_Monster_" + mKey;

				// A stored "Map" skips the map table scan below.
				if(mSelectQuest.ContainsKey("Map"))
				{
					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
				}
				else
				{
					Dictionary<string,Dictionary<string,string>> mNewMapList = csPlayerInfoManager.GetInstance().GetXmlData("Map");
					ICollection mNewMapkey = mNewMapList.Keys;
					foreach(string mKeys in mNewMapkey)
					{
						// MonsterComing holds two enemy names joined by '_', and the quest matches
						// when EnemyKey equals either part; the first matching map ends the scan.
						string mMonsterComming = mNewMapList[mKeys]["MonsterComing"];
						if(mMonsterComming != "NULL")
						{
							string[] mCommingName = mMonsterComming.Split(new char[]{'_'});
							if(mSelectQuest["EnemyKey"] == mCommingName[0])
							{
								// Example: map key "Map_2_5" becomes display name "2-5".
								string mMapName = mKeys.Replace("Map_",string.Empty);
								mMapName = mMapName.Replace("_","-");
								mSelectQuest.Add("Map",mMapName);
								break;
							}
							else if(mSelectQuest["EnemyKey"] == mCommingName[1])
							{
								string mMapName = mKeys.Replace("Map_",string.Empty);
								mMapName = mMapName.Replace("_","-");
								mSelectQuest.Add("Map",mMapName);
								break;
							}
						}
					}
					// If no map matched, only the count is shown.
					if(mSelectQuest.ContainsKey("Map"))
					{
						// Saving the found map lets later displays take the stored-map branch.
						csPlayerInfoManager.GetInstance().SetQuestInfo(mSelectIndex,"Map",mSelectQuest["Map"]);
						mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
					}
					else
						mInfoLabel.text = string.Empty;
				}
				// The "[VALUE]" placeholder in this text is replaced by the target count and
				// appended after any map prefix.
				string mReplaceLabel = LO.UILabelString("Text_1_218");
				mReplaceLabel = mReplaceLabel.Replace("[VALUE]", mSelectQuest["Count"]);
				mInfoLabel.text += mReplaceLabel;
				
				mMoneyType.spriteName = "Ui_Icon_Gold";
				mRewardLabel.text = "[FFF9D4FF]" + mSelectQuest["RewardValue"];
				mRewardType = "Gold";
				mRewardValue = mSelectQuest["RewardValue"];
			}
			else if(mSelectQuest["Type"] == "Middle")
			{
				if(!mSelectQuest.ContainsKey("Key") || !mSelectQuest.ContainsKey("EnemyKey") || !mSelectQuest.ContainsKey("RewardValue") || !mSelectQuest.ContainsKey("Count"))
				{
					ButtonActionGiveUpOk();
					return;
				}
				mMiddleSprite.gameObject.SetActive(true);
				mMonsterSprite.gameObject.SetActive(false);


				string mKey = mSelectQuest["Key"];
				mKey = mKey.Replace("Middle",string.Empty);
				mMiddleSprite.spriteName = "Icon_Middle_" + mKey;

				if(mSelectQuest.ContainsKey("Map"))
				{
					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
				}
				else
				{
					// The lookup uses the value the Quest table gives for EnemyKey; once a map matches,
					// EnemyKey is swapped for it and the new value is saved.
					string mEnemyKey =  csGameInfoController.GetInstance().GetItemXmlInfo("Quest",mSelectQuest["EnemyKey"],"EnemyKey");
					

					Dictionary<string,Dictionary<string,string>> mNewMapList = csPlayerInfoManager.GetInstance().GetXmlData("Map");
					ICollection mNewMapkey = mNewMapList.Keys;
					foreach(string mKeys in mNewMapkey)
					{
						string mBossComing = mNewMapList[mKeys]["BossComing"];
						
						// Unlike monster quests, BossComing is compared whole, not split.
						if(mBossComing != "NULL" && mEnemyKey == mBossComing)
						{
							mSelectQuest["EnemyKey"] = mEnemyKey;
							csPlayerInfoManager.GetInstance().SetQuestInfo(mSelectIndex,"EnemyKey",mEnemyKey);
							string mMapName = mKeys.Replace("Map_",string.Empty);
							mMapName = mMapName.Replace("_","-");
							mSelectQuest.Add("Map",mMapName);
							break;
						}
					}

					mKey = mSelectQuest["Key"];
					mKey = mKey.Replace("Middle",string.Empty);
					mMiddleSprite.spriteName = "Icon_Middle_" + mKey;

					if(mSelectQuest.ContainsKey("Map"))
					{
						csPlayerInfoManager.GetInstance().SetQuestInfo(mSelectIndex,"Map",mSelectQuest["Map"]);
						mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
					}
					else
						mInfoLabel.text = string.Empty;

				}
				string mReplaceLabel = LO.UILabelString("Text_1_218");
				mReplaceLabel = mReplaceLabel.Replace("[VALUE]", mSelectQuest["Count"]);
				mInfoLabel.text += mReplaceLabel;

				// RewardType is fixed when the quest is created; "Gem" pays "CurrentGem" and any
				// other value pays honor.
				if(mSelectQuest["RewardType"] == "Gem")
				{
					mMoneyType.spriteName = "Ui_Icon_Dia";
					mRewardLabel.text = "[50ECFFFF]" + mSelectQuest["RewardValue"];
					mRewardType = "Gem";
					mRewardValue = mSelectQuest["RewardValue"];
				}
				else
				{
					mMoneyType.spriteName = "Ui_Icon_Badge";
					mRewardLabel.text = "[FFF9D4FF]" + mSelectQuest["RewardValue"];
					mRewardType = "Honor";
					mRewardValue = mSelectQuest["RewardValue"];
				}
			}
		}
	}

	/// <summary>
	/// Pays only when CurrentCount has reached Count, e.g. 5 of 5 pays while 4 of 5 shows a
	/// message; with nothing selected a different message is shown.
	/// </summary>
	public void ButtonActionGet()
	{
		if(mSelectQuest != null)
		{
			int mCurCount = int.Parse(mSelectQuest["CurrentCount"]);
			int mMaxCount = int.Parse(mSelectQuest["Count"]);

			if(mCurCount >= mMaxCount)
			{
				// Credits the reward, refreshes the charge display, removes the quest before
				// ShowQuestPopup so the rebuild no longer lists it, then advances the week quest
				// counter "6" by one.
				csCashItemInfoManager.GetInstance().AddItemCount("Current" + mRewardType, mRewardValue,false);
				mMainController.RefreshCharge();
				csPlayerInfoManager.GetInstance().RemoveQuestInfo(mSelectIndex);
				ShowQuestPopup();
				csWeekQuestController.GetInstance().SetQuestCount("6",1);
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_221"),3.0f);
			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_326"),3.0f);
		}
	}


	/// <summary>
	/// The confirmation opens only when at least one quest is held.
	/// </summary>
	public void ButtonActionGiveUp()
	{
		int mQuestCount = csPlayerInfoManager.GetInstance().GetQuestCount();

		if(mQuestCount > 0)
			mGiveUpPopup.SetActive(true);
	}

	public void ButtonActionGiveUpOk()
	{
		int mQuestCount = csPlayerInfoManager.GetInstance().GetQuestCount();

		if(mQuestCount > 0)
		{
		    // Giving up refunds one QuestCount before the quest is removed.
		    csCashItemInfoManager.GetInstance().AddItemCount("QuestCount", "1",false);
			csPlayerInfoManager.GetInstance().RemoveQuestInfo(mSelectIndex);
			ShowQuestPopup();
			mGiveUpPopup.SetActive(false);
		}
	}

	public void ButtonActionGiveUpNo()
	{
		mGiveUpPopup.SetActive(false);
	}


	/// <summary>
	/// Closing first dismisses an open give-up confirmation; only otherwise does it clear the popup
	/// state and destroy the popup.
	/// </summary>
	public override void ButtonActionClose()
	{
		if(mGiveUpPopup.activeSelf)
		{
			ButtonActionGiveUpNo();
		}
		else
		{
			mMainController.mPopupState = false;
			mMainController.mPopupController.ResetState();
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Daily tab: shows the daily view and rebuilds it through ShowQuestPopup, while the week tab
	/// hands refreshing to mWeekController.
	/// </summary>
	public void ButtonActionDailyOn()
	{
		mDailyObj.SetActive(true);
		mWeekObj.SetActive(false);
		mDailyOnObj.SetActive(true);
		mWeekOnObj.SetActive(false);
		ShowQuestPopup();
	}

	public void ButtonActionWeekOn()
	{
		mDailyObj.SetActive(false);
		mWeekObj.SetActive(true);
		mDailyOnObj.SetActive(false);
		mWeekOnObj.SetActive(true);
		mWeekController.RefreshList(true);
	}
}

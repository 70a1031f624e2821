/*
 * Rolls a new quest, shows it, and stores it if the player accepts. ShowQuestScroll picks a kind
 * and key from the saved "FirstQuestCount" counter, whose first eight values give fixed picks and
 * later ones a random roll, then reads that key's Quest table row, rolls a target count, finds its
 * map and picks the reward column by YearSalary tier, building mQuestInfo. ButtonActionOk hands
 * mQuestInfo to AddQuestInfo and spends one QuestCount; declining through ButtonActionNo or close
 * stores nothing. Either path schedules the next dove when QuestCount is still above zero, then
 * destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class csQuestScrollController  : csPopupBase
{
	public UISprite mMiddleSprite;
	public UISprite mMonstersprite;
	public UILabel mInfoLabel;
	public UISprite mMoneySprite;
	public UILabel mRewardLabel;

	/// <summary>
	/// Quest record built by ShowQuestScroll; its keys (Key, CurrentCount, Type, Count, Map,
	/// EnemyKey, RewardValue, RewardType) are the ones the quest popup reads back.
	/// </summary>
	private Dictionary<string,string> mQuestInfo =  new Dictionary<string, string>();
	
	public void ShowQuestScroll()
	{
		csPlayerSecure.GetInstance().SetString("WhiteDoveCreateState","N");
		string mKey = string.Empty;
		string mType = string.Empty;
		
		int mRandomValue = 0;
		// The counter is stored as "Count_N"; "Count_5" yields 5 and an empty value yields 0.
		string mFirstCount = csPlayerSecure.GetInstance().GetString("FirstQuestCount");
		mFirstCount = mFirstCount.Replace("Count_",string.Empty);
		if(mFirstCount == string.Empty)
			mFirstCount = "0";
		int mQuestCount = int.Parse(mFirstCount);
		// First picks: counts 0-5 give value 0, a monster; 6 gives 60, a middle quest; 7 gives 90,
		// the wave branch.
		if(mQuestCount < 8)
		{
			if(mQuestCount == 7)
				mRandomValue = 90;
			else if(mQuestCount == 6)
				mRandomValue = 60;
			else
				mRandomValue = 0;
		}
		else
		{
			// Range's upper bound is exclusive, so 0..99: up to 50 picks a monster, 51-80 a middle
			// quest, 81-99 a wave or monster.
			mRandomValue = UnityEngine.Random.Range(0,100);
		}
		if(mRandomValue <= 50)
		{
			int mMonsterNumber = 1;
			// Early monsters follow the counter, e.g. count 2 gives number 3; otherwise 1..32.
			if(mQuestCount < 6)
				mMonsterNumber += mQuestCount;
			else
				mMonsterNumber = UnityEngine.Random.Range(1,33);
			mKey = mMonsterNumber.ToString();
			// Pads to two digits, e.g. 7 becomes "07" and then "Monster07".
			if(mKey.Length == 1)
				mKey = "0"+ mKey;
			mKey = "Monster" + mKey;
			mType = "Monster";
		}
		else
		{
			if(mRandomValue > 50 && mRandomValue <= 80)
			{
				int mMiddleNumber = 1;
				// Count 6 keeps number 1; otherwise 1..25.
				if(mQuestCount != 6)
				   mMiddleNumber = UnityEngine.Random.Range(1,26);
				
				mKey = mMiddleNumber.ToString();
				if(mKey.Length == 1)
					mKey = "0"+ mKey;
				mKey = "Middle" + mKey;
				mType = "Middle";
			}
			else
			{
				bool mIsWave = false;
				// Only one wave quest is rolled at a time: if a held quest is already a Wave, a
				// random monster key is used instead.
				for(int i = 0;i<csPlayerInfoManager.GetInstance().GetQuestCount();++i)
				{
					if(csPlayerInfoManager.GetInstance().GetQuestInfo(i,"Type") == "Wave")
					{
						mIsWave = true;
						break;
					}
				}
				
				if(mIsWave)
				{
					int mMonsterNumber = UnityEngine.Random.Range(1,33);
					mKey = mMonsterNumber.ToString();
					if(mKey.Length == 1)
						mKey = "0"+ mKey;
					mKey = "Monster" + mKey;
					mType = "Monster";
				}
				else
				{
					int mWaveNumber = 1;
					// Count 7 keeps wave 1; otherwise 1..10. Waves keep mType "Monster" and are
					// told apart later by their key.
					if(mQuestCount != 7)
						mWaveNumber = UnityEngine.Random.Range(1,11);
					mKey = mWaveNumber.ToString();
					if(mKey.Length == 1)
						mKey = "0"+ mKey;
					mKey = "Wave" + mKey;
					mType = "Monster";
				}
			}
		}

		// The counter is saved here, before the player answers, so declining still advances it.
		mQuestCount ++;
		csPlayerSecure.GetInstance().SetString("FirstQuestCount","Count_" + mQuestCount.ToString());

		Dictionary<string,string> mNewQuestInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Quest",mKey);
		
		mQuestInfo.Add("Key",mKey);
		
		

		string mCurLang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(mCurLang == string.Empty)
			mCurLang = "kr";

		// Reward tier: at least 60,000,000 gives "6000", at least 20,000,000 gives "2000", at
		// least 5,000,000 gives "500", else "0"; it selects columns such as "Reword_Gold_2000".
		int mMaxMapTimeAttack = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
		string mRewardCount = "0";
		if(mMaxMapTimeAttack >= 60000000)
		{
			mRewardCount = "6000";
		}
		else if(mMaxMapTimeAttack >= 20000000)
		{
			mRewardCount = "2000";
		}
		else if(mMaxMapTimeAttack >= 5000000)
		{
			mRewardCount = "500";
		}

		mQuestInfo.Add("CurrentCount","0");
			if(mType == "Monster")
			{
				mMonstersprite.gameObject.SetActive(true);
				mMiddleSprite.gameObject.SetActive(false);

				string mMonsterKey = string.Empty;
				
				// The Count column holds "low-high"; with the exclusive upper bound "10-20" yields
				// 10..19.
				string[] mCountValue = mNewQuestInfo["Count"].Split(new char[]{'-'});
				int mLowValue = int.Parse(mCountValue[0]);
				int mHighValue = int.Parse(mCountValue[1]);
				int mRandom = UnityEngine.Random.Range(mLowValue,mHighValue);

				if(mKey.Contains("Wave"))
				{
					mQuestInfo.Add("Type","Wave");
					mQuestInfo.Add("Count",mRandom.ToString());
					// Wave quests store an empty Map.
					mQuestInfo.Add("Map",string.Empty);
					
					mMonsterKey = mKey.Replace("Wave",string.Empty);
					
					mMonstersprite.spriteName = "Ui_Icon_Tower";
					mInfoLabel.text = LO.UILabelString("Text_1_183") + " " + mRandom.ToString() + LO.UILabelString("Text_1_157");
					mMoneySprite.spriteName = "Ui_Icon_Badge";
					mRewardLabel.text = "[FFF9D4FF]" + mNewQuestInfo["Reword_Honor_" + mRewardCount];
					mQuestInfo.Add("RewardValue",mNewQuestInfo["Reword_Honor_" + mRewardCount]);
				}
				else
				{
					mQuestInfo.Add("Type","Monster");
					mQuestInfo.Add("Count",mRandom.ToString());

					mQuestInfo.Add("EnemyKey",mNewQuestInfo["EnemyKey"]);

					Dictionary<string,Dictionary<string,string>> mNewMapList = csPlayerInfoManager.GetInstance().GetXmlData("Map");
					ICollection mNewMapkey = mNewMapList.Keys;
					// Same two-name MonsterComing match as the quest popup; storing Map here lets
					// the popup skip its own scan.
					foreach(string mKeys in mNewMapkey)
					{
						string mMonsterComming = mNewMapList[mKeys]["MonsterComing"];
						if(mMonsterComming != "NULL")
						{
							string[] mCommingName = mMonsterComming.Split(new char[]{'_'});
							if(mNewQuestInfo["EnemyKey"] == mCommingName[0])
							{
								string mMapName = mKeys.Replace("Map_",string.Empty);
								mMapName = mMapName.Replace("_","-");
								mQuestInfo.Add("Map",mMapName);
								break;
							}
							else if(mNewQuestInfo["EnemyKey"] == mCommingName[1])
							{
								string mMapName = mKeys.Replace("Map_",string.Empty);
								mMapName = mMapName.Replace("_","-");
								mQuestInfo.Add("Map",mMapName);
								break;
							}
						}
					}
					
					mMonsterKey = mNewQuestInfo["EnemyKey"].Replace("Monster",string.Empty);
					
					mMonstersprite.spriteName = "Icon_Monster_" + mMonsterKey;
					
					string mRapleceLabel = LO.UILabelString("Text_1_218");
					mRapleceLabel = mRapleceLabel.Replace("[VALUE]", mRandom.ToString());
					// Shows the map prefix followed by the target count text.
					mInfoLabel.text = "< " + mQuestInfo["Map"] + " >  " + mRapleceLabel;
					mMoneySprite.spriteName = "Ui_Icon_Gold";
					mRewardLabel.text = "[FFF9D4FF]" + mNewQuestInfo["Reword_Gold_" + mRewardCount];
					mQuestInfo.Add("RewardValue",mNewQuestInfo["Reword_Gold_" + mRewardCount]);
				}
			}
			else
			{
				mMonstersprite.gameObject.SetActive(false);
				mMiddleSprite.gameObject.SetActive(true);
				
				string mMiddleKey = string.Empty;

				mMiddleKey = mKey.Replace("Middle",string.Empty);
				mMiddleSprite.spriteName = "Icon_Middle_" + mMiddleKey;

				string[] mCountValue = mNewQuestInfo["Count"].Split(new char[]{'-'});
				int mLowValue = int.Parse(mCountValue[0]);
				int mHighValue = int.Parse(mCountValue[1]);
				int mRandom = UnityEngine.Random.Range(mLowValue,mHighValue);
				
				mQuestInfo.Add("Type","Middle");
				mQuestInfo.Add("Count",mRandom.ToString());
				
				mQuestInfo.Add("EnemyKey",mNewQuestInfo["EnemyKey"]);

		        Dictionary<string,Dictionary<string,string>> mNewMapList = csPlayerInfoManager.GetInstance().GetXmlData("Map");
		        ICollection mNewMapkey = mNewMapList.Keys;
		        foreach(string mKeys in mNewMapkey)
		        {
					string mBossComing = mNewMapList[mKeys]["BossComing"];

					// Middle quests match a map whose BossComing equals the enemy key exactly.
					if(mBossComing != "NULL" && mNewQuestInfo["EnemyKey"] == mBossComing)
					{
						string mMapName = mKeys.Replace("Map_",string.Empty);
						mMapName = mMapName.Replace("_","-");
						mQuestInfo.Add("Map",mMapName);
						break;
					}
				}
				if(!mQuestInfo.ContainsKey("Map"))
				{
					Debug.Log(mNewQuestInfo["EnemyKey"] + "=====EnemyKey");
					Debug.Log("Quest Map Key NotFind");
				}

				string mReplaceLabel = LO.UILabelString("Text_1_218");
				mReplaceLabel = mReplaceLabel.Replace("[VALUE]", mRandom.ToString());
				mInfoLabel.text = "< " + mQuestInfo["Map"] + " >  " + mReplaceLabel;
				
				// Range(0,2) yields 0 or 1, an even chance of a gem reward from the "Reword_Zem_"
				// column or honor; RewardType is stored so the popup shows the same currency.
				int mRandomCount = UnityEngine.Random.Range(0,2);
				if(mRandomCount == 0)
				{
					mMoneySprite.spriteName = "Ui_Icon_Dia";
					mRewardLabel.text = "[50ECFFFF]" + mNewQuestInfo["Reword_Zem_" + mRewardCount];
					mQuestInfo.Add("RewardType","Gem");
					mQuestInfo.Add("RewardValue",mNewQuestInfo["Reword_Zem_" + mRewardCount]);
				}
				else
				{
					mMoneySprite.spriteName = "Ui_Icon_Badge";
					mRewardLabel.text = "[FFF9D4FF]" + mNewQuestInfo["Reword_Honor_" + mRewardCount];
					mQuestInfo.Add("RewardType","Honor");
					mQuestInfo.Add("RewardValue",mNewQuestInfo["Reword_Honor_" + mRewardCount]);
				}
			}
	}
	/// <summary>
	/// Spends one QuestCount, stores the quest, and schedules another dove only while QuestCount
	/// remains above zero.
	/// </summary>
	public void ButtonActionOk()
	{
		csCashItemInfoManager.GetInstance().SubItemCount("QuestCount","1",false);
		mMainController.mPopupState = false;
		csPlayerInfoManager.GetInstance().AddQuestInfo(mQuestInfo);

		int mQuestLeft = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));
		if(mQuestLeft > 0)
		{
			mMainController.WhiteDoveCreateSetting();
		}
		Destroy(gameObject);
	}

	public override void ButtonActionClose()
	{
		ButtonActionNo();
	}

	/// <summary>
	/// Stores nothing and sets mWhiteDoveMaxTime to 360 before the same remaining-count check as
	/// ButtonActionOk.
	/// </summary>
	public void ButtonActionNo()
	{
		mMainController.mPopupState = false;
		mMainController.mWhiteDoveMaxTime = 360;
		int mQuestLeft = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));
		if(mQuestLeft > 0)
		{
			mMainController.WhiteDoveCreateSetting();
		}
		mMainController.mPopupController.ResetState();
		Destroy(gameObject);
	}
}

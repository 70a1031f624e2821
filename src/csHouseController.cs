/*
 * Runs the house scene. On Start it reconciles the stored house-hero count with
 * csPlayerInfoManager. It then spawns one csHouseHeroController object per house hero, wired back
 * to this controller and both cameras, and hides the dungeon lock once a map flag is "Y". On
 * devices not reported as rooted, it grants Google Play achievements until a stored flag marks the
 * check as done. Listener turns the "MoveMent" event into a scene load, and the remaining buttons
 * open Play Games screens or write test values into csPlayerSecure.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SceneManagement;

public class csHouseController : csEventReceiver
{
	public csMainGameController		 	mMainController;
	public List<GameObject>			 	mHouseHeroList = new List<GameObject>();
	public csHeroButtonController		mHeroButtonController;
	public Camera 						mUiCam;
	public Camera 						mMainCam;
	public GameObject					mUnderBlackCover;
	public UISprite						mDragSprite;
	public bool							mPopupState;
	/// <summary>
	/// When true, a "MoveMent" event loads a scene; mDragonMoveState then chooses SceneDragon over
	/// SceneBattle.
	/// </summary>
	public bool							mSceneMoveState;
	public bool							mDragonMoveState;
	public GameObject					mDungeonLockObj;

	public GameObject					mGoogleButton;
	/// <summary>
	/// Number of house heroes, read in Start and RefreshHero; it bounds every loop over
	/// mHouseHeroList.
	/// </summary>
	int mHouseCount;

	//test
	public UILabel						mTestHeroAtk;
	public UILabel						mTestHeroHp;
	public UILabel						mTestItemAtk;
	public UILabel						mTestItemHp;

	public UILabel 						mTestHeroIndexLabel;
	public UILabel 						mTestHeroGradeLabel;
	public UILabel 						mTestHeroCountLabel;
	public UILabel 						mTestHeroLevelLabel;

	/// <summary>
	/// Test inputs; the hero fields are shown on their labels in Start and read back from those
	/// labels in ButtonActionTestHeroAdd.
	/// </summary>
	public string						mTestItemIndex = string.Empty;
	public string						mTestItemLevel = "1";
	public string						mTestHeroIndex = string.Empty;
	public string						mTestHeroGrade = "0";
	public string						mTestHeroCount = "0";
	public string						mTestHeroLevel = "0";
	public string						mYearSalary = "0";

	public	UILabel						mTestMapNumber;
	public	UILabel						mTestMapStage;
	public	UILabel						mTestEventKey;
	void Start()
	{

		mTestHeroIndexLabel.text = mTestHeroIndex;
		mTestHeroGradeLabel.text = mTestHeroGrade;
		mTestHeroCountLabel.text = mTestHeroCount;
		mTestHeroLevelLabel.text = mTestHeroLevel;
		mHouseCount = csPlayerInfoManager.GetInstance().GetHouseHeroCount();
		// The stored value has the form "Count_N", so the prefix is stripped before parsing, e.g.
		// "Count_3" becomes "3" and then 3; an empty result is mapped to "0" so int.Parse does not
		// throw.
		string tempCount = csPlayerSecure.GetInstance().GetString("HouseHeroCount");
		tempCount = tempCount.Replace("Count_",string.Empty);

		if(tempCount == string.Empty)
			tempCount = "0";

		int tempInt = int.Parse(tempCount);

		// The player info count wins: a stored "Count_2" with three house heroes is rewritten to
		// "Count_3".
		if(mHouseCount != tempInt)
		{
			tempInt =mHouseCount;
			csPlayerSecure.GetInstance().SetString("HouseHeroCount", "Count_" + tempInt.ToString());
		}

		for(int i = 0 ; i < mHouseCount ; i++)
		{
			string tempClass = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i,"Class");
			string tempImageIndex = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i,"ImageIndex");
			GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/HouseHeroBase", string.Empty);
			// Heroes start at a random x in [-0.8, 0.8] with y and z at zero, so they spread along
			// one horizontal line.
			float tempRand = UnityEngine.Random.Range(-0.8f,0.8f);
			tempObj.transform.position = new Vector3(tempRand,0,0);
			csHouseHeroController tempHeroCon = tempObj.GetComponent<csHouseHeroController>();
			string tempKey = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i,"Key");

			// One-digit image indexes are padded to two digits, e.g. "7" becomes "07"; longer
			// values pass unchanged.
			if(tempImageIndex.Length == 1)
				tempImageIndex = "0" + tempImageIndex;
				
			tempHeroCon.mPackerString = csPlayerInfoManager.GetInstance().GetXmlData("Hero",tempKey, "Packer");
			tempHeroCon.mClass = tempClass;
			tempHeroCon.mImageIndex = tempImageIndex;
			tempHeroCon.mHouseContoller = this;
			tempHeroCon.mIconName = csPlayerInfoManager.GetInstance().GetXmlData("Hero",tempKey,"Icon");
			// mHouseIndex ties the object to entry i of the player's house-hero data, and list
			// order follows i.
			tempHeroCon.mHouseIndex = i; 
			tempHeroCon.mUiCam = mUiCam;
			tempHeroCon.mMainCam = mMainCam;
			
			mHouseHeroList.Add(tempObj);
		}

		// The dungeon lock object is hidden only when Map_6_1_State is exactly "Y".
		string tempUnLockState = csPlayerSecure.GetInstance().GetString("Map_6_1_State");

		if(tempUnLockState == "Y")
			mDungeonLockObj.SetActive(false);

		if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
		{
			// Once GoogleAchievementsCheck has set GoogleAchState_6_21 to "Y", later Starts skip
			// the check.
			string tempClearState = csPlayerSecure.GetInstance().GetString("GoogleAchState_6_21");

			if(tempClearState != "Y")
				GoogleAchievementsCheck();

		}



	}

	void GoogleAchievementsCheck()
	{
		
		string tempAchInfo = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
		// YearSalary must parse as an int. The three thresholds are tested independently, so
		// 150000000 grants the first two; the last, 2000000000, lies just below int.MaxValue.
		int tempAch = int.Parse(tempAchInfo);
		if(tempAch >= 10000000)
		{
			// Each call reports 100 percent progress for the given achievement id.
			csGoogleplayGameServiceManager.GoogleAchievement(100.0f, "YOUR_ACHIEVEMENT_ID_1");
		}

		if(tempAch >= 100000000)
		{
			csGoogleplayGameServiceManager.GoogleAchievement(100.0f, "YOUR_ACHIEVEMENT_ID_2");
		}

		if(tempAch >= 2000000000)
		{
			csGoogleplayGameServiceManager.GoogleAchievement(100.0f, "YOUR_ACHIEVEMENT_ID_3");
		}

		string tempAchInfo2 = csPlayerSecure.GetInstance().GetString("MapClearState_1");

		if(tempAchInfo2 == "Y")
		{
			csGoogleplayGameServiceManager.GoogleAchievement(100.0f, "YOUR_ACHIEVEMENT_ID_4");
		}

		string tempAchInfo3 = csPlayerSecure.GetInstance().GetString("Map_6_25_State");

		if(tempAchInfo3 == "Y")
		{
			csGoogleplayGameServiceManager.GoogleAchievement(100.0f, "YOUR_ACHIEVEMENT_ID_5");
		}

		// tempCheck stays true only if stage 25 is "Y" on every map from 1 to 6; the first map
		// missing it ends the loop.
		bool tempCheck = true;
		for(int i = 1 ; i <= 6 ; i++)
		{
			string tempState = csPlayerSecure.GetInstance().GetString("Map_" + i.ToString() + "_25_State");
			if(tempState != "Y")
			{
				tempCheck = false;
				break; 
			}
		}
		if(tempCheck)
		{
			csGoogleplayGameServiceManager.GoogleAchievement(100.0f, "YOUR_ACHIEVEMENT_ID_6");
		}

		string tempAchInfo4 = csPlayerSecure.GetInstance().GetString("Map_7_50_State");

		if(tempAchInfo4 == "Y")
		{
			csGoogleplayGameServiceManager.GoogleAchievement(100.0f, "YOUR_ACHIEVEMENT_ID_7");
		}

		string tempAchInfo5 = csPlayerSecure.GetInstance().GetString("Map_8_50_State");

		if(tempAchInfo5 == "Y")
		{
			csGoogleplayGameServiceManager.GoogleAchievement(100.0f, "YOUR_ACHIEVEMENT_ID_8");
		}

		// Set after all checks whatever was granted, so a lower threshold reached later is not
		// re-examined.
		csPlayerSecure.GetInstance().SetString("GoogleAchState_6_21", "Y");
	}

	/// <summary>
	/// Renumbers mHouseIndex from 0 to count-1 in list order after the player's house-hero data
	/// changes; mHouseHeroList must already hold at least mHouseCount objects, or indexing throws.
	/// </summary>
	public void RefreshHero()
	{
		mHouseCount = csPlayerInfoManager.GetInstance().GetHouseHeroCount();
		for(int i = 0 ; i < mHouseCount ; i++)
		{
			mHouseHeroList[i].GetComponent<csHouseHeroController>().mHouseIndex = i;
		}
	}

	/// <summary>
	/// Only the "MoveMent" tag is handled; any other tag, and the info and transform arguments, are
	/// ignored.
	/// </summary>
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "MoveMent")
		{
			if(mSceneMoveState)
			{
				if(mDragonMoveState == false)
				{
					// Only the battle path resets HouseState to "N" before loading; the dragon
					// path leaves it as it is.
					csPlayerSecure.GetInstance().SetString("HouseState","N");
					SceneManager.LoadScene("SceneBattle");
				}
				else
				{
					SceneManager.LoadScene("SceneDragon");
				}
			}
			else
			{
				// With no scene move pending, the event just hides the main controller's
				// scene-move animation.
				mMainController.mSceneMoveAnim.gameObject.SetActive(false);
			}
		}
	}


	//구글 Play Games 버튼 기능

	public void ButtonactionLeaderBoard() {
		// On rooted phones the button does nothing. An unauthenticated user gets a login attempt
		// instead of the leaderboard, so the UI opens on a later press.
		if (csAndroidPlugInManager.GetInstance().IsRootingPhone() == false) {
			Debug.Log ("Rooting");
			csBGMManager.PlayEffect ("Sound_0_01_button1");
			if (!Social.localUser.authenticated) {
				Debug.Log ("Google Login Fail"); 
				GPGSMng.GetInstance ().LoginGPGS ();
			} else {
				// 탑랭킹 보여줘
				Debug.Log ("ShowLeaderboard");
				((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI ();
			}

		} 
	
	}

	public void ButtonActionAchievements()
	{

		// Same flow as the leaderboard button, but it opens the achievements screen.
		if (csAndroidPlugInManager.GetInstance ().IsRootingPhone () == false) {
			csBGMManager.PlayEffect ("Sound_0_01_button1");
			if (!Social.localUser.authenticated) {
				GPGSMng.GetInstance ().LoginGPGS ();
			} else {
				((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowAchievementsUI ();
			}
		}



	}

	/////////////////////////////////////////////////////////////////////////
	///   TEST
	/////////////////////////////////////////////////////////////////////////
	public void ButtonActionTestItemAdd()
	{
		Dictionary<string, string> tempData = new Dictionary<string, string>();
		// Builds an item record keyed "Item_Type_" plus the typed index, with upgrade value 0.
		tempData.Add("Key", "Item_Type_" + mTestItemIndex);
		tempData.Add("Level", mTestItemLevel);
		tempData.Add("UpgradeValue", "0");
		csGameInfoController.GetInstance().AddItemInfo("Item", tempData, false);
	}

	public void ButtonActionTestHeroAdd()
	{
		// Label text is copied into the fields first, so the record uses the latest edits.
		mTestHeroIndex = mTestHeroIndexLabel.text;
		mTestHeroGrade = mTestHeroGradeLabel.text;
		mTestHeroCount = mTestHeroCountLabel.text;
		mTestHeroLevel = mTestHeroLevelLabel.text;
		string tempKey = "Hero_" + mTestHeroIndex;
		// -1 means the hero is not owned yet, so a full record is built from the Hero XML data;
		// otherwise only its count grows.
		int tempIndex = csPlayerInfoManager.GetInstance().HaveHeroState(tempKey);
		if(tempIndex == -1)
		{
			Dictionary<string, string> data = csPlayerInfoManager.GetInstance().GetXmlData("Hero",tempKey);
			Dictionary<string, string> tempData = new Dictionary<string, string>();
			tempData.Add("Key", tempKey);
			tempData.Add("Level", mTestHeroLevel);
			tempData.Add("BattleState", "Ready");
			tempData.Add("CurrentDieTimeIng", "0");
			// The secure die-time counter starts at "Time_0", matching CurrentDieTimeIng of "0".
			csPlayerSecure.GetInstance().SetString("DieTimeIng_" + tempKey, "Time_0");
			tempData.Add("DieServerTime", "0");
			tempData.Add("AttackType", data["AttackType"]);
			tempData.Add("AttackCount", data["AttackCount"]);
			tempData.Add("HeroLockState", "UnLock");
			// Short and Sturn map to trigger "Attack", Spear to "Degger", all on Character_Base;
			// Gold uses "Attack" on CharacterGold_Base. Long, Magic and Bullet map to Arrow, Magic
			// and Bullet on CharacterArrow_Base. Any other type gets no AttackTriger entry.
			if(data["AttackType"] == "Short" || data["AttackType"] == "Sturn" || data["AttackType"] == "Spear")
			{
				
				if(data["AttackType"] == "Short" || data["AttackType"] == "Sturn")
					tempData.Add("AttackTriger", "Attack");
				else if(data["AttackType"] == "Spear")
					tempData.Add("AttackTriger", "Degger");

				tempData.Add("HeroObjName", "char/Character_Base");
			}
			else if(data["AttackType"] == "Gold")
			{
				tempData.Add("AttackTriger", "Attack");
				tempData.Add("HeroObjName", "char/CharacterGold_Base");
			}
			else
			{
				if(data["AttackType"] == "Long")
		  			tempData.Add("AttackTriger", "Arrow");
				else if(data["AttackType"] == "Magic")
					tempData.Add("AttackTriger", "Magic");
				else if(data["AttackType"] == "Bullet")
					tempData.Add("AttackTriger", "Bullet");

				tempData.Add("HeroObjName", "char/CharacterArrow_Base");

			}
			// Current HP is stored as "Hp_" plus the hero's MaxHp, so a new hero starts at full
			// health.
			csPlayerSecure.GetInstance().SetString("CurrentHp_" + tempKey, "Hp_" + data["MaxHp"]);
			tempData.Add("DieTimeAddCount", "0");
			tempData.Add("CurrentDieTime", data["DieTime"]);
			tempData.Add("HeroCount", mTestHeroCount);
			tempData.Add("HeroUpGradeCount", mTestHeroGrade);

			tempData.Add("Class", data["Class"]);
			csPlayerInfoManager.GetInstance().AddHeroInfoDic(tempData, false);
		}
		else
		{
			// Both counts are parsed as ints and summed, e.g. two owned plus a label value of 3
			// gives 5.
			int tempCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(tempIndex,"HeroCount")) + int.Parse(mTestHeroCount);
			csPlayerInfoManager.GetInstance().SetHeroInfo(tempIndex,"HeroCount",tempCount.ToString(),false);
		}

	}

	public void ButtonActionTestHeroStatusAtk()
	{
		// The raw label text is stored without parsing; the same holds for the other three status
		// setters.
		string tempVal = mTestHeroAtk.text;	
		csPlayerSecure.GetInstance().SetString("TestHeroStatusAtk", tempVal);
	}

	public void ButtonActionTestHeroStatusHp()
	{
		string tempVal = mTestHeroHp.text;
		csPlayerSecure.GetInstance().SetString("TestHeroStatusHp", tempVal);
	}


	public void ButtonActionTestItemStatusAtk()
	{
		string tempVal = mTestItemAtk.text;		
		csPlayerSecure.GetInstance().SetString("TestItemStatusAtk", tempVal);
	}

	public void ButtonActionTestItemStatusHp()
	{
		string tempVal = mTestItemHp.text;		
		csPlayerSecure.GetInstance().SetString("TestItemStatusHp", tempVal);
	}

	public void ButtonActionTestYearSalary()
	{
		// Stores the mYearSalary field rather than any label text.
		csPlayerSecure.GetInstance().SetString("YearSalary", mYearSalary);
	}

	public void ButtonActionTestMapClear()
	{
		// Marks one stage and its whole map as cleared, e.g. map 6 stage 25 writes Map_6_25_State
		// and MapClearState_6, which the achievement check reads.
		csPlayerSecure.GetInstance().SetString("Map_" + mTestMapNumber.text + "_" + mTestMapStage.text + "_State", "Y");
		csPlayerSecure.GetInstance().SetString("MapClearState_" + mTestMapNumber.text, "Y");
	}

	public void ButtonActionTestEvent()
	{
		// All nine event flags are reset to "N" before the typed key is set to "Y", so at most one
		// of them stays on.
		csPlayerSecure.GetInstance().SetString("EVENT_HALLOWEEN", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_CHRISTMAS", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_XMAS2016_BUY", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_NEWYEAR", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_LUCKYBOX", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_VALENTINE", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_GEMUSE", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_BIG_THREE", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_RIDDLEBOX", "N");
		string tempState = mTestEventKey.text;

		csPlayerSecure.GetInstance().SetString(tempState, "Y");
	}

	public void ButtonActionTestDarkGem()
	{
		// Each press adds 500 to CurrentDarkGem.
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentDarkGem", "500", false);
	}
}

/*
 * Runs the intro scene. It sets language and audio defaults and checks connectivity. It then
 * either seeds a brand-new save or tidies an existing one, and walks a fixed chain of server
 * requests before the player may press start. Each server step is a coroutine whose last act
 * starts the next one, in this order: data version, event hero, events, nickname, rank end, wanted
 * and dragon, weekly quests, game version, server time, pets, and finally the offline reward.
 * Results are stored as strings through csPlayerSecure and csCashItemInfoManager, usually with
 * prefixes such as Count_, Number_ or Time_ that readers strip before parsing. mPlay becomes true
 * only at the end of that chain, and mIsFirst decides whether the start button opens the story or
 * the house scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Valvivel.JSON;

/// <summary>
/// Derives from csEventReceiver so it can take popup callbacks through Listener. ShowMessagePopup
/// passes this object as the listener for the game-version errors.
/// </summary>
public class csIntroController : csEventReceiver
{
	/// <summary>
	/// Title sprite. CustomStart switches it to the IntroTitle_JP art when the system language is
	/// Japanese.
	/// </summary>
	public UISprite mIntroSprite;
	/// <summary>
	/// Shown for every non-Japanese system language and hidden for Japanese, alongside the sprite
	/// swap.
	/// </summary>
	public GameObject mIntroLabel;
	
	/// <summary>
	/// Opened with a loading text in CustomStart. It is closed either at once when there is no
	/// network, or by QuitTimeReward when the server chain finishes.
	/// </summary>
	public csLoadingRotation mLoading;
	/// <summary>
	/// Used here only for the three-second no-network message.
	/// </summary>
	public csSystemMessageController mSysMessageController;
	/// <summary>
	/// Popup used by ShowMessagePopup. It receives this controller as listener together with a tag
	/// that Listener later acts on.
	/// </summary>
	public csMessagePopup mMessagePopup;
	/// <summary>
	/// Language picker. Start activates it instead of calling CustomStart when no
	/// CURRENT_PLAYER_LANGUAGE has been saved.
	/// </summary>
	public GameObject mLanguageObj;
    /// <summary>
    /// Shown when the data-version check answers -3. It receives the server's LAST_UPDATE text, and
    /// the server chain stops there.
    /// </summary>
    public csDataVersionCheckPopup mDataVerSionCheck;

	/// <summary>
	/// Stays false until QuitTimeReward runs at the very end of the server chain. Until then
	/// ButtonActionStart ignores presses.
	/// </summary>
	public bool mPlay = false;
	/// <summary>
	/// Set to true whenever a fresh save is seeded, either in the new-player branch of
	/// ReadyToMoveScene or in ButtonActionDeleteAll. It makes the start button load SceneStory
	/// rather than SceneHouse.
	/// </summary>
	bool mIsFirst = false;
	
	/// <summary>
	/// Both paths are built from persistentDataPath in CustomStart, and only when the network is
	/// reachable.
	/// </summary>
	string mFilePath = string.Empty;
	string mBackupFilePath = string.Empty;
	
	/// <summary>
	/// Zero-based story index used by TestStoryScene. The default 2 marks StoryState_2 and sets
	/// StorySceneNumber to Number_3.
	/// </summary>
	public int mTestStoryIndex = 2;
    /// <summary>
    /// Language code handed to CustomStart. ReadyToMoveScene replaces it with any saved
    /// CURRENT_PLAYER_LANGUAGE and writes it back after wiping a new save.
    /// </summary>
    string mSelectLanguage = string.Empty;

	void Start () 
	{
        // The tables write decimals with a point, so numbers are read the same on every device locale.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        // GetInstance is called only for its side effect, so these managers are set up before
        // later steps use them.
        csSolrofenFacebookManager.GetInstance();
        csSolrofenOfferwallManager.GetInstance();

        // When csStringUtill.mVietnam is true, the language picker is skipped whatever language is
        // saved.
        if (csStringUtill.mVietnam == true)
        {
            CustomStart();
        }
        else
        {
            string Language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            // An empty saved language means no choice has been made yet. The picker is shown and
            // CustomStart is not called from here.
            if (Language == string.Empty)
            {
                mLanguageObj.SetActive(true);
            }
            else 
            {
                CustomStart();  
            }
        }      
	}

    /// <summary>
    /// The optional _language is stored only when non-empty, so a call with no argument keeps any
    /// earlier mSelectLanguage. The rest applies title art, audio and session flags, then either
    /// starts login and save preparation or reports a missing network.
    /// </summary>
    public void CustomStart(string _language = "")
    {
        csDataReadWriteManager.GetInstance();
        csSolrofenInAppManager.GetInstance();
        // Starts the server-time request early. QuitTimeReward later reads
        // csTimerCheckedUtill.GetTime and grants nothing while that value is still 0.
        csTimerCheckedUtill.GetInstance().GetServerTime();
        // 1 stands for a Japanese system and 2 for every other language. Only value 1 changes the
        // title art and hides the label.
        int CurrentLanguage = 0;
		switch(Application.systemLanguage)
		{
		    case SystemLanguage.Japanese:  
                CurrentLanguage = 1;
			    break;
			default:
                CurrentLanguage = 2;
			    break;
		}

        if (CurrentLanguage == 1)
		{
            mIntroSprite.spriteName = "IntroTitle_JP";
            mIntroLabel.SetActive(false);
		}
		else 
		{
			mIntroLabel.SetActive(true);
		}

        if (_language != string.Empty)
        {
            Debug.Log("Start Select Language === " + _language);
            mSelectLanguage = _language;
        }

        // HouseState is reset to N on every launch. ButtonActionStart sets it back to Y only when
        // a returning player enters the house.
        csPlayerSecure.GetInstance().SetString("HouseState", "N");

        // A saved option of Y, or no saved option, puts both the BGM and Sound categories at full
        // volume. Any other value mutes both.
        string AudioOption = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
        if (AudioOption == "Y" || AudioOption == string.Empty)
        {
            AudioController.SetCategoryVolume("BGM", 1f);
            AudioController.SetCategoryVolume("Sound", 1f);
        }
        else
        {
            AudioController.SetCategoryVolume("BGM", 0f);
            AudioController.SetCategoryVolume("Sound", 0f);
        }
        // An unset option is saved as Y, so later launches read an explicit value instead of
        // relying on the empty-string default.
        if (AudioOption == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString("BGM_AudioOption", "Y");
        }
        // Speed-up is switched off on every launch.
        csPlayerSecure.GetInstance().SetString("SpeedUpState", "N");
					
		// The title music starts before the network check, so it plays even when the check fails.
		csBGMManager.PlayBGM("BGM_Official_National_Anthem_title");
		
		// CheckNetwork accepts carrier data or a local network. Anything else closes the loader,
		// shows the message for three seconds and starts nothing more, so mPlay stays false.
		if(CheckNetwork())
		{
		    // Both save-file paths live in the app's persistent data folder.
		    mFilePath = Application.persistentDataPath + "/user_data_solrofen.txt";
		    mBackupFilePath = Application.persistentDataPath + "/user_data_solrofen_backup.txt";

            csPlayerSecure.GetInstance().SetString("HouseState", "N");

    	    // The loading text is shown before the chain starts and stays up until QuitTimeReward
    	    // closes it.
    	    mLoading.ShowLoading(LO.UILabelString("Text_1_192"));
			// Login setup and save preparation start back to back. ReadyToMoveScene runs here
			// without waiting for LoginResult.
			GoogleCheck();
			ReadyToMoveScene();
		}
		else 
		{
			Debug.Log("인터넷 연결 안됨");
			mLoading.CloseLoading();
            mSysMessageController.ShowSysMessage(LO.UILabelString("Text_1_312"), 3.0f);
		}		
    }

    public void ShowMessagePopup(string _msg, csEventReceiver _listener, string _tag, string _buttonMsg)
    {
        // Forwards the text, listener, tag and button text unchanged. In this class the tags
        // passed in are GoGoogleMarket and QuitGame, which Listener handles.
        mMessagePopup.ShowMessage(_msg, _listener, _tag, _buttonMsg);
    }

	/// <summary>
	/// Debug language switch. These four methods differ only in the code saved to
	/// CURRENT_PLAYER_LANGUAGE before LO is reinitialised.
	/// </summary>
	public void TestKr()
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", "kr");
		LO.GetInstance().CustomInit();
	}
	public void TestEn()
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", "en");		
		LO.GetInstance().CustomInit();
	}
	public void TestJp()
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", "jp");		
		LO.GetInstance().CustomInit();	
	}
    public void TestCh()
    {
        csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", "ch");
        LO.GetInstance().CustomInit();
    }

	public void TestStoryScene()
	{
		// StorySceneNumber is one-based while StoryState keys are zero-based. For index 2 this
		// saves Number_3 and StoryState_2 = Y before loading SceneStory.
		csPlayerSecure.GetInstance().SetString("StorySceneNumber", "Number_" + (mTestStoryIndex + 1).ToString());
		csPlayerSecure.GetInstance().SetString("StoryState_" + mTestStoryIndex.ToString(), "Y");
        Application.LoadLevel("SceneStory");
	}

	/// <summary>
	/// Handles popup button tags. LoginFail is accepted but does nothing, GoGoogleMarket hands an
	/// external page address to the Android plugin, and QuitGame exits the application.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "LoginFail")
		{
			
		}
        else if (_tag == "GoGoogleMarket")
        {
            csAndroidPlugInManager.GetInstance().MoveOtherProcess("https://play.google.com/store/apps/details?id=com.solrofen.salaryglobal");
        }
        else if (_tag == "QuitGame")
        {
            Application.Quit();
        }
	}
	
	void GoogleCheck()
	{
		// Starts login initialisation. LoginResult calls this again after any result other than
		// SUCCESS.
		GPGSMng.GetInstance().InitializeGPGS();
	}

	bool CheckNetwork()
	{
		// Reflects only the device's reachability state. It does not show that the game servers
		// answer.
		switch(Application.internetReachability) 
		{
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				return true;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				return true;
			default:
				return false;
		}
	}
	
	//테스트
	public void ButtonActionDeleteAll()
	{
        // Debug reset that copies the new-player branch of ReadyToMoveScene. It clears saved data,
        // resets heroes and seeds defaults, and InitHeroData then restarts the server chain
        // through DataVersionCheck.
        csDataReadWriteManager.GetInstance().ClearAllDataReload();
        csPlayerInfoManager.GetInstance().ResetHeroInfo();
        // Invoke runs InitHeroData 0.3 seconds later, so its default values are written after the
        // clear and the reset above.
        Invoke("InitHeroData", 0.3f);
        mIsFirst = true;
        csPlayerSecure.GetInstance().SetString("IntroSceneState", "Y");
	}
	
	/*
	 * 스토리신으로 넘어감
	 */
	public void ButtonActionStart()
	{
        // Presses do nothing until mPlay is true. A returning player enters SceneHouse with
        // HouseState Y and the wanted and PvP flags off. A freshly seeded save goes to SceneStory.
        if (mPlay == true)
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");
            if (!mIsFirst)
            {
                csPlayerSecure.GetInstance().SetString("HouseState", "Y");
                csPlayerSecure.GetInstance().SetString("WantedState", "N");
                csPlayerSecure.GetInstance().SetString("PvpState", "N");
                UnityEngine.SceneManagement.SceneManager.LoadScene("SceneHouse");
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("SceneStory");
            }
        }
	}

    /// <summary>
    /// Writes the starting save for a new player: currencies, quest and hero slots, map and story
    /// progress, black-market stock and two starter heroes built from XML rows. It ends by calling
    /// DataVersionCheck, which is how a new save joins the same server chain that returning players
    /// use.
    /// </summary>
    void InitHeroData()
    {
        Debug.Log("InitHeroData");
        csPlayerInfoManager.GetInstance().ResetHeroInfo();
        csGameInfoController.GetInstance().ResetInfo();
        csPlayerSecure.GetInstance().SetString("ShowItemDevelopState", "N");
        csPlayerSecure.GetInstance().SetString("DamageLabelState", "Y");
        csPlayerSecure.GetInstance().SetString("BoxPushState", "Y");
        csPlayerSecure.GetInstance().SetString("HouseState", "N");

        // Starting work counts and currencies. Gold, gems and honor begin at 0.
        csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_1", "40");
        csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_3", "5");
        csCashItemInfoManager.GetInstance().SetItemCount("AddArbeitCountChargeCount", "10");
        csCashItemInfoManager.GetInstance().SetItemCount("CurrentGold", "0");
        csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "0");
        csCashItemInfoManager.GetInstance().SetItemCount("CurrentHonor", "0");

        // Three quest slots open. They are recorded both as the flags 0 to 2 and as Count_3.
        csPlayerSecure.GetInstance().SetString("QuestSlotOpen_0", "Y");
        csPlayerSecure.GetInstance().SetString("QuestSlotOpen_1", "Y");
        csPlayerSecure.GetInstance().SetString("QuestSlotOpen_2", "Y");
        csPlayerSecure.GetInstance().SetString("QuestSlotOpen_Count", "Count_3");
        // 12 -> 8 로 바뀜
        csCashItemInfoManager.GetInstance().SetItemCount("QuestCount", "8");
        // Four hero button slots are open from the start, matching the flags 0 to 3 set below.
        csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlotCount", "Count_4");

        csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_0", "Y");
        csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_1", "Y");
        csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_2", "Y");
        csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_3", "Y");
        
        csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_0", "Y");
        csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_1", "Y");
        csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_2", "Y");
        
        // Map 0 starts in Battle and maps 10 and 11 start Ready. MapNumber is one-based (Number_1)
        // while MapState keys are zero-based, the same pairing ReadyToMoveScene uses later.
        csPlayerSecure.GetInstance().SetString("MapState_0", "Battle");
        csPlayerSecure.GetInstance().SetString("MapState_10", "Ready");
        csPlayerSecure.GetInstance().SetString("MapState_11", "Ready");
        csPlayerSecure.GetInstance().SetString("MapNumber", "Number_1");
        csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_0");
        csPlayerSecure.GetInstance().SetString("MapOpenCount", "Count_2");        

        csPlayerSecure.GetInstance().SetString("OpenHeroItemButtonSlotCount", "Count_4");

        // Story starts at Number_1 with StoryState_0 marked, the same one-based and zero-based
        // pairing used by TestStoryScene.
        csPlayerSecure.GetInstance().SetString("StorySceneNumber", "Number_1");
        csPlayerSecure.GetInstance().SetString("StoryState_0", "Y");
        csPlayerSecure.GetInstance().SetString("GemMonthState", "N");        
        csPlayerSecure.GetInstance().SetString("BoxOpenPunsCount", "Count_0");
        
        csPlayerSecure.GetInstance().SetString("QuestResetState", "Y");
        csPlayerSecure.GetInstance().SetString("QuestRefreshUnityAddCount", "Count_5");

        // The house inventory starts with one slot. ReadyToMoveScene restores this value to 1
        // whenever it reads as 0.
        csCashItemInfoManager.GetInstance().SetItemCount("HouseItemInventoryCount", "1");

		// 현재 경제 구조
		csCashItemInfoManager.GetInstance().SetItemCount("YearSalary", "700000");

        // 엡솔루트 값으로 적용
        if (csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
            csGoogleplayGameServiceManager.SendLeaderBoardScore(700000, "YOUR_LEADERBOARD_ID");

        // With int arguments Random.Range excludes the upper bound, so rnd is 0, 1 or 2 and
        // Black_Honor_Count becomes 3000, 6000 or 9000.
        int rnd = UnityEngine.Random.Range(0, 3);
        rnd = 3000 + (3000 * rnd);
        csPlayerSecure.GetInstance().SetString("Black_Honor_Count", "Count_" + rnd.ToString());
        // rndGem is 1 to 7, which gives gem counts from 20 to 80 in steps of 10.
        int rndGem = UnityEngine.Random.Range(1, 8);
        rndGem = 10 + (10 * rndGem);
        csPlayerSecure.GetInstance().SetString("Black_Gem_Count", "Count_" + rndGem.ToString());

        // Each of the three black-market slots starts unbought and gets a box type picked with
        // equal odds from Devil, Angel and Hero.
        for (int i = 0; i < 3; i++)
        {
            csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + i.ToString(), "N");

            int num = UnityEngine.Random.Range(0, 3);
            string type = string.Empty;
            if (num == 0)
            {
                type = "Devil";
            }
            else if (num == 1)
            {
                type = "Angel";
            }
            else 
            {
                type = "Hero";
            }
            csPlayerSecure.GetInstance().SetString("Black_Box_Type_" + i.ToString(), type);
        }

        // Starter heroes given to every new save.
        List<string> HeroNameList = new List<string>();
        HeroNameList.Add("Hero_30");
        HeroNameList.Add("Hero_36");

        for (int i = 0; i < HeroNameList.Count; i++)
        {
            // Temp is the Hero XML row for this key. AttackType, AttackCount, MaxHp, DieTime and
            // Class are read with the indexer, so a row missing any of them throws
            // KeyNotFoundException and stops the seeding.
            Dictionary<string, string> Temp = csPlayerInfoManager.GetInstance().GetXmlData("Hero", HeroNameList[i]);

            Dictionary<string, string> TempHero = new Dictionary<string, string>();
            TempHero.Add("Key", HeroNameList[i]);
            TempHero.Add("Level", "1");
            TempHero.Add("BattleState", "Ready");
            TempHero.Add("DieServerTime", "0");
            TempHero.Add("AttackType", Temp["AttackType"]);
            TempHero.Add("AttackCount", Temp["AttackCount"]);
            csPlayerSecure.GetInstance().SetString("DieTimeIng_" + HeroNameList[i], "Time_0");

            // Short and Sturn use the Attack trigger and Spear uses Degger, all on
            // char/Character_Base. Gold uses Attack on char/CharacterGold_Base. Every other type
            // uses char/CharacterArrow_Base, with Long, Magic and Bullet mapped to same-named
            // triggers; an unlisted type gets no AttackTriger entry.
            if (Temp["AttackType"] == "Short" || Temp["AttackType"] == "Sturn" || Temp["AttackType"] == "Spear")
            {
                if (Temp["AttackType"] == "Short" || Temp["AttackType"] == "Sturn")
                    TempHero.Add("AttackTriger", "Attack");
                else if(Temp["AttackType"] == "Spear")
                    TempHero.Add("AttackTriger", "Degger");
                TempHero.Add("HeroObjName", "char/Character_Base");
            }
            else if (Temp["AttackType"] == "Gold")
            {
                TempHero.Add("AttackTriger", "Attack");
                TempHero.Add("HeroObjName", "char/CharacterGold_Base");
            }
            else 
            {
                if (Temp["AttackType"] == "Long")
                {
                    TempHero.Add("AttackTriger", "Arrow");
                }
                else if (Temp["AttackType"] == "Magic")
                {
                    TempHero.Add("AttackTriger", "Magic");
                }
                else if (Temp["AttackType"] == "Bullet")
                {
                    TempHero.Add("AttackTriger", "Bullet");
                }
                TempHero.Add("HeroObjName", "char/CharacterArrow_Base");
            }            

            // Current HP is kept outside the hero entry, under CurrentHp_ plus the hero key, with
            // an Hp_ prefix and the XML MaxHp as its start value.
            csPlayerSecure.GetInstance().SetString("CurrentHp_" + HeroNameList[i], "Hp_" + Temp["MaxHp"]);
            TempHero.Add("DieTimeAddCount", "0");
            // The respawn timer starts at the XML DieTime, and the hero starts with no extra
            // die-time purchases, copies or upgrades.
            TempHero.Add("CurrentDieTime", Temp["DieTime"]);
            TempHero.Add("HeroCount", "0");
            TempHero.Add("HeroUpGradeCount", "0");
            TempHero.Add("Class", Temp["Class"]);

            csPlayerInfoManager.GetInstance().AddHeroInfoDic(TempHero, false);  
            Debug.Log("AddHero");
        }
        
        // Continues into the same server chain that ReadyToMoveScene starts for returning players.
        DataVersionCheck();
    }

    public void DataVersionCheck()
    {
        Debug.Log("DataVerseion Check");
        // All server checks run as coroutines on this MonoBehaviour, so they stop if the intro
        // object is destroyed.
        StartCoroutine(DataVersionCheckFromServer());
    }

    /// <summary>
    /// Sends the user id and the local data version, but only when both the id and a nickname
    /// exist. Status -3 shows mDataVerSionCheck and ends the chain. Every other outcome, including
    /// an empty reply or a missing id or nickname, moves on to CheckEventHero.
    /// </summary>
    public IEnumerator DataVersionCheckFromServer()
    {
        string UserId = csStringUtill.GetUniqueKeyCloud();
        string NickName = csPlayerSecure.GetInstance().GetString("UserNickName");
        Debug.Log("DataVerseion Check UserId == " + UserId);
        if (UserId != string.Empty && NickName != string.Empty)
        {
            Debug.Log("DataVerseion Check");

            WWWForm data = new WWWForm();
            data.AddField("userId", UserId);
            data.AddField("deviceVersion", csStringUtill.GetCurrentUserDataVersion());

            WWW _url = new WWW("http://api.game.example:8888/check/checkVersion", data);
            yield return _url;

            if (_url.text != string.Empty)
            {
                JSONObject JsonTemp = new JSONObject(_url.text);
                // GetField(...).ToString() keeps JSON quotes around string values, so they are
                // removed before comparing. A numeric 1 and a quoted "1" both become 1. The same
                // stripping is used by every status check below.
                string Status = JsonTemp.GetField("status").ToString().Replace("\"", string.Empty);
                if (Status == "1")
                {
                    Debug.Log("Data Version Check Success");
                    CheckEventHero();
                }
                else if (Status == "-3")
                {
                    Debug.Log("Data Version Check Status -3");
                    // LAST_UPDATE is passed to the popup as raw text with its quotes removed.
                    string Date = JsonTemp.GetField("LAST_UPDATE").ToString().Replace("\"", string.Empty);
                    mDataVerSionCheck.ShowPoup(Date);
                }
                else if (Status == "-4")
                {
                    Debug.Log("Data Version Check UserData NULL");
                    CheckEventHero();
                }
                else
                {
                    Debug.Log("Data Version Check Status Error");
                    CheckEventHero();
                }
            }
            else
            {
                CheckEventHero();
            }
        }
        else
        {
            Debug.Log("UserId Null");
            CheckEventHero();
        }
    }  

    public void CheckEventHero()
    {
        StartCoroutine(CheckEventHeroFromServer());
    }

    public IEnumerator CheckEventHeroFromServer()
    {
        // The device type is always A.
        string Type = "A";

        Type = "A";

        WWW _url = new WWW("http://api.game.example:8888/check/heroEvent?device=" + Type);
        yield return _url;
        // An empty reply skips all writes but still continues to CheckEvent.
        if (_url.text != string.Empty)
        {
            JSONObject Json = new JSONObject(_url.text);
            string Status = Json.GetField("status").ToString().Replace("\"", string.Empty);
            if (Status == "1")
            {
                // On status 1 the event hero window and key are stored, with Date_ prefixes on
                // both ends. Status 0 or any other value leaves earlier values unchanged.
                Dictionary<string, string> Info = Json.GetField("result").ToDictionary();
                string Begin = Info["EVENT_START"];
                string End = Info["EVENT_END"];
                string HeroKey = Info["HERO_KEY"];
                csPlayerSecure.GetInstance().SetString("EventHeroBegin", "Date_" + Begin);
                csPlayerSecure.GetInstance().SetString("EventHeroEnd", "Date_" + End);
                csPlayerSecure.GetInstance().SetString("EventHeroKey", HeroKey);
            }
            else if (Status == "0")
            {

            }
            Debug.Log("EventHero Server End");
        }
        CheckEvent();
    }

    public void CheckEvent()
    {
        StartCoroutine(CheckEventFromServer());
    }

    /// <summary>
    /// Every known event flag is reset to N before the reply is read. An event missing from the
    /// server's list is therefore switched off even if it was on during the last launch.
    /// </summary>
    public IEnumerator CheckEventFromServer()
    {
        string Type = string.Empty;
        Type = "A";

        WWW _url = new WWW("http://api.game.example:8888/check/gameEvent?device=" + Type);
        yield return _url;

        csPlayerSecure.GetInstance().SetString("EVENT_HALLOWEEN", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_CHRISTMAS", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_XMAS2016_BUY", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_NEWYEAR", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_LUCKYBOX", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_VALENTINE", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_GEMUSE", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_BIG_THREE", "N");
		csPlayerSecure.GetInstance().SetString("EVENT_RIDDLEBOX", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_PVPENTER", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_PVPHONOR", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_GOBLIN", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_GOLDTOP", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_QUARTZ", "N");

        XmlDocument xmlDoc = new XmlDocument();
        if (_url.text != string.Empty)
        {           
            JSONObject Json = JSONObject.Create(_url.text);
            string State = Json.GetField("status").ToString().Replace("\"", string.Empty);
            Dictionary<string, string> Info = new Dictionary<string, string>();
            // On status 1 each entry in result sets its EVENT_KEY flag to Y and stores EVENT_END
            // under that key plus _EndTime. A key not in the reset list above is still written and
            // stays Y afterwards.
            if (State == "1")
            {
                for (int i = 0; i < Json["result"].list.Count; i++)
                {
                    Info.Clear();                    
                    Info = new Dictionary<string, string>(Json["result"].list[i].ToDictionary());
					// For EVENT_XMAS2016_BUY the end value is also copied into ChristmasDate.
					if(Info["EVENT_KEY"] == "EVENT_XMAS2016_BUY")
					{
						csPlayerSecure.GetInstance().SetString("ChristmasDate", Info["EVENT_END"]);
					}
					csPlayerSecure.GetInstance().SetString(Info["EVENT_KEY"], "Y");
                    csPlayerSecure.GetInstance().SetString(Info["EVENT_KEY"] + "_EndTime", Info["EVENT_END"]);
                }
            }
            else if (State == "0")
            {

            }
        }
        // Runs whether or not the reply was empty or the status was 1.
        CheckNickName();
    }

    public void CheckNickName()
    {
        StartCoroutine(CheckServerNickStatus());
    }

    /// <summary>
    /// Asks the server for the nickname tied to the user id. The reply is used only when a local
    /// nickname already exists, and RankEndTime runs in every case.
    /// </summary>
    public IEnumerator CheckServerNickStatus()
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", csStringUtill.GetUniqueKeyCloud());

        WWW _url = new WWW("http://api.game.example:8888/user/nickGet", form);

        Debug.Log("CheckNickName");

        yield return _url;

        if (_url.text != string.Empty)
        {
            JSONObject JsonTemp = new JSONObject(_url.text);

            string NickName = csPlayerSecure.GetInstance().GetString("UserNickName");
            if (NickName != string.Empty)
            {                
                string Status = JsonTemp.GetField("status").ToString();
                Status = Status.Replace("\"", string.Empty);
                if (Status == "1")
                {
                    // Status 1 brings the local name in line with the server's USER_NICK after
                    // decoding escaped non-ASCII characters. It writes only when the two differ.
                    Dictionary<string, string> Info = JsonTemp.GetField("userNick").ToDictionary();

                    string ServerNick = Info["USER_NICK"];
                    ServerNick = csStringUtill.DecodeEncodedNonAsciiCharacters(ServerNick);
                    if (NickName != ServerNick)
                    {
                        csPlayerSecure.GetInstance().SetString("UserNickName", ServerNick);
                    }
                }
                else if (Status == "-1")
                {
                    csPlayerSecure.GetInstance().SetString("UserNickName", "-");
                }
                else if (Status == "-2")
                {
                    csPlayerSecure.GetInstance().SetString("UserNickName", "-");
                }
                else if (Status == "-3")
                {
                    csPlayerSecure.GetInstance().SetString("UserNickName", "NoName");
                }
            }
        }
        RankEndTime();
    }

    public void RankEndTime()
    {
        StartCoroutine(CheckRankEndTime());
    }

    /// <summary>
    /// RankEndTime holds the last known season end as Time_ plus a year-month-day string. On first
    /// run the server's RANK_END is simply stored. When it differs and RANK_REWARD_APPLICATION_YN
    /// is Y, the stored date is compared with it. RankEndState becomes Y if the stored date is
    /// earlier; RankEndTime itself is not changed here.
    /// </summary>
    public IEnumerator CheckRankEndTime()
    {
        Debug.Log("RankEndStart");
        WWW _url = new WWW("http://api.game.example:8888/rank/rankInfo");
        yield return _url;

        if (_url.text != string.Empty)
        {
            JSONObject JsonTemp = new JSONObject(_url.text);
            Dictionary<string, string> Info = JsonTemp.ToDictionary();
            string EndTime = csPlayerSecure.GetInstance().GetString("RankEndTime");
            // After removing the Time_ prefix, an empty value means no season end has been stored
            // yet.
            EndTime = EndTime.Replace("Time_", string.Empty);
            if (EndTime == string.Empty)
            {
                csPlayerSecure.GetInstance().SetString("RankEndTime", "Time_" + Info["RANK_END"]);
            }
            else 
            {
                if (EndTime != Info["RANK_END"])
                {
                    if (Info["RANK_REWARD_APPLICATION_YN"] == "Y")
                    {
                        // Both dates must split on '-' into at least three numeric parts, or
                        // int.Parse throws. The comparison goes year first, then month, then day,
                        // so an equal year and month with an earlier day still counts.
                        string[] TempDate = EndTime.Split(new char[] { '-' });
                        int LocalYear = int.Parse(TempDate[0]);
                        int LocalMonth = int.Parse(TempDate[1]);
                        int LocalDay = int.Parse(TempDate[2]);

                        TempDate = Info["RANK_END"].Split(new char[] { '-' });
                        int ServerYear = int.Parse(TempDate[0]);
                        int ServerMonth = int.Parse(TempDate[1]);
                        int ServerDay = int.Parse(TempDate[2]);

                        if (LocalYear < ServerYear)
                        {
                            csPlayerSecure.GetInstance().SetString("RankEndState", "Y");
                        }
                        else if (LocalYear == ServerYear)
                        {
                            if (LocalMonth < ServerMonth)
                            {
                                csPlayerSecure.GetInstance().SetString("RankEndState", "Y");
                            }
                            else if (LocalMonth == ServerMonth)
                            {
								if(LocalDay < ServerDay)
								{
									csPlayerSecure.GetInstance().SetString("RankEndState", "Y");
								}
                            }
                        } 
                        // The new end is parked in TempRankEndTime whenever rewards apply, even if
                        // the stored date was not earlier.
                        csPlayerSecure.GetInstance().SetString("TempRankEndTime", "Time_" + Info["RANK_END"]);
                    }
                }
            }
        }
        WantedHeroCheck();
    }

    public void WantedHeroCheck()
    {
        StartCoroutine(WantedHeroCheckServer());
    }

    /// <summary>
    /// Compares the server's WANTED_NO and DRAGON_NO with the local Number_ values, treating a
    /// missing value as 0. New numbers overwrite the local state. WeekQuest runs afterwards
    /// whatever the reply.
    /// </summary>
    public IEnumerator WantedHeroCheckServer()
    {
        Debug.Log("WantedHeroCheck");
        WWW _url = new WWW("http://api.game.example:8888/wanted/load");
        yield return _url;
        if (_url.text != string.Empty)
        {
            JSONObject JsonTemp = new JSONObject(_url.text);
            string Status = JsonTemp.GetField("status").ToString().Replace("\"", string.Empty);
            if (Status == "1")
            {
                string ServerNumber = JsonTemp.GetField("data").GetField("WANTED_NO").ToString().Replace("\"", string.Empty);
                string Number = csPlayerSecure.GetInstance().GetString("WantedNumber");
                Number = Number.Replace("Number_", string.Empty);
                if (Number == string.Empty)
                {
                    Number = "0";
                }

                // The comparison is on strings, so "05" and "5" count as different numbers.
                if (Number != ServerNumber)
                {
                    string HeroKey = JsonTemp.GetField("data").GetField("HERO_KEY").ToString().Replace("\"", string.Empty);
                    string WantedKey = csPlayerSecure.GetInstance().GetString("WantedKey");
                    // WantedHp and WantedClearState are cleared only when the wanted hero itself
                    // changed. A new number with the same hero keeps the hero's current HP and
                    // clear state.
                    if (HeroKey != WantedKey)
                    {
                        csPlayerSecure.GetInstance().SetString("WantedHp", string.Empty);
                        csPlayerSecure.GetInstance().SetString("WantedClearState", "N");
                    }
                    csPlayerSecure.GetInstance().SetString("WantedKey", HeroKey);
                    csPlayerSecure.GetInstance().SetString("WantedNumber", "Number_" + ServerNumber);
                }
 
                ServerNumber = JsonTemp.GetField("data").GetField("DRAGON_NO").ToString().Replace("\"", string.Empty);
                Number = csPlayerSecure.GetInstance().GetString("DragonNumber");
                Number = Number.Replace("Number_", string.Empty);
                if (Number == string.Empty)
                {
                    Number = "0";
                }
                // A new dragon number stores the dungeon type and resets DragonHuntingCount to
                // Count_0.
                if (Number != ServerNumber)
                {
                    string Type = JsonTemp.GetField("data").GetField("DRAGON_KEY").ToString().Replace("\"", string.Empty);
                    csPlayerSecure.GetInstance().SetString("DragonDungeonType", Type);
                    csPlayerSecure.GetInstance().SetString("DragonNumber", "Number_" + ServerNumber);
                    csPlayerSecure.GetInstance().SetString("DragonHuntingCount", "Count_0");
                }
            }
            else if (Status == "-1")
            {
            }
        }
        WeekQuest();
    }

    public void WeekQuest()
    {
        StartCoroutine(WeekQuestServer());
    }

    /// <summary>
    /// When the server's QUEST_NO differs from the local QuestNumber, the weekly quests are
    /// rebuilt. All 13 entries are cleared first, then the seven keys listed by the server are
    /// enabled with a random target count.
    /// </summary>
    public IEnumerator WeekQuestServer()
    {
        Debug.Log("WeekQuest");
        WWW _url = new WWW("http://api.game.example:8888/quest/week");
        yield return _url;
        if (_url.text != string.Empty)
        {
            JSONObject JsonTemp = new JSONObject(_url.text);
            string Status = JsonTemp.GetField("status").ToString().Replace("\"", string.Empty);
            if (Status == "1")
            {
                string ServerNumber = JsonTemp.GetField("data").GetField("QUEST_NO").ToString().Replace("\"", string.Empty);
                string Number = csPlayerSecure.GetInstance().GetString("QuestNumber");
                Number = Number.Replace("Number_", string.Empty);
                if (Number == string.Empty)
                {
                    Number = "0";
                }

                if (Number != ServerNumber)
                {
                    // Keys are built as WeekQuset_0 followed by the index, so index 12 gives
                    // WeekQuset_012. Server quest keys use the same prefix, so they land on these
                    // entries.
                    for (int i = 0; i < 13; i++)
                    {
                        csPlayerSecure.GetInstance().SetString("WeekQuset_0" + i.ToString() + "_MaxCount", "Count_0");
                        csPlayerSecure.GetInstance().SetString("WeekQuset_0" + i.ToString() + "_State", "N");
                        csPlayerSecure.GetInstance().SetString("WeekQuset_0" + i.ToString() + "_RewardGet", "N");
                    }

                    for (int i = 0; i < 7; i++)
                    {
                        // Reads exactly seven entries from QUEST. A shorter list stops the
                        // coroutine before QuestNumber is saved.
                        string Key = JsonTemp.GetField("data").GetField("QUEST")[i].ToString().Replace("\"", string.Empty);
                        // Count in the WeekQuest XML is a range written as min-max, such as 5-10.
                        // With int arguments Random.Range excludes the maximum, so that range
                        // gives a target from 5 to 9.
                        string StrCount = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", Key, "Count");
                        string[] TempCount = StrCount.Split(new char[]{'-'});
                        int Count = UnityEngine.Random.Range(int.Parse(TempCount[0]), int.Parse(TempCount[1]));
                        csPlayerSecure.GetInstance().SetString("WeekQuset_0" + Key + "_MaxCount", "Count_" + Count.ToString());
                        csPlayerSecure.GetInstance().SetString("WeekQuset_0" + Key + "_State", "Y");
                    }
                    
                    // The new number is saved only after the rebuild, so the quests are rebuilt
                    // once for each server number.
                    csPlayerSecure.GetInstance().SetString("QuestNumber", "Number_" + ServerNumber);
                }
            }
            else if (Status == "-1")
            {

            }
        }
        CheckTime();
    }

    public void CheckTime()
    {
        StartCoroutine(CheckVersionFromServer());
    }

    /// <summary>
    /// Sends the user id, CURRENT_GAME_VERSION and device A. Status 1 continues to CheckTimeCheck.
    /// Status -2 shows the decoded message with a button tagged GoGoogleMarket, and -1 and -3 use
    /// QuitGame. No other outcome starts another step, so mPlay stays false.
    /// </summary>
    public IEnumerator CheckVersionFromServer()
    {
        WWWForm form = new WWWForm();
        string Uid = csStringUtill.GetUniqueKeyCloud();
        Debug.Log("Uid ==== " + Uid);
        form.AddField("userId", Uid);

        WWW _url = null;
        form.AddField("version", csStringUtill.CURRENT_GAME_VERSION);
        form.AddField("device", "A");

        _url = new WWW("http://api.game.example:8888/check/gameVersion", form);      
        yield return _url;
        if (_url.text != string.Empty)
        {
            Debug.Log("ServerDate Server Start");
            Debug.Log("Version Text === " + _url.text.ToString());
            JSONObject JsonTemp = new JSONObject(_url.text);
            // ToDictionary flattens the top-level fields to strings. status and message are read
            // with the indexer, so both must be present in the reply.
            Dictionary<string, string> Info = JsonTemp.ToDictionary();
            string Error = Info["status"];
            string ErrorText = Info["message"];
            // The server's message may hold escaped non-ASCII text. It is decoded once and used
            // both as popup body and button label.
            ErrorText = csStringUtill.DecodeEncodedNonAsciiCharacters(ErrorText);
            Debug.Log("Error Text ==== " + ErrorText);

            if (Error == "1")
            {
                CheckTimeCheck();
            }
            else if (Error == "-2") 
            {
                ShowMessagePopup(ErrorText, this, "GoGoogleMarket", ErrorText);
            }
            else if (Error == "-1")
            {
                ShowMessagePopup(ErrorText, this, "QuitGame", ErrorText);
            }
            else if (Error == "-3")
            {
                ShowMessagePopup(ErrorText, this, "QuitGame", ErrorText);
            }
        }
        
        Debug.Log("ServerDate Server  NULL   WWW === " + _url.text.ToString());
    }

    public void CheckTimeCheck()
    {
        StartCoroutine(CheckTimeFromServer());  
    }

    /// <summary>
    /// Detects a new day by comparing the server's DATE with the saved CURRENT_PLAYER_SERVER_TIME.
    /// When they differ, it resets monthly slots, expires packages and refills daily counters. Any
    /// non-empty reply ends in PetState.
    /// </summary>
    public IEnumerator CheckTimeFromServer()
    {
        WWW _url = null; 
        _url = new WWW("http://api.game.example:8888/util/time");
        yield return _url;
        
        if (_url.text != string.Empty)
        {
			Debug.Log("Version Text === " + _url.text.ToString());
			JSONObject JsonTemp = new JSONObject(_url.text);
			Dictionary<string, string> Info = JsonTemp.ToDictionary();
			string serverTime = Info["DATE"];
			string savedTime = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_SERVER_TIME");
            // A first-ever date is saved only if it contains a dash, that is, if it looks like a
            // year-month-day value.
            if (savedTime == string.Empty && serverTime.Contains("-") == true)
			{
				csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_SERVER_TIME", serverTime);
			}
            // Autosave runs on every launch, before the day check.
            csDataReadWriteManager.GetInstance().ActionAutoSave();

            // savedTime was read before the first-ever save above. On a first launch it is still
            // empty here, so the daily refills below also run for that launch.
            if (serverTime != string.Empty && savedTime != serverTime) // 당일 체크함
            {
				// The month, gem and package checks need both dates in dashed form. A first launch
				// skips them and goes straight to the refills.
				if(savedTime != string.Empty && savedTime.Contains("-") == true && serverTime.Contains("-") == true)
				{
					string[] Tempdate = savedTime.Split(new char[]{'-'});
					string[] CurrentMonth = serverTime.Split(new char[]{'-'});

					int Ago = int.Parse(Tempdate[1]);
					int Current = int.Parse(CurrentMonth[1]);

					int AgoYear = int.Parse(Tempdate[0]);
					int CurrentYear = int.Parse(CurrentMonth[0]);

					// Monthly shop and event slots reset when the month number grew or the year
					// grew. For example, a saved month of 12 and a server month of 1 pass on the
					// year test.
					if(Ago < Current || AgoYear < CurrentYear)
					{
						csPlayerSecure.GetInstance().SetString("EventSlot_4", "N");
						csPlayerSecure.GetInstance().SetString("EventSlot_5", "N");
						csPlayerSecure.GetInstance().SetString("EventSlot_10", "N");
						csPlayerSecure.GetInstance().SetString("EventSlot_11", "N");
                        csPlayerSecure.GetInstance().SetString("EventSlot_13", "N");
                        csPlayerSecure.GetInstance().SetString("EventSlot_14", "N");
                        csPlayerSecure.GetInstance().SetString("HeroPackCount", "Count_3");
						csPlayerSecure.GetInstance().SetString("ShopEvent_Type_1", "N");
						csPlayerSecure.GetInstance().SetString("ShopEvent_Type_2", "N");
						csPlayerSecure.GetInstance().SetString("ShopEvent_Type_3", "N");
						csPlayerSecure.GetInstance().SetString("ShopEvent_Type_4", "N");
					}
                    // The monthly gem slot EventSlot_3 is considered only once GemMonthCount is
                    // used up, that is 0 or less, with a missing value read as 0. Without a
                    // purchase date the slot is reset at once.
                    string StrCount = csPlayerSecure.GetInstance().GetString("GemMonthCount");
                    StrCount = StrCount.Replace("Count_", string.Empty);
                    if (StrCount == string.Empty)
                    {
                        StrCount = "0";
                    }
                    int Count = int.Parse(StrCount);
                    if (Count <= 0)
                    {
                        string GemMonthBuyDate = csPlayerSecure.GetInstance().GetString("GemMonthBuyDate");
                        if (GemMonthBuyDate != string.Empty)
                        {
                            string GemState = csPlayerSecure.GetInstance().GetString("GemMonthState");
                            // With a purchase date and GemMonthState not Y, the slot resets only
                            // if the month text differs. It then resets when the purchase day has
                            // come round again, when more than one month has passed, or when the
                            // year advanced and it is past January.
                            if (GemState != "Y")
                            {
                                string[] BuyDate = GemMonthBuyDate.Split(new char[] { '-' });
                                if (BuyDate[1] != CurrentMonth[1])
                                {
                                    int BuyMonth = int.Parse(BuyDate[1]);
                                    int Month = int.Parse(CurrentMonth[1]);

                                    int BuyDay = int.Parse(BuyDate[2]);
                                    // Day 31 is treated as 30, so a purchase made on the 31st
                                    // still renews in 30-day months. For example, bought on 31
                                    // with the current day 30 gives 30 <= 30.
                                    if (BuyDay == 31)
                                    {
                                        BuyDay = 30;
                                    }
                                    int Day = int.Parse(CurrentMonth[2]);

                                    if (BuyDay <= Day)
                                    {
                                        csPlayerSecure.GetInstance().SetString("EventSlot_3", "N");
                                    }
                                    else if (BuyMonth + 1 < Month)
                                    {
                                        csPlayerSecure.GetInstance().SetString("EventSlot_3", "N");
                                    }
                                    else
                                    {
                                        int BuyYear = int.Parse(BuyDate[0]);
                                        int Year = int.Parse(CurrentMonth[0]);
                                        if (BuyYear < Year)
                                        {
                                            if (Month > 1)
                                            {
                                                csPlayerSecure.GetInstance().SetString("EventSlot_3", "N");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            csPlayerSecure.GetInstance().SetString("EventSlot_3", "N");
                        }
                    }

                    // A bought dragon box package expires if its year or month is behind the
                    // server date. Within the same month it expires once more than two days have
                    // passed: bought on day 10, it stays active through day 12 and resets on day
                    // 13.
                    string DragonBoxPackage_State = csPlayerSecure.GetInstance().GetString("DragonBoxPackage_State");
                    if (DragonBoxPackage_State == "Y")
                    {
                        string SaveDate = csPlayerSecure.GetInstance().GetString("DragonBoxPackageBuyDay");
                        // DragonBoxPackageBuyDay must be a dashed year-month-day value whenever
                        // the package state is Y, or int.Parse throws.
                        Tempdate = SaveDate.Split(new char[] { '-' });
                        int DragonYear = int.Parse(Tempdate[0]);

                        int DragonCurrentYear = int.Parse(CurrentMonth[0]);
                        if (DragonYear < DragonCurrentYear)
                        {
                            csPlayerSecure.GetInstance().SetString("DragonBoxPackage_State", "N");
                        }
                        else 
                        {
                            int DragonMonth = int.Parse(Tempdate[1]);
                            int DragonCurrentMonth = int.Parse(CurrentMonth[1]);
                            if (DragonMonth < DragonCurrentMonth)
                            {
                                csPlayerSecure.GetInstance().SetString("DragonBoxPackage_State", "N");
                            }
                            else 
                            {
                                int DragonDay = int.Parse(Tempdate[2]);
                                int DragonCurrentDay = int.Parse(CurrentMonth[2]);
                                if (DragonDay + 2 < DragonCurrentDay)
                                {
                                    csPlayerSecure.GetInstance().SetString("DragonBoxPackage_State", "N");
                                }
                            }
                        }
                    }
				}

                // The date is saved only when it looks like one. A malformed DATE leaves the old
                // value, so the refills run again on the next launch.
                if (serverTime.Contains("-"))
                {
                    csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_SERVER_TIME", serverTime);
                }

                // Daily refills start here and run whenever the date changed, including a first
                // launch.
                csPlayerSecure.GetInstance().SetString("RiddleBoxNoTimeCount", "Count_3");

                csPlayerSecure.GetInstance().SetString("DragonBoxBuyCount", "Count_5");
                
				// The three tower-style dungeons restart at Wave_1 with three entries each. Their
				// HP is reloaded from the level-1 rows of the Wave, Tree and Gold XML tables.
				csPlayerSecure.GetInstance().SetString("WaveStage", "Wave_1");
				csPlayerSecure.GetInstance().SetString("WaveEnterCount", "Count_3");
				
				Dictionary<string, string> CurrentWaveInfo = csPlayerInfoManager.GetInstance().GetXmlData("Wave", "1");
				csPlayerSecure.GetInstance().SetString("CastleCurrentHp", CurrentWaveInfo["Hp"]);
				
				csPlayerSecure.GetInstance().SetString("RandomHeroAddHero", "Hero_0");
				
				csPlayerSecure.GetInstance().SetString("TreeStage", "Wave_1");
				csPlayerSecure.GetInstance().SetString("TreeEnterCount", "Count_3");
				
				Dictionary<string, string> CurrentTreeInfo = csPlayerInfoManager.GetInstance().GetXmlData("Tree", "1");
				csPlayerSecure.GetInstance().SetString("TreeCurrentHp", CurrentTreeInfo["Hp"]);

                csPlayerSecure.GetInstance().SetString("GoldTopStage", "Wave_1");
                csPlayerSecure.GetInstance().SetString("GoldTopEnterCount", "Count_3");

                Dictionary<string, string> CurrentGoldTopInfo = csPlayerInfoManager.GetInstance().GetXmlData("Gold", "1");
                csPlayerSecure.GetInstance().SetString("GoldTopCurrentHp", CurrentGoldTopInfo["Hp"]);

                //이벤트 던전 리셋 체크
                csPlayerSecure.GetInstance().SetString("ChristmasBossCount", "Count_10");
                csPlayerSecure.GetInstance().SetString("NewYearBossCount", "Count_10");
                csPlayerSecure.GetInstance().SetString("ValentineBossCount", "Count_5");
                csPlayerSecure.GetInstance().SetString("HalloweenBossCount", "Count_10");
                csPlayerSecure.GetInstance().SetString("GoblinBossCount", "Count_5");
                csPlayerSecure.GetInstance().SetString("QuartzBossCount", "Count_3");
                
				// Dungeon tickets are seeded only when missing, so tickets left over carry across
				// days.
				string TicketCount = csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
				if(TicketCount == string.Empty)
				{
					csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_3");
				}
                // 럭키박스
                csPlayerSecure.GetInstance().SetString("LuckBoxStage_1_Clear", "N");
                csPlayerSecure.GetInstance().SetString("LuckBoxStage_2_Clear", "N");
                csPlayerSecure.GetInstance().SetString("LuckBoxStage_3_Clear", "N");
                csPlayerSecure.GetInstance().SetString("LuckBoxStage_4_Clear", "N");
                csPlayerSecure.GetInstance().SetString("LuckBoxStage_5_Clear", "N");
                // All five lucky-box stages are marked not cleared and three entries are granted.
                csPlayerSecure.GetInstance().SetString("LuckBoxEnterCount", "Count_3");

				csPlayerSecure.GetInstance().SetString("WaveGetGem", "Count_0");
            	csPlayerSecure.GetInstance().SetString("WaveGetHonor", "Count_0");
            	csPlayerSecure.GetInstance().SetString("WaveClearCount", "Count_0");

                // The all-clear flags for the three dungeons reset together with their stages.
                csPlayerSecure.GetInstance().SetString("WaveStageAllClear", "N");
                csPlayerSecure.GetInstance().SetString("TreeStageAllClear", "N");
                csPlayerSecure.GetInstance().SetString("GoldTopStageAllClear", "N");
				// 6.4.0 퀘스트 12개 -> 8개
                int QuestCount = csPlayerInfoManager.GetInstance().GetQuestCount();

                // The refill is the daily cap of 8 minus the quests already held. For example,
                // GetQuestCount returning 3 sets QuestCount to 5, and a count above 8 is stored as
                // a negative number.
                QuestCount = 8 - QuestCount;
                csCashItemInfoManager.GetInstance().SetItemCount("QuestCount", QuestCount.ToString());
                

				csPlayerSecure.GetInstance().SetString("UnityAddHonorCount", "Count_3");
				
                // Daily charge counts are set here. They differ from InitHeroData, which starts
                // AddArbeitCountChargeCount at 10.
                csCashItemInfoManager.GetInstance().SetItemCount("AddArbeitCountChargeCount", "6");
				csCashItemInfoManager.GetInstance().SetItemCount("HeroSpeedUpChargeCount", "12");
                csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenCount", "Count_10");
				csPlayerSecure.GetInstance().SetString("OneDayRewardState", "N");
				csPlayerSecure.GetInstance().SetString("GetMonthGemState", "N");
	
				// Each of the nine work counts is refilled from the Count value of its Item_Type_
				// row in the Arbeit XML.
				for(int i = 1; i <= 9; i++)
				{
					Dictionary<string, string> TempInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", "Item_Type_" + i.ToString());
					csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_" + i.ToString(), TempInfo["Count"]);					
				}
				
				// HeroPackCount is set to Count_3 only when it is still missing. Otherwise the
				// monthly reset above is the only place that restores it.
				string StrHeroPackCount = csPlayerSecure.GetInstance().GetString("HeroPackCount");
				StrHeroPackCount = StrHeroPackCount.Replace("Count_", string.Empty);
				if(StrHeroPackCount == string.Empty)
				{
					csPlayerSecure.GetInstance().SetString("HeroPackCount", "Count_3");
				}

				// NewPlayerGetState is reset daily. ReadyToMoveScene also sets it to N for a new
				// save.
				csPlayerSecure.GetInstance().SetString("NewPlayerGetState", "N");
            }

            PetState();
        }
    }

    void PetState()
    {
        StartCoroutine(PetStateFromServer());
    }

    /// <summary>
    /// Rebuilds the three Pet_n_BuyState flags from the server's list of owned pets. With no user
    /// id, all three are set to N without a request. An empty reply leaves the flags as they were
    /// and does not go on to QuitTimeReward.
    /// </summary>
    public IEnumerator PetStateFromServer()
    {
        string Uid = csStringUtill.GetUniqueKeyCloud();
        if (Uid != string.Empty)
        {
            WWW _url = new WWW("http://api.game.example:8888/pet/getPets?userId=" + Uid);
            yield return _url;
            if (_url.text != string.Empty)
            {
                JSONObject JsonTemp = new JSONObject(_url.text);
                List<string> PetState = new List<string>();
                // Collects each pet's KEY with quotes removed. The flags are cleared only after
                // the whole list has been read.
                for (int i = 0; i < JsonTemp.GetField("pets").Count; i++)
                {
                    PetState.Add(JsonTemp.GetField("pets")[i].GetField("KEY").ToString().Replace("\"", string.Empty));
                }

                csPlayerSecure.GetInstance().SetString("Pet_0_BuyState", "N");
                csPlayerSecure.GetInstance().SetString("Pet_1_BuyState", "N");
                csPlayerSecure.GetInstance().SetString("Pet_2_BuyState", "N");
                for (int i = 0; i < PetState.Count; i++)
                {
                    // Server keys are one-based, so KEY 1 marks Pet_0 and KEY 3 marks Pet_2. A key
                    // that does not parse as an integer throws here.
                    int Index = int.Parse(PetState[i]);
                    Index--;
                    csPlayerSecure.GetInstance().SetString("Pet_" + Index.ToString() + "_BuyState", "Y");
                }
                QuitTimeReward();
            }
        }
        else 
        {
            csPlayerSecure.GetInstance().SetString("Pet_0_BuyState", "N");
            csPlayerSecure.GetInstance().SetString("Pet_1_BuyState", "N");
            csPlayerSecure.GetInstance().SetString("Pet_2_BuyState", "N");
            QuitTimeReward();
        }
    }

    /// <summary>
    /// Grants an offline reward from the gap between csTimerCheckedUtill.GetTime and the saved
    /// QuitServerTime. Either value being 0, as with a missing QuitServerTime or no server time
    /// yet, leaves QuitRewardState at N. This is the end of the server chain.
    /// </summary>
    void QuitTimeReward()
    {
        csPlayerSecure.GetInstance().SetString("QuitRewardState", "N");
        string StrTime = csPlayerSecure.GetInstance().GetString("QuitServerTime");
        StrTime = StrTime.Replace("Time_", string.Empty);
        if (StrTime == string.Empty)
        {
            StrTime = "0";
        }
        int QuitTime = int.Parse(StrTime);
        int Time = csTimerCheckedUtill.GetInstance().GetTime();
        if (Time > 0 && QuitTime > 0)
        {
            // One reward unit is earned per full 7200 of the gap, capped at 1600. For example, a
            // gap of 15000 gives 15000 / 7200 = 2 with integer division, and a gap under 7200
            // earns nothing.
            int QuitReward = Time - QuitTime;
            Debug.Log("QuitTime === " + QuitReward.ToString());
            if (QuitReward >= 7200)
            {
                QuitReward = (int)(QuitReward / 7200);
                if (QuitReward > 1600)
                {
                    QuitReward = 1600;
                }
                csPlayerSecure.GetInstance().SetString("QuitRewardCount", "Count_" + QuitReward);
                csPlayerSecure.GetInstance().SetString("QuitRewardState", "Y");
            }
        }

		Debug.Log("Loading Close");		
		// Closing the loader and setting mPlay here is what finally lets ButtonActionStart act.
		mLoading.CloseLoading();
		mPlay = true;
    }

    public void LoginResult(Dictionary<string, string> _result)
    {
        // The work is queued through SceneLoom onto the main thread, so the Unity calls inside run
        // there whatever thread delivered the result.
        SceneLoom.GetInstance().Loom.QueueOnMainThread(() =>
        {
            Debug.Log("LoginResult");
            // Only RESULT equal to SUCCESS moves on to ReadyToMoveScene. A missing RESULT key or
            // any other value starts login setup again through GoogleCheck.
            if (_result.ContainsKey("RESULT"))
            {
                Debug.Log("LoginResult=========" + _result["RESULT"]);
                if (_result["RESULT"] == "SUCCESS") 
                {
                    Debug.Log("로그인 완료");
                    ReadyToMoveScene();
                }
                else
                {
                    Debug.Log("로그인 안됨");
                    GoogleCheck();
                }
            }
            else 
            {
                Debug.Log("로그인 안됨");
                GoogleCheck();
            }
        });
    }

	void ReadyToMoveScene()
	{
        Debug.Log("ReadyToMoveScene Start");
        // Twitter state is reset on every start, for both new and returning players.
        csPlayerSecure.GetInstance().SetString("TwitterState", "N");

		// 지역 신청 이벤트 스킬 리셋
		csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "N");

		// Damage labels and box push default to Y only when they were never set, so a player's N
		// is kept.
		string Label = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		if(Label == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString("DamageLabelState", "Y");
		}
		string BoxPush = csPlayerSecure.GetInstance().GetString("BoxPushState");
		if(BoxPush == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString("BoxPushState", "Y");
		}
        // The house inventory is kept at one slot or more whenever it reads exactly "0".
        string ShopItemCount = csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount");
        if (ShopItemCount == "0")
        {
            csCashItemInfoManager.GetInstance().SetItemCount("HouseItemInventoryCount", "1");
        }

        string Tutorial = csPlayerSecure.GetInstance().GetString("TutorialSate");
        string HeroSlotOpen = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_0");
        // The save counts as new unless both TutorialSate and OpenHeroButtonSlot_0 are Y. A new
        // save is wiped and reseeded through InitHeroData, and a returning save is repaired and
        // continues straight to DataVersionCheck.
        if (HeroSlotOpen != "Y" || Tutorial != "Y")
        {
            // The saved language is read before ClearAllDataReload so it can be written back after
            // the wipe. It takes priority over a code passed into CustomStart.
            string Language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");            
            if (Language != string.Empty)
            {
                mSelectLanguage = Language;
            }
            csPlayerInfoManager.GetInstance().ResetHeroInfo();
            csDataReadWriteManager.GetInstance().ClearAllDataReload();
            // The seeding is delayed 0.3 seconds, but the flags below are written at once, before
            // InitHeroData runs. InitHeroData then starts the server chain for this branch.
            Invoke("InitHeroData", 0.3f);
            mIsFirst = true;
            if (mSelectLanguage != string.Empty)
            {
                Debug.Log("Select Language === " + mSelectLanguage);
                csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", mSelectLanguage);
            }
            csPlayerSecure.GetInstance().SetString("IntroSceneState", "Y");
            csPlayerSecure.GetInstance().SetString("NewPlayerGetState", "N");
            // Marks the new-player state with a zero claim count. InitHeroData does not touch
            // these keys.
            csPlayerSecure.GetInstance().SetString("NewPlayerState", "Y");
            csPlayerSecure.GetInstance().SetString("NewPlayerGetCount", "Count_0");
        }
        else 
        {
            // Returning-player path: it resets per-session flags, moves the player off special
            // maps and fills in missing black-market stock before the server chain.
            csPlayerSecure.GetInstance().SetString("TodaySuccess", "N");
            //#### 몬트리올 6차 업데이트 : 맥시밀리안 1차 방어 맵 리셋되면 스테이지 리셋 추가
            string Map6_25Clear = csPlayerSecure.GetInstance().GetString("Map_6_25_State");
            // If Map_6_25_State is Y, map 7 is set back to Ready on every start.
            if (Map6_25Clear == "Y")
            {
                csPlayerSecure.GetInstance().SetString("MapState_7", "Ready");
            }
			csPlayerSecure.GetInstance().SetString("MacroQuestFailCount", "Count_0");
			csPlayerSecure.GetInstance().SetString("IntroSceneState", "Y");
		
			string MapNumber = csPlayerSecure.GetInstance().GetString("MapNumber");
			MapNumber = MapNumber.Replace("Number_", string.Empty);
            // Maps 11 and 30 are not kept as the current map on restart; play returns to the map
            // after AgoMapNumber. Values 6, 7, 10 and 11 fall back to 0. For example, Number_11
            // with AgoMapNumber Number_3 gives MapState_3 = Battle and MapNumber Number_4, while
            // Number_6 gives MapState_0 and Number_1. AgoMapNumber must hold Number_ followed by a
            // number.
            if (MapNumber == "11" || MapNumber == "30")
			{
				string StrAgoMapNumber = csPlayerSecure.GetInstance().GetString("AgoMapNumber");
				StrAgoMapNumber = StrAgoMapNumber.Replace("Number_", string.Empty);
				int AgoMapNumber = int.Parse(StrAgoMapNumber);
				if(AgoMapNumber == 6 || AgoMapNumber == 10 || AgoMapNumber == 11 || AgoMapNumber == 7)
				{
					AgoMapNumber = 0;
				}
                // Leaving map 11 also puts map 10 into Wait.
                if (MapNumber == "11")
                {
                    csPlayerSecure.GetInstance().SetString("MapState_10", "Wait");
                }
				csPlayerSecure.GetInstance().SetString("MapState_" + AgoMapNumber.ToString(), "Battle");
				csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + (AgoMapNumber + 1).ToString());
				csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
			}		 
            else if (MapNumber == "12" || MapNumber == "7" || MapNumber == "8" || MapNumber == "20" || MapNumber == "40")
			{
				// Maps 12, 7, 8, 20 and 40 also return to the map after AgoMapNumber, with 19
				// added to the values that fall back to 0. Leaving map 7 also readies map 6, and
				// leaving map 8 readies map 7.
				string StrAgoMapNumber = csPlayerSecure.GetInstance().GetString("AgoMapNumber");
				StrAgoMapNumber =  StrAgoMapNumber.Replace("Number_", string.Empty);
				int AgoMapNumber = int.Parse(StrAgoMapNumber);
				if(AgoMapNumber == 6 || AgoMapNumber == 10 || AgoMapNumber == 11 || AgoMapNumber == 7 || AgoMapNumber == 19)
				{
					AgoMapNumber = 0;
				}
				csPlayerSecure.GetInstance().SetString("MapState_" + StrAgoMapNumber, "Battle");
				csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + (AgoMapNumber + 1).ToString());
				csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");

                if (MapNumber == "7")
                {
                    csPlayerSecure.GetInstance().SetString("MapState_6", "Ready");
                }
                if (MapNumber == "8")
                {
                    csPlayerSecure.GetInstance().SetString("MapState_7", "Ready");
                }
			}
            // Maps 11, 29 and 39 are set to Ready on every returning start, and a Battle state on
            // map 10 is lowered to Wait.
            csPlayerSecure.GetInstance().SetString("MapState_11", "Ready");
            csPlayerSecure.GetInstance().SetString("MapState_29", "Ready");
            csPlayerSecure.GetInstance().SetString("MapState_39", "Ready");
            string Map10State = csPlayerSecure.GetInstance().GetString("MapState_10");
            if (Map10State == "Battle")
            {
                csPlayerSecure.GetInstance().SetString("MapState_10", "Wait");
            } 
			
			// A non-zero Class__MaxLevelPlus is copied into Class_C_MaxLevelPlus and then zeroed,
			// so the transfer happens only once.
			string Plus = csCashItemInfoManager.GetInstance().GetItemCount("Class__MaxLevelPlus");
			if(Plus != "0")
			{
				csCashItemInfoManager.GetInstance().SetItemCount("Class_C_MaxLevelPlus", Plus);
				csCashItemInfoManager.GetInstance().SetItemCount("Class__MaxLevelPlus", "0");
			}			
			
			// Black-market stock is created only when Black_Honor_Count is missing. It uses the
			// same ranges as InitHeroData: 3000 to 9000 honor, 20 to 80 gems and three random box
			// types.
			string Test = csPlayerSecure.GetInstance().GetString("Black_Honor_Count");
			if(Test == string.Empty)
			{
				int rnd = UnityEngine.Random.Range(0, 3);
				rnd = 3000 + (3000 * rnd);
				csPlayerSecure.GetInstance().SetString("Black_Honor_Count", "Count_" + rnd.ToString());
				int rndGem = UnityEngine.Random.Range(1, 8);
				rndGem = 10 + (10 * rndGem);
				csPlayerSecure.GetInstance().SetString("Black_Gem_Count", "Count_" + rndGem.ToString());
				
				for(int i = 0; i < 3; i++)
				{
					csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + i.ToString(), "N");
					
					int num = UnityEngine.Random.Range(0, 3);
					string type = string.Empty;
					if(num == 0 )
					{
						type = "Devil";
					}
					else if(num == 1)
					{
						type = "Angel";
					}
					else 
					{
						type = "Hero";
					}
					csPlayerSecure.GetInstance().SetString("Black_Box_Type_" + i.ToString(), type);
				}
			}

            // Per-session battle and display state is cleared before the server chain starts.
            csPlayerSecure.GetInstance().SetString("DragonState", "N");
            csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_0");
            csPlayerSecure.GetInstance().SetString("UnityAdsViewState", "N");
			csPlayerSecure.GetInstance().SetString("WaveGetGem", "Count_0");
            csPlayerSecure.GetInstance().SetString("WaveGetHonor", "Count_0");
            csPlayerSecure.GetInstance().SetString("ShowItemDevelopState", "N");
            Debug.Log("ReadyToMoveScene End");
            // Returning players enter the server chain directly, without the delayed seeding used
            // for new saves.
            DataVersionCheck();
        }
	}

    void ChargeCountSetting()
    {
        // One-time setting guarded by the Update_8_31 flag. The first call sets
        // HeroSpeedUpChargeCount to 12 and UnityAddBoxOpenCount to Count_10, and later calls
        // change nothing.
        string UpdateSet = csPlayerSecure.GetInstance().GetString("Update_8_31");
        if (UpdateSet != "Y")
        {
            csPlayerSecure.GetInstance().SetString("Update_8_31", "Y");
            csCashItemInfoManager.GetInstance().SetItemCount("HeroSpeedUpChargeCount", "12");
            csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenCount", "Count_10");
        }        
    }
}

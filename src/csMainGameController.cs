using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game hub on the root object "MainController" of the house, battle, dragon and PvP scenes.
/// It holds the mode controllers of the running scene (the others stay null), the popup registry,
/// the HUD anchors and labels, and opens the popups that several screens share.
/// </summary>
public class csMainGameController : csEventReceiver
{
    // Popups and messages.
    public csPopupController mPopupController;
    public csSystemMessageController mSysMessageController;
    public csMessagePopup mMessagePopup;
    public bool mPopupState;

    // Mode controllers: only those of the running scene are present.
    public csEnemyCreateController mEnemyCreateController;
    public csHeroSkillController mSkillController;
    public csWantedController mWantedController;
    public csHeroEnemySkillController mWantedSkillController;
    public csPvPController mPvpController;
    public csPvpSkillController mPvpSkillController;
    public csDragonMapController mDragonController;
    public csHeroDragonSkillController mDragonSkillController;
    public csHouseController mHouseController;
    public csArbeitController mArbeitController;

    public csHeroButtonController mHeroButtonController;
    public csItemButtonController mItemButtonController;
    public csMapButtonController mMapButtonController;
    public csBottomTapController mBottomTapController;
    public csPetController mPetController;
    public csTutorialController mTutorialListener;

    public bool mIsDragon;
    public bool mPvpState;

    // Anchors and HUD objects.
    public Transform mUiRoot;
    public Transform mAnchor_Center;
    public Transform mDamagePanel;
    public Transform mChestAnchor;
    public Transform mUiCameraTransform;
    public UIGrid mDragGrid;
    public GameObject mUnderBlackCover;
    public Animator mSceneMoveAnim;

    public UILabel mGoldLabel;
    public UILabel mGemLabel;
    public UILabel mHonorLabel;
    public UILabel mRainBowLabel;
    public UILabel mDarkGemLabel;

    public GameObject mTapMapNewObj;
    public GameObject mTapItemNewObj;

    public GameObject mRightChristmasButton;
    public UILabel mRightChristmasCount;
    public GameObject mRightNewYearButton;
    public GameObject mRightHalloweenButton;
    public GameObject mRightValentineButton;
    public GameObject mRightGoblinButton;
    public UILabel mRightGoblinCountLabel;
    public GameObject mRightQuartzButton;
    public UILabel mRightQuartzCountLabel;

    // Tutorial targets.
    public GameObject mTutorial_2_Obj;
    public GameObject mTutorial_3_Obj;
    public GameObject mTutorial_4_Obj;
    public GameObject mTutorial_5_Obj;
    public GameObject mTutorial_8_Obj;
    public GameObject mTutorial_9_Obj;

    // Doves: the white one brings a quest offer, the black one the salary deal.
    public GameObject mWhiteDoveObj;
    public UILabel mDoveTimeLabel;
    public bool mWhiteDoveState;
    public int mWhiteDoveMaxTime = 60;

    private csDealController mDealController;

    // The session's event popup chain is shown once per run of the game.
    private static bool mEventPopupShown = false;

    void Start()
    {
        csTimerCheckedUtill.GetInstance().mMainController = this;

        // Heroes still on a field when the last scene ended rest in their slots again.
        List<Dictionary<string, string>> heroList = csPlayerInfoManager.GetInstance().GetHeroInfo();
        for (int i = 0; i < heroList.Count; i++)
        {
            if (heroList[i]["BattleState"] == "Battle")
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(i, "BattleState", "Refresh");
            }
        }
        csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_0");
        if (mHeroButtonController != null)
        {
            mHeroButtonController.RefreshList();
        }

        RefreshCharge();

        if (csPlayerSecure.GetInstance().GetString("HeroSpeedUpState") == "Y")
        {
            Invoke("HeroSpeedUpTimeRefresh", 1f);
        }

        if (csPlayerSecure.GetInstance().GetString("BoxAutoOpenState") == "Y")
        {
            Invoke("AutoBoxOpenRefresh", 1f);
        }

        string tutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
        if (tutorialState == "Y")
        {
            mWhiteDoveState = true;

            if (csPlayerSecure.GetInstance().GetString("WhiteDoveCreateState") == "Y")
            {
                WhiteDoveCreate();
            }
            else if (int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount")) > 0)
            {
                WhiteDoveCreateSetting();
            }

            if (csPlayerSecure.GetInstance().GetString("BlackDoveCreateState") == "Y")
            {
                BlackDoveCreate();
            }

            if (!mEventPopupShown && mHouseController != null)
            {
                mEventPopupShown = true;
                ButtonActionEventPopup();
            }
        }
        else if (mTutorialListener != null)
        {
            // First run on the battle field: the tutorial starts with the scene.
            mTutorialListener.Listener("TutorialStart");
        }
    }

    void OnApplicationPause(bool _pause)
    {
        if (_pause)
        {
            csPlayerSecure.GetInstance().SetString("QuitServerTime", "Time_" + csTimerCheckedUtill.GetInstance().GetTime());
        }
    }

    void OnApplicationQuit()
    {
        OnApplicationPause(true);
    }

    //=============================
    // Messages and HUD
    //=============================

    public void ShowSysMessage(string _message, float _time)
    {
        mSysMessageController.ShowSysMessage(_message, _time);
    }

    public void ShowMessagePopup(string _message, csEventReceiver _listener, string _tag, string _buttonText)
    {
        mMessagePopup.ShowMessage(_message, _listener, _tag, _buttonText);
    }

    /// <summary>
    /// Redraws the currency labels of the HUD.
    /// </summary>
    public void RefreshCharge()
    {
        mGoldLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold");
        mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
        mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
        mRainBowLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");
        mDarkGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentDarkGem");
    }

    /// <summary>
    /// Gold collected from a hero: the counter is redrawn once the coin has flown to it.
    /// </summary>
    public void GetGoldInvoke(int _gold)
    {
        if (!IsInvoking("RefreshCharge"))
        {
            Invoke("RefreshCharge", 0.5f);
        }
    }

    /// <summary>
    /// Redraws the "(owned/slots)" count of one bottom tab: "Hero", "Item" or "Map".
    /// </summary>
    public void TapCountRefresh(string _tab)
    {
        if (mBottomTapController == null)
        {
            return;
        }

        if (_tab == "Hero")
        {
            mBottomTapController.HeroCount();
        }
        else if (_tab == "Item")
        {
            mBottomTapController.ItemCount();
        }
        else if (_tab == "Map")
        {
            mBottomTapController.MapCount();
        }
    }

    public void HeroItemRefresh()
    {
        if (mItemButtonController != null)
        {
            mItemButtonController.RefreshList();
        }
        TapCountRefresh("Item");
    }

    public void UnderCoverOff()
    {
        mUnderBlackCover.SetActive(false);
    }

    /// <summary>
    /// Tutorial lock: every button under _root is enabled when _active, otherwise only the one named
    /// _name stays enabled.
    /// </summary>
    public void FindHeirachyTransform(Transform _root, bool _active, string _name)
    {
        for (int i = 0; i < _root.childCount; i++)
        {
            Transform child = _root.GetChild(i);

            UIButton button = child.GetComponent<UIButton>();
            if (button != null)
            {
                button.enabled = _active || child.name == _name;
            }

            FindHeirachyTransform(child, _active, _name);
        }
    }

    //=============================
    // Deaths
    //=============================

    public void EnemyDie(GameObject _enemy)
    {
        if (mEnemyCreateController != null)
        {
            mEnemyCreateController.EnemyDie(_enemy);
        }
    }

    /// <summary>
    /// The living heroes of a raid or hunt go back to their slots as csHeroBase.InBottomSlot does on
    /// the field: damaged ones to Refresh, the others to BattleReady. The next scene's Start zeroes
    /// the battle count.
    /// </summary>
    public void HeroReturnToSlot(List<GameObject> _heroList)
    {
        for (int i = 0; i < _heroList.Count; i++)
        {
            csHeroBase hero = _heroList[i].GetComponent<csHeroBase>();
            if (hero.mDie)
            {
                continue;
            }
            if (hero.mCurrHp < hero.mMaxHp)
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(hero.mIndex, "BattleState", "Refresh");
            }
            else
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(hero.mIndex, "BattleState", "BattleReady");
            }
        }
    }

    /// <summary>
    /// Takes a dead or withdrawn hero off the running mode's hero list. PvP heroes report to the
    /// PvP controller themselves.
    /// </summary>
    public void HeroDie(GameObject _hero)
    {
        if (mEnemyCreateController != null)
        {
            mEnemyCreateController.HeroDie(_hero);
        }
        else if (mWantedController != null)
        {
            mWantedController.mHeroObj.Remove(_hero);
        }
        else if (mDragonController != null)
        {
            mDragonController.mHeroList.Remove(_hero);
        }

        // The hero's bar goes with it, and its slot shows it back (resting, waiting or dead).
        csHeroBase hero = _hero.GetComponent<csHeroBase>();
        if (hero.mProgressController != null)
        {
            Destroy(hero.mProgressController.gameObject);
        }
        if (mHeroButtonController != null)
        {
            mHeroButtonController.RefreshList(true);
        }
    }

    /// <summary>
    /// Called when the server time arrives: the revive timers of dead heroes are settled against it.
    /// </summary>
    public void HeroDieTimeSetting()
    {
        if (mHeroButtonController != null)
        {
            mHeroButtonController.DieServerTime();
            mHeroButtonController.DieTimeRefresh();
        }
    }

    //=============================
    // Boxes
    //=============================

    /// <summary>
    /// Stores a chest of class _class in the extra box slots or the item slots. The key is
    /// Box_[_mapNumber]_[grade]; _noTime makes a box that opens at once. Returns false, with a
    /// message, when no slot is free.
    /// </summary>
    public bool BoxGet(GameObject _chest, string _class, int _mapNumber, string _mapName, bool _noTime)
    {
        string boxType = string.Empty;

        if (csPlayerSecure.GetInstance().GetString("GetIncentiveState_12") == "Y")
        {
            string openAddBox = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount").Replace("Count_", string.Empty);
            if (openAddBox == string.Empty)
            {
                openAddBox = "1";
            }

            if (int.Parse(openAddBox) > int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox")))
            {
                boxType = "AddBox";
            }
        }

        if (boxType == string.Empty)
        {
            int openSlot = int.Parse(csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount").Replace("Count_", string.Empty));
            int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
            int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

            if (openSlot > boxCount + itemCount)
            {
                boxType = "Box";
            }
        }

        if (boxType == string.Empty)
        {
            ShowSysMessage(LO.UILabelString("Text_1_122"), 3f);
            return false;
        }

        string sprite = BoxSpriteName(_class);

        Dictionary<string, string> boxInfo = new Dictionary<string, string>();
        boxInfo.Add("Key", "Box_" + _mapNumber.ToString() + "_" + BoxGrade(_class));
        boxInfo.Add("Class", _class);
        boxInfo.Add("Name", _mapName);
        boxInfo.Add("Top", sprite + "_2");
        boxInfo.Add("Bottom", sprite + "_1");
        boxInfo.Add("OpenState", "Ready");
        boxInfo.Add("OpenIngTime", "0");
        boxInfo.Add("StartServerTime", "0");
        boxInfo.Add("EndTime", _noTime ? "0" : BoxOpenTime(_class));
        boxInfo.Add("OpenBoxPushIndex", "0");

        csGameInfoController.GetInstance().AddItemInfo(boxType, boxInfo, false);

        if (_chest != null)
        {
            Destroy(_chest);
        }

        if (mPopupController.mAddBoxPopupController != null)
        {
            mPopupController.mAddBoxPopupController.RefreshList();
        }

        if (mBottomTapController != null && mBottomTapController.mSelectIndex != 1)
        {
            mTapItemNewObj.SetActive(true);
        }

        HeroItemRefresh();

        return true;
    }

    /// <summary>
    /// Grade number of the box key: C 1 … SS 5; the special classes count within their own map.
    /// </summary>
    string BoxGrade(string _class)
    {
        switch (_class)
        {
            case "C": return "1";
            case "B": return "2";
            case "A": return "3";
            case "S": return "4";
            case "SS": return "5";
            case "W": return "5";
            case "X": return "5";
            case "XX": return "6";
            case "Y": return "7";
            case "D_R": return "1";
            case "D_B": return "2";
            case "D_W": return "3";
            case "D_G": return "4";
            case "DDR": return "5";
            case "D_E": return "6";
            case "J_D": return "2";
        }
        return "1";
    }

    /// <summary>
    /// Chest art, one grade lower than the class letter as on the chest button.
    /// </summary>
    string BoxSpriteName(string _class)
    {
        switch (_class)
        {
            case "C": return "box_D";
            case "B": return "box_C";
            case "A": return "box_B";
            case "S": return "box_A";
            case "SS": return "box_S";
            case "D_R": return "box_R";
            case "DDR": return "box_R";
            case "D_B": return "box_DB";
            case "D_G": return "box_G";
            case "D_W": return "box_DW";
            case "D_E": return "box_A";
            case "J_E": return "box_J";
            case "J_D": return "box_J";
            case "PVP": return "box_P";
        }
        return "box_" + _class;
    }

    /// <summary>
    /// Seconds a box of the class takes to open.
    /// </summary>
    string BoxOpenTime(string _class)
    {
        switch (_class)
        {
            case "C": return "900";
            case "B": return "1800";
            case "A": return "3600";
            case "S": return "7200";
        }
        return "10800";
    }

    /// <summary>
    /// Saves the game after a box was opened.
    /// </summary>
    public void BoxOpenSaveData()
    {
        csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
    }

    /// <summary>
    /// Starts the 24-hour automatic box opening: while it runs, every box waiting in the item slots
    /// starts its countdown by itself.
    /// </summary>
    public void AutoBoxOpenStart()
    {
        csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_0");

        if (!IsInvoking("AutoBoxOpenRefresh"))
        {
            Invoke("AutoBoxOpenRefresh", 1f);
        }
    }

    void AutoBoxOpenRefresh()
    {
        if (csPlayerSecure.GetInstance().GetString("BoxAutoOpenState") != "Y")
        {
            return;
        }

        string ingTime = csPlayerSecure.GetInstance().GetString("AutoBoxOpenIngTime").Replace("Time_", string.Empty);
        if (ingTime == string.Empty)
        {
            ingTime = "0";
        }

        int ing = int.Parse(ingTime) + 1;
        csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_" + ing.ToString());

        if (ing >= 24 * 3600)
        {
            csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "N");
            return;
        }

        if (mItemButtonController != null)
        {
            List<Dictionary<string, string>> boxList = csGameInfoController.GetInstance().GetItemTypeList("Box");
            for (int i = 0; i < boxList.Count; i++)
            {
                if (boxList[i]["OpenState"] == "Ready")
                {
                    mItemButtonController.mListButton[i].BoxOpen();
                }
            }
        }

        Invoke("AutoBoxOpenRefresh", 1f);
    }

    //=============================
    // Ads and auto features
    //=============================

    /// <summary>
    /// The rewarded ad has ended: grants what UnityAddState says it was shown for.
    /// </summary>
    public void UnityAddEnd()
    {
        string state = csPlayerSecure.GetInstance().GetString("UnityAddState");

        if (state == "BoxOpen")
        {
            string count = csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenCount").Replace("Count_", string.Empty);
            if (count == string.Empty)
            {
                count = "10";
            }
            csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenCount", "Count_" + (int.Parse(count) - 1).ToString());

            int index = int.Parse(csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenListIndex").Replace("Index_", string.Empty));
            if (mItemButtonController != null)
            {
                mItemButtonController.mListButton[index].UnityAddEnd();
            }
        }
        else if (state == "HeroSpeedUp")
        {
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200");
            RefreshHeroSpeedUp(true);
        }
        else if (state == "AutoSkill")
        {
            AutoSkillUnityAdsOn();
        }
        else if (state == "Respawn")
        {
            int index = int.Parse(csPlayerSecure.GetInstance().GetString("UnityAddRespawnIndex").Replace("Index_", string.Empty));
            if (mHeroButtonController != null)
            {
                mHeroButtonController.mListButton[index].AllRespawn();
            }
        }

        csPlayerSecure.GetInstance().SetString("UnityAddState", "NULL");
    }

    public void AutoSkillUnityAdsOn()
    {
        csPlayerSecure.GetInstance().SetString("SkillAutoState", "Y");
    }

    public void ButtonActionSkillOff()
    {
        csPlayerSecure.GetInstance().SetString("SkillAutoState", "N");
    }

    /// <summary>
    /// Switches the speed-up of the heroes on the field. Switching it on restarts the count of
    /// HeroSpeedUpIngTime towards HeroSpeedUpTime.
    /// </summary>
    public void RefreshHeroSpeedUp(bool _state)
    {
        List<GameObject> heroList = null;
        if (mEnemyCreateController != null)
        {
            heroList = mEnemyCreateController.mHeroObj;
        }
        else if (mWantedController != null)
        {
            heroList = mWantedController.mHeroObj;
        }
        else if (mDragonController != null)
        {
            heroList = mDragonController.mHeroList;
        }

        if (heroList != null)
        {
            for (int i = 0; i < heroList.Count; i++)
            {
                heroList[i].GetComponent<csHeroBase>().RefreshSpeedUp(_state);
            }
        }

        if (_state)
        {
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpIngTime", "Time_0");
            if (!IsInvoking("HeroSpeedUpTimeRefresh"))
            {
                Invoke("HeroSpeedUpTimeRefresh", 1f);
            }
        }
    }

    void HeroSpeedUpTimeRefresh()
    {
        if (csPlayerSecure.GetInstance().GetString("HeroSpeedUpState") != "Y")
        {
            return;
        }
        if (csPlayerSecure.GetInstance().GetString("HeroSpeedUpState_Always") == "Y")
        {
            return;
        }

        string ingTime = csPlayerSecure.GetInstance().GetString("HeroSpeedUpIngTime").Replace("Time_", string.Empty);
        if (ingTime == string.Empty)
        {
            ingTime = "0";
        }
        int ing = int.Parse(ingTime) + 1;
        csPlayerSecure.GetInstance().SetString("HeroSpeedUpIngTime", "Time_" + ing.ToString());

        int endTime = int.Parse(csPlayerSecure.GetInstance().GetString("HeroSpeedUpTime").Replace("Time_", string.Empty));
        if (ing >= endTime)
        {
            HeroSpeedUpTimeOut();
        }
        else
        {
            Invoke("HeroSpeedUpTimeRefresh", 1f);
        }
    }

    public void HeroSpeedUpTimeOut()
    {
        if (IsInvoking("HeroSpeedUpTimeRefresh"))
        {
            CancelInvoke("HeroSpeedUpTimeRefresh");
        }

        csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "N");
        csPlayerSecure.GetInstance().SetString("HeroSpeedUpIngTime", "Time_0");
        RefreshHeroSpeedUp(false);
    }

    //=============================
    // Popups
    //=============================

    /// <summary>
    /// Makes a popup from ui/_name under the centre anchor.
    /// </summary>
    GameObject CreatePopupObject(string _name)
    {
        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/" + _name, string.Empty);
        obj.transform.parent = mAnchor_Center;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }

    public void ShowHeroBuyPopup()
    {
        mPopupController.HeroBuyPopupCreate();
    }

    public void ShowHeroInfo(int _index)
    {
        mPopupState = true;

        csHeroInfoBookController heroInfo = CreatePopupObject("HeroBookPanel").GetComponent<csHeroInfoBookController>();
        heroInfo.mMainController = this;
        mPopupController.mPopupBase_1 = heroInfo;

        heroInfo.ShowHeroBookInfo(_index);
    }

    public void ButtonActionHouseInventory()
    {
        mPopupState = true;

        csHouseItemListController houseItem = CreatePopupObject("HouseItemPanel").GetComponent<csHouseItemListController>();
        houseItem.mMainController = this;
        mPopupController.mPopupBase_1 = houseItem;
    }

    public void ButtonActionDungeonEnterPopup()
    {
        mPopupState = true;

        csDungeonPopupController dungeon = CreatePopupObject("DungeonPanel").GetComponent<csDungeonPopupController>();
        dungeon.mMainController = this;
        mPopupController.mPopupBase_1 = dungeon;
    }

    public void ButtonActionBlackMarket()
    {
        mPopupState = true;

        csBlackMarketController blackMarket = CreatePopupObject("BlackMarketPanel").GetComponent<csBlackMarketController>();
        blackMarket.mMainController = this;
        mPopupController.mBlackMarketController = blackMarket;
        mPopupController.mPopupBase_1 = blackMarket;

        blackMarket.ShowMarket();
    }

    public void ButtonActionAddBox()
    {
        mPopupState = true;

        csAddBoxPopupController addBox = CreatePopupObject("AddBoxPanel").GetComponent<csAddBoxPopupController>();
        addBox.mMainController = this;
        addBox.mItemController = mItemButtonController;
        mPopupController.mAddBoxPopupController = addBox;
        mPopupController.mPopupBase_1 = addBox;

        addBox.RefreshList();
    }

    /// <summary>
    /// Starts the session's event popup chain: the quartz mine or the Valentine event when running,
    /// else the popup that would follow them. The chain ends at the daily login stamp.
    /// </summary>
    public void ButtonActionEventPopup()
    {
        mPopupState = true;

        if (csPlayerSecure.GetInstance().GetString("EVENT_QUARTZ") == "Y")
        {
            csQuartzmineController quartz = CreatePopupObject("QuartzminePanel").GetComponent<csQuartzmineController>();
            quartz.mMainController = this;
            mPopupController.mPopupBase_1 = quartz;
        }
        else if (csPlayerSecure.GetInstance().GetString("EVENT_VALENTINE") == "Y")
        {
            csValentinePopupController valentine = CreatePopupObject("ValentinePanel").GetComponent<csValentinePopupController>();
            valentine.mMainController = this;
        }
        else
        {
            mPopupController.SecondEventPopup();
        }
    }

    /// <summary>
    /// Once a day: pays the day's gems of a running month package and shows them.
    /// </summary>
    public void ShowOneDayReward()
    {
        csPlayerSecure.GetInstance().SetString("OneDayRewardState", "Y");

        if (csPlayerSecure.GetInstance().GetString("GemMonthState") == "Y" && csPlayerSecure.GetInstance().GetString("GetMonthGemState") != "Y")
        {
            csPlayerSecure.GetInstance().SetString("GetMonthGemState", "Y");

            string countString = csPlayerSecure.GetInstance().GetString("GemMonthCount").Replace("Count_", string.Empty);
            if (countString == string.Empty)
            {
                countString = "0";
            }
            int count = int.Parse(countString) - 1;
            if (count <= 0)
            {
                count = 0;
                csPlayerSecure.GetInstance().SetString("GemMonthState", "N");
            }
            csPlayerSecure.GetInstance().SetString("GemMonthCount", "Count_" + count.ToString());

            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "200");
            RefreshCharge();

            string stateCountText = LO.UILabelString("Text_1_297").Replace("[VALUE]", count.ToString());

            GameObject package = CreatePopupObject("DailyDiaPanel");
            package.GetComponent<csGoodsGetPopup>().SettingPopup(LO.UILabelString("Text_1_295"), LO.UILabelString("Text_1_296"), stateCountText, LO.UILabelString("Text_1_298"), "200", "Ui_Icon_Dia");

            csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
        }
    }

    /// <summary>
    /// Anti-macro check after long unattended play: a confirmation that has to be answered before
    /// the check starts counting again.
    /// </summary>
    public void MacroPopupCreate()
    {
        csTimerCheckedUtill.GetInstance().mMacroPopupState = false;

        csSlotBuyPopup popup = CreatePopupObject("SlotExtendPanel").GetComponent<csSlotBuyPopup>();
        popup.mMainController = this;
        popup.SettingListener(this, string.Empty, "MacroCheck", "MacroCheck", false);

        if (mPopupController.mPopupBase_1 == null)
        {
            mPopupController.mPopupBase_1 = popup;
        }
        else if (mPopupController.mPopupBase_2 == null)
        {
            mPopupController.mPopupBase_2 = popup;
        }
        else if (mPopupController.mPopupBase_3 == null)
        {
            mPopupController.mPopupBase_3 = popup;
        }
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "MacroCheck")
        {
            csTimerCheckedUtill.GetInstance().mMacroPoupIngTime = 0;
            csTimerCheckedUtill.GetInstance().mMacroPopupState = true;
            mPopupState = false;
        }
    }

    /// <summary>
    /// Kakao sharing has no counterpart here; the button does nothing.
    /// </summary>
    public void ButtonActionKakao()
    {
    }

    //=============================
    // Doves
    //=============================

    /// <summary>
    /// Sends the white dove with a quest offer after mWhiteDoveMaxTime seconds.
    /// </summary>
    public void WhiteDoveCreateSetting()
    {
        if (mWhiteDoveState)
        {
            if (IsInvoking("WhiteDoveCreate"))
            {
                CancelInvoke("WhiteDoveCreate");
            }
            Invoke("WhiteDoveCreate", mWhiteDoveMaxTime);
        }
    }

    void WhiteDoveCreate()
    {
        csPlayerSecure.GetInstance().SetString("WhiteDoveCreateState", "Y");
        mWhiteDoveObj.SetActive(true);
    }

    /// <summary>
    /// Tapping the white dove opens its quest offer.
    /// </summary>
    public void ButtonActionWhiteDove()
    {
        if (mPopupState)
        {
            return;
        }

        mWhiteDoveObj.SetActive(false);
        mPopupState = true;

        csQuestScrollController questScroll = CreatePopupObject("QuestScrollPanel").GetComponent<csQuestScrollController>();
        questScroll.mMainController = this;
        mPopupController.mPopupBase_1 = questScroll;

        questScroll.ShowQuestScroll();
    }

    /// <summary>
    /// The black dove arrives with the salary deal; tapping it opens the deal.
    /// </summary>
    public void BlackDoveCreate()
    {
        if (mDealController != null)
        {
            return;
        }

        mDealController = CreatePopupObject("DealPanel").GetComponent<csDealController>();
        mDealController.mMainController = this;
    }

    /// <summary>
    /// Shows the time left until the black dove.
    /// </summary>
    public void SettingDoveTime(int _time)
    {
        if (_time < 0)
        {
            _time = 0;
        }
        mDoveTimeLabel.text = (_time / 60).ToString("00") + ":" + (_time % 60).ToString("00");
    }

    //=============================
    // HUD buttons (wired in the scene layout)
    //=============================

    public void ButtonActionShop()
    {
        mPopupState = true;

        csShopController shop = CreatePopupObject("ShopPanel").GetComponent<csShopController>();
        shop.mMainController = this;
        mPopupController.mShopController = shop;
        mPopupController.mPopupBase_1 = shop;

        shop.ShowShop(0);
    }

    public void ButtonActionOption()
    {
        mPopupState = true;

        csOptionPopupSetting option = CreatePopupObject("OptionPanel").GetComponent<csOptionPopupSetting>();
        option.mMainController = this;
        mPopupController.mPopupBase_1 = option;
    }

    public void ButtonActionMail()
    {
        mPopupState = true;

        csMailPopupController mail = CreatePopupObject("MailPanel").GetComponent<csMailPopupController>();
        mail.mMainController = this;
        mPopupController.mPopupBase_1 = mail;
    }

    public void ButtonActionQuest()
    {
        mPopupState = true;
        mPopupController.mQuestNewObj.SetActive(false);

        csQuestPopupController quest = CreatePopupObject("QuestPanel").GetComponent<csQuestPopupController>();
        quest.mMainController = this;
        mPopupController.mPopupBase_1 = quest;

        quest.ShowQuestPopup();
    }

    public void ButtonActionAutoPopup()
    {
        mPopupState = true;

        csAutoPopupController auto = CreatePopupObject("AutoPanel").GetComponent<csAutoPopupController>();
        auto.mMainController = this;
        mPopupController.mPopupBase_1 = auto;
    }

    public void ButtonActionItemDevelop()
    {
        mPopupState = true;

        csItemDevelopController develop = CreatePopupObject("ItemDevelopPanel").GetComponent<csItemDevelopController>();
        develop.mMainController = this;
        mPopupController.mPopupBase_1 = develop;
    }

    public void ButtonActionHeroHouse()
    {
        mPopupState = true;

        csHeroHousePopupController heroHouse = CreatePopupObject("HeroHousePanel").GetComponent<csHeroHousePopupController>();
        heroHouse.mMainController = this;
        mPopupController.mPopupBase_1 = heroHouse;
    }

    /// <summary>
    /// House: plays the scene-move animation; its "MoveMent" event takes the house to the battle
    /// field.
    /// </summary>
    public void ButtonActionBattleMove()
    {
        mHouseController.mSceneMoveState = true;
        mHouseController.mDragonMoveState = false;

        mSceneMoveAnim.gameObject.SetActive(true);
        mSceneMoveAnim.SetTrigger("On");
    }

    /// <summary>
    /// House: the same scene move to the dragon raid, for one dungeon ticket, at the raid level
    /// chosen last (level 1 the first time).
    /// </summary>
    public void ButtonActionDragonMove()
    {
        string ticket = csPlayerSecure.GetInstance().GetString("DungeonTicketCount").Replace("Count_", string.Empty);
        if (ticket == string.Empty)
        {
            ticket = "0";
        }

        int ticketCount = int.Parse(ticket);
        if (ticketCount < 1)
        {
            ShowSysMessage(LO.UILabelString("Text_1_563"), 3f);
            return;
        }

        csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_" + (ticketCount - 1).ToString());
        csPlayerSecure.GetInstance().SetString("HouseState", "N");
        csPlayerSecure.GetInstance().SetString("DragonState", "Y");
        if (csPlayerSecure.GetInstance().GetString("DragonDungeonLevel") == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString("DragonDungeonLevel", "Level_1");
        }

        mHouseController.mSceneMoveState = true;
        mHouseController.mDragonMoveState = true;

        mSceneMoveAnim.gameObject.SetActive(true);
        mSceneMoveAnim.SetTrigger("On");
    }
}

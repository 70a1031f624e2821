/*
 * Drives one hero slot in the scrolling hero list. It shows the hero's level, attack, HP and
 * battle state, and runs the healing, respawn and battle-ready countdowns. It also sells locked
 * slots, levels heroes up, and sends the hero to the field or the house by dragging or tapping.
 * RefreshInfo loads the hero's table row into mXml and picks a panel from the stored BattleState,
 * so it must run before the drag, level-up and respawn code that reads mXml. Deploying runs
 * HeroBattle, then HeroValueSetting, then SkillAllTypeSetting. Per-hero HP and timers persist in
 * csPlayerSecure under keys ending in mKey, driven by one-second Invoke chains.
 */
using System.Collections.Generic;
using UnityEngine;

public class csHeroButtonDragDrop : csEventReceiver
{
    /// <summary>
    /// Controllers assigned from outside. mHouseController receives heroes sent to the house.
    /// mDragonMapController, when set, collects heroes deployed on the dragon map and sorts them
    /// into left and right groups. mMainController supplies the popup, message, skill and stage
    /// controllers that most methods below reach through.
    /// </summary>
    public csHouseController mHouseController;
    public csDragonMapController mDragonMapController;
    public csMainGameController mMainController;
    public csDragArrowController mDragArrowController;

    /// <summary>
    /// Disabled while the drag icon is above the drop line so the list does not scroll with the
    /// pointer; OnDrag and OnPress turn it back on.
    /// </summary>
    public UIScrollView mScrollview;

    /// <summary>
    /// Roster entry for this slot (Key, Level, HeroObjName, HeroUpGradeCount, BattleState, Class
    /// and more). The countdown methods refetch it from csPlayerInfoManager after they switch the
    /// state to Ready.
    /// </summary>
    public Dictionary<string, string> mHeroInfo = new Dictionary<string, string>();
    /// <summary>
    /// Hero table row for mHeroInfo's Key, loaded by RefreshInfo. OnDrag, the level-up path, the
    /// respawn timers and HeroValueSetting's upgrade branch read it, so RefreshInfo has to have run
    /// first.
    /// </summary>
    public Dictionary<string, string> mXml = new Dictionary<string, string>();

    /// <summary>
    /// Icon that follows the pointer during a drag; its position at release decides where the hero
    /// drops. It is also handed to the deployed hero as mCharDragObj.
    /// </summary>
    public GameObject mCharacterDrag;
    public Transform mHeroHpbarPanel;
    public Camera mUiCam;
    public Camera mMainCam;

    public UIGrid mGrid;

    /// <summary>
    /// Dim overlay shown only while a drag is above the drop line.
    /// </summary>
    public GameObject mBlackPanel;
    public UILabel mStateLabel;

    /// <summary>
    /// Covers drawn over the slot: the battle cover in the Battle state, and the refresh cover
    /// while healing or counting down BattleReady.
    /// </summary>
    public GameObject mBattleCover;
    public GameObject mRefreshCover;

    public UILabel mUnderStateLabel;

    /// <summary>
    /// Info panel shown for living heroes. Its HP label and bar are rewritten by RefreshInfo,
    /// RefreshHp, HpProgressBar and HeroBattle, and its level-up label doubles as the price source
    /// for ButtonActionHeroLevelUp.
    /// </summary>
    public GameObject mInfoObj;
    public UILabel mInfoNameLabel;
    public UILabel mInfoLevelLabel;
    public UILabel mInfoMaxLevelLabel;

    public UILabel mInfoAttLabel;
    public UILabel mInfoHpLabel;
    public UILabel mInfoMaxHpLabel;
    public UILabel mInfoLevelUpLabel;
    public UIButton mInfoCharacterSprite;
    public UISlider mInfoHpProgressbar;
    public GameObject mHealButtonObj;
    public UISprite mLevelUpTypeSprite;

    /// <summary>
    /// Death panel with the respawn countdown label and slider, which RespawnTimeSetting and
    /// RespawnTime update.
    /// </summary>
    public GameObject mDieObj;
    public UILabel mNameLabel;
    public UILabel mDieClassLabel;
    public UILabel mTimeLabel;
    public UISlider mTimeSlider;

    /// <summary>
    /// Locked-slot panel with the unlock price; mEmptyObj below is the panel for a free slot with
    /// no hero.
    /// </summary>
    public GameObject mCloseObj;

    public UISprite mTypeSprite;
    public UILabel mPriceLabel;

    public GameObject mEmptyObj;

    /// <summary>
    /// Hero spawned from this slot by HeroBattle. While it is null, RefreshInfo shows the stored
    /// HP; once set, it shows the live hero's HP. ButtonActionBattle uses it to recall the hero.
    /// </summary>
    public csHeroBase mHeroBase;

    /// <summary>
    /// mIndex addresses this hero in csPlayerInfoManager. mListIndex is the slot position used in
    /// the OpenHeroButtonSlot_ key and passed to the respawn popup.
    /// </summary>
    public int mIndex;
    public int mListIndex;
    public string mHeroName = string.Empty;
    /// <summary>
    /// Prefab path of the hero. OnPress and ButtonActionBattle swap the two base paths for their
    /// wanted or dragon versions before HeroBattle loads it.
    /// </summary>
    public string mHeroObjName = string.Empty;
    public string mHeroBattleState = "Off";
    /// <summary>
    /// Suffix of the per-hero keys CurrentHp_, HpRefreshTime_ and DieTimeIng_ in csPlayerSecure,
    /// and the value HeroValueSetting stores as the spawned hero's mHeroKey.
    /// </summary>
    public string mKey = string.Empty;

    private Vector3 mDropPos = Vector3.zero;
    /// <summary>
    /// mDragState is true while the drag icon is above the drop line, and a release only acts when
    /// it is set. mBattleState is true only while the slot may be deployed; RefreshInfo sets it in
    /// the Ready state.
    /// </summary>
    private bool mDragState = false;
    private bool mBattleState = true;
    /// <summary>
    /// Set once RespawnTimeSetting has added the offline time since DieServerTime to the stored
    /// elapsed time, so that catch-up happens once per death. It is cleared on respawn and when the
    /// app resumes.
    /// </summary>
    public bool mServerTimeState = false;

    /// <summary>
    /// mHpProgressValue is the HP fraction gained in the last RefreshHp tick, which HpProgressBar
    /// adds in tenths. mHpPrgressAgoValue is the fraction the bar should already show.
    /// </summary>
    private float mHpProgressValue = 0;
    private float mHpPrgressAgoValue = 0;
    /// <summary>
    /// HP fraction (0 to 1) that the next RefreshInfo turns into stored HP. HeroBattle sets it to
    /// 1, and RefreshInfo clears it after use.
    /// </summary>
    public float mCurrentHpValue = 0f;

    /// <summary>
    /// Mode flags set in Awake from stored states. They choose where a drop goes: the house, a
    /// wanted battle or an ordinary battle.
    /// </summary>
    public bool mIsWatedState = false;
    public bool mHouseState = false;

    /// <summary>
    /// Base HP regained per RefreshHp tick, before the item and offline bonuses.
    /// </summary>
    private int mRefresHp = 3;
    /// <summary>
    /// Max HP cached by RefreshHp. A value of 0 forces a recompute, and RefreshInfo resets it to 0
    /// whenever it shows the Refresh state.
    /// </summary>
    public int mMaxHp = 0;

    public int mTestLevel = 1;

    /// <summary>
    /// Seconds left in the BattleReady countdown. When RefreshInfo sees 0 in that state, it flips
    /// the hero to Ready.
    /// </summary>
    public int mBattleReadyTime = 0;

    /// <summary>
    /// Sets the mode flags from the three stored mode strings. House mode takes priority, but a
    /// WantedState of "Y" inside house mode turns on wanted mode instead. Without house mode,
    /// wanted wins over dragon. When nothing is "Y", both flags keep their false defaults, so the
    /// dragon branch only restates them.
    /// </summary>
    private void Awake()
    {
        string tHouseState = csPlayerSecure.GetInstance().GetString("HouseState");
        string tWantedState = csPlayerSecure.GetInstance().GetString("WantedState");
        string tDragonState = csPlayerSecure.GetInstance().GetString("DragonState");

        if (tHouseState == "Y")
        {
            if (tWantedState == "Y")
            {
                mIsWatedState = true;
            }
            else
            {
                mHouseState = true;
            }
        }
        else if (tWantedState == "Y")
        {
            mIsWatedState = true;
            mHouseState = false;
        }
        else if (tDragonState == "Y")
        {
            mIsWatedState = false;
            mHouseState = false;
        }
    }

    /// <summary>
    /// Handles the answer tags of the slot-buy popup, which ButtonActionSlotOpen opens with this
    /// object as its listener. "ButtonActionNo" only clears the popup flag; "ButtonActionYes" pays
    /// for and opens the slot.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "ButtonActionNo")
        {
            mMainController.mPopupState = false;
        }
        else if (_tag == "ButtonActionYes")
        {
            // The price uses the open-slot count before the increment below, which is the same
            // figure SlotOpen showed. With "Count_5" stored, 500 + 2500 * (5 - 4) = 3000 gold is
            // taken and the count becomes "Count_6".
            string tCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
            tCount = tCount.Replace("Count_", string.Empty);

            int tCountInt = int.Parse(tCount);
            tCountInt -= 4;

            int tPrice = 500;
            tPrice += 2500 * tCountInt;

            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGold", tPrice.ToString(), false);
            mMainController.RefreshCharge();
            // Marks this slot open, then re-reads and bumps the stored count so the next slot
            // costs 2500 more. The hero list and the tab count are refreshed afterward.
            csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_" + mListIndex.ToString(), "Y");

            string tCount2 = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");

            tCount2 = tCount2.Replace("Count_", string.Empty);
            tCountInt = int.Parse(tCount2);

            tCountInt++;

            csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlotCount", "Count_" + tCountInt.ToString());
            mMainController.mHeroButtonController.RefreshList();
            mMainController.TapCountRefresh("Hero");

            mMainController.mPopupState = false;
        }
    }

    /// <summary>
    /// Returns only the bonus, _value * _add rounded up, not the sum. For example, 200 with 0.2
    /// gives 40. Callers use it for the upgrade-count bonus on top of the level-scaled stat.
    /// </summary>
    private int UpGradeValue(int _value, float _add)
    {
        float tAdd = _value * _add;
        tAdd = Mathf.Ceil(tAdd);
        _value = (int)tAdd;

        return _value;
    }
    /// <summary>
    /// Returns the value plus its scaled share rounded up. At level 5 the callers pass (5 - 1) *
    /// 0.1 = 0.4, so 100 becomes 100 + 40 = 140. A factor of 0 would return the value unchanged,
    /// but callers skip the call in that case.
    /// </summary>
    private int MultiplicationInfo(int _value, float _add)
    {
        float tAdd = _value * _add;
        tAdd = Mathf.Ceil(tAdd);

        _value += (int)tAdd;

        return _value;
    }

    /// <summary>
    /// Scales a per-upgrade skill-chance step. Each of the first 9 upgrades adds the full step and
    /// each one beyond 9 adds half. With a step of 2, 4 upgrades give 8, and 12 upgrades give 18 +
    /// 3 * 1 = 21.
    /// </summary>
    private float AddSkillPer(int _level, float _add)
    {
        if(_level > 9)
        {
            float tMinus = _add / 2f;
            _add *= 9;
            tMinus *= (_level - 9);
            _add += tMinus;
        }
        else
        {
            _add *= _level;
        }

        return _add;
    }

    /// <summary>
    /// Stops every timer chain this slot may be running: HP regen, the respawn countdown, the HP
    /// bar animation and the battle-ready countdown. Each of these reschedules itself with Invoke
    /// until it finishes, so it would otherwise keep going.
    /// </summary>
    public void InvokeReset()
    {
        CancelInvoke("RefreshHp");
        CancelInvoke("RespawnTime");
        CancelInvoke("HpProgressBar");
        CancelInvoke("RefreshBattleReady");
    }

    /// <summary>
    /// Rebuilds the slot from mHeroInfo and the persisted values. It loads mXml, computes level and
    /// upgrade stats, settles the stored HP, then shows the panel for the current BattleState and
    /// starts that state's timer chain. It expects mHeroInfo to hold Key, HeroObjName, Level,
    /// HeroUpGradeCount and BattleState.
    /// </summary>
    public void RefreshInfo()
    {
        if (mHeroInfo != null)
        {
            // All three panels are hidden first; the state branch at the end turns on the one it
            // needs.
            mInfoObj.SetActive(false);
            mDieObj.SetActive(false);
            mEmptyObj.SetActive(false);

            mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);
            string tLang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

            // An empty stored language falls back to "kr", so the Name_kr column has to exist in
            // the table row.
            if (tLang == string.Empty)
            {
                tLang = "kr";
            }

            mHeroName = mXml["Name_" + tLang];
            mHeroObjName = mHeroInfo["HeroObjName"];

            mInfoNameLabel.text = mXml["Name_" + tLang];

            mInfoLevelLabel.text = mHeroInfo["Level"];

            if (mLevelUpTypeSprite != null)
            {
                string tLevelUpType = mXml["LevelUpType"];

                if (tLevelUpType == "Gold")
                {
                    mLevelUpTypeSprite.spriteName = "small_coin";
                }
                else if (tLevelUpType == "Honor")
                {
                    mLevelUpTypeSprite.spriteName = "Ui_Icon_Badge_Noline";
                }
            }

            // Max level is the table value plus the purchased MaxLevelPlus count for this hero's
            // class, for example 30 + 2 = 32. The label shows it after a slash.
            int tLevelUpCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mXml["Class"] + "_MaxLevelPlus"));
            int tMaxLevel = int.Parse(mXml["MaxLevel"]);
            tMaxLevel += tLevelUpCount;

            mInfoMaxLevelLabel.text = "/" + tMaxLevel.ToString();

            // Level factor (level - 1) * 0.1. Level 1 gives 0 and leaves the base stats untouched;
            // level 5 gives 0.4, so a base Att of 100 becomes 140.
            float tLevel = float.Parse(mHeroInfo["Level"]);
            tLevel--;
            tLevel *= 0.1f;

            int tAtt = int.Parse(mXml["Att"]);
            int tMaxHp = int.Parse(mXml["MaxHp"]);

            if (tLevel != 0)
            {
                tAtt = MultiplicationInfo(tAtt, tLevel);
                tMaxHp = MultiplicationInfo(tMaxHp, tLevel);
            }

            int UpGradeMaxHp = int.Parse(mXml["MaxHp"]);
            int UpGradeAtt = int.Parse(mXml["Att"]);
            string tHeroUpGradeCount = mHeroInfo["HeroUpGradeCount"];
            int tCount = int.Parse(tHeroUpGradeCount);

            // Upgrades add a bonus taken from the stats at max level, not the current level. With
            // MaxLevel 11 and no MaxLevelPlus the factor is 10 * 0.1 = 1, so Att 100 scales to
            // 200, and 2 upgrades add 200 * 0.2 = 40 to the level-scaled attack. A similar formula
            // recurs in LevelUpHpMax, HeroValueSetting, AllRespawn, RefreshHp and RespawnTime.
            if (tCount > 0)
            {
                float tUpGradeCountAdd = tCount * 0.1f;

                float tTMaxHpFloat = float.Parse(mXml["MaxLevel"]);
                tTMaxHpFloat += tLevelUpCount;
                tTMaxHpFloat--;
                tTMaxHpFloat *= 0.1f;

                int tSTMaxHp = int.Parse(mXml["Att"]);
                int tSTMaxHp2 = int.Parse(mXml["MaxHp"]);

                tSTMaxHp = MultiplicationInfo(tSTMaxHp, tTMaxHpFloat);
                tSTMaxHp2 = MultiplicationInfo(tSTMaxHp2, tTMaxHpFloat);

                UpGradeAtt = UpGradeValue(tSTMaxHp, tUpGradeCountAdd);
                UpGradeMaxHp = UpGradeValue(tSTMaxHp2, tUpGradeCountAdd);

                tAtt += UpGradeAtt;
                tMaxHp += UpGradeMaxHp;
            }

            mInfoAttLabel.text = tAtt.ToString();

            float tCurrentHp = 0;

            // A nonzero mCurrentHpValue is a fraction of max HP to store as current HP, rounded
            // up, so 0.5 of 351 becomes 176. It is used once and reset to 0.
            if (mCurrentHpValue != 0)
            {
                float tTCurrentHp = mCurrentHpValue * tMaxHp;
                tTCurrentHp = Mathf.Ceil(tTCurrentHp);

                tCurrentHp = tTCurrentHp;

                csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, tCurrentHp.ToString());
                mCurrentHpValue = 0;
            }
            else
            {
                // Otherwise the stored value is used. The Replace lets values saved with or
                // without the Hp_ prefix parse alike. Stored HP above the newly computed max is
                // clamped down to it, and a missing entry is created at max HP.
                string tHpStr = csPlayerSecure.GetInstance().GetString("CurrentHp_" + mKey);

                if (tHpStr != string.Empty)
                {
                    tHpStr = tHpStr.Replace("Hp_", string.Empty);
                    tCurrentHp = float.Parse(tHpStr);

                    if (tCurrentHp > tMaxHp)
                    {
                        tCurrentHp = tMaxHp;
                        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, tCurrentHp.ToString());
                    }
                }
                else
                {
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, tMaxHp.ToString());
                }
            }

            // With no deployed hero, the label and bar come from the numbers computed above. With
            // a deployed hero, its live mCurrHp and mMaxHp are shown instead, because items and
            // skills can change them on the field.
            if (mHeroBase == null)
            {
                mInfoHpLabel.text = tCurrentHp.ToString();
                mInfoMaxHpLabel.text = "/" + tMaxHp.ToString();

                mHpPrgressAgoValue = tCurrentHp / tMaxHp;
                mInfoHpProgressbar.value = mHpPrgressAgoValue;
            }
            else
            {
                mInfoHpLabel.text = mHeroBase.mCurrHp.ToString();
                mInfoMaxHpLabel.text = "/" + mHeroBase.mMaxHp.ToString();

                mHpPrgressAgoValue = (float)mHeroBase.mCurrHp / (float)mHeroBase.mMaxHp;
                mInfoHpProgressbar.value = mHpPrgressAgoValue;
            }

            // Level-up cost grows by 10% of UpgradePrice per level above 1, rounded up:
            // UpgradePrice 1000 at level 5 costs 1000 + 400 = 1400. ButtonActionHeroLevelUp parses
            // this label back as the price, but it checks the level against the max first, so the
            // "Max" text is never parsed.
            int tUpgradePrice = int.Parse(mXml["UpgradePrice"]);
            float tLevel2 = float.Parse(mHeroInfo["Level"]);
            tLevel2--;

            if (tLevel2 > 0)
            {
                tLevel2 *= 0.1f;
                float tTLevelUp = tUpgradePrice * tLevel2;
                tTLevelUp = Mathf.Ceil(tTLevelUp);

                tUpgradePrice += ((int)tTLevelUp);
            }

            int tCLevel = int.Parse(mHeroInfo["Level"]);

            // In house mode the level-up label is left as it was.
            if (mHouseState == false && mInfoLevelUpLabel != null)
            {
                if (tCLevel == tMaxLevel)
                {
                    mInfoLevelUpLabel.text = "Max";
                }
                else
                {
                    mInfoLevelUpLabel.text = tUpgradePrice.ToString();
                }
            }

            mUnderStateLabel.gameObject.SetActive(false);
            mBattleCover.SetActive(false);
            mRefreshCover.SetActive(false);

            string tIconName = mXml["SlotIcon"];
            mInfoCharacterSprite.normalSprite = tIconName;

            mHealButtonObj.SetActive(false);

            // Ready: the hero can be dragged or tapped into battle. Missing HP is filled and
            // stored with the Hp_ prefix, so a Ready hero starts at full health.
            if (mHeroInfo["BattleState"] == "Ready")
            {
                mInfoObj.SetActive(true);

                if(mHouseState == false)
                {
                    mStateLabel.text = LO.UILabelString("Text_1_4");
                }
                else
                {
                    mStateLabel.text = LO.UILabelString("Text_1_231");
                }

                mBattleState = true;

                if (tCurrentHp < tMaxHp)
                {
                    tCurrentHp = tMaxHp;
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + tCurrentHp.ToString());
                }
            }
            else if (mHeroInfo["BattleState"] == "Refresh")
            {
                // Refresh means healing between battles. mMaxHp is zeroed so RefreshHp recomputes
                // it, and the regen and bar-animation chains start one second later unless a regen
                // chain is already running, which keeps repeated refreshes from stacking ticks.
                mMaxHp = 0;
                mHealButtonObj.SetActive(true);

                mInfoObj.SetActive(true);
                mRefreshCover.SetActive(true);
                mStateLabel.text = LO.UILabelString("Text_1_126");

                mUnderStateLabel.gameObject.SetActive(true);
                mUnderStateLabel.text = LO.UILabelString("Text_1_126");

                mBattleState = false;

                if (IsInvoking("RefreshHp") == false)
                {
                    Invoke("RefreshHp", 1f);
                    Invoke("HpProgressBar", 1f);
                }
            }
            else if (mHeroInfo["BattleState"] == "Die")
            {
                // Die shows the death panel with the class letter colored by ConverterClass, and
                // RespawnTimeSetting draws the remaining time and starts the countdown.
                mDieObj.SetActive(true);
                mNameLabel.text = mHeroName;
                mDieClassLabel.text = ConverterClass(mXml["Class"]);

                mBattleState = false;

                RespawnTimeSetting();
            }
            else if (mHeroInfo["BattleState"] == "Battle")
            {
                // Battle: the hero is on the field, so the slot is covered and can't be deployed
                // again. A tap then takes ButtonActionBattle's recall path.
                mStateLabel.text = LO.UILabelString("Text_1_357");

                mInfoObj.SetActive(true);
                mBattleCover.SetActive(true);

                mUnderStateLabel.gameObject.SetActive(true);
                mUnderStateLabel.text = LO.UILabelString("Text_1_124");

                mBattleState = false;
            }
            else if (mHeroInfo["BattleState"] == "BattleReady")
            {
                // BattleReady with time left shows the countdown and ticks it once per second
                // through RefreshBattleReady. With 0 left, the hero is switched straight to Ready
                // and RefreshInfo runs again on the refetched entry.
                if (mBattleReadyTime != 0)
                {
                    mInfoObj.SetActive(true);

                    mRefreshCover.SetActive(true);

                    mUnderStateLabel.gameObject.SetActive(true);
                    mUnderStateLabel.text = mBattleReadyTime.ToString() + LO.UILabelString("Text_1_349");

                    mBattleState = false;

                    if (IsInvoking("RefreshBattleReady") == false)
                    {
                        Invoke("RefreshBattleReady", 1f);
                    }
                }
                else
                {
                    mBattleReadyTime = 0;
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready", false);

                    mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);

                    RefreshInfo();
                }
            }
        }
    }

    /// <summary>
    /// One tick of the battle-ready countdown: 3 becomes 2, the label updates and the tick
    /// reschedules. Reaching 0 or below stores Ready, refetches the roster entry and rebuilds the
    /// slot.
    /// </summary>
    private void RefreshBattleReady()
    {
        mBattleReadyTime--;

        mUnderStateLabel.text = mBattleReadyTime.ToString() + LO.UILabelString("Text_1_349");

        if(mBattleReadyTime <= 0)
        {
            mBattleReadyTime = 0;

            csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready", false);
            mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);

            RefreshInfo();
        }
        else
        {
            Invoke("RefreshBattleReady", 1f);
        }
    }

    /// <summary>
    /// Prefixes a known class letter with an NGUI color tag for the death panel label. Any other
    /// class string is returned unchanged.
    /// </summary>
    private string ConverterClass(string _class)
    {
        if (_class == "C")
        {
            _class = "[E8CA97FF]C";
        }
        else if (_class == "B")
        {
            _class = "[21BFFAFF]B";
        }
        else if (_class == "A")
        {
            _class = "[FA4826FF]A";
        }
        else if (_class == "S")
        {
            _class = "[FDB349FF]S";
        }
        else if (_class == "SS")
        {
            _class = "[FE27E8FF]SS";
        }

        return _class;
    }

    /// <summary>
    /// Shows this slot as locked with its unlock price and blocks dragging. The price is 500 gold
    /// plus 2500 for each open slot beyond 4, so "Count_4" shows 500 G and "Count_7" shows 8000 G.
    /// </summary>
    public void SlotOpen()
    {
        mInfoObj.SetActive(false);
        mDieObj.SetActive(false);
        mEmptyObj.SetActive(false);
        mCloseObj.SetActive(true);

        mBattleState = false;
        mDragState = false;

        string tCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
        tCount = tCount.Replace("Count_", string.Empty);

        int tCountInt = int.Parse(tCount);
        tCountInt -= 4;

        int tPrice = 500;
        tPrice += 2500 * tCountInt;

        mPriceLabel.text = tPrice.ToString() + " G";
    }

    /// <summary>
    /// Shows the empty-slot panel and blocks both dragging and deployment.
    /// </summary>
    public void EmptySlot()
    {
        mInfoObj.SetActive(false);
        mDieObj.SetActive(false);
        mEmptyObj.SetActive(true);
        mCloseObj.SetActive(false);

        mBattleState = false;
        mDragState = false;
    }

    /// <summary>
    /// Opens the slot-buy popup when another slot may be bought and the player has enough gold.
    /// Gold is checked here, but it is spent in Listener after the popup answers.
    /// </summary>
    public void ButtonActionSlotOpen()
    {
        int tGoldCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));

        string tCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");

        tCount = tCount.Replace("Count_", string.Empty);

        csBGMManager.PlayEffect("Sound_0_01_button1");
        
        // A stored count of 12 means no more slots can be opened. The comparison is made on the
        // text after removing Count_.
        if (tCount != "12")
        {
            int tCountInt = int.Parse(tCount);
            tCountInt -= 4;

            int tPrice = 500;
            tPrice += 2500 * tCountInt;

            if (tGoldCount >= tPrice)
            {
                // The popup is parented to the center anchor and registered in the first free one
                // of three popup slots on the popup controller. If all three slots are taken, the
                // popup is not registered.
                GameObject tPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                tPopup.transform.parent = mMainController.mAnchor_Center;
                tPopup.transform.position = Vector3.zero;
                tPopup.transform.localScale = new Vector3(1f, 1f, 1);

                tPopup.GetComponent<csSlotBuyPopup>().SettingListener(this, string.Empty, string.Empty, string.Empty, false);
                mMainController.mPopupState = true;

                if (mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mMainController.mPopupController.mPopupBase_1 = tPopup.GetComponent<csSlotBuyPopup>();
                }
                else if (mMainController.mPopupController.mPopupBase_2 == null)
                {
                    mMainController.mPopupController.mPopupBase_2 = tPopup.GetComponent<csSlotBuyPopup>();
                }
                else if (mMainController.mPopupController.mPopupBase_3 == null)
                {
                    mMainController.mPopupController.mPopupBase_3 = tPopup.GetComponent<csSlotBuyPopup>();
                }
            }
            else
            {
                string tMessage = LO.UILabelString("Text_1_121");

                mMainController.ShowSysMessage(tMessage, 3);
            }
        }
        else
        {
            string tMessage = LO.UILabelString("Text_1_123");

            mMainController.ShowSysMessage(tMessage, 3);
        }
    }

    public void ButtonActionHeroBuy()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mMainController.ShowHeroBuyPopup();
    }

    /// <summary>
    /// Levels the hero up when the network check passes, the stored level is below the max (table
    /// value plus MaxLevelPlus), and the player has enough of the currency named by LevelUpType. A
    /// failed currency check shows a message matched to Gold or Honor.
    /// </summary>
    public void ButtonActionHeroLevelUp()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork() == true)
        {
            int tLevelUpCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mHeroInfo["Class"] + "_MaxLevelPlus"));
            int tMaxLevel = int.Parse(mXml["MaxLevel"]);
            tMaxLevel += tLevelUpCount;
            int tCLevel = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "Level"));

            if (tMaxLevel > tCLevel)
            {
                // The price is the number RefreshInfo wrote into the level-up label, so that label
                // must be current. The currency key is "Current" plus LevelUpType, for example
                // CurrentGold.
                int tPriceInt = int.Parse(mInfoLevelUpLabel.text);
                string tLevelUpType = mXml["LevelUpType"];
                int tMyPriceInt = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + tLevelUpType));

                if (tMyPriceInt >= tPriceInt)
                {
                    csBGMManager.PlayEffect("Sound_0_09_level_up");
                    csCashItemInfoManager.GetInstance().SubItemCount("Current" + tLevelUpType, tPriceInt.ToString(), false);

                    GameObject tLvUpObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup", string.Empty);
                    tLvUpObj.transform.position = transform.position;

                    tCLevel++;
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "Level", tCLevel.ToString());

                    mMainController.RefreshCharge();

                    // A deployed hero has its stats rebuilt by HeroValueSetting(true), which skips
                    // the team skill setup so those buffs aren't added twice; its HP, speed,
                    // attack-speed and money bonuses are then re-applied. A hero still in the list
                    // instead has its stored HP refilled to the new max.
                    if (mHeroBase != null)
                    {
                        HeroValueSetting(true);
                        mHeroBase.HeroHpItemAdd(true);
                        mHeroBase.HeroMoveSpeedAdd();
                        mHeroBase.HeroAttSpeedAdd();
                        mHeroBase.HeroMoneyAdd(); 

                        RefreshInfo();
                    }
                    else
                    {
                        LevelUpHpMax();
                    }
                }
                else
                {
                    csBGMManager.PlayEffect("Sound_0_01_button1");

                    if(tLevelUpType == "Gold")
                    {
                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3);
                    }
                    else if(tLevelUpType == "Honor")
                    {
                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"), 3);
                    }
                }
            }
            else
            {
                csBGMManager.PlayEffect("Sound_0_01_button1");
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3);
            }
        }
    }

    /// <summary>
    /// Recomputes max HP for the new level with the same level and upgrade formula as RefreshInfo
    /// and stores it as current HP, so a level-up also heals a hero that isn't deployed. It then
    /// redraws the slot.
    /// </summary>
    private void LevelUpHpMax()
    {
        float tLevel = float.Parse(mHeroInfo["Level"]);
        tLevel--;
        tLevel *= 0.1f;

        int tAtt = int.Parse(mXml["Att"]);
        int tMaxHp = int.Parse(mXml["MaxHp"]);

        if (tLevel != 0)
        {
            tAtt = MultiplicationInfo(tAtt, tLevel);
            tMaxHp = MultiplicationInfo(tMaxHp, tLevel);
        }

        int UpGradeMaxHp = int.Parse(mXml["MaxHp"]);
        int UpGradeAtt = int.Parse(mXml["Att"]);
        string tHeroUpGradeCount = mHeroInfo["HeroUpGradeCount"];
        int tCount = int.Parse(tHeroUpGradeCount);

        if (tCount > 0)
        {
            float tUpGradeCountAdd = tCount * 0.1f;

            int tLevelUpCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mHeroInfo["Class"] + "_MaxLevelPlus"));
            float tTMaxHpFloat = float.Parse(mXml["MaxLevel"]);
            tTMaxHpFloat += tLevelUpCount;
            tTMaxHpFloat--;
            tTMaxHpFloat *= 0.1f;

            int tSTMaxHp = int.Parse(mXml["Att"]);
            int tSTMaxHp2 = int.Parse(mXml["MaxHp"]);

            tSTMaxHp = MultiplicationInfo(tSTMaxHp, tTMaxHpFloat);
            tSTMaxHp2 = MultiplicationInfo(tSTMaxHp2, tTMaxHpFloat);

            UpGradeAtt = UpGradeValue(tSTMaxHp, tUpGradeCountAdd);
            UpGradeMaxHp = UpGradeValue(tSTMaxHp2, tUpGradeCountAdd);

            tAtt += UpGradeAtt;
            tMaxHp += UpGradeMaxHp;
        }

        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + tMaxHp.ToString());

        RefreshInfo();
    }

    public void ButtonActionShowInfo()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mMainController.ShowHeroInfo(mIndex);
    }

    /// <summary>
    /// Offers a gold-priced heal through the respawn popup: 1000 gold, or 2000 for class S or SS.
    /// Map numbers 7 and 12 refuse with a message instead. When no enemy controller exists, the map
    /// number stays 0 and the popup opens.
    /// </summary>
    public void ButtonActionHeal()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        int tMapNumber = 0;

        if(mMainController.mEnemyCreateController != null)
        {
            tMapNumber = mMainController.mEnemyCreateController.mMapNumber;
        }

        if (tMapNumber != 7 && tMapNumber != 12)
        {
            string tPrice = "1000";

            if(mHeroInfo["Class"] == "S" || mHeroInfo["Class"] == "SS")
            {
                tPrice = "2000";
            }

            GameObject tRespawnPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RespawnPopupPanel", string.Empty);
            tRespawnPanel.transform.parent = mMainController.mAnchor_Center;
            tRespawnPanel.transform.localScale = new Vector3(1f, 1f, 1f);
            tRespawnPanel.transform.localPosition = Vector3.zero;
            mMainController.mPopupController.mPopupBase_1 = tRespawnPanel.GetComponent<csRespawnPopup>();
            tRespawnPanel.GetComponent<csRespawnPopup>().ShowRespawnPopup(this, mListIndex.ToString(), "Gold", tPrice);
        }
        else
        {
            string tMsg = LO.UILabelString("Text_1_384");

            mMainController.ShowSysMessage(tMsg, 3);
        }
    }

    /// <summary>
    /// Offers a gem-priced respawn: 1 gem, or 2 for class S and SS. With an enemy controller
    /// present, it is refused in the devil stage or when a wanted controller exists. Without an
    /// enemy controller, the popup opens unconditionally.
    /// </summary>
    public void ButtonActionRespawn()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        if (mMainController.mEnemyCreateController != null)
        {
            if (mMainController.mEnemyCreateController.mIsDavilStage == false && mMainController.mWantedController == null)
            {
                string tPrice = "1";

                if (mHeroInfo["Class"] == "S" || mHeroInfo["Class"] == "SS")
                {
                    tPrice = "2";
                }

                GameObject tRespawnPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RespawnPopupPanel", string.Empty);
                tRespawnPanel.transform.parent = mMainController.mAnchor_Center;
                tRespawnPanel.transform.localScale = new Vector3(1f, 1f, 1f);
                tRespawnPanel.transform.localPosition = Vector3.zero;
                mMainController.mPopupController.mPopupBase_1 = tRespawnPanel.GetComponent<csRespawnPopup>();
                tRespawnPanel.GetComponent<csRespawnPopup>().ShowRespawnPopup(this, mListIndex.ToString(), "Gem", tPrice);
            }
            else
            {
                // The refusal message fills [VALUE] with a stage name chosen in order: heaven,
                // devil stage, dragon. If none of these applies, the placeholder stays in the
                // text.
                string tMsg = LO.UILabelString("Text_1_386");

                if(mMainController.mEnemyCreateController.mIsHeaven == true)
                {
                    tMsg = tMsg.Replace("[VALUE]", LO.UILabelString("Text_1_382"));
                }
                else if(mMainController.mEnemyCreateController.mIsDavilStage == true)
                {
                    tMsg = tMsg.Replace("[VALUE]", LO.UILabelString("Text_1_381"));
                }
                else if(mMainController.mDragonController != null)
                {
                    tMsg = tMsg.Replace("[VALUE]", LO.UILabelString("Text_1_598"));
                }

                mMainController.ShowSysMessage(tMsg, 3);
            }
        }
        else
        {
            string tPrice = "1";

            if (mHeroInfo["Class"] == "S" || mHeroInfo["Class"] == "SS")
            {
                tPrice = "2";
            }

            GameObject tRespawnPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RespawnPopupPanel", string.Empty);
            tRespawnPanel.transform.parent = mMainController.mAnchor_Center;
            tRespawnPanel.transform.localScale = new Vector3(1f, 1f, 1f);
            tRespawnPanel.transform.localPosition = Vector3.zero;

            csRespawnPopup tSRespawn = tRespawnPanel.GetComponentInChildren<csRespawnPopup>();

            mMainController.mPopupController.mPopupBase_1 = tRespawnPanel.GetComponent<csRespawnPopup>();
            tRespawnPanel.GetComponent<csRespawnPopup>().ShowRespawnPopup(this, mListIndex.ToString(), "Gem", tPrice);
        }
    }

    /// <summary>
    /// NGUI drag callback that only acts while mBattleState allows deployment. The pointer is
    /// mapped to UI world space. Above y = -0.2, the scroll view is frozen and the hero icon
    /// follows the pointer; dragging back below that line restores the list and clears the drag
    /// state.
    /// </summary>
    private void OnDrag(Vector2 _pos)
    {
        if (mBattleState)
        {
            Vector3 tPos = mUiCam.ScreenToWorldPoint(Input.mousePosition);

            if (tPos.y > -0.2f)
            {
                mScrollview.enabled = false;
                if (mCharacterDrag.activeSelf == false)
                {
                    mCharacterDrag.SetActive(true);
                }

                mBlackPanel.SetActive(true);

                mCharacterDrag.transform.position = tPos;
                mCharacterDrag.GetComponent<UISprite>().spriteName = mXml["Icon"];

                mDragState = true;
            }
            else
            {
                mScrollview.enabled = true;
                mDragState = false;
                mGrid.Reposition();

                mBlackPanel.SetActive(false);
                mCharacterDrag.SetActive(false);
            }
        }
    }

    /// <summary>
    /// NGUI press callback. On release after a drag, the icon's position picks the outcome. Above
    /// the line, the mode decides: ordinary battle, house, wanted battle if the hero's type is
    /// allowed, or dragon battle with the dragon prefab. Below the line, the drag is cancelled. The
    /// scroll view is re-enabled in every case.
    /// </summary>
    private void OnPress(bool _isDown)
    {
        if (!_isDown && mDragState)
        {
            if (mCharacterDrag.transform.position.y > -0.2f)
            {
                // Ordinary battle needs all three modes off; the icon's x becomes the spawn x.
                if (!mHouseState && !mIsWatedState && !mMainController.mIsDragon)
                {
                    HeroBattle(mCharacterDrag.transform.position.x);
                }
                else if (mHouseState)
                {
                    // The drag state is cleared before ButtonActionInHouse runs. That method sets
                    // both flags back to true when the house is full, so the slot stays draggable.
                    mBattleState = false;
                    mDragState = false;
                    mGrid.Reposition();

                    mBlackPanel.SetActive(false);
                    mCharacterDrag.SetActive(false);

                    ButtonActionInHouse();
                }
                else if (mIsWatedState)
                {
                    bool tWantedHeroState = WantedHeroSelectState();

                    if(tWantedHeroState == true)
                    {
                        // Swaps the two known base prefabs for their wanted versions; any other
                        // path is spawned as it is.
                        if (mHeroObjName == "char/Character_Base")
                        {
                            mHeroObjName = "char/WantedCharacter_Base";
                        }
                        else if (mHeroObjName == "char/CharacterArrow_Base")
                        {
                            mHeroObjName = "char/WantedCharacterArrow_Base";
                        }

                        HeroBattle(mCharacterDrag.transform.position.x);
                    }
                    else
                    {
                        mGrid.Reposition();
                        mBlackPanel.SetActive(false);
                        mCharacterDrag.SetActive(false);

                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_562"), 3);
                    }
                }
                else if(mMainController.mIsDragon == true)
                {
                    if (mHeroObjName == "char/Character_Base")
                    {
                        mHeroObjName = "char/DragonCharacter_Base";
                    }
                    else if (mHeroObjName == "char/CharacterArrow_Base")
                    {
                        mHeroObjName = "char/DragonCharacterArrow_Base";
                    }

                    HeroBattle(mCharacterDrag.transform.position.x, true);
                }
            }
            else
            {
                mGrid.Reposition();
                mBlackPanel.SetActive(false);
                mCharacterDrag.SetActive(false);
            }

            mScrollview.enabled = true;
        }
    }

    /// <summary>
    /// Decides whether this hero may fight the current wanted target. The WantedKey maps to one
    /// hero type string, and the hero is allowed only if its Type_kr differs from it. An
    /// unrecognized key leaves the type empty, so any hero with a nonempty Type_kr passes.
    /// </summary>
    private bool WantedHeroSelectState()
    {
        string tKey = csPlayerSecure.GetInstance().GetString("WantedKey");
        string tHType = string.Empty;

        if(tKey == "Hero_78")
        {
            tHType = "공격형";
        }
        else if(tKey == "Hero_81")
        {
            tHType = "방어형";
        }
        else if (tKey == "Hero_80")
        {
            tHType = "만능형";
        }
        else if (tKey == "Hero_77")
        {
            tHType = "회복형";
        }
        else if (tKey == "Hero_79")
        {
            tHType = "부자형";
        }

        Dictionary<string, string> tXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);

        if (tHType != tXml["Type_kr"])
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Moves this hero into the house if there is room. HouseHeroCount defaults to 0 and
    /// HouseMaxHeroCount to 2, so with nothing stored two heroes fit. It builds a house record,
    /// spawns a house hero object, and calls SellHero for this slot's index.
    /// </summary>
    public void ButtonActionInHouse()
    {
        Debug.Log("InHouse");
        string tCount = csPlayerSecure.GetInstance().GetString("HouseHeroCount");
        tCount = tCount.Replace("Count_", string.Empty);

        if(tCount == string.Empty)
        {
            tCount = "0";
        }

        int tHeroCount = int.Parse(tCount);

        string tMaxCount = csPlayerSecure.GetInstance().GetString("HouseMaxHeroCount");
        tMaxCount = tMaxCount.Replace("Count_", string.Empty);

        if(tMaxCount == string.Empty)
        {
            tMaxCount = "2";
        }

        int tMaxHeroCount = int.Parse(tMaxCount);

        if(tHeroCount < tMaxHeroCount) 
        {
            // The new count is stored before the object is created. The house record carries the
            // hero's progress plus fresh Arbeit fields. Lock state falls back to UnLock, and the
            // status values and third skill are copied only when present.
            tHeroCount++;

            csPlayerSecure.GetInstance().SetString("HouseHeroCount", "Count_" + tHeroCount.ToString());

            Dictionary<string, string> tHeroInfo = new Dictionary<string, string>();
            tHeroInfo.Add("Key", mHeroInfo["Key"]);
            tHeroInfo.Add("Level", mHeroInfo["Level"]);
            tHeroInfo.Add("HeroCount", mHeroInfo["HeroCount"]);
            tHeroInfo.Add("HeroUpGradeCount", mHeroInfo["HeroUpGradeCount"]);
            tHeroInfo.Add("Class", mXml["Class"]);
            tHeroInfo.Add("ImageIndex", mXml["ImageIndex"]);
            tHeroInfo.Add("DieTimeAddCount", mHeroInfo["DieTimeAddCount"]);

            tHeroInfo.Add("ArbeitIndex", "0");
            tHeroInfo.Add("ArbeitState", "N");
            tHeroInfo.Add("ArbeitServerStartTime", "0");
            tHeroInfo.Add("ArbeitIngTime", "0");

            if (mHeroInfo.ContainsKey("HeroLockState"))
            {
                tHeroInfo.Add("HeroLockState", mHeroInfo["HeroLockState"]);
            }
            else
            {
                tHeroInfo.Add("HeroLockState", "UnLock");
            }

            if(mHeroInfo.ContainsKey("StatusCount") == true)
            {
                tHeroInfo.Add("StatusCount", mHeroInfo["StatusCount"]);
                tHeroInfo.Add("StatusHp", mHeroInfo["StatusHp"]);
                tHeroInfo.Add("StatusGold", mHeroInfo["StatusGold"]);
                tHeroInfo.Add("StatusAtk", mHeroInfo["StatusAtk"]);
                tHeroInfo.Add("StatusCri", mHeroInfo["StatusCri"]);
            }

            if(mHeroInfo.ContainsKey("SkillKey_3") == true)
            {
                tHeroInfo.Add("SkillKey_3", mHeroInfo["SkillKey_3"]);
            }
            
            GameObject tHouseHero = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/HouseHeroBase", string.Empty);

            csHouseHeroController tHouseController = tHouseHero.GetComponent<csHouseHeroController>();

            string tImageIndex = mXml["ImageIndex"];

            // Single-digit image indexes are padded, so "7" becomes "07".
            if(tImageIndex.Length == 1)
            {
                tImageIndex = "0" + tImageIndex;
            }

            tHouseController.mPackerString = mXml["Packer"];
            tHouseController.mClass = mXml["Class"];
            tHouseController.mImageIndex = tImageIndex;
            tHouseController.mHouseContoller = mHouseController;
            tHouseController.mIconName = mXml["Icon"];
            // The house index is read from GetHouseHeroCount before AddHouseHeroInfoDic adds the
            // new record below.
            tHouseController.mHouseIndex = csPlayerInfoManager.GetInstance().GetHouseHeroCount();

            tHouseController.mUiCam = mUiCam;
            tHouseController.mMainCam = mMainCam;

            // Order: the object joins the house list, the record is added, SellHero runs for this
            // slot's index, the hero list is rebuilt with false, and CheckArbeit runs for the new
            // house index.
            mHouseController.mHouseHeroList.Add(tHouseHero);

            csPlayerInfoManager.GetInstance().AddHouseHeroInfoDic(tHeroInfo);
            csPlayerInfoManager.GetInstance().SellHero(mIndex);

            mMainController.mHeroButtonController.RefreshList(false);

            mMainController.mArbeitController.CheckArbeit(tHouseController.mHouseIndex, tHouseController);
        }
        else
        {
            // House full: restores the flags that OnPress cleared, so the slot can be dragged
            // again.
            mBattleState = true;
            mDragState = true;
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_257"),3);
        }
    }

    /// <summary>
    /// Spawns this hero on the field if fewer heroes than the limit are deployed, counted by the
    /// stored BattleHeroCount. The limit is 3 normally and 5 in the devil stage; with no enemy
    /// controller it is 5 when a wanted controller exists or dragon mode is on. _posx is the drop
    /// x, and _dragon hides the money label on the HP bar.
    /// </summary>
    private void HeroBattle(float _posx, bool _dragon = false)
    {
        string tCount = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
        tCount = tCount.Replace("Count_", string.Empty);

        if (tCount == string.Empty)
        {
            tCount = "0";
        }

        int tHeroCount = int.Parse(tCount);

        int tLimitCount = 3;

        if(mMainController.mEnemyCreateController != null)
        {
            if(mMainController.mEnemyCreateController.mIsDavilStage == true)
            {
                tLimitCount = 5;
            }
        }
        else if(mMainController.mWantedController != null || mMainController.mIsDragon == true)
        {
            tLimitCount = 5;
        }

        if(tHeroCount < tLimitCount)
        {
            mBattleState = false;
            mDragState = false;
            mStateLabel.text = LO.UILabelString("Text_1_124");

            GameObject tHeroObj = null;

            if (mIsWatedState)
            {
                // Both branches load mHeroObjName, which callers have already swapped to the
                // wanted or dragon prefab when needed.
                tHeroObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mHeroObjName, string.Empty);
            }
            else
            {
                tHeroObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mHeroObjName, string.Empty);
            }

            // Heroes spawn at scale 0.26 on y 0.02, or on y -0.08 in dragon mode.
            tHeroObj.transform.localScale = new Vector3(0.26f, 0.26f, 1);
            tHeroObj.transform.position = new Vector3(_posx, 0.02f, 0f);

            if(mMainController.mIsDragon == true)
            {
                tHeroObj.transform.position = new Vector3(_posx, -0.08f, 0f);
            }

            mHeroBase = tHeroObj.GetComponent<csHeroBase>();

            mHeroBase.mUiCam = mUiCam;
            mHeroBase.mMainCam = mMainCam;
            mHeroBase.mMainController = mMainController;
            mHeroBase.mDragArrowController = mDragArrowController;
            mHeroBase.mHeroKey = mHeroInfo["Key"];

            // The Angel type must be set before HeroValueSetting, because its ItemValueAdd checks
            // it for item type 100.
            if (mHeroInfo["Key"] == "Hero_68" || mHeroInfo["Key"] == "Hero_72" || mHeroInfo["Key"] == "Hero_76")
            {
                mHeroBase.mHeroType = "Angel";
            }

            // HeroValueSetting runs before the new object is added to the controller's hero list.
            // So SkillAllTypeSetting sees only heroes already on the field and handles mHeroBase
            // separately. The return value is the hero's money, shown on the HP bar.
            string tGold = HeroValueSetting(false);
            
            mHeroBase.mAnimation.mPackerString = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"], "Packer");
            mHeroBase.Setting();

            if(mMainController.mEnemyCreateController != null)
            {
                mMainController.mEnemyCreateController.mHeroObj.Add(tHeroObj);
            }
            else if(mMainController.mWantedController != null)
            {
                mMainController.mWantedController.mHeroObj.Add(tHeroObj);
            }
            else if(mDragonMapController != null)
            {
                mDragonMapController.mHeroList.Add(tHeroObj);
            }

            mGrid.Reposition();

            mBlackPanel.SetActive(false);
            mCharacterDrag.SetActive(false);

            // From here the slot is in Battle. The HP bar is parented to the HP bar panel and
            // given the hero and both cameras to follow.
            csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Battle", false);

            GameObject tHpObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHpBar", string.Empty);
            tHpObj.transform.parent = mHeroHpbarPanel;
            tHpObj.transform.localScale = new Vector3(1, 1, 1);
            tHpObj.transform.position = new Vector3(0, 0, 0);

            tHpObj.GetComponent<csHeroProgressBarController>().target = tHeroObj.transform;
            tHpObj.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
            tHpObj.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

            if(_dragon == false)
            {
                tHpObj.GetComponent<csHeroProgressBarController>().SetMoneyLabel(tGold, "0");
            }
            else
            {
                tHpObj.GetComponent<csHeroProgressBarController>().mMoneyObj.SetActive(false);
            }

            mHeroBase.mProgressController = tHpObj.GetComponent<csHeroProgressBarController>();

            // 골드획득량 증가 아이템 여부
            mHeroBase.HeroMoneyAdd();
            // HP item bonuses are re-applied and the list is refreshed. The slot's labels are set
            // to full HP, and mCurrentHpValue is set to 1 so the next RefreshInfo stores full HP.
            mHeroBase.HeroHpItemAdd(true);

            mMainController.mHeroButtonController.RefreshList();

            mInfoHpLabel.text = mHeroBase.mMaxHp.ToString();
            mInfoMaxHpLabel.text = "/" + mHeroBase.mMaxHp.ToString();

            mCurrentHpValue = 1;
            mInfoHpProgressbar.value = mCurrentHpValue;

            // On the dragon map, drops right of x 0.1 join the right group and others join the
            // left. A hero arriving while the dragon skill is active starts with its attack
            // stopped.
            if (mDragonMapController != null)
            {
                if (_posx > 0.1f)
                {
                    mDragonMapController.mRightCharacter.Add(mHeroBase);
                }
                else
                {
                    mDragonMapController.mLeftCharacter.Add(mHeroBase);
                }

                if(mDragonMapController.mIsDragonSkillState ==  true)
                {
                    mHeroBase.AttackStop();
                }
            }
        }
        else
        {
            // At the limit, a message is shown and the drag visuals are cleared; mBattleState is
            // left unchanged, so the hero can be tried again.
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_125"), 3);
            mGrid.Reposition();

            mBlackPanel.SetActive(false);
            mCharacterDrag.SetActive(false);
        }
    }

    /// <summary>
    /// Computes a deployed hero's stats and writes them into mHeroBase: attack and HP from level,
    /// upgrades and status bonuses, plus money, speeds, range, skills and attack animation. Item
    /// bonuses then come from ItemValueAdd. mHeroBase must be set. With _levelup false it also
    /// applies team skills. Returns max money as text.
    /// </summary>
    private string HeroValueSetting(bool _levelup)
    {
        Dictionary<string, string> tXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);
        
        float tLevel = float.Parse(mHeroInfo["Level"]);
        tLevel--;
        tLevel *= 0.1f;

        int tAtt = int.Parse(tXml["Att"]);
        int tMaxHp = int.Parse(tXml["MaxHp"]);
        int tMoney = int.Parse(tXml["Money"]);
        int UpGradeMaxHp = int.Parse(tXml["MaxHp"]);
        int UpGradeAtt = int.Parse(tXml["Att"]);
        int UpGradeMoney = int.Parse(tXml["Money"]);

        int tStHp = 0;
        int tStMoney = 0;
        int tStAtt = 0;
        float tStCri = 0;

        string tHeroUpGradeCount = mHeroInfo["HeroUpGradeCount"];
        int tCount = int.Parse(tHeroUpGradeCount);

        if (tLevel != 0)
        {
            tAtt = MultiplicationInfo(tAtt, tLevel);
            tMaxHp = MultiplicationInfo(tMaxHp, tLevel);
        }

        // Upgrade bonuses: attack and HP work as in RefreshInfo, and money adds half the table
        // Money per upgrade using integer division. So Money 25 with 3 upgrades adds 12 * 3 = 36.
        if (tCount > 0)
        {
            float tUpGradeCountAdd = tCount * 0.1f;

            int tLevelUpCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mHeroInfo["Class"] + "_MaxLevelPlus"));
            float tTMaxHpFloat = float.Parse(mXml["MaxLevel"]);
            tTMaxHpFloat += tLevelUpCount;
            tTMaxHpFloat--;
            tTMaxHpFloat *= 0.1f;

            int tSTMaxHp = int.Parse(mXml["Att"]);
            int tSTMaxHp2 = int.Parse(mXml["MaxHp"]);
            int tSTMoney = int.Parse(mXml["Money"]);

            tSTMaxHp = MultiplicationInfo(tSTMaxHp, tTMaxHpFloat);
            tSTMaxHp2 = MultiplicationInfo(tSTMaxHp2, tTMaxHpFloat);

            UpGradeAtt = UpGradeValue(tSTMaxHp, tUpGradeCountAdd);
            UpGradeMaxHp = UpGradeValue(tSTMaxHp2, tUpGradeCountAdd);

            UpGradeMoney = tSTMoney / 2 * tCount;

            // Status percentages apply only when StatusCount is positive. They are taken of the
            // max-level-scaled attack and HP and of the table money, while StatusCri is added to
            // crit unchanged. They sit inside the upgrade branch, so a hero with no upgrades gets
            // none.
            if(mHeroInfo.ContainsKey("StatusCount") == true)
            {
                int tStCount = int.Parse(mHeroInfo["StatusCount"]);

                if(tStCount > 0)
                {
                    float tStHpPer = float.Parse(mHeroInfo["StatusHp"]);
                    float tStGoldPer = float.Parse(mHeroInfo["StatusGold"]);
                    float tStAtkPer = float.Parse(mHeroInfo["StatusAtk"]);
                    tStCri = float.Parse(mHeroInfo["StatusCri"]);

                    if(tStHpPer > 0)
                    {
                        tStHp = (int)Mathf.Ceil(tSTMaxHp2 * tStHpPer);
                    }

                    if (tStGoldPer > 0)
                    {
                        tStMoney = (int)Mathf.Ceil(tMoney * tStGoldPer);
                    }

                    if (tStAtkPer > 0)
                    {
                        tStAtt = (int)Mathf.Ceil(tSTMaxHp * tStAtkPer);
                    }
                }
            }

            tAtt += UpGradeAtt + tStAtt;
            tMaxHp += UpGradeMaxHp + tStHp;
            tMoney += UpGradeMoney + tStMoney;
        }

        // Current HP and item max HP start equal to max HP, so the hero enters at full health.
        mHeroBase.mMaxHp = tMaxHp;
        mHeroBase.mCurrHp = tMaxHp;
        mHeroBase.mItemMaxHp = tMaxHp;

        mHeroBase.mCri = float.Parse(tXml["Cri"]);
        mHeroBase.mCri += tStCri;
        mHeroBase.mAttack = tAtt;
        mHeroBase.mAttackSpeed = float.Parse(tXml["AttSpeed"]);
        mHeroBase.mItemAttackSpeed = float.Parse(tXml["AttSpeed"]);
        mHeroBase.mRange = float.Parse(tXml["Range"]);
        mHeroBase.mIndex = mIndex;
        mHeroBase.mCharDragObj = mCharacterDrag;
        mHeroBase.mIconName = tXml["Icon"];
        mHeroBase.mClass = tXml["Class"];
        mHeroBase.mMaxMoney = tMoney;
        mHeroBase.mItemMaxMoney = tMoney;
        mHeroBase.mMoveSpeed = float.Parse(tXml["MoveSpeed"]);
        mHeroBase.mItemMoveSpeed = float.Parse(tXml["MoveSpeed"]);

        mHeroBase.mSkillKey = tXml["SkillType"];

        string tSkillKey2 = tXml["SkillType2"];
        bool tSkill2State = false;

        // A skill column of "NULL" means no skill. Skills 2 and 3 unlock when the hero level
        // reaches the skill's OpenLevel, or at once when OpenLevel is "NULL".
        if(tSkillKey2 != "NULL")
        {
            string tOpenLevel = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", tSkillKey2, "OpenLevel");

            if(tOpenLevel != "NULL")
            {
                int tOpenLevelInt = int.Parse(tOpenLevel);
                int tHeroLevel = int.Parse(mHeroInfo["Level"]);

                if(tHeroLevel >= tOpenLevelInt)
                {
                    tSkill2State = true;
                }
            }
            else
            {
                tSkill2State = true;
            }
        }

        string tSkillKey3 = tXml["SkillType3"];
        bool tSkill3State = false;

        if (tSkillKey3 != "NULL")
        {
            string tOpenLevel = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", tSkillKey3, "OpenLevel");

            if (tOpenLevel != "NULL")
            {
                int tOpenLevelInt = int.Parse(tOpenLevel);
                int tHeroLevel = int.Parse(mHeroInfo["Level"]);

                if (tHeroLevel >= tOpenLevelInt)
                {
                    tSkill3State = true;
                }
            }
            else
            {
                tSkill3State = true;
            }
        }

        mHeroBase.mAttackType = tXml["AttackType"];
        // The stored AttackTriger is the animation trigger unless AttackCount is 8, 10, 12 or 21,
        // which have their own Attack_ triggers.
        string tAnimationState = mHeroInfo["AttackTriger"];
        int tAttackCount = int.Parse(tXml["AttackCount"]);

        if(tAttackCount == 10)
        {
            tAnimationState = "Attack_10";
        }
        else if(tAttackCount == 8)
        {
            tAnimationState = "Attack_8";
        }
        else if (tAttackCount == 12)
        {
            tAnimationState = "Attack_12";
        }
        else if (tAttackCount == 21)
        {
            tAnimationState = "Attack_21";
        }

        mHeroBase.mAnimation.mAttackType = tAnimationState;
        mHeroBase.mAnimation.mAttackCount = tAttackCount;
        // mHeroKey is overwritten here with mKey after HeroBattle set it from the Key entry;
        // SkillAllTypeSetting compares this value against hero keys.
        mHeroBase.mHeroKey = mKey;
        mHeroBase.mHeroButton = this;

        // Skill chance grows with upgrades through AddSkillPer. For example, SkillPerAdd 2 with 12
        // upgrades adds 21 to SkillPer.
        if (tXml["SkillType"] != "NULL")
        {
            float tSkillPer = float.Parse(tXml["SkillPer"]);
            float tSkillPerAdd = float.Parse(tXml["SkillPerAdd"]);

            if (tCount > 0)
            {
                tSkillPerAdd = AddSkillPer(tCount, tSkillPerAdd);
                tSkillPer += tSkillPerAdd;
            }

            mHeroBase.mSkillPer = tSkillPer;
        }

        if (tSkill2State == true)
        {
            mHeroBase.mSkillKey_1 = tXml["SkillType2"];
        }

        if (tSkill3State == true)
        {
            mHeroBase.mSkillKey_2 = tXml["SkillType3"];
        }

        if(mHeroInfo.ContainsKey("SkillKey_3") == true)
        {
            mHeroBase.mSkillKey_3 = mHeroInfo["SkillKey_3"];
        }

        string tImageIndex = tXml["ImageIndex"];

        if (tImageIndex.Length == 1)
        {
            tImageIndex = "0" + tImageIndex;
        }

        mHeroBase.mImageIndex = tImageIndex;

        // ItemValueAdd runs after mSkillPer and mRange are set, because item status SkillPer and
        // item type 86 add onto them.
        ItemValueAdd(mHeroBase);

        // Level-up passes true, so the team buffs applied at spawn are not added again.
        if (_levelup == false)
        {
            SkillAllTypeSetting(tSkill2State, tSkill3State);
        }

        return tMoney.ToString();
    }

    /// <summary>
    /// Applies team skills when a hero joins the field. It first scans the heroes already there,
    /// noting which team skills they carry and raising damage-up for some pairings. Each team skill
    /// the newcomer carries is then added to every existing hero and to itself. Each team skill an
    /// existing hero carries is added to the newcomer once. Most SkillPer values are turned into
    /// fractions rounded up to hundredths.
    /// </summary>
    private void SkillAllTypeSetting(bool _skill_1_state, bool _skill_2_state)
    {
        Dictionary<string, string> tXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);

        bool tSkill25State = false;
        bool tSkill34State = false;
        bool tSkill43State = false;
        bool tSkill50State = false;
        bool tSkill54State = false;
        bool tSkill68State = false;
        bool tSkill80State = false;
        bool tSkill72State = false;
        bool tSkill73State = false;
        bool tSkill36State = false;

        bool tSkill36HeroState = false;
        bool tSkill38HeroState = false;
        bool tSkill39HeroState = false;
        bool tSkill41State = false;

        bool tSkill45State = false;

        bool tSkill69HeroState = false;

        bool tSkill63HeroState = false;
        bool tSkill67HeroState = false;

        // These hero keys enable the damage-up pairings for skills 36, 38 and 39, and the last one
        // counts toward skill 45's requirement.
        if(mHeroBase.mHeroKey == "Hero_71")
        {
            tSkill36HeroState = true;
        }

        if(mHeroBase.mHeroKey == "Hero_63")
        {
            tSkill38HeroState = true;
        }

        if(mHeroBase.mHeroKey == "Hero_67")
        {
            tSkill39HeroState = true;
        }

        if(mHeroBase.mHeroKey == "Hero_69")
        {
            tSkill69HeroState = true;
        }

        // 헤드 2 3 추가에 따른 별도 적용
        List<GameObject> tList = new List<GameObject>();

        // tList is the field's hero list from the first available controller; the newcomer is not
        // in it yet.
        if (mMainController.mEnemyCreateController != null)
        {
            tList = mMainController.mEnemyCreateController.mHeroObj;
        }
        else if (mMainController.mWantedController != null)
        {
            tList = mMainController.mWantedController.mHeroObj;
        }
        else if (mDragonMapController != null)
        {
            tList = mDragonMapController.mHeroList;
        }

        if (tList.Count > 0)
        {
            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();

                // The flags only record presence, so two existing carriers of the same skill still
                // give the newcomer that bonus once.
                if(tHero.mSkillKey_1 == "Skill_25" || tHero.mSkillKey_2 == "Skill_25")
                {
                    tSkill25State = true;
                }

                if (tHero.mSkillKey_1 == "Skill_34" || tHero.mSkillKey_2 == "Skill_34")
                {
                    tSkill34State = true;
                }

                if (tHero.mSkillKey_1 == "Skill_43" || tHero.mSkillKey_2 == "Skill_43")
                {
                    tSkill43State = true;
                }

                if (tHero.mSkillKey_1 == "Skill_50" || tHero.mSkillKey_2 == "Skill_50")
                {
                    tSkill50State = true;
                }

                if (tHero.mSkillKey_1 == "Skill_54" || tHero.mSkillKey_2 == "Skill_54")
                {
                    tSkill54State = true;
                }

                if (tHero.mSkillKey_1 == "Skill_68" || tHero.mSkillKey_2 == "Skill_68")
                {
                    tSkill68State = true;
                }

                if(tHero.mSkillKey_3 == "Skill_80")
                {
                    tSkill80State = true;
                }

                if (tHero.mSkillKey_1 == "Skill_72" || tHero.mSkillKey_2 == "Skill_72")
                {
                    tSkill72State = true;
                }

                if (tHero.mSkillKey_1 == "Skill_73" || tHero.mSkillKey_2 == "Skill_73")
                {
                    tSkill73State = true;
                }

                // When the newcomer is the paired hero, existing carriers of skill 36 get its
                // damage-up. mDamageUpSkill keeps the larger value rather than summing, so
                // repeated deploys don't stack it.
                if (tHero.mSkillKey_1 == "Skill_36" || tHero.mSkillKey_2 == "Skill_36")
                {
                    if(tSkill36HeroState == true)
                    {
                        float tPerAtt = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));
                        tPerAtt *= 0.01f;
                        tPerAtt = Mathf.Ceil(tPerAtt / 0.01f) * 0.01f;

                        if(tHero.mDamageUpSkill < tPerAtt)
                        {
                            tHero.mDamageUpSkill = tPerAtt;
                        }
                    }
                }

                if (tHero.mSkillKey_1 == "Skill_41" || tHero.mSkillKey_2 == "Skill_41")
                {
                    tSkill41State = true;
                }

                if (tHero.mSkillKey_1 == "Skill_45" || tHero.mSkillKey_2 == "Skill_45")
                {
                    tSkill45State = true;
                }

                if(tHero.mHeroKey == "Hero_69")
                {
                    tSkill69HeroState = true;
                }

                // The tHero != mHeroBase test excludes the newcomer, so only another copy of this
                // hero already on the field sets the flag.
                if (tHero.mHeroKey == "Hero_71" && tHero != mHeroBase)
                {
                    tSkill36State = true;
                }

                if(tHero.mSkillKey_1 == "Skill_38" || tHero.mSkillKey_2 == "Skill_38")
                {
                    if (tSkill38HeroState == true)
                    {
                        float tPerAtt = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));
                        tPerAtt *= 0.01f;
                        tPerAtt = Mathf.Ceil(tPerAtt / 0.01f) * 0.01f;

                        if (tHero.mDamageUpSkill < tPerAtt)
                        {
                            tHero.mDamageUpSkill = tPerAtt;
                        }
                    }
                }

                if (tHero.mHeroKey == "Hero_63" && tHero != mHeroBase)
                {
                    tSkill63HeroState = true;
                }

                if (tHero.mSkillKey_1 == "Skill_39" || tHero.mSkillKey_2 == "Skill_39")
                {
                    if(tSkill39HeroState == true)
                    {
                        float tPerAtt = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));
                        tPerAtt *= 0.01f;
                        tPerAtt = Mathf.Ceil(tPerAtt / 0.01f) * 0.01f;

                        if (tHero.mDamageUpSkill < tPerAtt)
                        {
                            tHero.mDamageUpSkill = tPerAtt;
                        }
                    }
                }

                if (tHero.mHeroKey == "Hero_67" && tHero != mHeroBase)
                {
                    tSkill67HeroState = true;
                }
            }
        }

        // 본인 적용
        if (mHeroBase.mSkillKey_1 == "Skill_25" || mHeroBase.mSkillKey_2 == "Skill_25")
        {
            // The newcomer carries skill 25, so every existing hero and the newcomer get the
            // friend attack bonus. The tSkill25State block below then adds it to the newcomer once
            // more for any existing carrier.
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mFriendAttAdd += tSkillValue;
            }
            
            mHeroBase.mFriendAttAdd += tSkillValue;
        }

        if (tSkill25State)
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            mHeroBase.mFriendAttAdd += tSkillValue;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_34" || mHeroBase.mSkillKey_2 == "Skill_34")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mAllDamageDown += tSkillValue;
            }

            mHeroBase.mAllDamageDown += tSkillValue;
        }

        if (tSkill34State)
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;
            mHeroBase.mAllDamageDown += tSkillValue;
        }

        // Skills 35, 53 and 44 raise mSkillAdd on whichever skill controller exists, checked in
        // the order normal, wanted, dragon.
        if (mHeroBase.mSkillKey_1 == "Skill_35" || mHeroBase.mSkillKey_2 == "Skill_35")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_35", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            if(mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mSkillAdd += tSkillValue;
            }
            else if(mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mSkillAdd += tSkillValue;
            }
            else if (mMainController.mDragonSkillController != null)
            {
                mMainController.mDragonSkillController.mSkillAdd += tSkillValue;
            }
        }

        if (mHeroBase.mSkillKey_1 == "Skill_53" || mHeroBase.mSkillKey_2 == "Skill_53")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_53", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mSkillAdd += tSkillValue;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mSkillAdd += tSkillValue;
            }
            else if (mMainController.mDragonSkillController != null)
            {
                mMainController.mDragonSkillController.mSkillAdd += tSkillValue;
            }
        }

        if (mHeroBase.mSkillKey_1 == "Skill_44" || mHeroBase.mSkillKey_2 == "Skill_44")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_44", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mSkillAdd += tSkillValue;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mSkillAdd += tSkillValue;
            }
            else if (mMainController.mDragonSkillController != null)
            {
                mMainController.mDragonSkillController.mSkillAdd += tSkillValue;
            }
        }

        if (mHeroBase.mSkillKey_1 == "Skill_43" || mHeroBase.mSkillKey_2 == "Skill_43")
        {
            // Skill 43 and 50 bonuses are added as the raw SkillPer, without the percent
            // conversion used by the other team skills.
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));

            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mAllCriAddSkill += tSkillValue;
            }

            mHeroBase.mAllCriAddSkill += tSkillValue;
        }

        if (tSkill43State)
        {
            int tSkillValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));
            mHeroBase.mAllCriAddSkill += tSkillValue;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_50" || mHeroBase.mSkillKey_2 == "Skill_50")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));

            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mSkill_50_CriAtkAdd += tSkillValue;
            }

            mHeroBase.mSkill_50_CriAtkAdd += tSkillValue;
        }

        if (tSkill50State)
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));
            mHeroBase.mSkill_50_CriAtkAdd += tSkillValue;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_58" || mHeroBase.mSkillKey_2 == "Skill_58")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_58", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;
            mHeroBase.mSkillHpAdd += tSkillValue;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_41" || mHeroBase.mSkillKey_2 == "Skill_41")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mEnemyResistDown += tSkillValue;
            }

            mHeroBase.mEnemyResistDown += tSkillValue;

            // Skill 41 also lowers resistance in the normal or wanted skill controller, besides
            // the per-hero value.
            if(mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mResistDown += tSkillValue;
            }
            else if(mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mResistDown += tSkillValue;
            }
        }

        if (tSkill41State)
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;
            mHeroBase.mEnemyResistDown += tSkillValue;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_54" || mHeroBase.mSkillKey_2 == "Skill_54")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));
            
            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mSkillPerAdd += tSkillValue;
            }

            mHeroBase.mSkillPerAdd += tSkillValue;
        }

        if (tSkill54State)
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;
            mHeroBase.mSkillPerAdd += tSkillValue;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_68" || mHeroBase.mSkillKey_2 == "Skill_68")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_68", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            // Skill 68 sets a value and a flag instead of adding. Each hero then recomputes its HP
            // bonus through RefreshHeroHpAdd, so a repeated application gives the same result.
            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mSkill_68_Value = tSkillValue;
                tHero.mSkill_68_State = true;
                tHero.RefreshHeroHpAdd();
            }

            mHeroBase.mSkill_68_Value = tSkillValue;
            mHeroBase.mSkill_68_State = true;
            mHeroBase.RefreshHeroHpAdd();
        }

        if (tSkill68State)
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_68", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;
            mHeroBase.mSkill_68_Value = tSkillValue;
            mHeroBase.mSkill_68_State = true;
            mHeroBase.RefreshHeroHpAdd();
        }

        if(mHeroBase.mSkillKey_3 == "Skill_80")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mSkill80HealAdd += tSkillValue;
            }

            mHeroBase.mSkill80HealAdd += tSkillValue;
        }

        if(tSkill80State == true)
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;
            mHeroBase.mSkill80HealAdd += tSkillValue;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_72" || mHeroBase.mSkillKey_2 == "Skill_72")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_72", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mSkill72AttAdd += tSkillValue;
            }

            mHeroBase.mSkill72AttAdd += tSkillValue;
        }

        if (tSkill72State == true)
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_72", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;
            mHeroBase.mSkill72AttAdd += tSkillValue;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_73" || mHeroBase.mSkillKey_2 == "Skill_73")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_73", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();
                tHero.mSKill73EnemyDamDown += tSkillValue;
            }

            mHeroBase.mSKill73EnemyDamDown += tSkillValue;
        }

        if (tSkill73State == true)
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_73", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;
            mHeroBase.mSKill73EnemyDamDown += tSkillValue;
        }

        // Third skill 81 turns on the enemy attack speed reduction in the normal or wanted
        // controller.
        if(mHeroBase.mSkillKey_3 == "Skill_81")
        {
            if(mMainController.mEnemyCreateController != null)
            {
                mMainController.mEnemyCreateController.EnemyAttSpdDonwSetting(true);
            }
            else if(mMainController.mWantedController != null)
            {
                mMainController.mWantedController.EnemyAttSpdDonwSetting(true);
            }
        }

        // 만능형
        if(mHeroBase.mSkillKey_1 == "Skill_30" || mHeroBase.mSkillKey_2 == "Skill_30")
        {
            // Skills 30, 47 and 67 add to the newcomer's own damage reduction. Skills 31 and 60
            // assign mDamageUp, so when both are present the later one, 60, wins.
            float tDamageDown = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_30", "SkillPer"));
            tDamageDown *= 0.01f;
            tDamageDown = Mathf.Ceil(tDamageDown / 0.01f) * 0.01f;

            mHeroBase.mDamageDown += tDamageDown;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_47" || mHeroBase.mSkillKey_2 == "Skill_47")
        {
            float tDamageDown = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_47", "SkillPer"));
            tDamageDown *= 0.01f;
            tDamageDown = Mathf.Ceil(tDamageDown / 0.01f) * 0.01f;

            mHeroBase.mDamageDown += tDamageDown;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_31" || mHeroBase.mSkillKey_2 == "Skill_31")
        {
            int tAtk = mHeroBase.mAttack;
            float tDamageDown = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_31", "SkillPer"));
            tDamageDown *= 0.01f;
            tDamageDown = Mathf.Ceil(tDamageDown / 0.01f) * 0.01f;

            mHeroBase.mDamageUp = tDamageDown;
        }

        // 공격형
        if (mHeroBase.mSkillKey_1 == "Skill_36" || mHeroBase.mSkillKey_2 == "Skill_36")
        {
            // Skills 36, 38 and 39 on the newcomer take effect only when their paired hero is
            // already on the field. Again, the larger damage-up is kept.
            if(tSkill36State == true)
            {
                float tPerAtt = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));
                tPerAtt *= 0.01f;
                tPerAtt = Mathf.Ceil(tPerAtt / 0.01f) * 0.01f;

                if (mHeroBase.mDamageUpSkill < tPerAtt)
                {
                    mHeroBase.mDamageUpSkill = tPerAtt;
                }
            }
        }

        if (mHeroBase.mSkillKey_1 == "Skill_38" || mHeroBase.mSkillKey_2 == "Skill_38")
        {
            if(tSkill63HeroState == true)
            {
                float tPerAtt = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));
                tPerAtt *= 0.01f;
                tPerAtt = Mathf.Ceil(tPerAtt / 0.01f) * 0.01f;

                if (mHeroBase.mDamageUpSkill < tPerAtt)
                {
                    mHeroBase.mDamageUpSkill = tPerAtt;
                }
            }
        }

        if (mHeroBase.mSkillKey_1 == "Skill_39" || mHeroBase.mSkillKey_2 == "Skill_39")
        {
            if(tSkill67HeroState == true)
            {
                float tPerAtt = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));
                tPerAtt *= 0.01f;
                tPerAtt = Mathf.Ceil(tPerAtt / 0.01f) * 0.01f;

                if (mHeroBase.mDamageUpSkill < tPerAtt)
                {
                    mHeroBase.mDamageUpSkill = tPerAtt;
                }
            }
        }

        // 희생형
        if (mHeroBase.mSkillKey_1 == "Skill_45" || mHeroBase.mSkillKey_2 == "Skill_45")
        {
            // The newcomer's own skill 45 counts the same as an existing carrier's.
            tSkill45State = true;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_48" || mHeroBase.mSkillKey_2 == "Skill_48")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_48", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            mHeroBase.mBossDamageAdd = tSkillValue;
        }

        // Skill 45 needs both a carrier and the specific hero, either on the field or joining.
        // Existing heroes already marked with mSkill45State are skipped, so they don't stack the
        // bonus on later deploys.
        if(tSkill45State == true && tSkill69HeroState == true)
        {
            float tSkillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_45", "SkillPer"));
            tSkillPer *= 0.01f;
            tSkillPer = Mathf.Ceil(tSkillPer / 0.01f) * 0.01f;

            for (int i = 0; i < tList.Count; i++)
            {
                csHeroBase tHero = tList[i].GetComponent<csHeroBase>();

                if(tHero.mSkill45State == false)
                {
                    tHero.mFriendAttAdd += tSkillPer;
                    tHero.mSkill45State = true;
                }
            }

            mHeroBase.mFriendAttAdd += tSkillPer;
            mHeroBase.mSkill45State = true;
        }

        // 종합형
        if (mHeroBase.mSkillKey_1 == "Skill_51" || mHeroBase.mSkillKey_2 == "Skill_51")
        {
            // Skill 51 ties attack to money: a max money of 1000 gives about 0.3.
            float tSkillValue = mHeroBase.mMaxMoney * 0.0003f;
            mHeroBase.mSkill_51_AtkAdd = tSkillValue;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_59" || mHeroBase.mSkillKey_2 == "Skill_59")
        {
            // Skill 59 sets the heroes' HP refresh time to 1 on the normal or wanted controller;
            // skill 56 adds to the regen amount there.
            if(mMainController.mEnemyCreateController != null)
            {
                mMainController.mEnemyCreateController.mHeroRefreshHpTime = 1f;
            }
            else if(mMainController.mWantedController != null)
            {
                mMainController.mWantedController.mHeroRefreshHpTime = 1f;
            }
        }

        if (mHeroBase.mSkillKey_1 == "Skill_56" || mHeroBase.mSkillKey_2 == "Skill_56")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_56", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            if(mMainController.mEnemyCreateController != null)
            {
                mMainController.mEnemyCreateController.mHeroRefreshHpAdd += tSkillValue;
            }
            else if(mMainController.mWantedController != null)
            {
                mMainController.mWantedController.mHeroRefreshHpAdd += tSkillValue;
            }
        }

        // 최대치공격 시전 추가 %
        if(mHeroBase.mSkillKey_1 == "Skill_60" || mHeroBase.mSkillKey_2 == "Skill_60")
        {
            int tAtk = mHeroBase.mAttack;
            float tDamageDown = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_60", "SkillPer"));
            tDamageDown *= 0.01f;
            tDamageDown = Mathf.Ceil(tDamageDown / 0.01f) * 0.01f;

            mHeroBase.mDamageUp = tDamageDown;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_61" || mHeroBase.mSkillKey_2 == "Skill_61")
        {
            int tAtk = mHeroBase.mAttack;
            float tDamageDown = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_61", "SkillPer"));
            tDamageDown *= 0.01f;
            tDamageDown = Mathf.Ceil(tDamageDown / 0.01f) * 0.01f;

            mHeroBase.mHpMaxAtkAdd = tDamageDown;
        }

        if(mHeroBase.mSkillKey_1 == "Skill_63" || mHeroBase.mSkillKey_2 == "Skill_63")
        {
            // Skill 63 halves the skill chance of every non-null enemy, or of the wanted target's
            // csHeroBase in a wanted battle. It runs at each deploy of a carrier, so each deploy
            // halves the chance again.
            List<GameObject> tEnemyList = new List<GameObject>();

            if(mMainController.mEnemyCreateController != null)
            {
                tEnemyList = mMainController.mEnemyCreateController.mEnemyContainer;
            }
            else if(mMainController.mWantedController != null)
            {
                tEnemyList.Add(mMainController.mWantedController.mWantedObj);
            }            

            for (int i = 0; i < tEnemyList.Count; i++)
            {
                if(tEnemyList[i] != null)
                {
                    if (mMainController.mEnemyCreateController != null)
                    {
                        tEnemyList[i].GetComponent<csEnemyBase>().mSkillPer /= 2;
                    }
                    else
                    {
                        tEnemyList[i].GetComponent<csHeroBase>().mSkillPer /= 2;
                    }
                }
            }
        }

        // 마법 묵언
        if (mHeroBase.mSkillKey_1 == "Skill_64" || mHeroBase.mSkillKey_2 == "Skill_64")
        {
            mHeroBase.mSilenceState = true;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_67" || mHeroBase.mSkillKey_2 == "Skill_67")
        {
            float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_67", "SkillPer"));
            tSkillValue *= 0.01f;
            tSkillValue = Mathf.Ceil(tSkillValue / 0.01f) * 0.01f;

            mHeroBase.mDamageDown += tSkillValue;
        }

        if (mHeroBase.mSkillKey_3 == "Skill_82")
        {
            // Third skills 82, 83 and 84 set flags; 84 also applies its attack bonus immediately.
            mHeroBase.mSkill82DoubleSkill = true;
        }

        if (mHeroBase.mSkillKey_3 == "Skill_83")
        {
            mHeroBase.mSkill83SkillCri = true;
        }

        if (mHeroBase.mSkillKey_3 == "Skill_84")
        {
            mHeroBase.mSkill84AttackUp = true;

            mHeroBase.HeroAttUpSKill();
        }

        // Ends by running HeroHpItemAdd after all team values are set.
        mHeroBase.HeroHpItemAdd(true);
    }

    /// <summary>
    /// Tap alternative to dragging. A deployable hero spawns at x 0 with the same wanted and dragon
    /// prefab swaps and wanted type check as OnPress. Otherwise, a deployed hero that still has HP
    /// or isn't marked dead is sent back by InBottomSlot.
    /// </summary>
    public void ButtonActionBattle()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        if (mBattleState)
        {
            if(mIsWatedState)
            {
                bool tWantedHeroState = WantedHeroSelectState();

                if (tWantedHeroState == true)
                {
                    if (mHeroObjName == "char/Character_Base")
                    {
                        mHeroObjName = "char/WantedCharacter_Base";
                    }
                    else if (mHeroObjName == "char/CharacterArrow_Base")
                    {
                        mHeroObjName = "char/WantedCharacterArrow_Base";
                    }

                    HeroBattle(0f);
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_562"), 3);
                }
            }
            else if(mMainController.mIsDragon)
            {
                if (mHeroObjName == "char/Character_Base")
                {
                    mHeroObjName = "char/DragonCharacter_Base";
                }
                else if (mHeroObjName == "char/CharacterArrow_Base")
                {
                    mHeroObjName = "char/DragonCharacterArrow_Base";
                }

                HeroBattle(0f, true);
            }
            else
            {
                HeroBattle(0f);
            }
        }
        else if (mHeroBase != null)
        {
            if (mHeroBase.mCurrHp > 0 || mHeroBase.mDie == false)
            {
                // 비전투 상태로 돌리기
                mHeroBase.InBottomSlot();
            }
        }
    }

    /// <summary>
    /// Sums every owned item's bonus into the hero's add fields, after ResetAddValue clears them so
    /// repeated calls don't stack. Types 103 to 113 keep only the highest value of each type and
    /// are applied after the loop. Combo types combine multiplicatively, and the speed totals are
    /// applied at the end.
    /// </summary>
    private void ItemValueAdd(csHeroBase _hero)
    {
        List<Dictionary<string, string>> tItList = csGameInfoController.GetInstance().GetItemTypeList("Item");
        List<float> tITypeTList = new List<float>();

        _hero.ResetAddValue();

        float tOffset = 0;
        float tOffsetCri = 0;
        float tOffsetCriValue = 0;
        float tOffsetAllHpAdd = 0;
        float tOffsetHeal = 0;
        float tOffsetSkillPer = 0;
        float tOffsetSpeed = 0;
        float tOffsetBossAtt = 0;
        float tOffsetITypeT = 0;
        float tOffsetITypeT2 = 0;
        float tOffsetDragonAtt = 0;

        for (int i = 0; i < tItList.Count; i++)
        {
            Dictionary<string, string> tInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", tItList[i]["Key"]);
            int tLevel = int.Parse(tItList[i]["Level"]);

            // With "-" in ValueAdd, the entry's own UpgradeValue is added, defaulted to "0" and
            // written into the entry when missing. Otherwise ValueAdd times (level - 1) is added,
            // so Value 5 with ValueAdd 2 at level 4 gives 5 + 6 = 11.
            float tValue = float.Parse(tInfo["Value"]);
            float tAddValue = 0;

            if (tInfo["ValueAdd"].Contains("-") == true)
            {
                if (tItList[i].ContainsKey("UpgradeValue") == false)
                {
                    tItList[i]["UpgradeValue"] = "0";
                }

                tAddValue = float.Parse(tItList[i]["UpgradeValue"]);
                tValue += tAddValue;
            }
            else
            {
                tAddValue = float.Parse(tInfo["ValueAdd"]);

                if (tLevel > 1)
                {
                    tAddValue *= (tLevel - 1);
                    tValue += tAddValue;
                }
            }

            // The numeric type comes from the key after removing Item_Type_.
            int tItType = int.Parse(tItList[i]["Key"].Replace("Item_Type_", string.Empty));

            // The listed types keep their raw value. All other types are percentages, turned into
            // fractions rounded up to hundredths.
            if (tItType != 7 && tItType != 8 && tItType != 9 && tItType != 52 && tItType != 53 && tItType != 54 &&
                tItType != 43 && tItType != 44 && tItType != 45 && tItType != 70 && tItType != 71 && tItType != 72 &&
                tItType != 16 && tItType != 17 && tItType != 18 && tItType != 84 && tItType != 86 && tItType != 97 &&
                tItType != 102 && tItType != 105 && tItType != 110)
            {
                tValue *= 0.01f;
                tValue = Mathf.Ceil(tValue / 0.01f) * 0.01f;
            }

            // Basic stat types go into the matching totals. Each group of three types, sometimes
            // with one extra type, shares a field; attack speed (28 to 30) and move speed (22 to
            // 24) both feed mAllSpeedAdd.
            if (tItType == 1 || tItType == 2 || tItType == 3 || tItType == 98)
            {
                //基本攻撃力

                // 공격력 추가
                _hero.mAllAttAdd += tValue;
            }
            else if (tItType == 4 || tItType == 5 || tItType == 6 || tItType == 101)
            {
                // 크리 추가
                _hero.mAllCriValueAdd += tValue;
            }
            else if (tItType == 7 || tItType == 8 || tItType == 9 || tItType == 102)
            {
                // 크리티컬 확률
                _hero.mAllCriAdd += tValue;
            }
            else if(tItType == 10 || tItType == 11 || tItType == 12 || tItType == 99)
            {
                //基本体力

                // 전체체력
                _hero.mAllHpAdd += tValue;
            }
            else if (tItType >= 13 && tItType <= 15)
            {
                //基本体力回復力

                // 힐
                _hero.mAllHealAdd += tValue;
            }
            else if (tItType >= 16 && tItType <= 18)
            {
                //基本スキル制圧

                // 스킬 구속률
                _hero.mAllSkillPerAdd += tValue;
            }
            else if (tItType >= 19 && tItType <= 21)
            {
                //基本ボス攻撃力

                // 보스 공격력 증가
                _hero.mAllBossAttAdd += tValue;
            }
            else if (tItType >= 22 && tItType <= 24)
            {
                //基本移動速度

                // 이속 증가
                _hero.mAllSpeedAdd += tValue;
            }
            else if (tItType >= 28 && tItType <= 30)
            {
                //基本攻撃速度

                // 공속 증가
                _hero.mAllSpeedAdd += tValue;
            }
            else if (tItType >= 31 && tItType <= 33)
            {
                // 골드 비례 공격력
                _hero.mAllGoldMaxAttAdd += tValue;
            }
            else if (tItType >= 34 && tItType <= 36)
            {
                //連続攻撃増加

                // 연타
                tITypeTList.Add(tValue);
            }
            else if (tItType == 83)
            {
                // 골드量増加

                _hero.mGetGoldAdd += tValue;
            }
            else if (tItType == 90)
            {
                // Type 90 only turns on a flag; its value is not used.
                _hero.mGoldMaxMoveSpeed = true;
            }
            else if (tItType == 91)
            {
                // 마력의 검기
                _hero.mLightSwordAuraAdd += tValue;
            }
            else if (tItType == 92)
            {
                // 연속의 검기
                _hero.mAgainSwordAuraAdd += tValue;
            }
            else if (tItType == 93)
            {
                // 흑염의 뇌성
                _hero.mDarkThunderAdd += tValue;
            }
            else if (tItType == 94)
            {
                // 마녀의 고리
                _hero.mHellBoomAdd += tValue;
            }
            else if (tItType == 95)
            {
                // 인과의 질주
                _hero.mMeteorAdd += tValue;
            }
            else if (tItType == 96)
            {
                // 흑염의 검기
                _hero.mDarkSwordAuraAdd += tValue;
            }
            else if (tItType == 97)
            {
                // 화살 관통
                _hero.mArrowPassAdd += tValue;
            }
            else if (tItType == 100)
            {
                // Type 100 applies only to Angel heroes, which HeroBattle marks before this runs.
                if(_hero.mHeroType == "Angel")
                {
                    _hero.mAngelSkillOff = true;
                    _hero.mAngelSkillOffValue += tValue;
                }
            }
            else if (tItType == 103)
            {
                // For each of types 103 to 113, only the largest value across items is kept here.
                if (tOffset < tValue)
                {
                    tOffset = tValue;
                }
            }
            else if (tItType == 104)
            {
                if (tOffsetCri < tValue)
                {
                    tOffsetCri = tValue;
                }
            }
            else if (tItType == 105)
            {
                if (tOffsetCriValue < tValue)
                {
                    tOffsetCriValue = tValue;
                }
            }
            else if (tItType == 106)
            {
                if (tOffsetAllHpAdd < tValue)
                {
                    tOffsetAllHpAdd = tValue;
                }
            }
            else if (tItType == 107)
            {
                if (tOffsetITypeT < tValue)
                {
                    tOffsetITypeT = tValue;
                }
            }
            else if (tItType == 108)
            {
                if (tOffsetHeal < tValue)
                {
                    tOffsetHeal = tValue;
                }
            }
            else if (tItType == 109)
            {
                if (tOffsetSkillPer < tValue)
                {
                    tOffsetSkillPer = tValue;
                }
            }
            else if (tItType == 110)
            {
                if (tOffsetSpeed < tValue)
                {
                    tOffsetSpeed = tValue;
                }
            }
            else if (tItType == 111)
            {
                if (tOffsetBossAtt < tValue)
                {
                    tOffsetBossAtt = tValue;
                }
            }
            else if (tItType == 112)
            {
                if (tOffsetITypeT2 < tValue)
                {
                    tOffsetITypeT2 = tValue;
                }
            }
            else if (tItType == 113)
            {
                if (tOffsetDragonAtt < tValue)
                {
                    tOffsetDragonAtt = tValue;
                }
            }

            // Per-item status bonuses are added apart from the item type. Cri and SkillPer are
            // added as they are, and the other status types as fractions. SkillPer raises
            // mSkillPer directly.
            if (tItList[i].ContainsKey("StatusType"))
            {
                string tStatusType = tItList[i]["StatusType"];

                float tStatus = float.Parse(tItList[i]["StatusValue"]);

                if (tStatusType != "Cri" && tStatusType != "SkillPer")
                {
                    tStatus *= 0.01f;
                    tStatus = Mathf.Ceil(tStatus / 0.01f) * 0.01f;
                }

                if (tStatusType == "Atk")
                {
                    _hero.mAllAttAdd += tStatus;
                }
                else if (tStatusType == "Cri")
                {
                    _hero.mAllCriAdd += tStatus;
                }
                else if (tStatusType == "Hp")
                {
                    _hero.mAllHpAdd += tStatus;
                }
                else if (tStatusType == "AtkSpeed")
                {
                    _hero.mAllSpeedAdd += tStatus;
                }
                else if (tStatusType == "SkillPer")
                {
                    _hero.mSkillPer += tStatus;
                }
            }

            // 스페셜
            // S전수 공격력 증가
            if (tItType == 85)
            {
                // Specials depend on the hero row: type 85 adds attack only to class S, 86 adds
                // range to Long attackers, 84 adds stun to Sturn attackers, and 88 and 89 turn on
                // splash for Short and Magic attackers.
                if(mXml["Class"] == "S")
                {
                    _hero.mAllAttAdd += tValue;
                }
            }

            if(tItType == 86)
            {
                if(mXml["AttackType"] == "Long")
                {
                    _hero.mRange += tValue;
                }
            }

            // 기절 주먹 스턴(원거리) 펀치 스턴
            if(tItType == 84)
            {
                if(mXml["AttackType"] == "Sturn")
                {
                    _hero.mStunPerAdd += tValue;
                }
            }

            // 스플래시 근거리
            if(tItType == 88)
            {
                if(mXml["AttackType"] == "Short")
                {
                    _hero.mSwordSplashDamage = true;
                }
            }

            // 스플래시 마법형
            if(tItType == 89)
            {
                if (mXml["AttackType"] == "Magic")
                {
                    _hero.mMagicSplashDamage = true;
                }
            }

            // 만능형
            if (mXml["Type_kr"] == "만능형")
            {
                // Each hero type string unlocks its own three ranges of item types; heroes of
                // other types ignore those items.
                if (tItType >= 37 && tItType <= 39)
                {
                    _hero.mAllAttAdd += tValue;
                }

                if (tItType >= 40 && tItType <= 42)
                {
                    _hero.mAllCriValueAdd += tValue;
                }

                if (tItType >= 43 && tItType <= 45)
                {
                    _hero.mAllCriAdd += tValue;
                }
            }
            else if (mXml["Type_kr"] == "공격형")
            {
                if (tItType >= 46 && tItType <= 48)
                {
                    _hero.mAllAttAdd += tValue;
                }

                if (tItType >= 49 && tItType <= 51)
                {
                    _hero.mAllCriValueAdd += tValue;
                }

                if (tItType >= 52 && tItType <= 54)
                {
                    _hero.mAllCriAdd += tValue;
                }
            }
            else if (mXml["Type_kr"] == "방어형")
            {
                if (tItType >= 55 && tItType <= 57)
                {
                    _hero.mAllAttAdd += tValue;
                }

                if (tItType >= 58 && tItType <= 60)
                {
                    _hero.mAllHpAdd += tValue;
                }

                if (tItType >= 61 && tItType <= 63)
                {
                    _hero.mAllHealAdd += tValue;
                }
            }
            else if (mXml["Type_kr"] == "회복형")
            {
                if (tItType >= 64 && tItType <= 66)
                {
                    _hero.mAllAttAdd += tValue;
                }

                if (tItType >= 67 && tItType <= 69)
                {
                    _hero.mHealerHealAdd += tValue;
                }

                if (tItType >= 70 && tItType <= 72)
                {
                    _hero.mAllCriAdd += tValue;
                }
            }
            else if (mXml["Type_kr"] == "부자형")
            {
                if (tItType >= 73 && tItType <= 75)
                {
                    _hero.mRichMoneyAdd += tValue;
                }

                if (tItType >= 76 && tItType <= 78)
                {
                    _hero.mAllHpAdd += tValue;
                }

                if (tItType >= 79 && tItType <= 81)
                {
                    _hero.mAllHealAdd += tValue;
                }
            }
        }

        // The best values of types 103 to 113 are added to their target fields, each one once.
        // Types 107 and 112 join the combo list, and 113 sets the dragon attack bonus rather than
        // adding to it.
        if(tOffset > 0)
        {
            _hero.mAllAttAdd += tOffset;
        }

        if (tOffsetCri > 0)
        {
            _hero.mAllCriValueAdd += tOffsetCri;
        }

        if (tOffsetCriValue > 0)
        {
            _hero.mAllCriAdd += tOffsetCriValue;
        }

        if (tOffsetAllHpAdd > 0)
        {
            _hero.mAllHpAdd += tOffsetAllHpAdd;
        }

        if (tOffsetITypeT > 0)
        {
            tITypeTList.Add(tOffsetITypeT);
        }

        if (tOffsetHeal > 0)
        {
            _hero.mAllAttAdd += tOffsetHeal;
        }

        if (tOffsetSkillPer > 0)
        {
            _hero.mAllCriValueAdd += tOffsetSkillPer;
        }

        if (tOffsetSpeed > 0)
        {
            _hero.mAllCriAdd += tOffsetSpeed;
        }

        if (tOffsetBossAtt > 0)
        {
            _hero.mAllHpAdd += tOffsetBossAtt;
        }

        if (tOffsetITypeT2 > 0)
        {
            tITypeTList.Add(tOffsetITypeT2);
        }

        if (tOffsetDragonAtt > 0)
        {
            _hero.mDragonAttAdd = tOffsetDragonAtt;
        }

        // 연타수
        if (tITypeTList.Count > 0)
        {
            // Combo chances combine as independent chances. With 0.1 and 0.2, the result is 1 -
            // 0.9 * 0.8 = 0.28.
            float tTemp = 0;

            for (int i = 0; i < tITypeTList.Count; i++)
            {
                float tPerr = 1f - tITypeTList[i];

                if(tTemp == 0)
                {
                    tTemp = tPerr;
                }
                else
                {
                    tTemp *= tPerr;
                }
            }

            tTemp = 1f - tTemp;

            _hero.mAllHitDamageSub = tTemp;
        }

        // Move and attack speed bonuses are applied now that all totals are final.
        _hero.HeroMoveSpeedAdd();
        _hero.HeroAttSpeedAdd();
    }

    /// <summary>
    /// Switches the slot to the death panel when its hero falls. HeroDie starts no timer;
    /// RefreshInfo's Die branch does that.
    /// </summary>
    public void HeroDie()
    {
        mInfoObj.SetActive(false);
        mDieObj.SetActive(true);
        mDragState = false;
        mStateLabel.text = LO.UILabelString("Text_1_126");
    }

    /// <summary>
    /// Brings the hero back at once. It sets Ready, stores max HP from the level and upgrade
    /// formula with the Hp_ prefix, zeroes the elapsed death time, and rebuilds the list.
    /// </summary>
    public void AllRespawn()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mServerTimeState = false;

        csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready", false);

        string tHpStr = string.Empty;
        float tLevel = float.Parse(mHeroInfo["Level"]);
        tLevel--;
        tLevel *= 0.1f;

        int tAtt = int.Parse(mXml["Att"]);
        int tMaxHp = int.Parse(mXml["MaxHp"]);
        int tMHP = tMaxHp;

        string tHeroUpGradeCount = mHeroInfo["HeroUpGradeCount"];
        float tCount = float.Parse(tHeroUpGradeCount);

        if (tLevel != 0)
        {
            tMaxHp = MultiplicationInfo(tMaxHp, tLevel);
        }

        if (tCount > 0)
        {
            float tUpGradeCountAdd = tCount * 0.1f;

            int tLevelUpCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mXml["Class"] + "_MaxLevelPlus"));
            float tTMaxHpFloat = float.Parse(mXml["MaxLevel"]);
            tTMaxHpFloat += tLevelUpCount;
            tTMaxHpFloat--;
            tTMaxHpFloat *= 0.1f;

            int tSTMaxHp = int.Parse(mXml["MaxHp"]);

            tSTMaxHp = MultiplicationInfo(tSTMaxHp, tTMaxHpFloat);

            tMHP = UpGradeValue(tSTMaxHp, tUpGradeCountAdd);

            tMaxHp += tMHP;
        }

        tHpStr = tMaxHp.ToString();
        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + tHpStr);
        csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_0");
        mMainController.mHeroButtonController.RefreshList(false);
    }

    /// <summary>
    /// One regen tick for a hero in Refresh. It adds HP to the stored value, updates the labels and
    /// the bar step, saves HP and a timestamp, and reschedules until HP is full. At full HP it
    /// stores Ready and rebuilds the slot.
    /// </summary>
    private void RefreshHp()
    {
        string tBeforeValue = csPlayerSecure.GetInstance().GetString("CurrentHp_" + mKey);
        tBeforeValue = tBeforeValue.Replace("Hp_", string.Empty);

        int tValue = int.Parse(tBeforeValue);
        int tTimeValue = 0;

        int tTime = csTimerCheckedUtill.GetInstance().GetTime();

        // The offline gap and max HP are computed only while mMaxHp is 0, as on the first tick.
        // Later ticks reuse mMaxHp with a gap of 0.
        if (mMaxHp == 0)
        {
            string tString = csPlayerSecure.GetInstance().GetString("HpRefreshTime_" + mKey);
            tString = tString.Replace("Time_", string.Empty);

            if (tString == string.Empty)
            {
                tString = "0";
            }

            tTimeValue = int.Parse(tString);

            // A stored timestamp more than 5 seconds old counts as missed time: stored 1000 and
            // now 1070 gives a gap of 70.
            if (tTimeValue > 0)
            {
                if ((tTimeValue + 5) < tTime)
                {
                    tTimeValue = tTime - tTimeValue;
                }
                else
                {
                    tTimeValue = 0;
                }
            }
            else
            {
                tTimeValue = 0;
            }

            int tMaxHp = int.Parse(mXml["MaxHp"]);

            float tLevel = float.Parse(mHeroInfo["Level"]);
            tLevel--;
            tLevel *= 0.1f;

            int tAtt = int.Parse(mXml["Att"]);
            int tMHP = int.Parse(mXml["MaxHp"]);

            int tMaxHp2 = tMHP;

            string tHeroUpGradeCount = mHeroInfo["HeroUpGradeCount"];
            float tCount = float.Parse(tHeroUpGradeCount);

            if (tLevel != 0)
            {
                tMHP = MultiplicationInfo(tMHP, tLevel);
            }

            if (tCount > 0)
            {
                float tUpGradeCountAdd = tCount * 0.1f;

                int tLevelUpCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mXml["Class"] + "_MaxLevelPlus"));
                float tTMaxHpFloat = float.Parse(mXml["MaxLevel"]);
                tTMaxHpFloat += tLevelUpCount;
                tTMaxHpFloat--;
                tTMaxHpFloat *= 0.1f;

                int tSTMaxHp2 = int.Parse(mXml["MaxHp"]);

                tSTMaxHp2 = MultiplicationInfo(tMaxHp2, tTMaxHpFloat);

                tMaxHp2 = UpGradeValue(tSTMaxHp2, tUpGradeCountAdd);

                tMHP += tMaxHp2;
            }

            tMaxHp = tMHP;
            mMaxHp = tMaxHp;
        }

        // Heal per tick is 3, plus Item_02's Value + (level - 1) * Value_Add when that item is
        // owned. The offline gap multiplies it, so 3 with a 70-second gap gives 3 + 210 = 213.
        int tAddHeal = mRefresHp;

        int tLevelAddItem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_02_Level"));

        if(tLevelAddItem > 0)
        {
            int tValue1 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_02", "Value"));
            int tValue2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_02", "Value_Add"));

            tValue1 += ((tLevelAddItem - 1) * tValue2);

            tAddHeal += tValue1;
        }

        if(tTimeValue > 0)
        {
            tAddHeal += (tAddHeal * tTimeValue);
        }

        tValue += tAddHeal;

        // HP is capped at mMaxHp, so the last tick lands exactly on full and ends the chain.
        if (tValue >= mMaxHp)
        {
            tValue = mMaxHp;
        }
        
        mInfoHpLabel.text = tValue.ToString();
        mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();

        // The bar step is the new HP fraction minus the fraction already shown; HpProgressBar adds
        // a tenth of it every 0.1 s.
        float tHP = (float)tValue / (float)mMaxHp;

        tHP -= mHpPrgressAgoValue;
        mHpProgressValue = tHP;

        mHpPrgressAgoValue = (float)tValue / (float)mMaxHp;

        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + tValue);

        // The timestamp is saved every tick, so a slot whose mMaxHp is 0 again can measure how
        // long regen was paused.
        csPlayerSecure.GetInstance().SetString("HpRefreshTime_" + mKey,"Time_" + tTime.ToString());

        if (tValue < mMaxHp)
        {
            Invoke("RefreshHp", 1f);
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("HpRefreshTime_" + mKey, "Time_0");

            csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready", false);
            mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
            RefreshInfo();
        }
    }

    /// <summary>
    /// Eases the HP bar by adding a tenth of mHpProgressValue every 0.1 s, which spreads one
    /// RefreshHp step over a second. It stops once the bar reaches 1.
    /// </summary>
    private void HpProgressBar()
    {
        if (mInfoHpProgressbar.value < 1)
        {
            float tHP = mHpProgressValue;

            tHP *= 0.1f;
            mInfoHpProgressbar.value += tHP;

            Invoke("HpProgressBar", 0.1f);
        }
    }

    /// <summary>
    /// On resume, a running respawn countdown is restarted with mServerTimeState cleared, so
    /// RespawnTimeSetting recomputes the time spent away from DieServerTime.
    /// </summary>
    private void OnApplicationPause(bool _pause)
    {
        if (_pause)
        {

        }
        else
        {
            if (IsInvoking("RespawnTime"))
            {
                CancelInvoke("RespawnTime");
                mServerTimeState = false;
                RespawnTimeSetting();
            }
        }
    }

    /// <summary>
    /// Shows the remaining respawn time and starts the one-second countdown. The first call per
    /// death adds the time passed since DieServerTime beyond the stored elapsed seconds. With
    /// CurrentDieTime 300, elapsed 20, DieServerTime 1000 and now 1100, it adds 1100 - 1000 - 20 =
    /// 80, for an elapsed 100, shown as 03:20.
    /// </summary>
    private void RespawnTimeSetting()
    {
        string tTimeStr = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + mKey);
        tTimeStr = tTimeStr.Replace("Time_", string.Empty);

        if (tTimeStr == string.Empty)
        {
            tTimeStr = "0";
        }

        int tTimeInt = int.Parse(tTimeStr);
        int tValue = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "CurrentDieTime"));

        if (mServerTimeState == false)
        {
            string tString = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "DieServerTime");

            if (tString != "0")
            {
                int tServerTime1 = csTimerCheckedUtill.GetInstance().GetTime();
                mServerTimeState = true;
                int tServerTime2 = int.Parse(tString);

                tServerTime1 -= tServerTime2;
                tServerTime1 -= tTimeInt;

                if (tServerTime1 > 0)
                {
                    tTimeInt += tServerTime1;
                }

                csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_" + tTimeInt.ToString());
            }
        }

        tValue -= tTimeInt;

        // Remaining time is floored at 0, so a long absence shows 00:00 instead of a negative
        // time.
        if (tValue < 0)
        {
            tValue = 0;
        }

        int tMinutes = tValue / 60;
        int tSeconds = tValue % 60;

        string tHStr = string.Format("{0:D2}", tMinutes.ToString());
        string tSStr = string.Format("{0:D2}", tSeconds.ToString());

        // Minutes and seconds are padded to two digits by these length checks.
        if (tHStr.Length == 1)
        {
            tHStr = "0" + tHStr;
        }

        if (tSStr.Length == 1)
        {
            tSStr = "0" + tSStr;
        }

        mTimeLabel.text = tHStr + ":" + tSStr;

        float tMaxTime = float.Parse(mHeroInfo["CurrentDieTime"]);
        // The slider shows the remaining fraction, for example 200 / 300 ≈ 0.67.
        mTimeSlider.value = tValue / tMaxTime;

        if (IsInvoking("RespawnTime") == false)
        {
            Invoke("RespawnTime", 1f);
        }
    }

    /// <summary>
    /// One countdown tick: the elapsed death time goes up by 1 and is saved. While time remains,
    /// the label and slider update and the tick repeats. At 0 the hero gets max HP, the elapsed
    /// time resets, and BattleState Ready plus DieServerTime 0 are sent in one SetHeroInfo call.
    /// </summary>
    private void RespawnTime()
    {
        string tTimeStr = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + mKey);

        tTimeStr = tTimeStr.Replace("Time_", string.Empty);

        if (tTimeStr == string.Empty)
        {
            tTimeStr = "0";
        }

        int tTimeInt = int.Parse(tTimeStr);
        tTimeInt += 1;
        csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_" + tTimeInt.ToString());

        int tValue = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex,"CurrentDieTime"));
        tValue -= tTimeInt;

        if (tValue > 0)
        {
            int tMinutes = tValue / 60;
            int tSeconds = tValue % 60;

            string tHStr = string.Format("{0:D2}", tMinutes.ToString());
            string tSStr = string.Format("{0:D2}", tSeconds.ToString());

            if(tHStr.Length == 1)
            {
                tHStr = "0" + tHStr;
            }

            if(tSStr.Length == 1)
            {
                tSStr = "0" + tSStr;
            }

            mTimeLabel.text = tHStr + ":" + tSStr;

            float tMaxTime = float.Parse(mHeroInfo["CurrentDieTime"]);
            mTimeSlider.value = tValue / tMaxTime;

            Invoke("RespawnTime", 1f);
        }
        else
        {
            mServerTimeState = false;

            // The three lists are parallel, so entry i pairs an index, a field and a value; that
            // is why mIndex is added once per field.
            List<int> tSendIndex = new List<int>();
            List<string> tSendInfo = new List<string>();
            List<string> tSendInfo2 = new List<string>();
            tSendIndex.Add(mIndex);
            tSendInfo.Add("BattleState");
            tSendInfo2.Add("Ready");

            string tHpStr = string.Empty;
            float tLevel = float.Parse(mHeroInfo["Level"]);
            tLevel--;
            tLevel *= 0.1f;

            int tAtt = int.Parse(mXml["Att"]);
            int tMaxHp = int.Parse(mXml["MaxHp"]);
            int tMHP = tMaxHp;

            string tHeroUpGradeCount = mHeroInfo["HeroUpGradeCount"];
            float tCount = float.Parse(tHeroUpGradeCount);

            if (tLevel != 0)
            {
                tMaxHp = MultiplicationInfo(tMaxHp, tLevel);
            }

            if (tCount > 0)
            {
                float tUpGradeCountAdd = tCount * 0.1f;

                float tTMaxHpFloat = float.Parse(mXml["MaxLevel"]);
                tTMaxHpFloat--;
                tTMaxHpFloat *= 0.1f;

                int tSTMaxHp = int.Parse(mXml["MaxHp"]);

                tSTMaxHp = MultiplicationInfo(tSTMaxHp, tTMaxHpFloat);

                tMHP = UpGradeValue(tSTMaxHp, tUpGradeCountAdd);

                tMaxHp += tMHP;
            }

            tHpStr = tMaxHp.ToString();

            csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + tHpStr);
            csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_0");

            tSendIndex.Add(mIndex);
            tSendInfo.Add("DieServerTime");
            tSendInfo2.Add("0");

            csPlayerInfoManager.GetInstance().SetHeroInfo(tSendIndex, tSendInfo, tSendInfo2);
            mMainController.mHeroButtonController.RefreshList();
        }
    }
}

/*
 * Runs a hero shop panel whose open slots each offer a randomly rolled hero, rerolled when a timer
 * cycle of mMaxTime ticks (one tick per second, 1800 in all) runs out. The slot count, each slot's
 * hero, its bought flag and the timer values are stored as prefixed strings in csPlayerSecure
 * ("Count_", "Index_", "Time_"), and the timer values are also sent through csGameInfoController.
 * ShowHeroBuy is the central refresh: it updates currency labels, advances or resets the timer
 * through TimeRefresh, opens slots through ListReset, then fills each slot from the "Hero" XML
 * data. Listener handles popup events: a buy click opens a confirmation popup, and the
 * "HeroBuyYes" reply either adds an unowned hero at level 1 or, at half price, raises an owned
 * hero's HeroCount and animates a progress bar through ProgressUp. Slot extension costs gems and
 * opens and rolls the next slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroBuyController : csPopupBase
{
    //TUTORIAL
    public GameObject mTutorial_6_Obj;
    public GameObject mTutorial_7_Obj;
    /// <summary>
    /// Receives the "Reset" trigger when slots are rerolled or a slot is added, and "Exit" when the
    /// panel closes.
    /// </summary>
    public Animator mPanelAnim;
    public UILabel mNoticeLabel;
    /// <summary>
    /// Result popup shown after a successful purchase; ButtonActionBuyPopupClose hides it again.
    /// </summary>
    public GameObject mGetHeroPopup;
    public UILabel mBuyClassLabel;
    public UISprite mBuyHeroSprite;
    public UILabel mBuyNameLabel;
    public UILabel mBuyHeroCountLabel;
    /// <summary>
    /// Bar used while an owned hero's HeroCount is still below the count needed for its next grade;
    /// mMaxHeroCountProgress below is used once that count is reached.
    /// </summary>
    public UISlider mbuyHeroCountProgress;
    public UILabel mMaxHeroCountLabel;
    public UISlider mMaxHeroCountProgress;
    /// <summary>
    /// Tells ProgressUp which bar to animate: false for mbuyHeroCountProgress, true for
    /// mMaxHeroCountProgress.
    /// </summary>
    private bool mProgressState = false;
    /// <summary>
    /// Bar fill before the purchase, (hero_count - 1) / needed count; mCurrentValue holds the fill
    /// after it, hero_count / needed count.
    /// </summary>
    private float mAgoValue = 0.0f;
    private float mCurrentValue = 0.0f;
    public UILabel mTimeLabel;
    //CHARGE
    public UILabel mGemLabel;
    public UILabel mHonorLabel;
    public UILabel mRainbowLabel;
    //time
    private int mMaxTime = 1800;
    /// <summary>
    /// Ticks counted in the current cycle, saved as "HeroBuyIngTime" on every tick.
    /// </summary>
    private int mIngTime = 0;
    /// <summary>
    /// Server time at which the cycle ends; 0 when no server time was available, and IngTimer then
    /// compares mIngTime with mMaxTime instead.
    /// </summary>
    private int mEndTime = 0;
    //**********

    public List<GameObject> mOpenList = new List<GameObject>();
    public List<GameObject> mCloseList = new List<GameObject>();

    //PriceObjects
    public List<UISprite> mHeroSprite = new List<UISprite>();
    public List<UILabel> mClassLabel = new List<UILabel>();
    public List<UILabel> mNameLabel = new List<UILabel>();
    public List<UILabel> mBuyPriceLabel = new List<UILabel>();
    public List<UISprite> mBuyTypeSprite = new List<UISprite>();
    public List<GameObject> mCompleteObj = new List<GameObject>();
    public List<UIButton> mBuyButtonList = new List<UIButton>();
    public List<GameObject> mBuyObjList = new List<GameObject>();
    public List<GameObject> mBuyHalfObjList = new List<GameObject>();
    public List<UILabel> mBuyHalfPriceLabel = new List<UILabel>();
    public List<UILabel> mBuyHalfDownPriceLabel = new List<UILabel>();
    //**********
    private List<string> mListHeroXmlIndex = new List<string>(); 
    //Close Function
    private bool mCloseState = true;

    /// <summary>
    /// Set by TimeReset so that the next ListReset clears the bought flag and rolls a new hero in
    /// every open slot; ListReset clears it afterwards.
    /// </summary>
    private bool mResetHeroSlot = false;
    public List<UILabel> mSlotBuyPriceLabel = new List<UILabel>();
    //***************
    private int mBuyIndex = 0;
    /// <summary>
    /// Slot waiting for the user's answer in the confirmation popup; -1 when none is pending.
    /// </summary>
    private int mHeroBuyIndex = -1;

    /// <summary>
    /// Record where an owned hero was found, so its HeroCount is read and written through the
    /// matching house, house popup or main hero list calls.
    /// </summary>
    private bool mHouseHero = false;
    private bool mPopupHero = false;


    //Start Function Use 
    void OnEnable() 
    {
        // Recomputes the slot extension price each time the panel object is enabled.
        RefreshSlotBuyPrice();
    }

    //Convert Hero Class String
    private string ConverterClass(string _class)
    {
        // Prefixes the class letters C, B, A, S and SS with a color tag for the label; any other
        // string comes back unchanged.
        if(_class == "C")
        {
            _class = "[E5C795FF]C";
        }
        else if(_class == "B")
        {
            _class = "[21BFFAFF]B";
        }
        else if(_class == "A")
        {
            _class = "[FA4826FF]A";
        }
        else if(_class == "S")
        {
            _class = "[FDB349FF]S";
        }
        else if(_class == "SS")
        {
            _class = "[FE27E8FF]SS";
        }
        return _class;
    }

    //Reresh Slot Extend Buy Price 
    private void RefreshSlotBuyPrice()
    {
        // The next extension costs 20 while the stored slot count is the default 3 and 50 at any
        // other count; e.g. "Count_4" gives 4 and a price of 50.
        int price = 20;
        string count = csPlayerSecure.GetInstance().GetString("HeroBuySlotCount");
        count = count.Replace("Count_",string.Empty);
        // An empty value, after "Count_" is removed, means nothing was stored yet, so the default
        // of three slots applies.
        if(count == string.Empty)
        {
            count = "3";
        }
        int tmpCount = int.Parse(count);
        if(tmpCount != 3)
        {
            price = 50;
        }

        // Both extension buttons show the same price, so the list needs two labels.
        mSlotBuyPriceLabel[0].text = price.ToString();
        mSlotBuyPriceLabel[1].text = price.ToString();
    }


    //Refresh User Charge Info
    private void RefreshCharge()
    {
        mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
        mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
        mRainbowLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");
    }


    //EVENT
    public override void Listener(string _tag = "",Dictionary<string,string> _info = null,Transform _transform = null)
    {
        // Every event is dropped while csTimerCheckedUtill reports no network, "HeroBuyNo"
        // included, so mHeroBuyIndex then keeps its value.
        if(csTimerCheckedUtill.GetInstance().CheckNetwork() == false)
        {
            return;
        }

        //Ready To Buy (When User Click BuyButton)
        if(_tag == "ButtonActionListener")
        {
            // RESULT carries the slot index of the clicked buy button; the confirmation popup is
            // given "HeroBuyYes" and "HeroBuyNo" as its reply tags.
            mHeroBuyIndex = int.Parse(_info["RESULT"]);
            // Creates the popup under the center anchor at unit scale.
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
            obj.transform.parent = mMainController.mAnchor_Center;
            obj.transform.position = Vector3.zero;
            obj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
            obj.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_366"),"HeroBuyYes","HeroBuyNo",false);
            // The popup is stored in the first of the three popup controller fields that is empty;
            // if all three are in use it is not stored anywhere.
            if(mMainController.mPopupController.mPopupBase_1 == null)
            {
                mMainController.mPopupController.mPopupBase_1 = obj.GetComponent<csSlotBuyPopup>();
            }
            else if(mMainController.mPopupController.mPopupBase_2 == null)
            {
                mMainController.mPopupController.mPopupBase_2 = obj.GetComponent<csSlotBuyPopup>();  
            }
            else if(mMainController.mPopupController.mPopupBase_3 == null)
            {
                mMainController.mPopupController.mPopupBase_3 = obj.GetComponent<csSlotBuyPopup>();
            }                
            return;
        }
        //Ready TO Buy Yes (User Yes To Bye)
        else if(_tag == "HeroBuyYes")
        {
            // Cleared before the search below, since they carry over from the previous purchase.
            mHouseHero = false;
            mPopupHero = false;

            // The current hero count picks the "OpenHeroButtonSlot_" key below and is capped at 12
            // there.
            int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
            string heroBuy = csPlayerSecure.GetInstance().GetString("CharacterBuyIndex_" + mHeroBuyIndex.ToString());
            string heroXmlKey = mListHeroXmlIndex[mHeroBuyIndex];
            Dictionary<string,string> xmlData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroXmlKey);
            // Searches the main hero list, then the house, then the house popup; index stays -1
            // only if the hero is owned in none of them, and otherwise is a position in the list
            // the flags point to.
            int index = csPlayerInfoManager.GetInstance().HaveHeroState(heroXmlKey);
            if(index == -1)
            {
                index = csPlayerInfoManager.GetInstance().HouseHaveHeroState(heroXmlKey);
                if(index != -1)
                {
                    mHouseHero = true;
                }
                else
                {
                     index = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(heroXmlKey);   
                     if(index != -1)
                     {
                         mPopupHero = true;
                     }
                }
            }


            //Price Process
            bool buyState = false;
            // Maps the XML price type to a currency name that is joined with "Current" to read the
            // balance: "HONOR" to Honor, "ZEM" to Gem, "RainBow" to RainBow; any other type leaves
            // charge empty and reads "Current".
            string priceType = xmlData["BuyPriceType"];
            int price = int.Parse(xmlData["BuyPrice"]);
            string charge = string.Empty;
            if(priceType == "HONOR")
            {
                charge = "Honor";
            }
            else if(priceType == "ZEM")
            {
                charge = "Gem";
            }
            else if(priceType == "RainBow")
            {
                charge = "RainBow";
            }
            int money = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + charge));
            // An unowned hero costs the full price; an owned one costs half with integer division,
            // so a price of 15 becomes 7.
            if(index == -1)
            {
                if(money >= price)
                {
                    buyState = true;
                }
            }
            else
            {
                price /= 2;
                if(money >= price)
                {
                    buyState = true;
                }
            }

            // Shortage message chosen by currency; it is shown before either purchase path below
            // is chosen.
            if(buyState == false)
            {
                if(charge == "Honor")
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"),3.0f);
                }
                else if(charge == "Gem")
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);
                }
                else if(charge == "RainBow")
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"),3.0f);
                }
            }
            //Price Process END**

           
           string tmpSlotState = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount.ToString());
           // Two paths follow: with the slot flag for the current hero count set to "Y" and fewer
           // than 12 heroes, an unowned hero can be added or an owned one raised; otherwise only
           // an owned hero can be raised. Both skip a slot whose "CharacterBuyIndex_" flag is
           // already "Y".
           if(tmpSlotState == "Y" && heroCount < 12)
           {
                   // "Y" means this slot was already bought in the current cycle, so nothing
                   // happens.
                   if(heroBuy != "Y")
                   {
                        if(buyState == true)
                        {
                            csBGMManager.PlayEffect("Sound_0_02_boxopen");
                            // Both bars are hidden first; only the one matching the result is
                            // shown again further down.
                            mMaxHeroCountProgress.gameObject.SetActive(false);
                            mbuyHeroCountProgress.gameObject.SetActive(false);
                            
                            //Hero Idle State
                            if(index == -1)
                            {
                                if(heroCount < 12)
                                {

                                    // Deducts the full price, since price is halved only for owned
                                    // heroes.
                                    csCashItemInfoManager.GetInstance().SubItemCount("Current" + charge,price.ToString(),false);
                                    mMainController.RefreshCharge();
                                    RefreshCharge();
                                    
                                    //Click ADD
                                    Dictionary<string,string> dic = new Dictionary<string, string>();
                                    dic.Add("Key",heroXmlKey);
                                    dic.Add("Level","1");
                                    dic.Add("BattleState","Ready");
                                    dic.Add("CurrentDieTimeIng","0");
                                    csPlayerSecure.GetInstance().SetString("DieTimeIng_" + heroXmlKey,"Time_0");
                                    dic.Add("DieServerTime","0");
                                    dic.Add("AttackType",xmlData["AttackType"]);
                                    dic.Add("AttackCount",xmlData["AttackCount"]);
                                    dic.Add("HeroLockState","UnLock");
                                    // AttackType picks the trigger and prefab: Short and Sturn use
                                    // "Attack" and Spear "Degger", all with Character_Base; Gold
                                    // uses "Attack" with CharacterGold_Base; Long, Magic and
                                    // Bullet get their own trigger with CharacterArrow_Base, and
                                    // any other type gets that prefab without a trigger entry.
                                    if(xmlData["AttackType"] == "Short" || xmlData["AttackType"] == "Sturn" || xmlData["AttackType"] == "Spear")
                                    {
                                        if(xmlData["AttackType"] == "Short" || xmlData["AttackType"] == "Sturn")
                                        {
                                            dic.Add("AttackTriger","Attack");
                                        }
                                        else if(xmlData["AttackType"] == "Spear")
                                        {
                                            dic.Add("AttackTriger","Degger");    
                                        }
                                        dic.Add("HeroObjName","char/Character_Base");
                                    }
                                    else if(xmlData["AttackType"] == "Gold")
                                    {
                                        dic.Add("AttackTriger","Attack");
                                        dic.Add("HeroObjName","char/CharacterGold_Base");
                                    }
                                    else
                                    {
                                        if(xmlData["AttackType"] == "Long")
                                        {
                                            dic.Add("AttackTriger","Arrow");
                                        }
                                        else if(xmlData["AttackType"] == "Magic")
                                        {
                                            dic.Add("AttackTriger","Magic");    
                                        }
                                        else if(xmlData["AttackType"] == "Bullet")
                                        {
                                            dic.Add("AttackTriger","Bullet");    
                                        }
                                        dic.Add("HeroObjName","char/CharacterArrow_Base");
                                    }
                                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + heroXmlKey,"Hp_" + xmlData["MaxHp"]);
                                    dic.Add("DieTimeAddCount","0");
                                    dic.Add("CurrentDieTime",xmlData["DieTime"]);
                                    dic.Add("HeroCount","0");
                                    dic.Add("HeroUpGradeCount","0");
                                    
                                    //Show Completed Buy State
                                    mCompleteObj[mHeroBuyIndex].SetActive(true);
                                    // Shows the slot as bought and saves its flag, so ShowHeroBuy
                                    // and later clicks keep the button disabled for the rest of
                                    // the cycle.
                                    mBuyPriceLabel[mHeroBuyIndex].gameObject.SetActive(false);
                                    mBuyTypeSprite[mHeroBuyIndex].gameObject.SetActive(false);
                                    mBuyButtonList[mHeroBuyIndex].enabled = false;
                                    csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + mHeroBuyIndex.ToString(),"Y");

                                    //Hero Add
                                    dic.Add("Class",xmlData["Class"]);
                                    // The record is added only after "Class" is set, so it holds
                                    // every field listed above.
                                    csPlayerInfoManager.GetInstance().AddHeroInfoDic(dic,false);

                                    //Quest check
                                    csWeekQuestController.GetInstance().SetQuestCount("5",1);
                                    //Show Popup And Data Setting
                                    mGetHeroPopup.SetActive(true);
                                    mBuyClassLabel.text = ConverterClass(xmlData["Class"]);    
                                    mBuyHeroSprite.spriteName = xmlData["Icon"];

                                    // Falls back to "kr" when no language is stored; the name is
                                    // then read from a key such as "Name_kr".
                                    string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                                    if(currentLanguage == string.Empty)
                                    {
                                        currentLanguage = "kr";
                                    }

                                    // The Text_1_131 template gets the hero name in place of
                                    // "[VALUE]".
                                    string ments = LO.UILabelString("Text_1_131");
                                    ments = ments.Replace("[VALUE]",xmlData["Name_" + currentLanguage]);
                                    mBuyNameLabel.text = ments;
                                    mbuyHeroCountProgress.gameObject.SetActive(true);
                                    // A new hero starts at "0 / 1" with no animation; ShowHeroBuy
                                    // then redraws all slots.
                                    mBuyHeroCountLabel.text = "0 / 1";
                                    mbuyHeroCountProgress.value = 0.0f;
                                    
                                    //Reroll
                                    ShowHeroBuy();
                                }
                                else
                                {
                                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"),3.0f);
                                }
                            }
                            else //Hero Upgrade Or Ready State
                            {
                                //Max Grade Max Grade Check Process//
                                int hero_count = 0;
                                // Copy and upgrade counts come from whichever list the hero was
                                // found in.
                                int hero_levelup_count = 0;

                                if(mHouseHero == true)
                                {
                                    hero_count = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index,"HeroCount"));
                                    hero_levelup_count = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index,"HeroUpGradeCount"));
                                }
                                else if(mPopupHero == true)
                                {
                                    hero_count = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(index,"HeroCount"));
                                    hero_levelup_count = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(index,"HeroUpGradeCount"));
                                }
                                else
                                {
                                    hero_count = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index,"HeroCount"));
                                    hero_levelup_count = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index,"HeroUpGradeCount"));
                                }

                                // Highest grade the hero can reach, from the XML data.
                                int Max_grade = int.Parse(xmlData["GradeMax"]);

                                // Totals the copies still needed from the current upgrade count up
                                // to GradeMax: step i costs i + 1 for i below 9, then 9 + (i - 8)
                                // * 5 for HONOR heroes or 10 for others; e.g. count 7, GradeMax
                                // 11, HONOR gives 8 + 9 + 14 + 19 = 50.
                                int tmpCount = 0;
                                for(int i = hero_levelup_count ; i < Max_grade ; i++)
                                {
                                    if(i < 9)
                                    {
                                        tmpCount += i + 1;
                                    }
                                    else
                                    {
                                        if(xmlData["BuyPriceType"] == "HONOR")
                                        {
                                            tmpCount += 9 + ((i - 8) * 5);
                                        }
                                        else
                                        {
                                            tmpCount += 10;    
                                        }
                                    }
                                }
                                // A copy is sold only while hero_count is below that total;
                                // otherwise Text_1_258 is shown and nothing is charged.
                                if(tmpCount > hero_count)
                                {
                                    
                                    //Hero Count Add
                                    csCashItemInfoManager.GetInstance().SubItemCount("Current" + charge,price.ToString(),false);
                                    // Deducts the halved price and adds one copy.
                                    hero_count += 1;            

                                    // Writes the new count back through the same list it was read
                                    // from.
                                    if(mHouseHero == true)
                                    {
                                         csPlayerInfoManager.GetInstance().SetHouseHeroInfo(index,"HeroCount",hero_count.ToString());
                                    }
                                    else if(mPopupHero == true)
                                    {
                                        csPlayerInfoManager.GetInstance().SetHousePopupInfo(index,"HeroCount",hero_count.ToString());
                                    }
                                    else
                                    {
                                        csPlayerInfoManager.GetInstance().SetHeroInfo(index,"HeroCount",hero_count.ToString());
                                    }
                                    //Quest check
                                    csWeekQuestController.GetInstance().SetQuestCount("5",1);

                                    //Max Grade Check
                                    if(hero_count == tmpCount)
                                    {
                                        // When the copy count reaches the total, the hero key is
                                        // flagged with "_MaxGradeState" set to "Y".
                                        csPlayerSecure.GetInstance().SetString(heroXmlKey + "_MaxGradeState","Y");
                                    }

                                    //Show Completed Buy State
                                    mCompleteObj[mHeroBuyIndex].SetActive(true);
                                    // Owned-hero slots also hide the half-price group that
                                    // ShowHeroBuy showed for them.
                                    mBuyPriceLabel[mHeroBuyIndex].gameObject.SetActive(false);
                                    mBuyTypeSprite[mHeroBuyIndex].gameObject.SetActive(false);
                                    mBuyHalfObjList[mHeroBuyIndex].gameObject.SetActive(false);
                                    mBuyButtonList[mHeroBuyIndex].enabled = false;
                                    csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + mHeroBuyIndex.ToString(),"Y");

                                    //Show Popup And Data Setting
                                    mGetHeroPopup.SetActive(true);
                                    mBuyClassLabel.text = ConverterClass(xmlData["Class"]);    
                                    mBuyHeroSprite.spriteName = xmlData["Icon"];

                                    string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                                    if(currentLanguage == string.Empty)
                                    {
                                        currentLanguage = "kr";
                                    }

                                    string ments = LO.UILabelString("Text_1_131");
                                    ments = ments.Replace("[VALUE]",xmlData["Name_" + currentLanguage]);
                                    mBuyNameLabel.text = ments;

                                    // Copies needed for the next grade alone, by the same step
                                    // rule: upgrade count 3 needs 4, an HONOR hero at 10 needs 9 +
                                    // 2 * 5 = 19, and any other hero above 8 needs 10.
                                    int tmpNeedMaxCount = hero_levelup_count + 1;
                                    if(hero_levelup_count > 8)
                                    {
                                        string moneyType = xmlData["BuyPriceType"];
                                        if(moneyType == "HONOR")
                                        {
                                            tmpNeedMaxCount = 9;
                                            tmpNeedMaxCount += (hero_levelup_count - 8) * 5;
                                        }
                                        else
                                        {
                                           tmpNeedMaxCount = 10;    
                                        }
                                    }
                                    

                                    // E.g. hero_count 3 of 4 needed gives mAgoValue 0.5 and
                                    // mCurrentValue 0.75.
                                    mAgoValue = ((float)(hero_count - 1) / (float)tmpNeedMaxCount);
                                    mCurrentValue = ((float)hero_count / (float)tmpNeedMaxCount);

                                    // Below the needed count the normal bar is used; at or above
                                    // it the max bar is used, and its target fill can then be 1 or
                                    // more.
                                    if(hero_count < tmpNeedMaxCount)
                                    {
                                        mProgressState = false;
                                        mbuyHeroCountProgress.gameObject.SetActive(true);
                                        mBuyHeroCountLabel.text = hero_count.ToString() + "/" + tmpNeedMaxCount.ToString();
                                        mbuyHeroCountProgress.value = mAgoValue;
                                    }
                                    else
                                    {
                                        mProgressState = true;
                                        mMaxHeroCountProgress.gameObject.SetActive(true);
                                        mMaxHeroCountLabel.text = hero_count.ToString() + "/" + tmpNeedMaxCount.ToString();
                                        mMaxHeroCountProgress.value = mAgoValue;
                                    }
                                    
                                    // Starts the bar animation from mAgoValue toward
                                    // mCurrentValue.
                                    ProgressUp();    
                                    RefreshCharge();
                                    mMainController.RefreshCharge();
                                }
                                else
                                {
                                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_258"),3.0f);
                                }
                            }
                        }
                        else 
                        {
                            if(priceType == "HONOR")
                            {
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"),3.0f);
                            }
                            else if(priceType == "ZEM")
                            {
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);
                            }
                            else if(priceType == "RainBow")
                            {
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"),3.0f);
                            }
                        }
                   }
           }
           else if(heroBuy != "Y")
           {
                        // Path without an open hero slot or with 12 heroes: only an owned hero can
                        // get a copy, at half price, and an unowned one gets Text_1_133.
                        if(buyState == true)
                        {
                            csBGMManager.PlayEffect("Sound_0_02_boxopen");
                            mMaxHeroCountProgress.gameObject.SetActive(false);
                            mbuyHeroCountProgress.gameObject.SetActive(false);
                            
                            
                            //Max Grade Max Grade Check Process//
                            if(index != -1)
                            {
                                // Copy and upgrade counts are read from the list where the hero
                                // was found.
                                int hero_count = 0;
                                int hero_levelup_count = 0;

                                if(mHouseHero == true)
                                {
                                    hero_count = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index,"HeroCount"));
                                    hero_levelup_count = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index,"HeroUpGradeCount"));
                                }
                                else if(mPopupHero == true)
                                {
                                    hero_count = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(index,"HeroCount"));
                                    hero_levelup_count = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(index,"HeroUpGradeCount"));
                                }
                                else
                                {
                                    hero_count = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index,"HeroCount"));
                                    hero_levelup_count = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index,"HeroUpGradeCount"));
                                }

                                int Max_grade = int.Parse(xmlData["GradeMax"]);

                                // Same remaining-copies total as in the first path; e.g. upgrade
                                // count 0 and GradeMax 3 gives 1 + 2 + 3 = 6.
                                int tmpCount = 0;
                                for(int i = hero_levelup_count ; i < Max_grade ; i++)
                                {
                                    if(i < 9)
                                    {
                                        tmpCount += i + 1;
                                    }
                                    else
                                    {
                                        if(xmlData["BuyPriceType"] == "HONOR")
                                        {
                                            tmpCount += 9 + ((i - 8) * 5);
                                        }
                                        else
                                        {
                                            tmpCount += 10;    
                                        }
                                    }
                                }
                                // Sells a copy only while hero_count is below the total; otherwise
                                // Text_1_258 is shown and nothing is charged.
                                if(tmpCount > hero_count)
                                {
                                    
                                    //Hero Count Add
                                    csCashItemInfoManager.GetInstance().SubItemCount("Current" + charge,price.ToString(),false);
                                    // Adds one copy after the halved price is deducted.
                                    hero_count += 1;            

                                    if(mHouseHero == true)
                                    {
                                         csPlayerInfoManager.GetInstance().SetHouseHeroInfo(index,"HeroCount",hero_count.ToString());
                                    }
                                    else if(mPopupHero == true)
                                    {
                                        csPlayerInfoManager.GetInstance().SetHousePopupInfo(index,"HeroCount",hero_count.ToString());
                                    }
                                    else
                                    {
                                        csPlayerInfoManager.GetInstance().SetHeroInfo(index,"HeroCount",hero_count.ToString());
                                    }

                                    //Quest check
                                    csWeekQuestController.GetInstance().SetQuestCount("5",1);
                                    // Refreshes the main and panel currency labels after the
                                    // deduction.
                                    mMainController.RefreshCharge();

                                    RefreshCharge();
                                    //Show Completed Buy State
                                    mCompleteObj[mHeroBuyIndex].SetActive(true);
                                    // Marks the slot bought on screen and saves its flag for the
                                    // rest of the cycle.
                                    mBuyPriceLabel[mHeroBuyIndex].gameObject.SetActive(false);
                                    mBuyTypeSprite[mHeroBuyIndex].gameObject.SetActive(false);
                                    mBuyHalfObjList[mHeroBuyIndex].gameObject.SetActive(false);
                                    mBuyButtonList[mHeroBuyIndex].enabled = false;
                                    csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + mHeroBuyIndex.ToString(),"Y");

                                    //Show Popup And Data Setting
                                    mGetHeroPopup.SetActive(true);
                                    mBuyClassLabel.text = ConverterClass(xmlData["Class"]);    
                                    mBuyHeroSprite.spriteName = xmlData["Icon"];

                                    string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                                    if(currentLanguage == string.Empty)
                                    {
                                        currentLanguage = "kr";
                                    }

                                    string ments = LO.UILabelString("Text_1_131");
                                    ments = ments.Replace("[VALUE]",xmlData["Name_" + currentLanguage]);
                                    mBuyNameLabel.text = ments;

                                    // Copies needed for the next grade only, using the same step
                                    // rule as the total above.
                                    int tmpNeedMaxCount = hero_levelup_count + 1;
                                    if(hero_levelup_count > 8)
                                    {
                                        string moneyType = xmlData["BuyPriceType"];
                                        if(moneyType == "HONOR")
                                        {
                                            tmpNeedMaxCount = 9;
                                            tmpNeedMaxCount += (hero_levelup_count - 8) * 5;
                                        }
                                        else
                                        {
                                           tmpNeedMaxCount = 10;    
                                        }
                                    }
                                    

                                    // Start and target fills for the bar; e.g. 5 of 6 gives 0.667
                                    // to 0.833.
                                    mAgoValue = ((float)(hero_count - 1) / (float)tmpNeedMaxCount);
                                    mCurrentValue = ((float)hero_count / (float)tmpNeedMaxCount);

                                    // Below the needed count the normal bar is used, otherwise the
                                    // max bar.
                                    if(hero_count < tmpNeedMaxCount)
                                    {
                                        mProgressState = false;
                                        mbuyHeroCountProgress.gameObject.SetActive(true);
                                        mBuyHeroCountLabel.text = hero_count.ToString() + "/" + tmpNeedMaxCount.ToString();
                                        mbuyHeroCountProgress.value = mAgoValue;
                                    }
                                    else
                                    {
                                        mProgressState = true;
                                        mMaxHeroCountProgress.gameObject.SetActive(true);
                                        mMaxHeroCountLabel.text = hero_count.ToString() + "/" + tmpNeedMaxCount.ToString();
                                        mMaxHeroCountProgress.value = mAgoValue;
                                    }
                                    
                                    ProgressUp();  
                                }
                                else
                                {
                                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_258"),3.0f);
                                }
                            }
                            else
                            {
                                // An unowned hero cannot be added on this path.
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"),3.0f);    
                            }
                        }
           }
           // The pending slot is cleared after every answer, whatever the outcome.
           mHeroBuyIndex = -1;
        }
        else if(_tag == "HeroBuyNo")
        {
            // Declining only clears the pending slot.
            mHeroBuyIndex = -1;
        }
        //Open Extend Slot
        else if(_tag == "SlotBuy")
        {
            // RESULT is kept in mBuyIndex; the same slot-extend popup is opened without message or
            // reply tags.
            mBuyIndex = int.Parse(_info["RESULT"]);
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
            obj.transform.parent = mMainController.mAnchor_Center;
            obj.transform.position = Vector3.zero;
            obj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
            obj.GetComponent<csSlotBuyPopup>().SettingListener(this,string.Empty,string.Empty,string.Empty,false);
            // Stored in the first empty popup controller field, as for the buy confirmation.
            if(mMainController.mPopupController.mPopupBase_1 == null)
            {
                mMainController.mPopupController.mPopupBase_1 = obj.GetComponent<csSlotBuyPopup>();
            }
            else if(mMainController.mPopupController.mPopupBase_2 == null)
            {
                mMainController.mPopupController.mPopupBase_2 = obj.GetComponent<csSlotBuyPopup>();  
            }
            else if(mMainController.mPopupController.mPopupBase_3 == null)
            {
                mMainController.mPopupController.mPopupBase_3 = obj.GetComponent<csSlotBuyPopup>();
            }                 

        }
        else if(_tag == "ButtonActionNo")
        {
            
        }
        else if(_tag == "ButtonActionYes")
        {
            // Slot extension: same price rule as RefreshSlotBuyPrice, e.g. count 3 costs 20 gems,
            // becomes "Count_4" and opens slot 3, and the next extension then costs 50.
            int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            int price = 20;
            string count = csPlayerSecure.GetInstance().GetString("HeroBuySlotCount");
            count = count.Replace("Count_",string.Empty);
            if(count == string.Empty)
            {
                count = "3";
            }
            int tmpCount = int.Parse(count);
            if(tmpCount != 3)
            {
                price = 50;
            }
            if(gem >= price)
            {
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem",price.ToString(),false);
                mMainController.RefreshCharge();
                tmpCount += 1;
                // The new count is saved before RefreshList and ShowHeroBuy read it.
                csPlayerSecure.GetInstance().SetString("HeroBuySlotCount","Count_" + tmpCount.ToString());
                // RefreshList checks this open flag, so it has to be written first.
                csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_" + (tmpCount - 1).ToString(),"Y");
                RefreshList(tmpCount - 1);
                // ShowHeroBuy loops over the new count, so the added slot is drawn;
                // RefreshSlotBuyPrice then shows the next price.
                ShowHeroBuy();
                RefreshSlotBuyPrice();
                mPanelAnim.SetTrigger("Reset");
            }
            else
            {
                // Not enough gems: nothing is deducted or opened.
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);    
            }
        }
        else if(_tag == "ShowInfo")
        {

            // Opens the info book for the hero in the clicked slot and removes this panel.
            int index = int.Parse(_info["RESULT"]);
            string heroKey = mListHeroXmlIndex[index];
            mMainController.mPopupController.HeroMaxInfoBookPopupCreate(heroKey,"Buy");
            Destroy(this.gameObject);
        }
    }

    private void ProgressUp()
    {
        // Each call adds 5% of the gap between the two fills and calls itself again 0.05 s later
        // while the bar is below min(mCurrentValue, 1), so a bar takes about 20 steps or one
        // second; e.g. 0.5 to 0.75 rises by 0.0125 per step.
        float tmp = mCurrentValue - mAgoValue;
        tmp *= 0.05f;
        if(mProgressState == false)
        {
            mbuyHeroCountProgress.value += tmp;
            if(mbuyHeroCountProgress.value < Mathf.Min(mCurrentValue, 1.0f))
            {
                Invoke("ProgressUp",0.05f);
            }
        }
        else
        {
            mMaxHeroCountProgress.value += tmp;
            if(mMaxHeroCountProgress.value < Mathf.Min(mCurrentValue, 1.0f))
            {
                Invoke("ProgressUp",0.05f);    
            }
        }
    }

    
    
    /// <summary>
    /// Closes the result popup; while "TutorialSate" is not "Y" the tutorial listener is told
    /// "HeroBuySuccess".
    /// </summary>
    public void ButtonActionBuyPopupClose()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        string tutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
        if(tutorialState != "Y")
        {
            mMainController.mTutorialListener.Listener("HeroBuySuccess");
        }
        mGetHeroPopup.SetActive(false);
    }




    //BUY PANEL CONTROL
    //Time Control
    private void TimeRefresh()
    {
        // Reads the cycle's end time, counted ticks and start server time, each stored with a
        // "Time_" prefix that is removed here.
        string endTime = csPlayerSecure.GetInstance().GetString("HeroBuyEndTime");
        endTime = endTime.Replace("Time_",string.Empty);
        
        string ingTime = csPlayerSecure.GetInstance().GetString("HeroBuyIngTime");
        ingTime = ingTime.Replace("Time_",string.Empty);

        string startServerTime = csPlayerSecure.GetInstance().GetString("HeroBuyStartServerTime");
        startServerTime = startServerTime.Replace("Time_",string.Empty);

        if(ingTime != string.Empty)
        {
            mIngTime = int.Parse(ingTime);
        }
        else
        {
            mIngTime = 0;
        }

        // A negative stored tick count is taken as positive.
        if(mIngTime < 0)
        {
            mIngTime *= -1;
        }

        // A server time of 0 is treated throughout as no server time available.
        int currentTime = csTimerCheckedUtill.GetInstance().GetTime();

        //Time Reset Time Setting
        if(endTime == string.Empty || endTime == "0")
        {
            // No end time stored yet: with a server time, the start is set back by the ticks
            // already counted and the end is the rest of the cycle from now; e.g. now 10000 and
            // 300 ticks give start 9700 and end 11500.
            if(currentTime != 0)
            {
                int realMaxTime = currentTime + mMaxTime;
                int tmpCurrentTime = currentTime;
                if(mIngTime != 0)
                {
                    tmpCurrentTime -= mIngTime;
                    realMaxTime -= mIngTime;
                }
                List<string> hero = new List<string>();
                List<string> heroInfo = new List<string>();
                hero.Add("HeroBuyStartServerTime");
                hero.Add("HeroBuyEndTime");
                heroInfo.Add("Time_" + tmpCurrentTime.ToString());
                heroInfo.Add("Time_" + realMaxTime.ToString());
                csPlayerSecure.GetInstance().SetString("HeroBuyStartServerTime", "Time_" + tmpCurrentTime.ToString());
                csPlayerSecure.GetInstance().SetString("HeroBuyEndTime", "Time_" + realMaxTime.ToString());
                // The same two values are saved locally and sent through csGameInfoController.
                csGameInfoController.GetInstance().SetPlayerSecureData(hero,heroInfo);
            }


            // Resets once the ticks reach the cycle length, otherwise keeps IngTimer running.
            TimeLabelSetting(mMaxTime,mIngTime);
            if(mIngTime >= mMaxTime)
            {   
                TimeReset();
            }  
            else
            {
               TimeLabelSetting(mMaxTime,mIngTime);
               if(IsInvoking("IngTimer") == false)
               {
                   Invoke("IngTimer",1.0f);  
               }
            }
        }
        //EndTime != 0;
        else
        {
            // An end time is stored: an end at or before the server time resets the slots.
            mEndTime = int.Parse(endTime);
            if(currentTime != 0)
            {
                if(mEndTime <= currentTime)
                {
                    TimeReset();
                }
                else
                {
                    // Time since the stored start minus the ticks counted gives the time spent
                    // while not ticking, which is added; e.g. start 9700, now 10500 and 300 ticks
                    // add 500, making 800.
                    int serverTimeInt = int.Parse(startServerTime);
                    currentTime -= serverTimeInt;
                    currentTime -= mIngTime;
                    if(currentTime > 0)
                    {
                        mIngTime += currentTime;
                    }
                    else if(currentTime < 0)
                    {
                        // If counted ticks exceed the time since the start, the start is moved to
                        // now minus the ticks, saved only in csPlayerSecure.
                        currentTime = csTimerCheckedUtill.GetInstance().GetTime();
                        int tmpServerTime = currentTime - mIngTime;
                        csPlayerSecure.GetInstance().SetString("HeroBuyStartServerTime","Time_" + tmpServerTime.ToString());
                    }
                    if(mIngTime >= mMaxTime)
                    {
                        TimeReset();
                    }
                    else
                    {
                       TimeLabelSetting(mMaxTime,mIngTime);
                       if(IsInvoking("IngTimer") == false)
                       {
                           Invoke("IngTimer",1.0f);     
                       }
                    }
                }
            }
            else
            {
                 // Without a server time only the local tick count decides when the cycle ends.
                 if(mIngTime >= mMaxTime)
                {
                    TimeReset();
                }
                else
                {
                    TimeLabelSetting(mMaxTime,mIngTime);
                    if(IsInvoking("IngTimer") == false)
                    {
                       Invoke("IngTimer",1.0f);  
                    }    
                }
            }
        }
    }

    //Ingtimer
    private void IngTimer()
    {
        // One tick per second, saved locally and sent through csGameInfoController every time.
        mIngTime += 1;
        csPlayerSecure.GetInstance().SetString("HeroBuyIngTime","Time_" + mIngTime.ToString());
        csGameInfoController.GetInstance().SetPlayerSecureData("HeroBuyIngTime","Time_" + mIngTime.ToString());

        int subtime = csTimerCheckedUtill.GetInstance().GetTime();
        // With both a server time and an end time the cycle ends at that end time; otherwise it
        // ends when the ticks reach mMaxTime.
        if(subtime != 0 && mEndTime != 0)
        {
            if(subtime >= mEndTime)
            {
                TimeReset();
            }
            else
            {
               TimeLabelSetting(mMaxTime,mIngTime);
               // The guard keeps a single pending IngTimer, since TimeLabelSetting above can
               // already have scheduled one.
               if(IsInvoking("IngTimer") == false)
               {
                   Invoke("IngTimer",1.0f);  
               }
            }
        }
        else
        {
            if(mIngTime >= mMaxTime)
            {
                TimeReset();
            }  
            else
            {
               TimeLabelSetting(mMaxTime,mIngTime);
               if(IsInvoking("IngTimer") == false)
               {
                   Invoke("IngTimer",1.0f);  
               }
            }
        }
    }

    //UpDate Time Label To Time
    private void TimeLabelSetting(int _maxTime, int _ingTime)
    {
        // Shows the remaining time as hours, minutes and seconds, with hours only 00 or 01; e.g.
        // 1234 remaining gives "00:20:34".
        _maxTime = _maxTime - _ingTime;
        if(_maxTime >= 3600)
        {
            _maxTime -= 3600;
            mTimeLabel.text = "01:";
        }
        else
        {
            mTimeLabel.text = "00:";
        }
        int minute = _maxTime / 60;
        int second = _maxTime % 60;

        string currentMinute = string.Format("{0:D2}",minute.ToString());
        string currentSecond = string.Format("{0:D2}",second.ToString());

        // Pads single-digit values to two digits, e.g. 7 seconds shows as "07".
        if(currentMinute.Length == 1)
        {
            currentMinute = "0" + currentMinute;
        }
        if(currentSecond.Length == 1)
        {
            currentSecond = "0" + currentSecond;
        }
        
        mTimeLabel.text += currentMinute + ":" + currentSecond;
        
        // Any label refresh also keeps a countdown tick scheduled.
        if(IsInvoking("IngTimer") == false)
        {
           Invoke("IngTimer",1.0f);  
        }  
    }

    //Hero Slot Reset
    private void TimeReset()
    {
        // Starts a new cycle: ticks go to 0, and with a server time the start is now and the end
        // now plus 1800; without one both are saved as 0, which TimeRefresh later handles in its
        // no-end-time branch.
        mResetHeroSlot = true;
        int start = 0;
        int end = 0;
        mIngTime = 0;
        mEndTime = 0;
        int currentTime = csTimerCheckedUtill.GetInstance().GetTime();
        if(currentTime != 0)
        {
            start = currentTime;
            end = currentTime + mMaxTime;
            mEndTime = end;
        }
        List<string> hero = new List<string>();
        List<string> heroInfo = new List<string>();
        hero.Add("HeroBuyStartServerTime");
        hero.Add("HeroBuyEndTime");
        hero.Add("HeroBuyIngTime");
        heroInfo.Add("Time_" + start.ToString());
        heroInfo.Add("Time_" + end.ToString());
        heroInfo.Add("Time_" + 0.ToString());
        csPlayerSecure.GetInstance().SetString("HeroBuyStartServerTime", "Time_" + start.ToString());
        csPlayerSecure.GetInstance().SetString("HeroBuyEndTime", "Time_" + end.ToString());
        csPlayerSecure.GetInstance().SetString("HeroBuyIngTime", "Time_" + 0.ToString());
        // The three values are saved locally and also sent through csGameInfoController together.
        csGameInfoController.GetInstance().SetPlayerSecureData(hero,heroInfo);
        
        TimeLabelSetting(mMaxTime,mIngTime);
        // ListReset sees mResetHeroSlot set and rerolls every open slot; ShowHeroBuy then calls
        // TimeRefresh again, and with ticks at 0 and the end still ahead at the same server time,
        // that nested call does not reset again.
        ListReset();
        ShowHeroBuy();
    }




    //Slot List Control
    //Reset
    private void ListReset()
    {   
        // Opens any unset or "N" slot whose index is below the stored slot count (default 3), e.g.
        // count 4 opens slots 0 to 3; slots already flagged "Y" stay open.
        for(int i = 0 ; i < 5 ; ++i)
        {
            string state = csPlayerSecure.GetInstance().GetString("HeroBuySlotOpen_" + i.ToString());
            if(state == string.Empty || state == "N")
            {
                string slot = csPlayerSecure.GetInstance().GetString("HeroBuySlotCount");
                slot = slot.Replace("Count_",string.Empty);
                if(slot == string.Empty)
                {
                    slot = "3";
                }
                int countInt = int.Parse(slot);
                if(countInt > i)
                {
                    state = "Y";
                    csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_" + i.ToString(),"Y");
                }
            }

            // Open slots get their buy controls back, and on a reset their bought flag is cleared
            // and a new hero is rolled.
            if(state == "Y")
            {
                mCompleteObj[i].SetActive(false);
                mBuyPriceLabel[i].gameObject.SetActive(true);
                mBuyTypeSprite[i].gameObject.SetActive(true);
                mBuyButtonList[i].gameObject.SetActive(true);
                mOpenList[i].SetActive(true);
                mCloseList[i].SetActive(false);
                mBuyButtonList[i].enabled = true;
                if(mResetHeroSlot == true)
                {
                     string tmpState = csPlayerSecure.GetInstance().GetString("TutorialSate");
                     if(tmpState != "Y")
                     {
                        // While the tutorial is unfinished, slot 0 is fixed to hero 19 and only
                        // the other slots are random.
                        mPanelAnim.SetTrigger("Reset");
                        //RESET//
                        csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + i.ToString(), "N");
                        string hero = "19";
                        if(i != 0)
                        {
                            hero = RandomHero();
                        }
                        csPlayerSecure.GetInstance().SetString("HeroBuySlotHero_" + i.ToString(), "Index_" + hero);    
                     }
                     else
                     {
                        // After the tutorial every open slot gets a random hero.
                        mPanelAnim.SetTrigger("Reset");
                        csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + i.ToString(), "N");
                        string hero = RandomHero();
                        csPlayerSecure.GetInstance().SetString("HeroBuySlotHero_" + i.ToString(), "Index_" + hero);      
                     }
                   
                }
            }
            else
            {
                // Closed slots show the locked look.
                mOpenList[i].SetActive(false);
                mCloseList[i].SetActive(true);   
            }
        }
        if(mResetHeroSlot == true)
        {
            // Cleared so later calls only redraw without rerolling.
            mResetHeroSlot = false;
        }
    }
    //RESET
    private void RefreshList(int _index)
    {
        // Refreshes one newly opened slot: clears its bought flag, enables its controls and rolls
        // its hero; nothing happens unless its open flag is "Y".
        string tmpState = csPlayerSecure.GetInstance().GetString("HeroBuySlotOpen_" + _index.ToString());
        if(tmpState == "Y")
        {
            csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + _index.ToString(), "N");
            
            mCompleteObj[_index].SetActive(false);
            mBuyPriceLabel[_index].gameObject.SetActive(true);
            mBuyTypeSprite[_index].gameObject.SetActive(true);
            mBuyButtonList[_index].gameObject.SetActive(true);
            mOpenList[_index].SetActive(true);
            mCloseList[_index].SetActive(false);
            mBuyButtonList[_index].enabled = true;
            string hero = RandomHero();
            Debug.Log("ListReset_Index_" + hero);
            csPlayerSecure.GetInstance().SetString("HeroBuySlotHero_" + _index.ToString(), "Index_" + hero);
        }
    }

    //Random Hero (5 Empty Slot Set Random Hero)
    private string RandomHero()
    {
        // Rolls a hero number as a string through YearHeroSetting.
        string retValue = string.Empty;
        retValue = YearHeroSetting();
        return retValue;
    }

    //Year Salary Event Random Setting
    private string YearHeroSetting()
    {
        // The "YearSalary" count picks the cut points passed to HeroSetting: below 3000000, below
        // 8000000, or above; "EventHeroAllBuy" set to "Y" chooses the set with lower C chances.
        string mInger = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
        int count = int.Parse(mInger);
        string eventHero = csPlayerSecure.GetInstance().GetString("EventHeroKey");
        eventHero = eventHero.Replace("Hero_",string.Empty);  
        string tmpEventState = csPlayerSecure.GetInstance().GetString("EventHeroAllBuy");

        if(tmpEventState == "Y")
        {

            if(count < 3000000)
            {
                // The cut points are cumulative on a roll of 0 to 99; here C gets 10%, B 34%, A
                // 40%, and rolls 84 to 99 (16%) reach HeroSetting's last branch.
                return HeroSetting(10,44,84,-1,-1);
            }
            else if(count < 8000000)
            {
                return HeroSetting(10,20,50,84,-1);
            }
            else
            {
               return HeroSetting(10,20,40,60,84); 
            }
        }
        //Not All Buy User G Normal Random
        else
        {
             if(count < 3000000)
            {
                // C 40%, B 30%, A 29%; only a roll of 99 reaches the last branch.
                return HeroSetting(40,70,99,-1,-1);
            }
            else if(count < 8000000)
            {
                return HeroSetting(40,70,85,99,-1);
            }
            else
            {
                // C 39%, B 29%, A 15%, S 10%, next tier 5%, and rolls 98 to 99 reach the last
                // branch.
                return HeroSetting(39,68,83,93,98);
            }
        }
        
    }

    private string HeroSetting(int _c, int _b, int _a, int _s, int _ss)
    {
        string eventHero = csPlayerSecure.GetInstance().GetString("EventHeroKey");
        eventHero = eventHero.Replace("Hero_",string.Empty);
        // Each tier draws a hero number from its range with an exclusive upper bound: C 1 to 20, B
        // 21 to 36, A 37 to 47, S 48 to 58.
        int tmpRand = UnityEngine.Random.Range(0,100);
        

        if(tmpRand < _c)
        {
            int rand = UnityEngine.Random.Range(1,21);
            return rand.ToString();
        }
        else if(tmpRand >= _c && tmpRand < _b)
        {
            int rand = UnityEngine.Random.Range(21,37);
            return rand.ToString();
        }
        else if(tmpRand >= _b && tmpRand < _a)
        {
            int rand = UnityEngine.Random.Range(37,48);
            return rand.ToString();
        }
        else if(tmpRand >= _a && tmpRand < _s)
        {
            int rand = UnityEngine.Random.Range(48,59);
            return rand.ToString();
        }
        else if(tmpRand >= _s && tmpRand < _ss)
        {
            // Draws 59 to 68, shifts 65 and above up by 4, then turns 71 into 73 and 72 into 75,
            // so the results are 59 to 64, 69, 70, 73 or 75.
            int rand = UnityEngine.Random.Range(59,69);
            if(rand >= 65)
            {
                rand += 4;
            }
            if(rand == 71)
            {
                rand = 73;    
            }
            else if(rand == 72)
            {
                rand = 75;    
            }
            return rand.ToString();
        }
        else
        {
            int subtmp = 0;
            string tmpEventState = csPlayerSecure.GetInstance().GetString("EventHeroAllBuy");
            // With "EventHeroAllBuy" set to "Y" a second roll gives 76 (2%), 71 (3%), 82, 83 or 84
            // (2% each), and otherwise 65 to 68 or 74 in place of 69.
            if(tmpEventState == "Y")
            {
                int rand = UnityEngine.Random.Range(0,100);
                if(rand < 2)
                {
                    subtmp = 76;
                }
                else if(rand >= 2 && rand < 5)
                {
                    subtmp = 71;
                }
                else if(rand >= 5 && rand < 7)
                {
                    subtmp = 82;    
                }
                else if(rand >= 7 && rand < 9)
                {
                    subtmp = 83;
                }
                else if(rand >= 9 && rand < 11)
                {
                    subtmp = 84;
                }
                else
                {
                    subtmp = UnityEngine.Random.Range(65,70);
                    if(subtmp == 69)
                    {
                        subtmp = 74; 
                    }
                }
            }
            else
            {
                // Otherwise the number comes from "EventHeroKey" without "Hero_"; int.Parse throws
                // if that leaves an empty string.
                subtmp = int.Parse(eventHero);
            }
            return subtmp.ToString();
        }

    }


    //Set Slot Info
    public void ShowHeroBuy()
    {
        // The notice text depends on whether the "YearSalary" count is below 3000000.
        string mInger = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
        int count = int.Parse(mInger);

        if(count < 3000000)
        {
            mNoticeLabel.text = LO.UILabelString("Text_1_134");
        }
        else
        {
            mNoticeLabel.text = LO.UILabelString("Text_1_135");
        }
        
        RefreshCharge();
        // TimeRefresh can end the cycle and reroll before ListReset and the slot loop below read
        // the stored heroes.
        TimeRefresh();
        ListReset();
        // Rebuilt in slot order so that entry i matches slot i for Listener.
        mListHeroXmlIndex.Clear();
        string count_ = csPlayerSecure.GetInstance().GetString("HeroBuySlotCount");
        count_ = count_.Replace("Count_",string.Empty);
        if(count_ == string.Empty)
        {
            count_ = "3";
        }
        int slotCount = int.Parse(count_);
        for(int i = 0 ; i < slotCount ; ++i)
        {
            // A slot without a stored hero gets one now: during the tutorial slot 0 gets 19,
            // otherwise the hero is random, and it is saved right away.
            string heroNumber = csPlayerSecure.GetInstance().GetString("HeroBuySlotHero_" + i.ToString());
            heroNumber = heroNumber.Replace("Index_",string.Empty);
            if(heroNumber == string.Empty)
            {
                string hero = "19";
                string tmpState = csPlayerSecure.GetInstance().GetString("TutorialSate");
                if(tmpState != "Y")
                {
                    if(i != 0)
                    {
                        hero = RandomHero();
                    }
                }
                else
                {
                    hero = RandomHero();
                }
                heroNumber = hero;
                csPlayerSecure.GetInstance().SetString("HeroBuySlotHero_" + i.ToString(), "Index_" + hero);
            }

            int index = int.Parse(heroNumber);
            string xmlkey = string.Empty;
            // Builds the XML key with two digits, e.g. 5 gives "Hero_05" and 19 gives "Hero_19".
            if(index < 10)
            {
                xmlkey = "Hero_0" + index.ToString();
            }
            else
            {
                xmlkey = "Hero_" + index.ToString();
            }
            Dictionary<string,string> data = csPlayerInfoManager.GetInstance().GetXmlData("Hero",xmlkey);
            bool tmpHouse = false;      
            // Same owned-hero search order as the purchase code, so the price shown matches what
            // "HeroBuyYes" will charge.
            int tmpindex = csPlayerInfoManager.GetInstance().HaveHeroState(xmlkey);
            if(tmpindex == -1)
            {
                tmpindex = csPlayerInfoManager.GetInstance().HouseHaveHeroState(xmlkey);
                if(tmpindex != -1)
                {
                    tmpHouse = true;
                }
                if(tmpindex == -1)
                {
                    tmpindex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(xmlkey);
                }
            }
            string priceType = data["BuyPriceType"];
            
            // Owned anywhere: shows the full and the halved price, e.g. 15 and 7; otherwise only
            // the full price.
            if(tmpindex != -1)
            {
                mBuyObjList[i].SetActive(false);
                mBuyHalfObjList[i].SetActive(true);
                int origin = int.Parse(data["BuyPrice"]);
                mBuyHalfPriceLabel[i].text = origin.ToString();
                mBuyHalfDownPriceLabel[i].text = (origin / 2).ToString();
                
            }
            else
            {
                mBuyObjList[i].SetActive(true);
                mBuyHalfObjList[i].SetActive(false);
                mBuyPriceLabel[i].text = data["BuyPrice"];
            }
            
            mListHeroXmlIndex.Add(xmlkey);
            mHeroSprite[i].spriteName = data["Icon"];
            mClassLabel[i].text = ConverterClass(data["Class"]);

            string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            if(currentLanguage == string.Empty)
            {
               currentLanguage = "kr"; 
            }

            mNameLabel[i].text = data["Name_" + currentLanguage];
            // Maps the price type to a currency icon name; any other type is used as the sprite
            // name as it stands.
            if(priceType == "HONOR")
            {
                priceType = "Reword_popup_";
            }
            else if(priceType == "ZEM")
            {
                priceType = "Ui_Icon_Dia";
            }
            else if(priceType == "RainBow")
            {
                priceType = "Ui_Icon_Rainbow";
            }
            mBuyTypeSprite[i].spriteName = priceType;
            // A slot already bought in this cycle shows the completed state with its button
            // disabled.
            string buyYesNo = csPlayerSecure.GetInstance().GetString("CharacterBuyIndex_" + i.ToString());
            if(buyYesNo == "Y")
            {
                mBuyHalfObjList[i].SetActive(false);
                mBuyTypeSprite[i].gameObject.SetActive(false);
                mBuyPriceLabel[i].gameObject.SetActive(false);
                mCompleteObj[i].SetActive(true);
                mBuyButtonList[i].enabled = false;
            }
        }
    }

    private bool HalfPriceCheck(int _index,bool _house = false)
    {
        return true;
    }


    //Close Function
    public override void ButtonActionClose()
    {
        // Closes the panel: reports "TutorialMapTap" while the tutorial is unfinished, resets the
        // popup state and plays "Exit".
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if(mCloseState == true)
        {
            string tmpState = csPlayerSecure.GetInstance().GetString("TutorialSate");
            if(tmpState != "Y")
            {
                mMainController.mTutorialListener.Listener("TutorialMapTap");
            }
            mMainController.mPopupState = false;
            mMainController.mPopupController.ResetState();
            mPanelAnim.SetTrigger("Exit");
        }
        else
        {
            ButtonActionBuyPopupClose();
        }
        
    }
    //BugFix Button
    public void ButtonActionListReset()
    {
        // Uses the device reachability check below rather than csTimerCheckedUtill.
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if(CheckNetwork() == true)
        {
            int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            // Costs 4 gems and saves 5400 ticks, more than the 1800 of a cycle, so every branch of
            // TimeRefresh inside ShowHeroBuy reaches TimeReset and rerolls the slots.
            if(gem >= 4)
            {   
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","4",false);
                csPlayerSecure.GetInstance().SetString("HeroBuyIngTime", "Time_" + 5400);
                csGameInfoController.GetInstance().SetPlayerSecureData("HeroBuyIngTime","Time_" + 5400);
                mMainController.RefreshCharge();
                ShowHeroBuy();
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"),3.0f);    
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"),3.0f);    
        }    
    }

    private bool CheckNetwork()
    {
        // Any network connection, local area or carrier data, counts as reachable; no reachability
        // returns false.
        switch(Application.internetReachability)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
        }
        return false;
    }
}

/*
 * Drives one row of the hero house list. RefreshSlot draws the row as a stored hero, an empty open
 * slot or a locked slot with its unlock price, and the button handlers act on the row's hero
 * dictionary. A stored hero can be dispatched: a one-second Invoke loop counts elapsed seconds
 * into mHeroInfo, and when they reach DispatchEndTime the state turns to "End" and is saved
 * through SetHousePopupInfo. Moving a hero out builds a party-hero dictionary from the house entry
 * and XML data, hands it to AddHeroInfoDic, removes the house entry with SellHousePopup and asks
 * the controller to redraw the list. Confirmation popups call back through Listener with the tags
 * set in SettingListener, and the shared DispatchCount and HousePopupCount values live in
 * csPlayerSecure as strings with a "Count_" prefix.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csHeroHouseList : csEventReceiver
{
    public csHeroHousePopupController mController;
    public GameObject mCloseObj;
    public GameObject mOpenObj;
    public GameObject mHeroObj;
    public UISprite mHeroSprite;
    public UILabel mLevelLabel;
    public UILabel mClassLabel;
    public UILabel mStrongLabel;
    public UISprite mTypeSprite;
    public UILabel mTypeLabel;
    public UISprite mPriceType;
    public UILabel mPriceLabel;
    public GameObject mDispatchObj;
    public UILabel mDispatchTimeLabel;
    public UIButton mDispatchButton;
    public UILabel mDispatchLabel;

    /// <summary>
    /// Position of this row in the house list, passed to SetHousePopupInfo, SellHousePopup and
    /// ShowDispatchPopup to name the entry.
    /// </summary>
    private int mIndex = 0;
    /// <summary>
    /// Seconds the current dispatch has run; the countdown shows DispatchEndTime minus this value.
    /// </summary>
    private int mIngTime = 0;
    
    /// <summary>
    /// Replaced by reference in RefreshSlot, so edits here, such as setting DispatchState, write
    /// into the same dictionary object the caller passed in.
    /// </summary>
    public Dictionary<string, string> mHeroInfo = new Dictionary<string, string>();   
    
    /// <summary>
    /// _state chooses the layout: "Hero" shows _info, "Open" shows an empty unlocked slot and
    /// "Close" shows the lock with its price; for any other value only the timer is cancelled and
    /// the row keeps its previous look.
    /// </summary>
    public void RefreshSlot( Dictionary<string, string> _info, int _index, string _state )
    {
        mHeroInfo = _info;
        mIndex = _index;
        // Rows shift when a hero leaves, so the countdown of the hero this row showed before
        // stops here; a dispatched hero starts its own below.
        CancelInvoke("RefreshDispatchTime");
        
        if( _state == "Hero" )
        {
            // An empty language setting falls back to "kr", which picks the Type_kr column of the
            // hero XML row for the type label.
            string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            if( _language == string.Empty )
            {
                _language = "kr";
            }

            Dictionary<string, string> _xmlData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);
            
            mCloseObj.SetActive(false);
            mOpenObj.SetActive(true);
            
            mHeroSprite.spriteName = _xmlData["Icon"];
            
            // The shown cap is the XML MaxLevel plus the owned count of the
            // Class_<class>_MaxLevelPlus item, e.g. MaxLevel 30 plus 2 of that item reads "Lv.
            // 12/32" for a level 12 hero.
            int _maxlevel = int.Parse( _xmlData["MaxLevel"] );
            int _addlevel = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount( "Class_" + _xmlData["Class"] + "_MaxLevelPlus") );
            _maxlevel += _addlevel;
            mLevelLabel.text = "Lv. " + mHeroInfo["Level"] + "/" + _maxlevel.ToString();
            mTypeSprite.spriteName = "Ui_WeaponType_" + _xmlData["AttackType"] + "2";
            mTypeLabel.text = _xmlData[ "Type_" + _language ];
            mClassLabel.text = ConverterClass(_xmlData["Class"]);
            mStrongLabel.text = "+" + mHeroInfo["HeroUpGradeCount"];
            
            // A missing DispatchState key is drawn like any state other than "Y" or "End": the
            // timer is hidden and the button shows Text_1_427.
            if( mHeroInfo.ContainsKey( "DispatchState" ) )
            {
                if( mHeroInfo["DispatchState"] == "Y" )
                {
                    mDispatchObj.SetActive( true );
                    mDispatchButton.normalSprite = "Ui_Button_Popup_01";
                    mDispatchLabel.text = LO.UILabelString("Text_1_426");
                    
                    // The per-second countdown runs only while the hero is out; "End" just shows
                    // zero.
                    DispatchTimeSetting();
                }
                else if( mHeroInfo["DispatchState"] == "End" )
                {
                    mDispatchObj.SetActive( true );
                    mDispatchButton.normalSprite = "Ui_Button_Popup_02";
                    mDispatchLabel.text = LO.UILabelString("Text_1_428");
                    mDispatchTimeLabel.text = "00:00:00";
                }
                else
                {
                    mDispatchObj.SetActive( false );
                    mDispatchButton.normalSprite = "Ui_Button_Popup_02";
                    mDispatchLabel.text = LO.UILabelString("Text_1_427");
                }
            }
            else
            {
                mDispatchObj.SetActive( false );
                mDispatchButton.normalSprite = "Ui_Button_Popup_02";
                mDispatchLabel.text = LO.UILabelString("Text_1_427");
            }
        }
        else if( _state == "Open" )
        {
            mDispatchObj.SetActive( false );
            mCloseObj.SetActive(false);
            mOpenObj.SetActive(true);
            mHeroObj.SetActive(false);
            mHeroSprite.spriteName = "Icon_Chara_None";
        }
        else if( _state == "Close" )
        {
            mDispatchObj.SetActive( false );
            mCloseObj.SetActive(true);
            mOpenObj.SetActive(false);
            
            // The stored house slot count sets the unlock price and defaults to 3 when unset. Odd
            // counts cost diamonds, 20 + 10*(count/2 - 1): 3 gives 20, 5 gives 30. Even counts
            // cost badges, 2000 + 1000*(count/2 - 2): 4 gives 2000, 6 gives 3000.
            // ButtonActionSlotOpen and Listener repeat this formula, so all three must change
            // together.
            string _plus = csPlayerSecure.GetInstance().GetString("HousePopupCount");
            _plus = _plus.Replace("Count_", string.Empty);
            if( _plus == string.Empty )
            {
                _plus = "3";
            }
            
            int _count = int.Parse( _plus );
            int _month = 0;
            
            float _b = _count % 2;
            if( _b > 0.0f )
            {
                _month = _count / 2;
                _month = _month - 1;
                _month = 20+(_month * 10);
                
                mPriceType.spriteName = "Ui_Icon_Dia";
                mPriceLabel.text = _month.ToString();
            }
            else
            {
                _month = _count / 2;
                _month = _month - 2;
                _month = 2000+(_month * 1000);
                
                mPriceType.spriteName = "Ui_Icon_Badge";
                mPriceLabel.text = _month.ToString();
            }
        }
    }
    
    public void ButtonActionMoveToSlot() // # 슬롯 이동 버튼
    {
        // Routes by dispatch state: a hero still out asks for confirmation first, a finished
        // dispatch is collected without moving the hero, and any other state moves the hero at
        // once.
        if( mHeroInfo.ContainsKey( "DispatchState" ) )
        {
            if( mHeroInfo["DispatchState"] == "Y" ) // # 1.파견이 진행중일때 그냥 슬롯 이동할 경우
            {
                // The confirmation popup answers through Listener with "DispatchOutYes" or
                // "DispatchOutNo", and it is stored in the first empty one of the popup
                // controller's three popup-base fields.
                GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                _obj.transform.parent = mController.mMainController.mAnchor_Center;
                _obj.transform.position = Vector3.zero;
                _obj.transform.localScale = new Vector3(1,1,1);
            
                _obj.GetComponent<csSlotBuyPopup>().SettingListener( this, LO.UILabelString("Text_1_425"), "DispatchOutYes", "DispatchOutNo" );
                
                if( mController.mMainController.mPopupController.mPopupBase_1 == null )
                {
                    mController.mMainController.mPopupController.mPopupBase_1 = _obj.GetComponent<csSlotBuyPopup>();
                }
                else if( mController.mMainController.mPopupController.mPopupBase_2 == null )
                {
                    mController.mMainController.mPopupController.mPopupBase_2 = _obj.GetComponent<csSlotBuyPopup>();
                }
                else if( mController.mMainController.mPopupController.mPopupBase_3 == null )
                {
                    mController.mMainController.mPopupController.mPopupBase_3 = _obj.GetComponent<csSlotBuyPopup>();
                }
            }
            else if( mHeroInfo["DispatchState"] == "End" ) // # 2.파견이 완료 되었을 때 슬롯 이동 버튼을 누를 경우
            {
                // Collecting requires CheckNetwork to report a reachable network.
                if( CheckNetwork() == true )
                {
                    // The hero stays in the house with state "N", so the next press of this button
                    // takes the SlotToMove path.
                    mHeroInfo["DispatchState"] = "N";
                    csPlayerInfoManager.GetInstance().SetHousePopupInfo( mIndex, mHeroInfo, true ); 
                
                    string _count = csPlayerSecure.GetInstance().GetString("DispatchCount");    
                    _count = _count.Replace("Count_", string.Empty);
                    if( _count == string.Empty )
                    {
                        _count = "0";
                    }
                    
                    // One fewer hero is counted as out, clamped at zero, so an unset or
                    // already-zero count stays 0.
                    int _total = int.Parse( _count );
                    _total = _total - 1;
                    if( _total < 0 )
                    {
                        _total = 0;
                    }
                    
                    csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_"+_total.ToString() );
                    
                    // The result popup key is the hero's class and DispatchSelectTime joined by an
                    // underscore, e.g. "A_3" for class A and select time 3.
                    string _discatchState = mHeroInfo["Class"];
                    _discatchState = _discatchState + "_" + mHeroInfo["DispatchSelectTime"];
                    
                    mController.DispatchResultPopup( _discatchState );
                    
                    mController.RefreshList();
                }
                else
                {
                    mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
                }
            }
            else
            {
                SlotToMove();
            }
        }
        else
        {
            SlotToMove();
        }
    }
    
    /// <summary>
    /// Moves this row's hero into the party. The open flag is read for the current hero count, e.g.
    /// OpenHeroButtonSlot_4 when 4 heroes are held, so the move goes ahead only when that next
    /// party slot is open.
    /// </summary>
    private void SlotToMove()
    {
        int _count = csPlayerInfoManager.GetInstance().GetHeroCount();
        string _open = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_"+_count.ToString());
        string _speedup = csPlayerSecure.GetInstance().GetString("SpeedUpState");
        if( _open == "Y" ) // # 슬롯 이동 3.슬롯이 열려 있는지 체크
        {
            string _key = mHeroInfo["Key"];
            Dictionary<string, string> _xmlData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key);
            
            // The party entry starts fresh: ready to fight, with no death timer, and the stored
            // DieTimeIng for this key is reset to Time_0. Level, lock state, status stats, the
            // third skill, the upgrade count and the hero count carry over from the house entry.
            Dictionary<string, string> _heroInfo = new Dictionary<string, string>();
            _heroInfo.Add("Key", _key);
            _heroInfo.Add("Level", mHeroInfo["Level"]);
            _heroInfo.Add("BattleState", "Ready");
            _heroInfo.Add("CurrentDieTimeIng", "0");
            csPlayerSecure.GetInstance().SetString("DieTimeIng_"+_key, "Time_0");
            _heroInfo.Add("DieServerTime", "0");
            _heroInfo.Add("AttackType", _xmlData["AttackType"]);
            _heroInfo.Add("AttackCount", _xmlData["AttackCount"]);
            
            if( mHeroInfo.ContainsKey( "HeroLockState" ) )
            {
                _heroInfo.Add("HeroLockState", mHeroInfo["HeroLockState"] );
            }
            else
            {
                _heroInfo.Add("HeroLockState", "UnLock");
            }
            
            // When StatusCount is present the four status values are read as well, so a house
            // entry with StatusCount but missing one of them throws KeyNotFoundException.
            if( mHeroInfo.ContainsKey( "StatusCount" ) )
            {
                _heroInfo.Add( "StatusCount", mHeroInfo["StatusCount"] );
                _heroInfo.Add( "StatusHp", mHeroInfo["StatusHp"] );
                _heroInfo.Add( "StatusGold", mHeroInfo["StatusGold"] );
                _heroInfo.Add( "StatusAtk", mHeroInfo["StatusAtk"] );
                _heroInfo.Add( "StatusCri", mHeroInfo["StatusCri"] );
            }
            
            if( mHeroInfo.ContainsKey( "SkillKey_3" ) )
            {
                _heroInfo.Add( "SkillKey_3", mHeroInfo["SkillKey_3"] );
            }
            
            // AttackType picks the prefab and attack trigger. Short and Sturn use Attack and Spear
            // uses Degger, all three on Character_Base. Gold uses Attack on CharacterGold_Base.
            // Long, Magic and Bullet use their own triggers on CharacterArrow_Base. Any other type
            // gets the arrow prefab and no AttackTriger key.
            if( _xmlData["AttackType"] == "Short" || _xmlData["AttackType"] == "Sturn" || _xmlData["AttackType"] == "Spear" )
            {
                if( _xmlData["AttackType"] == "Short" || _xmlData["AttackType"] == "Sturn" )
                {
                    _heroInfo.Add("AttackTriger", "Attack");
                }
                else if( _xmlData["AttackType"] == "Spear" )
                {
                    _heroInfo.Add("AttackTriger", "Degger");
                }
                _heroInfo.Add("HeroObjName", "char/Character_Base");
            }
            else if( _xmlData["AttackType"] == "Gold" ) // # 황금 검
            {
                _heroInfo.Add("AttackTriger", "Attack");
                _heroInfo.Add("HeroObjName", "char/CharacterGold_Base");
            }
            else
            {
                if( _xmlData["AttackType"] == "Long" ) // # 장궁
                {
                    _heroInfo.Add("AttackTriger", "Arrow");
                }
                else if( _xmlData["AttackType"] == "Magic" ) // # 마법봉
                {
                    _heroInfo.Add("AttackTriger", "Magic");
                }
                else if( _xmlData["AttackType"] == "Bullet" ) // # 석궁
                {
                    _heroInfo.Add("AttackTriger", "Bullet");
                }
                
                _heroInfo.Add("HeroObjName", "char/CharacterArrow_Base");
            }
            
            // The saved current HP is the full HP for this level. Level scaling adds ceil(MaxHp *
            // (Level-1) * 0.1) and is skipped at level 1. Upgrades then add ceil(capHp * count *
            // 0.1), where capHp is MaxHp scaled the same way to the level cap. E.g. MaxHp 500,
            // Level 11, MaxLevel 11 with no cap item and 5 upgrades: 500 + 500 = 1000, capHp is
            // 1000, the bonus is 500, and Hp_1500 is saved.
            float _size = float.Parse( mHeroInfo["Level"] );
            _size = _size - 1;
            _size *= 0.1f;
            
            int _standardAtt = int.Parse( _xmlData["Att"] );
            int _standardMaxHp = int.Parse( _xmlData["MaxHp"] );
            
            if( _size != 0.0f )
            {
                _standardMaxHp = MultiplicationInfo( _standardMaxHp, _size );
            }
            
            #region 초월 추가 힘
            int _standardMaxHp_02 = int.Parse( _xmlData["MaxHp"] );
            
            int _count_01 = int.Parse( mHeroInfo["HeroUpGradeCount"] );
            if( _count_01 > 0 )
            {
                float _tmpValue = _count_01 * 0.1f;
                int _additionalClassLevel = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount( "Class_" + _xmlData["Class"] + "_MaxLevelPlus") );
                float _tmpValue2 = float.Parse( _xmlData["MaxLevel"] );
                _tmpValue2 += _additionalClassLevel;
                _tmpValue2 -= 1;
                _tmpValue2 *= 0.1f;
                
                int _standardMaxHp_01 = int.Parse( _xmlData["MaxHp"] );
                _standardMaxHp_01 = MultiplicationInfo( _standardMaxHp_01, _tmpValue2 );
                _standardMaxHp_02 = UpGradeValue( _standardMaxHp_01, _tmpValue );

				_standardMaxHp += _standardMaxHp_02;
            }
            #endregion
            
            csPlayerSecure.GetInstance().SetString("CurrentHp_"+_key, "Hp_"+_standardMaxHp.ToString());
            _heroInfo.Add("DieTimeAddCount", mHeroInfo["DieTimeAddCount"] );
            
            _heroInfo.Add("CurrentDieTime", _xmlData["DieTime"]);
            _heroInfo.Add("HeroCount",  mHeroInfo["HeroCount"] );
            _heroInfo.Add("HeroUpGradeCount",  mHeroInfo["HeroUpGradeCount"] );
            _heroInfo.Add("Class",  _xmlData["Class"] );
            // The hero is added to the party before the house entry at mIndex is removed; the list
            // is then redrawn so the rows shift.
            csPlayerInfoManager.GetInstance().AddHeroInfoDic( _heroInfo, false );
            csPlayerInfoManager.GetInstance().SellHousePopup( mIndex );
            
            mController.RefreshList();
        }
        else // # 슬롯 이동 시 슬롯 확장이 필요한 경우
        {
            mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3.0f);
        }
    }
    
    /// <summary>
    /// The balance is checked before asking. Price and currency come from HousePopupCount exactly
    /// as in RefreshSlot: Gem for odd counts and Honor for even ones, compared with the CurrentGem
    /// or CurrentHonor item count. The confirmation appears only when the balance is enough; the
    /// charge happens in Listener on "SlotOpenYes".
    /// </summary>
    public void ButtonActionSlotOpen() // # 슬롯 확장 버튼 이벤트
    {
        if( csTimerCheckedUtill.GetInstance().CheckNetwork() == true )
        {
            string _plus = csPlayerSecure.GetInstance().GetString("HousePopupCount");    
            _plus = _plus.Replace("Count_", string.Empty);
            if( _plus == string.Empty )
            {
                _plus = "3";
            }
            
            int _count = int.Parse( _plus );
            int _month = 0;
            
            float _b = _count % 2;
            string _type = string.Empty;
            if( _b > 0.0f )
            {
                _month = _count / 2;
                _month = _month - 1;
                _month = 20+(_month * 10);
                
                _type = "Gem"; 
            }
            else
            {
                _month = _count / 2;
                _month = _month - 2;
                _month = 2000+(_month * 1000);
                
                _type = "Honor";
            }
            
            int _currentCharge = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount("Current"+_type) );
            
            if( _currentCharge >= _month )
            {
                GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                _obj.transform.parent = mController.mMainController.mAnchor_Center;
                _obj.transform.position = Vector3.zero;
                _obj.transform.localScale = new Vector3(1,1,1);
            
                _obj.GetComponent<csSlotBuyPopup>().SettingListener( this, LO.UILabelString("Text_1_372"), "SlotOpenYes", "SlotOpenNo" );
                
                if( mController.mMainController.mPopupController.mPopupBase_1 == null )
                {
                    mController.mMainController.mPopupController.mPopupBase_1 = _obj.GetComponent<csSlotBuyPopup>();
                }
                else if( mController.mMainController.mPopupController.mPopupBase_2 == null )
                {
                    mController.mMainController.mPopupController.mPopupBase_2 = _obj.GetComponent<csSlotBuyPopup>();
                }
                else if( mController.mMainController.mPopupController.mPopupBase_3 == null )
                {
                    mController.mMainController.mPopupController.mPopupBase_3 = _obj.GetComponent<csSlotBuyPopup>();
                }
            }
            else if( _type == "Honor" )
            {
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"), 3.0f);
            }
            else
            {
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f);
            }
            
            mController.RefreshList();
        }
    }
    
    /// <summary>
    /// Receives answers from the popups this row opened; any tag other than these two is ignored.
    /// </summary>
    public override void Listener( string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null )
    {
        if( _tag == "SlotOpenYes" )
        {
            if( csTimerCheckedUtill.GetInstance().CheckNetwork() == true )
            {
                string _plus = csPlayerSecure.GetInstance().GetString("HousePopupCount");    
                _plus = _plus.Replace("Count_", string.Empty);
                if( _plus == string.Empty )
                {
                    _plus = "3";
                }
                
                int _count = int.Parse( _plus );
                int _month = 0;
                
                float _b = _count % 2;
                string _type = string.Empty;
                if( _b > 0.0f )
                {
                    _month = _count / 2;
                    _month = _month - 1;
                    _month = 20+(_month * 10);
                    
                    _type = "Gem"; 
                }
                else
                {
                    _month = _count / 2;
                    _month = _month - 2;
                    _month = 2000+(_month * 1000);
                    
                    _type = "Honor";
                }
                
                // Both the current and the max slot count move to the next number, which also
                // moves the next unlock price one step, e.g. from count 3 (20 Gem) to count 4
                // (2000 Honor).
                _count++;
                
                csPlayerSecure.GetInstance().SetString("HousePopupCount", "Count_"+_count.ToString() );
                csPlayerSecure.GetInstance().SetString("HousePopupMaxCount", "Count_"+_count.ToString() );
            
            
                // The price of the slot just bought, computed before the increment, is subtracted
                // from CurrentGem or CurrentHonor.
                csCashItemInfoManager.GetInstance().SubItemCount("Current"+_type, _month.ToString(), false);
                
                
                mController.RefreshList();
            }
        }
        else if( _tag == "DispatchOutYes" )
        {
            // With no open party slot the hero stays dispatched: SlotToMove only shows its
            // message, and the count and countdown are left as they are.
            if( csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_"+csPlayerInfoManager.GetInstance().GetHeroCount().ToString()) != "Y" )
            {
                SlotToMove();
                return;
            }
            // The dispatch count drops by one, clamped at zero, and the countdown is stopped
            // before the hero is moved.
            string _count = csPlayerSecure.GetInstance().GetString("DispatchCount");    
            _count = _count.Replace("Count_", string.Empty);
            if( _count == string.Empty )
            {
                _count = "0";
            }
            
            int _total = int.Parse( _count );
            _total = _total - 1;
            if( _total < 0 )
            {
                _total = 0;
            }
            
            csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_"+_total.ToString() );
            
            if( IsInvoking("RefreshDispatchTime") == true )
            {
                CancelInvoke("RefreshDispatchTime");
            }
            SlotToMove();
            mController.RefreshList();
        }
    }
    
    /// <summary>
    /// Wraps a known grade letter in an NGUI color tag for the label; any other value is returned
    /// unchanged.
    /// </summary>
    private string ConverterClass( string _class )
    {
        if( _class == "C" )
        {
            _class = "[E8CA97FF]C";   
        }
        else if( _class == "B" )
        {
            _class = "[21BFFAFF]B";   
        }
        else if( _class == "A" )
        {
            _class = "[FA4826FF]A";   
        }
        else if( _class == "S" )
        {
            _class = "[FDB349FF]S";   
        }
        else if( _class == "SS" )
        {
            _class = "[FE27E8FF]SS";   
        }
        
        return _class;
    }
    
    /// <summary>
    /// Returns only the bonus, ceil(_value * _add); e.g. 1000 and 0.5 give 500.
    /// </summary>
    private int UpGradeValue( int _value, float _add )
    {
        float _number = _value * _add;
        _number = Mathf.Ceil( _number );
        _value = (int)_number;
            
        return _value;
    }
    
    /// <summary>
    /// Returns _value plus its rounded-up share, _value + ceil(_value * _add); e.g. 500 and 1.0
    /// give 1000.
    /// </summary>
    private int MultiplicationInfo( int _value, float _add )
    {
        float _number = _value * _add;
        _number = Mathf.Ceil(_number);
        _value += (int)_number;
        
        return _value;
    }
    
    /// <summary>
    /// Sends, collects or reports depending on dispatch state. An empty or "N" state opens the
    /// dispatch popup only while DispatchCount is below the salary-based limit.
    /// </summary>
    public void ButtonActionDispatch() // # 파견 보내기
    {
        string _state = string.Empty;
        if( mHeroInfo.ContainsKey( "DispatchState" ) )
        {
            _state = mHeroInfo["DispatchState"];
        }
        
        if( _state == string.Empty || _state == "N" ) // # 파견중이 아닌 상태에서 누르면 파견 팝업
        {
            // The dispatch limit is tiered by YearSalary: 1M-100M allows 3, up to 500M allows 6,
            // up to 1.2B allows 9, 1.2B and up allows 10. Below 1M none is allowed.
            int _maxValue = 0;
            int _year = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount("YearSalary") );
            
            if( _year >= 1000000 && _year < 100000000)
            {
                _maxValue = 3;
            }
            else if( _year >= 100000000 && _year < 500000000 )
            {
                _maxValue = 6;
            }
            else if( _year >= 500000000  && _year < 1200000000 )
            {
                _maxValue = 9;
            }
            else if( _year >= 1200000000 )
            {   
                _maxValue = 10;
            }
            
            if( _maxValue > 0 )
            {   
                string _count = csPlayerSecure.GetInstance().GetString("DispatchCount");
                _count = _count.Replace("Count_", string.Empty);
                if( _count == string.Empty )
                {
                    _count = "0";
                }
                    
                int _total = int.Parse( _count );
                if( _total < _maxValue )
                {
                    mController.ShowDispatchPopup( mIndex, 0 );    
                }
                else
                {
                    mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_431"), 3.0f);
                }    
            }
            else
            {
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_432"), 3.0f);
            }
        }
        else if( _state == "End" ) // # 파견중이 상태인데 파견이 종료된 상태에서 누르면 파견 완료 팝업
        {
            // Collecting marks the hero "N", saves it, lowers DispatchCount with a floor of zero
            // and redraws the list. It then opens the result popup and stops any countdown still
            // scheduled.
            if( CheckNetwork() == true )
            {
                mHeroInfo["DispatchState"] = "N";
                csPlayerInfoManager.GetInstance().SetHousePopupInfo( mIndex, mHeroInfo, false );
                
                string _count = csPlayerSecure.GetInstance().GetString("DispatchCount");    
                _count = _count.Replace("Count_", string.Empty);
                if( _count == string.Empty )
                {
                    _count = "0";
                }
                    
                int _total = int.Parse( _count );
                _total--;
                if( _total < 0 )
                {
                    _total = 0;
                }
                    
                csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_"+_total.ToString() );
                mController.RefreshList();
                
                string _discatchState = mHeroInfo["Class"];
                _discatchState = _discatchState + "_" + mHeroInfo["DispatchSelectTime"];
                
                mController.DispatchResultPopup( _discatchState );
                
                if( IsInvoking("RefreshDispatchTime") == true )
                {
                    CancelInvoke("RefreshDispatchTime");
                }
            }
            else
            {
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
            }
        }
        else if( _state == "Y" ) // # 파견중이 상태에서 누르면 아직 파견중입니다 메세지
        {
            mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_433"), 3.0f);
        }
    }
    
    /// <summary>
    /// Works out the elapsed dispatch seconds. With a positive DispatchStartTime this is the
    /// distance from it to GetTime, taken as positive either way (start 1000 and now 1300 give
    /// 300); otherwise the saved DispatchIngTime is kept. The label is drawn once and the first
    /// tick is scheduled unless one is already pending.
    /// </summary>
    private void DispatchTimeSetting()
    {
        int _startTime = int.Parse( mHeroInfo["DispatchStartTime"] );
        int _curTime = csTimerCheckedUtill.GetInstance().GetTime();
        mIngTime = int.Parse( mHeroInfo["DispatchIngTime"] );
        
        if( _startTime > 0 )
        {
            mIngTime = _curTime - _startTime;
            if( mIngTime < 0 )
            {
                mIngTime = mIngTime * -1;
            }
        }
        
        DispatchTimeLabel();
        
        if( IsInvoking("RefreshDispatchTime") == false )
        {
            Invoke("RefreshDispatchTime", 1.0f);
        }
    }
    
    /// <summary>
    /// One tick adds a second and writes it back to DispatchIngTime. Once the elapsed time reaches
    /// DispatchEndTime, the state becomes "End", is saved and the list is redrawn, and no further
    /// tick is scheduled. Otherwise the next tick is set one second later. Between calls to
    /// DispatchTimeSetting, elapsed time grows by one per tick, not from the clock.
    /// </summary>
    private void RefreshDispatchTime()
    {
        mIngTime++;
        mHeroInfo["DispatchIngTime"] = mIngTime.ToString();
        int _endTime = int.Parse( mHeroInfo["DispatchEndTime"] );
        if( _endTime <= mIngTime )
        {
            mHeroInfo["DispatchState"] = "End";
            csPlayerInfoManager.GetInstance().SetHousePopupInfo( mIndex, mHeroInfo, false );
            mController.RefreshList();
        }
        else
        {
            if( IsInvoking("RefreshDispatchTime") == false )
            {
                Invoke("RefreshDispatchTime", 1.0f);
            }
        }
        DispatchTimeLabel();
    }
    
    /// <summary>
    /// Shows the remaining time, DispatchEndTime minus elapsed, as hh:mm:ss. The D2 format does
    /// nothing to string arguments, so the two-digit padding comes from the length checks. E.g.
    /// 3725 seconds left is 1 hour, 2 minutes and 5 seconds, shown as "01:02:05"; 125 seconds shows
    /// "00:02:05".
    /// </summary>
    private void DispatchTimeLabel()
    {
        int _endTime = int.Parse( mHeroInfo["DispatchEndTime"] ) - mIngTime;
        
        if( _endTime >= 3600 )
        {
            int _hourTime = _endTime / 3600;
            _endTime = _endTime - (3600 * _hourTime);    
            int _minute = _endTime / 60;
            int _second = _endTime % 60;
            
            string _text01 = string.Format( "{0:D2}", _minute.ToString() );
            string _text02 = string.Format( "{0:D2}", _second.ToString() );
            if( _text01.Length == 1 )
            {
                _text01 = "0"+_text01;
            }
            
            if( _text02.Length == 1 )
            {
                _text02 = "0"+_text02;
            }
            
            mDispatchTimeLabel.text = "0"+_hourTime.ToString()+":"+_text01+":"+_text02;
        }
        else
        {
            // Once past the end, the display holds at zero instead of going negative.
            if( _endTime < 0 )
            {
                _endTime = 0;
            }
            
            int _minute = _endTime / 60;
            int _second = _endTime % 60;
            
            string _text01 = string.Format( "{0:D2}", _minute.ToString() );
            string _text02 = string.Format( "{0:D2}", _second.ToString() );
            if( _text01.Length == 1 )
            {
                _text01 = "0"+_text01;
            }
            
            if( _text02.Length == 1 )
            {
                _text02 = "0"+_text02;
            }
            
            mDispatchTimeLabel.text = "00:"+_text01+":"+_text02;
        }
    }
    
    /// <summary>
    /// Returns true only for local-network or carrier-data reachability; any other value gives
    /// false.
    /// </summary>
    private bool CheckNetwork()
    {
        if( Application.internetReachability == NetworkReachability.NotReachable )
        {
            return false;
        }
        else if( Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork )
        {
            return true;     
        }
        else if( Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork )
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}

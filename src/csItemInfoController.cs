/*
 * Shows one item from either the hero item list ("Item") or the house inventory ("HouseItem"), and
 * carries out the actions on it: move it to the other list, sell, level up with gold or gems,
 * lock, break, or open the status panel. ShowItemInfo must run first, because it stores the index
 * and list choice in mIndex and mIsHouseInventory, which every button handler reuses to fetch the
 * record again. Each handler reads the saved record by that index, looks up the item's definition
 * by its "Key", writes the change back through csGameInfoController and refreshes the item lists.
 * Afterwards it either redraws this popup or destroys it. The sell confirmation returns through
 * Listener with the "ItemSellYes" tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csItemInfoController : csEventReceiver
{
    public csMainGameController mMainController;
    public csItemButtonController mItemController;
    /// <summary>
    /// May be null; each place here that refreshes the house list checks it first.
    /// </summary>
    public csHouseItemListController mHouseItemController;

    /// <summary>
    /// Info panel, hidden while the status panel is shown; csItemStatusOpen.ButtonActionClose shows
    /// it again.
    /// </summary>
    public GameObject mInfoObj;

    /// <summary>
    /// Status panel; while it is active, ButtonActionExit closes it instead of this popup.
    /// </summary>
    public GameObject mStatusObj;
    public csItemStatusOpen mStatusController;

    /// <summary>
    /// The gem level-up button is swapped for the status button once the item reaches its max
    /// level.
    /// </summary>
    public GameObject mGemLevelUpButton;
    public GameObject mStatusButton;
    public UILabel mItemNameLabel;
    public UILabel mCurrentLevel, mMaxLevel;
    public UILabel mItemGetInfo;              // 아이템 획득위치
    public UILabel mItemInfoLabel;            // 아이템 설명문 
    public UILabel mItemSellPrice;            // 판매 가격
    public UILabel mItemLevelUpPrice;         // 레벨업 가격
    /// <summary>
    /// Besides showing the gem price, ButtonActionGemLevelUp parses this label's text as the price
    /// it charges.
    /// </summary>
    public UILabel mItemGemLevelUpPrice;      // 레벨업 가격 - 젬
    public UILabel mItemClassLabel;           // 아이템 레벨
    public UISprite mItemClassBg;             // 아이템 레벨 백그라운드
    public UISprite mItemSprite;              // 열린 후 자신 이미지
    /// <summary>
    /// Shows the lock or unlock icon, matching the record's "ItemLockState".
    /// </summary>
    public UISprite mItemLock;
    public GameObject mItemLockCover;
    public GameObject mBreakLockCover;
    public GameObject mAllCover;

    /// <summary>
    /// Set from ShowItemInfo's _pvp; when true, ButtonActionExit just destroys the popup with no
    /// refresh or commit.
    /// </summary>
    private bool mPvpState = false;

    public UILabel mToInventoryLabel;

    /// <summary>
    /// Sell confirmation popup made by ButtonActionSell; ButtonActionExit destroys it first if it
    /// is still set.
    /// </summary>
    private GameObject mSellPopupObj = null;

    /// <summary>
    /// Index into whichever list mIsHouseInventory selects.
    /// </summary>
    public int mIndex = 0;    // 인벤토리 인덱스
    /// <summary>
    /// True when the item is in the house inventory, false for the hero item list; set by
    /// ShowItemInfo's _popup.
    /// </summary>
    private bool mIsHouseInventory = false;

    //------------------------------------------[ 기본 함수 모음 ]------------------------------------------//
    void OnEnable()
    {
    }
    /// <summary>
    /// Each call closes only the top layer: the sell popup, else the status panel, else in pvp mode
    /// the whole popup. Otherwise it commits the list with ChangeItemInfo(..., true), refreshes the
    /// house list and destroys this popup.
    /// </summary>
    public void ButtonActionExit()
    {
        if(mSellPopupObj != null)
            UnityEngine.Object.Destroy(mSellPopupObj);
        else if (mStatusObj.activeSelf)
            mStatusController.ButtonActionClose();
        else if(mPvpState)
            Destroy(this.gameObject);
        else
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");
            // Only the battle list clears the main controller's popup state; the house inventory
            // popup leaves it set.
            if(mIsHouseInventory == false)
                mMainController.mPopupState = false;

            if (mIsHouseInventory)
            {
                csGameInfoController.GetInstance().ChangeItemInfo("HouseItem", true);
            }
            else
            {
                csGameInfoController.GetInstance().ChangeItemInfo("Item", true);
            }

            if(mHouseItemController != null)
                mHouseItemController.RefreshHouseItem();
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// Adds a colour tag to a known class letter, for example "A" becomes "[FA4826FF]A"; any other
    /// class comes back unchanged.
    /// </summary>
    private string ConverterClass(string _class)
    {
        if (_class == "C")
            _class = "[E8CA97FF]C";
        else if (_class == "B")
            _class = "[21BFFAFF]B";
        else if (_class == "A")
            _class = "[FA4826FF]A";
        else if (_class == "S")
            _class = "[FDB349FF]S";
        else if (_class == "SS")
            _class = "[FE27E8FF]SS";
        
        return _class;
    }
    /// <summary>
    /// _index picks the record, _popup picks the house list, and _pvp turns the covers on. The lock
    /// block at the end sets mItemLockCover and mBreakLockCover again from the lock state, so in
    /// pvp mode only mAllCover is sure to stay on.
    /// </summary>
    public void ShowItemInfo(int _index, bool _popup = false, bool _pvp = false)
    {
        mPvpState = _pvp;
        // Hands the main controller to the status panel so it can show messages and popups when
        // opened.
        mStatusController.mMainController = mMainController;
        mIsHouseInventory = _popup;
        if(mIsHouseInventory)
            mToInventoryLabel.text = LO.UILabelString("Text_1_350");
        else
            mToInventoryLabel.text = LO.UILabelString("Text_1_351");

        if(_pvp)
        {
            mAllCover.SetActive(true);
            mBreakLockCover.SetActive(true);
            mItemLockCover.SetActive(true);
        }

        mIndex = _index;

        Dictionary<string, string> mInfo = new Dictionary<string, string>();
        if (mIsHouseInventory)
            mInfo = csGameInfoController.GetInstance().GetItemInfo("HouseItem", mIndex);
        else
            mInfo = csGameInfoController.GetInstance().GetItemInfo("Item", mIndex);

        // The record holds only per-copy data such as level and lock state; fixed data such as
        // icon, class and prices comes from the item definition found by "Key".
        Dictionary<string, string> mItemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mInfo["Key"]);

        //아이템 이미지 및 배경 세팅
        mItemSprite.spriteName = mItemInfo["Icon"];
        string _class = mItemInfo["Class"];
        mItemClassLabel.text = ConverterClass(_class);
        // The background sprite name uses the raw class letter, not the colour-tagged text.
        mItemClassBg.spriteName = "Item_Bg_" + _class;

        //현재 설정된 언어에 따라서 한글/영어 세팅
        string _nowLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        // An unset language falls back to "kr"; the value is used as the suffix of the "Name_",
        // "Dec_" and "GetMapName_" keys.
        if (_nowLanguage == string.Empty)
            _nowLanguage = "kr";

        // 해당 아이템이름 세팅 - 한글/ 영어
        mItemNameLabel.text = mItemInfo["Name_" + _nowLanguage];

        //현재레벨 / MAX 레벨 표기
        int _currentLevel = int.Parse(mInfo["Level"]);
        mCurrentLevel.text = mInfo["Level"];
        mMaxLevel.text = "/ " + mItemInfo["MaxLevel"];

        //판매가격 표기
        mItemSellPrice.text = "+ " + mItemInfo["Price"];

        //최대 레벨이면 상태 버튼 표시
        int _maxLevel = int.Parse(mItemInfo["MaxLevel"]);
        // Only an exact match changes the buttons; below max level they stay as they were.
        if (_currentLevel == _maxLevel)
        {
            mGemLevelUpButton.SetActive(false);
            mStatusButton.SetActive(true);
        }

        //아이템 설명 
        string _itemInformation = "[4A4137FF]" + mItemInfo["Dec_" + _nowLanguage];

        //기본 설명 출력
        float defaultValue = float.Parse(mItemInfo["Value"]);

        //추가 설명 출력
        float addValue = 0;
        // A "ValueAdd" holding a dash is a range "min-max". The bonus is then the "UpgradeValue"
        // summed from random rolls at each level-up, e.g. Value 10 plus UpgradeValue 3.5 gives
        // 13.5. Otherwise it grows by a fixed amount per level, e.g. Value 10, ValueAdd 2, level 4
        // gives 10 + 2*3 = 16.
        if (mItemInfo["ValueAdd"].Contains("-") == true)
        {
            // A record never upgraded has no "UpgradeValue"; "0" is written into mInfo so the
            // parse below works.
            if (!mInfo.ContainsKey("UpgradeValue"))
                mInfo["UpgradeValue"] = "0";

            addValue = float.Parse(mInfo["UpgradeValue"]);
            defaultValue = defaultValue + addValue;
        }
        else
        {
            addValue = float.Parse(mItemInfo["ValueAdd"]);
            defaultValue = defaultValue + (addValue * (_currentLevel - 1));
        }

        // Puts the computed value in place of the "[VALUE]" placeholder, in red; "[-]" ends that
        // colour.
        _itemInformation = _itemInformation.Replace("[VALUE]", "[D23303FF]" + defaultValue.ToString() + "[-]");
        
        // "StatusType" appears only after a status enhance in csItemStatusOpen; known types are
        // shown by their localized name, and any other type is shown raw.
        if (mInfo.ContainsKey("StatusType") == true)
        {
            string _statusType = mInfo["StatusType"];
            if (_statusType == "Atk")
                _statusType = LO.UILabelString("Text_1_402");
            else if (_statusType == "Cri")
                _statusType = LO.UILabelString("Text_1_403");
            else if (_statusType == "Hp")
                _statusType = LO.UILabelString("Text_1_404");
            else if (_statusType == "AtkSpeed")
                _statusType = LO.UILabelString("Text_1_405");
            else if (_statusType == "SkillPer")
                _statusType = LO.UILabelString("Text_1_406");

            _itemInformation = _itemInformation + "\n[A407E2FF] ( " + _statusType + " + " + mInfo["StatusValue"] + "% )";
        }
        
        mItemInfoLabel.text = _itemInformation;

        //레벨업 가격 표기
        int _fixedLevelUpPrice = int.Parse(mItemInfo["UpgradePrice"]);
        int _changedLevelUpPrice = int.Parse(mItemInfo["PriceAdd"]);
        // Level-up gold price = UpgradePrice + PriceAdd * (level - 1); e.g. 100 and 50 at level 3
        // give 200. ButtonActionLevelUp repeats this formula.
        _changedLevelUpPrice = _changedLevelUpPrice * (_currentLevel - 1);

        _fixedLevelUpPrice = _fixedLevelUpPrice + _changedLevelUpPrice;

        mItemLevelUpPrice.text = _fixedLevelUpPrice.ToString();

        // Gem price depends on class only; for "C" or any other class nothing is written, and the
        // label keeps its earlier text.
        if(_class == "B")
        {
            mItemGemLevelUpPrice.text = "2";
        }
        else if(_class == "A")
        {
            mItemGemLevelUpPrice.text = "4";
        }
        else if(_class == "S")
        {
            mItemGemLevelUpPrice.text = "10";
        }
        else if (_class == "SS")
        {
            mItemGemLevelUpPrice.text = "15";
        }

        //획득위치 기입
        mItemGetInfo.text = mItemInfo["GetMapName_" + _nowLanguage];


        // Only the exact value "Lock" counts as locked; a missing key or any other value means
        // unlocked.
        bool _lock = false;
        if (mInfo.ContainsKey("ItemLockState"))
        {
            string _test = mInfo["ItemLockState"];
            if (_test == "Lock")
                _lock = true;
        }

        if (_lock == false)
        {
            mItemLock.spriteName = "Ui_Button_Unlock";
            // The covers go on only for locked items, so they can't be broken or, in pvp mode,
            // changed.
            mItemLockCover.SetActive(false);
            mBreakLockCover.SetActive(false);
        }
        else
        {
            mItemLock.spriteName = "Ui_Icon_lock";
            mItemLockCover.SetActive(true);
            mBreakLockCover.SetActive(true);
        }
    }
    //------------------------------------------[ 버튼 이벤트 함수 모음 ]------------------------------------------//
    // 인벤토리 이동
    public void ButtonActionToHouse()
    {
        // The same button moves the item to the other list, chosen by the list it is in now.
        if (mIsHouseInventory)
        {
            ToBattle();
        }
        else
        {
            ToHouse();
        }
        
    }
    /// <summary>
    /// The house inventory holds 7 items per purchased unit of "HouseItemInventoryCount"; e.g. 2
    /// gives 14 slots, so a 13th item moves but a 14th is refused with a message.
    /// </summary>
    private void ToHouse()
    {
        int _slotCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount"));
        _slotCount *= 7;
        int _currentHouseItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("HouseItem"));

        if (_slotCount > _currentHouseItemCount)
        {
            Dictionary<string, string> _info = csGameInfoController.GetInstance().GetItemInfo("Item", mIndex);
            // The copy is added to the house list before the original is removed through SellItem;
            // that removal credits no currency here.
            csGameInfoController.GetInstance().AddItemInfo("HouseItem", _info, false);

            Dictionary<string, string> _removeInfo = csGameInfoController.GetInstance().GetRealItemInfo("Item", mIndex);
            csGameInfoController.GetInstance().SellItem("Item", _removeInfo);

            // The house list is committed with false here. ButtonActionExit below still sees
            // mIsHouseInventory as false, so it commits "Item", clears the popup state and closes.
            csGameInfoController.GetInstance().ChangeItemInfo("HouseItem", false);
            mItemController.RefreshList();
            mMainController.HeroItemRefresh();

            if (mHouseItemController != null)
                mHouseItemController.RefreshHouseItem();

            ButtonActionExit();
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_352"), 3.0f);
        }
    }
    /// <summary>
    /// The hero side limit is stored as "Count_N", and the prefix is stripped before parsing. Boxes
    /// and hero items share it; e.g. "Count_20" with 12 boxes and 7 items gives 19 &lt; 20, so the
    /// move goes ahead.
    /// </summary>
    private void ToBattle()
    {
        string _buyCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
        _buyCount = _buyCount.Replace("Count_", string.Empty);
        int _slotCount = int.Parse(_buyCount);

        int _sellItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
        int _sellHeroItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

        int _resultCount = _sellHeroItemCount + _sellItemCount;

        if (_slotCount > _resultCount)
        {
            Dictionary<string, string> _info = csGameInfoController.GetInstance().GetItemInfo("HouseItem", mIndex);
            // Same order as ToHouse: add the copy to "Item" first, then remove the house record by
            // index.
            csGameInfoController.GetInstance().AddItemInfo("Item", _info, false);

            Dictionary<string, string> _removeInfo = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem", mIndex);
            csGameInfoController.GetInstance().SellItem("HouseItem", _removeInfo);

            csGameInfoController.GetInstance().ChangeItemInfo("Item", false);
            mItemController.RefreshList();
            mMainController.HeroItemRefresh();

            if (mHouseItemController != null)
                mHouseItemController.RefreshHouseItem();

            // mIsHouseInventory is still true, so ButtonActionExit commits "HouseItem" and leaves
            // the main popup state set.
            ButtonActionExit();
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3.0f);
        }
    }
    // 아이템 판매
    public void ButtonActionSell()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        mSellPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
        mSellPopupObj.transform.parent = mMainController.mAnchor_Center;
        mSellPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
        mSellPopupObj.transform.localPosition = Vector3.zero;
        mSellPopupObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_353"), "ItemSellYes", "ItemSellNo");

        // The popup goes into the first free of three slots; if all three are taken, it is shown
        // but not registered.
        if (mMainController.mPopupController.mPopupBase_1 == null)
        {
            mMainController.mPopupController.mPopupBase_1 = mSellPopupObj.GetComponent<csSlotBuyPopup>();
        }
        else if (mMainController.mPopupController.mPopupBase_2 == null)
        {
            mMainController.mPopupController.mPopupBase_2 = mSellPopupObj.GetComponent<csSlotBuyPopup>();
        }
        else if (mMainController.mPopupController.mPopupBase_3 == null)
        {
            mMainController.mPopupController.mPopupBase_3 = mSellPopupObj.GetComponent<csSlotBuyPopup>();
        }
    }
    /// <summary>
    /// Only "ItemSellYes" is handled; "ItemSellNo" and any other tag fall through and do nothing.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "ItemSellYes")
        {
            // 판매 퀘스트 클리어
            csWeekQuestController.GetInstance().SetQuestCount("10", 1);

            if (mSellPopupObj != null)
                UnityEngine.Object.Destroy(mSellPopupObj);

            _info = new Dictionary<string, string>();
            if (mIsHouseInventory)
                _info = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem", mIndex);
            else
                _info = csGameInfoController.GetInstance().GetRealItemInfo("Item", mIndex);

            // The sell price comes from the item definition, not the record, so it doesn't change
            // with level or upgrades.
            Dictionary<string, string> mItemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _info["Key"]);

            string _sellPrice = mItemInfo["Price"];
            if (mIsHouseInventory)
                csGameInfoController.GetInstance().SellItem("HouseItem", _info);
            else
                csGameInfoController.GetInstance().SellItem("Item", _info);

            // The price string from the definition is added to the "CurrentHonor" balance as it
            // stands.
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", _sellPrice, false);

            mItemController.RefreshList();
            mMainController.HeroItemRefresh();
            mMainController.RefreshCharge();

            if (mIsHouseInventory == false)
                mMainController.mPopupState = false;

            if (mHouseItemController != null)
                mHouseItemController.RefreshHouseItem();


            // The popup is destroyed directly rather than through ButtonActionExit, so no
            // ChangeItemInfo commit happens here.
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// Needs network reachability, enough gold, and a level below max, checked in that order. The
    /// gold is taken before the roll and is spent even when the enhancement fails.
    /// </summary>
    public void ButtonActionLevelUp()
    {
        if (CheckNetwork() == true)
        {
            Dictionary<string, string> _info = new Dictionary<string, string>();
            if (mIsHouseInventory)
                _info = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem", mIndex);
            else
                _info = csGameInfoController.GetInstance().GetRealItemInfo("Item", mIndex);

            Dictionary<string, string> mItemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _info["Key"]);

            //가격
            int _fixedLevelUpPrice = int.Parse(mItemInfo["UpgradePrice"]);
            int _changedLevelUpPrice = int.Parse(mItemInfo["PriceAdd"]);
            int _currentLevel = int.Parse(_info["Level"]);
            int _maxLevel = int.Parse(mItemInfo["MaxLevel"]);

            _changedLevelUpPrice = _changedLevelUpPrice * (_currentLevel - 1);
            _fixedLevelUpPrice = _fixedLevelUpPrice + _changedLevelUpPrice;

            //보유골드
            int _haveGold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));

            if (_haveGold >= _fixedLevelUpPrice)
            {
                if (_currentLevel < _maxLevel)
                {
                    //골드 끼기
                    csCashItemInfoManager.GetInstance().SubItemCount("CurrentGold", _fixedLevelUpPrice.ToString(), false);
                    mMainController.RefreshCharge();

                    // Success chance falls 5 points per level with a floor of 2; e.g. level 5
                    // gives 80, and level 21 gives 0, which is raised to 2.
                    int _successRate = 100 - ((_currentLevel - 1) * 5);
                    if (_successRate < 2)
                        _successRate = 2;

                    // The integer Range excludes its upper bound, so the roll is 1..100; with a
                    // rate of 80, 80 of the 100 values succeed.
                    int _testSuccess = UnityEngine.Random.Range(1, 101);

                    if (_testSuccess <= _successRate)
                    {
                        // For range items a random value in [min, max] is rounded up to the next
                        // 0.1, e.g. 1.23 becomes 1.3. It is added to "UpgradeValue", and the sum
                        // is rounded up again.
                        if (mItemInfo["ValueAdd"].Contains("-") == true)
                        {
                            string[] _splitValue = mItemInfo["ValueAdd"].Split('-');
                            float _small = float.Parse(_splitValue[0]);
                            float _big = float.Parse(_splitValue[1]);

                            float _value = UnityEngine.Random.Range(_small, _big);
                            _value = Mathf.Ceil((_value) / 0.1f) * 0.1f;

                            if (!_info.ContainsKey("UpgradeValue"))
                                _info["UpgradeValue"] = "0";

                            float _upValue = float.Parse(_info["UpgradeValue"]);
                            _upValue = _upValue + _value;

                            _upValue = Mathf.Ceil((_upValue) / 0.1f) * 0.1f;

                            _info["UpgradeValue"] = _upValue.ToString();
                        }

                        _currentLevel = _currentLevel + 1;
                        // Level is stored as a string, like every other record field.
                        _info["Level"] = _currentLevel.ToString();

                        if (mIsHouseInventory)
                            csGameInfoController.GetInstance().SetItemInfo("HouseItem", mIndex, _info, false);
                        else
                            csGameInfoController.GetInstance().SetItemInfo("Item", mIndex, _info, false);

                        GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnhancePanel");
                        _obj.transform.parent = mMainController.mAnchor_Center;
                        _obj.transform.localScale = new Vector3(1f, 1f, 1f);
                        _obj.transform.localPosition = Vector3.zero;

                        // Only the success panel gets this controller; the failure panel below is
                        // not given it.
                        _obj.GetComponent<csEnhanceController>().mItemInfoController = this;
                        _obj.GetComponent<csEnhanceController>().ShowEnhant(mItemInfo["Icon"], _currentLevel.ToString(), true);

                        mMainController.mPopupController.mEnhanceController = _obj.GetComponent<csEnhanceController>();
                    }
                    else
                    {
                        GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnhancePanel");
                        _obj.transform.parent = mMainController.mAnchor_Center;
                        _obj.transform.localScale = new Vector3(1f, 1f, 1f);
                        _obj.transform.localPosition = Vector3.zero;

                        _obj.GetComponent<csEnhanceController>().ShowEnhant(mItemInfo["Icon"], _currentLevel.ToString(), false);

                        mMainController.mPopupController.mEnhanceController = _obj.GetComponent<csEnhanceController>();
                    }

                    // Saved on both outcomes, since the gold was already spent.
                    csDataReadWriteManager.GetInstance().SaveData(true);

                    //강화 퀘스트 클리어
                    csWeekQuestController.GetInstance().SetQuestCount("9", 1);
                }
                else
                {
                    csBGMManager.PlayEffect("Sound_0_01_button1");
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3.0f);
                }
            }
            else
            {
                csBGMManager.PlayEffect("Sound_0_01_button1");
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3.0f);
            }
        }
        else
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
        

        
    }
    /// <summary>
    /// Public hook that redraws this popup from the stored index and list after a level-up, then
    /// refreshes both item lists.
    /// </summary>
    public void ItemLevelUpEnd()
    {
        ShowItemInfo(mIndex, mIsHouseInventory);
        mItemController.RefreshList();
        mMainController.HeroItemRefresh();
    }
    /// <summary>
    /// Same checks as ButtonActionLevelUp, but the price is paid in gems and there is no success
    /// roll, so a paid level-up always succeeds.
    /// </summary>
    public void ButtonActionGemLevelUp()
    {
        if (CheckNetwork() == true)
        {
            Dictionary<string, string> _info = new Dictionary<string, string>();
            if (mIsHouseInventory)
                _info = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem", mIndex);
            else
                _info = csGameInfoController.GetInstance().GetRealItemInfo("Item", mIndex);

            Dictionary<string, string> mItemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _info["Key"]);

            //가격 // 레벨
            int _currentLevel = int.Parse(_info["Level"]);
            int _maxLevel = int.Parse(mItemInfo["MaxLevel"]);

            //보유 보석
            int _haveGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            // The price is parsed from the label that ShowItemInfo filled for the item's class.
            int _gemPrice = int.Parse(mItemGemLevelUpPrice.text);

            if (_haveGem >= _gemPrice)
            {
                if (_currentLevel < _maxLevel)
                {
                    csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", _gemPrice.ToString(), false);
                    mMainController.RefreshCharge();


                    // Same range roll and 0.1 rounding as the gold path.
                    if (mItemInfo["ValueAdd"].Contains("-") == true)
                    {
                        string[] _splitValue = mItemInfo["ValueAdd"].Split('-');
                        float _small = float.Parse(_splitValue[0]);
                        float _big = float.Parse(_splitValue[1]);

                        float _value = UnityEngine.Random.Range(_small, _big);
                        _value = Mathf.Ceil((_value) / 0.1f) * 0.1f;

                        if (!_info.ContainsKey("UpgradeValue"))
                            _info["UpgradeValue"] = "0";

                        float _upValue = float.Parse(_info["UpgradeValue"]);
                        _upValue = _upValue + _value;

                        _upValue = Mathf.Ceil((_upValue) / 0.1f) * 0.1f;

                        _info["UpgradeValue"] = _upValue.ToString();
                    }

                    _currentLevel = _currentLevel + 1;
                    _info["Level"] = _currentLevel.ToString();

                    if (mIsHouseInventory)
                        csGameInfoController.GetInstance().SetItemInfo("HouseItem", mIndex, _info, false);
                    else
                        csGameInfoController.GetInstance().SetItemInfo("Item", mIndex, _info, false);

                    GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnhancePanel");
                    _obj.transform.parent = mMainController.mAnchor_Center;
                    _obj.transform.localScale = new Vector3(1f, 1f, 1f);
                    _obj.transform.localPosition = Vector3.zero;

                    _obj.GetComponent<csEnhanceController>().mItemInfoController = this;
                    _obj.GetComponent<csEnhanceController>().ShowEnhant(mItemInfo["Icon"], _currentLevel.ToString(), true);

                    mMainController.mPopupController.mEnhanceController = _obj.GetComponent<csEnhanceController>();

                    //강화 퀘스트 클리어
                    csWeekQuestController.GetInstance().SetQuestCount("9", 1);
                    csDataReadWriteManager.GetInstance().SaveData(true);
                }
                else
                {
                    csBGMManager.PlayEffect("Sound_0_01_button1");
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3.0f);
                }
            }
            else
            {
                csBGMManager.PlayEffect("Sound_0_01_button1");
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f);
            }
        }
        else
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
    }

    // 아이템 잠금
    public void ButtonActionLock()
    {
        Dictionary<string, string> _info = new Dictionary<string, string>();
        if (mIsHouseInventory)
            _info = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem", mIndex);
        else
            _info = csGameInfoController.GetInstance().GetRealItemInfo("Item", mIndex);

        bool _lock = false;
        if (_info.ContainsKey("ItemLockState"))
        {
            string _test = _info["ItemLockState"];
            if (_test == "Lock")
                _lock = true;
        }

        // The icon, both covers and the stored state are switched together, so the popup and the
        // record agree.
        string _lockMessage = string.Empty;
        if (_lock == true)
        {
            mItemLock.spriteName = "Ui_Button_Unlock";
            mItemLockCover.SetActive(false);
            mBreakLockCover.SetActive(false);
            _info["ItemLockState"] = "UnLock";
            _lockMessage = LO.UILabelString("Text_1_392");
        }
        else
        {
            mItemLock.spriteName = "Ui_Icon_lock";
            mItemLockCover.SetActive(true);
            mBreakLockCover.SetActive(true);
            _info["ItemLockState"] = "Lock";
            _lockMessage = LO.UILabelString("Text_1_393");
        }

        mMainController.ShowSysMessage(_lockMessage, 3.0f);

        if (mIsHouseInventory)
            csGameInfoController.GetInstance().SaveItemData("HouseItem", false);
        else
            csGameInfoController.GetInstance().SaveItemData("Item", false);
    }

    /// <summary>
    /// Passes the controllers and the item's index and list to the break panel, registers that
    /// panel in a free popup slot and destroys this popup. The main popup state is left as it is.
    /// </summary>
    public void ButtonActionBreak()
    {
        if (CheckNetwork() == true)
        {
            GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemCrashPanel");
            _obj.transform.parent = mMainController.mAnchor_Center;
            _obj.transform.localScale = new Vector3(1f, 1f, 1f);
            _obj.transform.localPosition = Vector3.zero;

            csItemBreakController _crashController = _obj.GetComponent<csItemBreakController>();
            _crashController.mItemController = mItemController;
            _crashController.mMainController = mMainController;
            _crashController.mHouseItemController = mHouseItemController;
            _crashController.ShowItemBreak(mIndex, mIsHouseInventory);

            if (mMainController.mPopupController.mPopupBase_1 == null)
            {
                mMainController.mPopupController.mPopupBase_1 = _crashController;
            }
            else if (mMainController.mPopupController.mPopupBase_2 == null)
            {
                mMainController.mPopupController.mPopupBase_2 = _crashController;
            }
            else if (mMainController.mPopupController.mPopupBase_3 == null)
            {
                mMainController.mPopupController.mPopupBase_3 = _crashController;
            }

            UnityEngine.Object.Destroy(this.gameObject);
        }
        else
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
    }
    /// <summary>
    /// Checks only the reported reachability type, carrier data or local network; it makes no
    /// actual request.
    /// </summary>
    private bool CheckNetwork()
    {
        NetworkReachability _networkCheck = Application.internetReachability;
        switch (_networkCheck)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;

            default:
                return false;
        }
    }
    //------------------------------------------[ 버튼 이벤트 함수 모음 ]------------------------------------------//



    //------------------------------------------[ 토글 버튼 함수 모음 ]------------------------------------------//
    public void ButtonActionStatusOpen()
    {
        mInfoObj.SetActive(false);
        mStatusObj.SetActive(true);

        string _type = "Item";
        if (mIsHouseInventory)
            _type = "HouseItem";

        mStatusController.ShowItemSuatus(_type, mIndex);
    }
    //------------------------------------------[ 토글 버튼 함수 모음 ]------------------------------------------//
}

/*
 * Status-enhancement panel opened from csItemInfoController for one item. ShowItemSuatus loads the
 * item's record by list name and index and shows its current bonus status. ButtonActionEnchance
 * checks network, eligibility and a balance of at least 10 "CurrentRainBow", then opens a
 * confirmation whose "ItemEnchanceYes" tag returns to Listener. That branch spends 10, rolls a
 * random status type and value, stores them in the record, saves and starts the animation. The
 * "EnchanceEnd" and "SettingValue" tags later hide the animation and show the result.
 * ButtonActionClose returns to the info panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class csItemStatusOpen : csEventReceiver
{
    /// <summary>
    /// Set by csItemInfoController.ShowItemInfo before this panel opens.
    /// </summary>
    public csMainGameController mMainController;
    /// <summary>
    /// Used without a null check in RefreshCharge and ButtonActionClose, so it must be assigned.
    /// </summary>
    public csItemInfoController mItemInfoController;
    /// <summary>
    /// On "EnchanceEnd", its mFirstTag is set to "SettingValue".
    /// </summary>
    public csAnimationReceiver mEnchanceReceiver;

    /// <summary>
    /// mIndex and mType record which record ShowItemSuatus loaded, so the enhance and close steps
    /// reach the same item.
    /// </summary>
    private int mIndex = 0;
    private float mEnchanceValue = 0;
    /// <summary>
    /// Starts true; ShowItemSuatus sets it false for an item that already has a status and a range
    /// "ValueAdd", and ButtonActionEnchance then refuses.
    /// </summary>
    private bool mUpgradeState = true;
    /// <summary>
    /// Record for the current item; the enhance branch changes it and writes it back with
    /// SetItemInfo.
    /// </summary>
    private Dictionary<string, string> mItemInfo = new Dictionary<string, string>();

    public UISprite mItemSprite;
    public UILabel mStatusLabel;

    public UILabel mRainbowLabel;

    public GameObject mEnchanceObj;
    public GameObject mSuccessObj;
    public UILabel mSuccessLabel;
    public UISprite mSuccessSprite;

    public UIButton mUpgradeButton;

    private string mType = string.Empty;
    private string mEnchanceType = string.Empty;

    /// <summary>
    /// Refreshes the rainbow balance each time the panel is shown.
    /// </summary>
    void OnEnable()
    {
        RefreshCharge();
    }
    //------------------------------------------[ 기본 함수 모음 ]------------------------------------------//
    public void ShowItemSuatus(string _type, int _index)
    {
        mIndex = _index;
        mType = _type;

        mItemInfo = csGameInfoController.GetInstance().GetItemInfo(_type, _index);
        Dictionary<string, string> _info = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mItemInfo["Key"]);

        mItemSprite.spriteName = _info["Icon"];

        // The range "ValueAdd" check sits inside this branch, so an item with no status yet is
        // always eligible.
        if(mItemInfo.ContainsKey("StatusType") == true)
        {
            string _status = mItemInfo["StatusType"];

            if (_status == "Atk")
                _status = LO.UILabelString("Text_1_402");
            else if (_status == "Cri")
                _status = LO.UILabelString("Text_1_403");
            else if (_status == "Hp")
                _status = LO.UILabelString("Text_1_404");
            else if (_status == "AtkSpeed")
                _status = LO.UILabelString("Text_1_405");
            else if (_status == "SkillPer")
                _status = LO.UILabelString("Text_1_406");

            mStatusLabel.text = _status + " + " + mItemInfo["StatusValue"] + "%";

            if (_info["ValueAdd"].Contains("-") == true)
            {
                mUpgradeState = false;
                mUpgradeButton.normalSprite = "Ui_Button_Popup_01";
            }
        }
        else
        {
            // Item with no status yet.
            mStatusLabel.text = LO.UILabelString("Text_1_407");
        }
    }
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "ItemEnchanceYes")
        {
            //전직 퀘스트 클리어
            csWeekQuestController.GetInstance().SetQuestCount("12", 1);

            // The balance was checked only when the confirmation opened; 10 is taken here without
            // another check.
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentRainBow", "10", false);
            mEnchanceObj.SetActive(true);

            // The integer Range excludes its upper bound, so 0..4 picks one of five types with
            // equal chance. Integer ranges: Atk 1..5, Hp 10..30, AtkSpeed 1..10. The float types
            // are rounded up to 0.1, e.g. a Cri roll of 0.34 becomes 0.4.
            int _randomState = UnityEngine.Random.Range(0, 5);

            if (_randomState == 0)
            {
                int _value = UnityEngine.Random.Range(1, 6);
                mEnchanceType = "Atk";
                mEnchanceValue = _value;
            }
            else if (_randomState == 1)
            {
                float _value = UnityEngine.Random.Range(0.1f, 1.0f);
                _value = Mathf.Ceil((_value) / 0.1f) * 0.1f;
                mEnchanceType = "Cri";
                mEnchanceValue = _value;
            }
            else if (_randomState == 2)
            {
                int _value = UnityEngine.Random.Range(10, 31);
                mEnchanceType = "Hp";
                mEnchanceValue = _value;
            }
            else if (_randomState == 3)
            {
                int _value = UnityEngine.Random.Range(1, 11);
                mEnchanceType = "AtkSpeed";
                mEnchanceValue = _value;
            }
            else if (_randomState == 4)
            {
                float _value = UnityEngine.Random.Range(0.1f, 0.5f);
                _value = Mathf.Ceil((_value) / 0.1f) * 0.1f;
                mEnchanceType = "SkillPer";
                mEnchanceValue = _value;
            }

            // Replaces any earlier status; an item keeps only one.
            mItemInfo["StatusType"] = mEnchanceType;
            mItemInfo["StatusValue"] = mEnchanceValue.ToString();
            csGameInfoController.GetInstance().SetItemInfo(mType, mIndex, mItemInfo, false);
            csDataReadWriteManager.GetInstance().SaveData(true);
        }
        else if (_tag == "SettingValue")
        {
            mSuccessObj.SetActive(true);
            mSuccessSprite.spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Item",mItemInfo["Key"], "Icon");

            string _status = mEnchanceType;

            if (_status == "Atk")
                _status = LO.UILabelString("Text_1_402");
            else if (_status == "Cri")
                _status = LO.UILabelString("Text_1_403");
            else if (_status == "Hp")
                _status = LO.UILabelString("Text_1_404");
            else if (_status == "AtkSpeed")
                _status = LO.UILabelString("Text_1_405");
            else if (_status == "SkillPer")
                _status = LO.UILabelString("Text_1_406");

            // The two fractional types are shown with one decimal, e.g. 0.4 as "0.4"; integer
            // types are shown as they are.
            if(mEnchanceType == "SkillPer" || mEnchanceType == "Cri")
                mSuccessLabel.text = _status + " + " + mEnchanceValue.ToString("N1") + "%";
            else
                mSuccessLabel.text = _status + " + " + mEnchanceValue.ToString() + "%";
            // Redraws the status line from the updated record and refreshes every balance display.
            ShowItemSuatus(mType, mIndex);
            RefreshCharge();
        }
        else if(_tag == "EnchanceEnd")
        {
            mEnchanceObj.SetActive(false);
            mEnchanceReceiver.mFirstTag = "SettingValue";
        }
    }

    /// <summary>
    /// Order of checks: network, eligibility (mUpgradeState), then a rainbow balance of at least
    /// 10.
    /// </summary>
    public void ButtonActionEnchance()
    {
        if (CheckNetwork() == true)
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");

            if (mUpgradeState == true)
            {
                int _rainbowCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow"));

                if (_rainbowCount >= 10)
                {
                    GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
                    _obj.transform.parent = mMainController.mAnchor_Center;
                    _obj.transform.localScale = new Vector3(1f, 1f, 1f);
                    _obj.transform.localPosition = Vector3.zero;

                    _obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_408"), "ItemEnchanceYes", "ItemEnchanceNo");

                    // Registered in the first free of three popup slots; if all three are full it
                    // is not registered.
                    if (mMainController.mPopupController.mPopupBase_1 == null)
                    {
                        mMainController.mPopupController.mPopupBase_1 = _obj.GetComponent<csSlotBuyPopup>();
                    }
                    else if (mMainController.mPopupController.mPopupBase_2 == null)
                    {
                        mMainController.mPopupController.mPopupBase_2 = _obj.GetComponent<csSlotBuyPopup>();
                    }
                    else if (mMainController.mPopupController.mPopupBase_3 == null)
                    {
                        mMainController.mPopupController.mPopupBase_3 = _obj.GetComponent<csSlotBuyPopup>();
                    }
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"), 3.0f);
                }
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_668"), 3.0f);
            }
        }
        else
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
    }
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
    /// <summary>
    /// Updates this panel's rainbow count, then the house list's and main controller's balance
    /// displays; the house list is skipped when absent.
    /// </summary>
    public void RefreshCharge()
    {
        mRainbowLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");

        if(mItemInfoController.mHouseItemController != null)
        {
            mItemInfoController.mHouseItemController.RefreshCharge();
        }

        mMainController.RefreshCharge();
    }
    /// <summary>
    /// Ignored while the animation is playing; otherwise hides the result view.
    /// </summary>
    public void ButtonActionPopupOk()
    {
        if (mEnchanceObj.activeSelf == true)
            return;

        mSuccessObj.SetActive(false);
    }
    /// <summary>
    /// Closes in layers: during the animation it does nothing, with a result shown it hides the
    /// result, and otherwise it returns to the info panel.
    /// </summary>
    public void ButtonActionClose()
    {
        if (mSuccessObj.activeSelf == false && mEnchanceObj.activeSelf == false)
        {
            // Cleared for both lists here, unlike ButtonActionExit, which clears it only for the
            // battle list.
            mMainController.mPopupState = false;

            bool _popup = false;
            if (mType == "HouseItem")
                _popup = true;


            mItemInfoController.mInfoObj.SetActive(true);
            gameObject.SetActive(false);
            // The list is given again from mType, but with no _pvp argument, so the info popup is
            // redrawn with mPvpState false.
            mItemInfoController.ShowItemInfo(mIndex, _popup);
        }
        else if(mEnchanceObj.activeSelf == false)
            mSuccessObj.SetActive(false);
    }
    //------------------------------------------[ 버튼 이벤트 함수 모음 ]------------------------------------------//
}

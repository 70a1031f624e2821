/*
 * Shows a popup for one box in the inventory and handles opening it with gems or discarding it.
 * ShowBoxInfo must run first: it stores the box's type, index and key, fills the labels, and sets
 * the gem price from the class and end time. TimeSetting updates the timer text and recomputes the
 * price once the timer ends. The open and drop buttons spawn a confirmation panel that calls
 * Listener with a Yes tag. Listener then charges the price in mPriceGemLabel and opens the chest,
 * or sells the box, and destroys this popup.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Text;

using TapjoyUnity;

public class csBoxInfoController : csPopupBase
{
    public UISprite mBoxTopSprite;
    public UISprite mBoxBottomSprite;
    public UISprite mGemSprite;

    public UILabel mMapNameLabel;
    public UILabel mBoxClassName;
    public UILabel mGoldLabel;
    public UILabel mHonorLabel;
    public UILabel mGemLabel;
    public UILabel mItemClasslabel;
    public UILabel mTimeLabel;
    public UILabel mPriceGemLabel;

    /// <summary>
    /// True when the popup came from the add-box flow. Closing or opening then returns to
    /// ButtonActionAddBox, and a drop sells under "AddBox" instead of "Box".
    /// </summary>
    public bool mAddBoxPopup = false;

    /// <summary>
    /// mIndex, mType and mKey are written only by ShowBoxInfo and used later to look the box up
    /// again, so TimeSetting and Listener rely on it having run.
    /// </summary>
    private int mIndex;
    
    /// <summary>
    /// Becomes true only when TimeSetting is told the timer ended. ButtonActionGemOpen combines it
    /// with a price of "0" to skip the confirmation.
    /// </summary>
    private bool mTimeSetting = false;

    private string mKey = string.Empty;

    private string mType = string.Empty;

    public void TimeSetting(string _time, bool _end = false)
    {
        // The label always takes the new text. The flag and price change only through _end, so
        // with _end false the earlier price stays on screen.
        mTimeLabel.text = _time;
        mTimeSetting = _end;

        if (mTimeSetting)
        {
            // The box is looked up again by mType and mIndex. On expiry, "J_E" and "J_D" cost 0
            // while free opens remain and 30 once they are used up, and every other class costs 0,
            // as in ShowBoxInfo when EndTime is 0.
            Dictionary<string, string> BoxInfo = csGameInfoController.GetInstance().GetItemInfo(mType, mIndex);

            if(BoxInfo["Class"] == "J_E" || BoxInfo["Class"] == "J_D")
            {
                if (RiddleBoxNoTime())
                {
                    mPriceGemLabel.text = "0";
                }
                else
                {
                    mPriceGemLabel.text = "30";
                }
            }
            else
            {
                mPriceGemLabel.text = "0";
            }
        }
    }

	public override void ButtonActionClose ()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
        // Outside the add-box flow the main popup state is cleared. Otherwise the add-box popup is
        // reopened and that state is left as it was.
        if (!mAddBoxPopup)
        {
            mMainController.mPopupState = false;
        }
        else
        {
            mMainController.ButtonActionAddBox();
        }
		
		mMainController.mPopupController.ResetState();
		Destroy(this.gameObject);
	}

    public void ShowBoxInfo(string _type, int _index)
    {
        Dictionary<string, string> info = csGameInfoController.GetInstance().GetItemInfo(_type, _index);
        mKey = info["Key"];
        mIndex = _index;
        mType = _type;

        // A second lookup by the box key supplies the reward values shown below: gold, honor, gem
        // and the treasure count.
        Dictionary<string, string> Boxinfo = csGameInfoController.GetInstance().GetItemXmlInfo("Box", info["Key"]);

        mBoxTopSprite.spriteName = info["Top"];
        mBoxBottomSprite.spriteName = info["Bottom"];

        // The default of 1 applies to any class not matched below, and such a class also leaves
        // mBoxClassName with its previous text.
        int GemNumber = 1;

        mMapNameLabel.text = info["Name"];

        // Reset on every call, so only classes "W" and "Y" end up with the other icon.
        mGemSprite.spriteName = "Ui_Icon_Dia";

        // The class picks the title and the gem cost while the timer still runs: "C" 1, "B" 2, "A"
        // 4, "S" 8 and "SS" 10. Most special classes cost 20.
        if (info["Class"] == "C")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_150");
            GemNumber = 1;
        }
        else if (info["Class"] == "B")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_151");
            GemNumber = 2;
        }
        else if (info["Class"] == "A")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_152");
            GemNumber = 4;
        }
        else if (info["Class"] == "S")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_153");
            GemNumber = 8;
        }
        else if (info["Class"] == "SS")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_376");
            GemNumber = 10;
        }
        else if (info["Class"] == "W")
        {
            mGemSprite.spriteName = "Ui_Icon_Rainbow";

            mBoxClassName.text = LO.UILabelString("Text_1_378");
            GemNumber = 20;
        }
        else if (info["Class"] == "X")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_150");
            GemNumber = 20;
        }
        else if (info["Class"] == "XX")
        {
            mBoxClassName.text = LO.UILabelString("Text_1_151");
            GemNumber = 20;
        }
        else if (info["Class"] == "Y")
        {
            mGemSprite.spriteName = "Ui_Icon_Rainbow";
            mBoxClassName.text = "NewYearBox";
            GemNumber = 20;
        }
        else if (info["Class"] == "Q")
        {
            mBoxClassName.text = "Box";
            GemNumber = 20;
        }
        else if (info["Class"] == "D_R" || info["Class"] == "DDR")
        {
            mBoxClassName.text = "Dragon";
            GemNumber = 20;
        }
        else if (info["Class"] == "D_B")
        {
            mBoxClassName.text = "Dragon";
            GemNumber = 20;
        }
        else if (info["Class"] == "D_W")
        {
            mBoxClassName.text = "Dragon";
            GemNumber = 20;
        }
        else if (info["Class"] == "D_G")
        {
            mBoxClassName.text = "Dragon";
            GemNumber = 20;
        }
        else if(info["Class"] == "D_E")
        {
            mBoxClassName.text = "BOX";
            GemNumber = 20;
        }
        else if (info["Class"] == "J_E" || info["Class"] == "J_D")
        {
            mBoxClassName.text = "BOX";
            // Free opens left make the running-timer cost 0; otherwise it is 30.
            if (RiddleBoxNoTime())
            {
                GemNumber = 0;
            }
            else
            {
                GemNumber = 30;
            }
        }
        else if(info["Class"] == "PVP")
        {
            mBoxClassName.text = "PVP";
            GemNumber = 20;
        }

        mGoldLabel.text = Boxinfo["Gold"];
        mHonorLabel.text = Boxinfo["Honor"];
        mGemLabel.text = Boxinfo["Gem"];

        string TreasureCount = Boxinfo["Tresuer_B"];

        // Any treasure count other than "0" gives "B-S". The class cases below overwrite this for
        // every class they list, so it stands only for "C", "B", "A", "S", "Y" and unmatched
        // classes.
        if(TreasureCount != "0")
        {
            mItemClasslabel.text = "B-S";
        }
        else
        {
            mItemClasslabel.text = "-";
        }

        if (info["Class"] == "SS" || info["Class"] == "W")
        {
            mItemClasslabel.text = "B-SS";
        }
        else if (info["Class"] == "X")
        {
            mItemClasslabel.text = "B-SS";
        }
        else if (info["Class"] == "XX")
        {
            mItemClasslabel.text = "SS-SS";
        }
        else if (info["Class"] == "Q")
        {
            mItemClasslabel.text = "S-SS";
        }
        else if (info["Class"] == "D_R" || info["Class"] == "D_B" || info["Class"] == "D_W" || info["Class"] == "D_G")
        {
            mItemClasslabel.text = "A-SS";
        }
        else if (info["Class"] == "DDR")
        {
            mItemClasslabel.text = "SS-SS";
        }
        else if(info["Class"] == "D_E")
        {
            mItemClasslabel.text = "S-SS";
        }
        else if (info["Class"] == "J_E" || info["Class"] == "J_D")
        {
            mItemClasslabel.text = "A-SS";
        }
        else if(info["Class"] == "PVP")
        {
            mItemClasslabel.text = "B-SS";
        }

        // An EndTime of 0 means the timer has run out, so the price comes from the expiry rule;
        // any other value charges GemNumber, for example "2" for class "B". int.Parse throws on a
        // non-integer string.
        int TimeOver = int.Parse(info["EndTime"]);

        if (TimeOver == 0)
        {
            if (info["Class"] == "J_E" || info["Class"] == "J_D")
            {
                if (RiddleBoxNoTime())
                {
                    mPriceGemLabel.text = "0";
                }
                else
                {
                    mPriceGemLabel.text = "30";
                }
            }
            else
            {
                mPriceGemLabel.text = "0";
            }
        }
        else
        {
            mPriceGemLabel.text = GemNumber.ToString();
        }
    }

	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "GemOpenYes")
        {
            // This path checks the network through csTimerCheckedUtill rather than the local
            // CheckNetwork. Without a connection the Yes answer does nothing and the popup stays.
            if (csTimerCheckedUtill.GetInstance().CheckNetwork())
            {
                Dictionary<string, string> info = csGameInfoController.GetInstance().GetItemInfo(mType, mIndex);

                if(info["Class"] == "J_E" || info["Class"] == "J_D")
                {
                    // Spends one free open for "J_E" and "J_D": "Count_3" becomes "Count_2", an
                    // empty value counts as 3 and becomes 2, and at 0 nothing changes, matching
                    // the 30-gem price shown then.
                    string SaveCount = csPlayerSecure.GetInstance().GetString("RiddleBoxNoTimeCount");

                    SaveCount = SaveCount.Replace("Count_", string.Empty);

                    if (SaveCount == string.Empty)
                    {
                        SaveCount = "3";
                    }

                    int SaveInt = int.Parse(SaveCount);

                    if (SaveInt > 0)
                    {
                        SaveInt--;

                        csPlayerSecure.GetInstance().SetString("RiddleBoxNoTimeCount", "Count_" + SaveInt.ToString());
                    }
                }

                // The charge is read back from the price label, so the amount deducted is whatever
                // ShowBoxInfo or TimeSetting last wrote there.
                int TimeGem = int.Parse(mPriceGemLabel.text);
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", TimeGem.ToString());
                mMainController.RefreshCharge();

                // The chest panel is parented to the main center anchor with unit scale and zero
                // local position, then receives the key, index and type stored by ShowBoxInfo.
                GameObject drawObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel");

                drawObj.transform.parent = mMainController.mAnchor_Center;
                drawObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                drawObj.transform.localPosition = Vector3.zero;

                drawObj.GetComponent<csChestOpenController>().mMainController = mMainController;
                drawObj.GetComponent<csChestOpenController>().ShowChestOpen(mKey, mIndex, mType);
                drawObj.GetComponent<csChestOpenController>().mPopupState = false;

                mMainController.mPopupState = true;
                mMainController.BoxOpenSaveData();

                // Unity defers Destroy to the end of the frame, so the add-box popup below still
                // opens from this same call.
                Destroy(this.gameObject);

                if (mAddBoxPopup)
                {
                    mMainController.ButtonActionAddBox();
                }
            }
        }
        else if(_tag == "BoxDropYes")
        {
            // The box data for the sale comes from GetRealItemInfo. SellItem's category follows
            // mAddBoxPopup.
            Dictionary<string, string> list = csGameInfoController.GetInstance().GetRealItemInfo(mType, mIndex);

            if (!mAddBoxPopup)
            {
                csGameInfoController.GetInstance().SellItem("Box", list);
            }
            else
            {
                csGameInfoController.GetInstance().SellItem("AddBox", list);
            }

            // The item list is refreshed before closing so it reflects the sale. ButtonActionClose
            // then clears popup state or reopens the add-box popup.
            mMainController.mItemButtonController.RefreshList();

            ButtonActionClose();
        }
	}

	/// <summary>
	/// Local network or mobile data counts as online; NotReachable returns false.
	/// </summary>
	private bool CheckNetwork () {
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		default:
			return false;
		}
	}

    public void ButtonActionGemOpen()
    {
		csBGMManager.PlayEffect("Sound_0_01_button1");

        if (CheckNetwork())
        {
            // While the timer is still running, or a price remains, opening needs a gem confirmation.
            // Once it has run out and the price is 0, the chest opens at once with no charge.
            if (!mTimeSetting || mPriceGemLabel.text != "0")
            {
                // Gems on hand come back as a string and are compared with the price label. Too
                // few shows a message and creates no panel.
                int GemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
                int NeedCount = int.Parse(mPriceGemLabel.text);

                if (GemCount >= NeedCount)
                {
                    GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
                    obj.transform.parent = mMainController.mAnchor_Center;
                    obj.transform.position = Vector3.zero;
                    obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    // The confirmation reports back through Listener with "GemOpenYes"; gems are
                    // charged only there.
                    obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemOpenYes", "GemOpenNo", false);

                    // The panel goes into the first empty slot of the three on the popup
                    // controller. If all three are taken it is still created but not registered.
                    if (mMainController.mPopupController.mPopupBase_1 == null)
                    {
                        mMainController.mPopupController.mPopupBase_1 = obj.GetComponent<csSlotBuyPopup>();
                    }
                    else if (mMainController.mPopupController.mPopupBase_2 == null)
                    {
                        mMainController.mPopupController.mPopupBase_2 = obj.GetComponent<csSlotBuyPopup>();
                    }
                    else if (mMainController.mPopupController.mPopupBase_3 == null)
                    {
                        mMainController.mPopupController.mPopupBase_3 = obj.GetComponent<csSlotBuyPopup>();
                    }
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f);
                }
            }
            else
            {
                // Repeats the chest-opening steps of Listener's "GemOpenYes" branch without
                // charging any gems.
                GameObject drawObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel");

                drawObj.transform.parent = mMainController.mAnchor_Center;
                drawObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                drawObj.transform.localPosition = Vector3.zero;

                drawObj.GetComponent<csChestOpenController>().mMainController = mMainController;
                drawObj.GetComponent<csChestOpenController>().ShowChestOpen(mKey, mIndex, mType);
                drawObj.GetComponent<csChestOpenController>().mPopupState = false;

                mMainController.mPopupState = true;
                mMainController.BoxOpenSaveData();

                Destroy(this.gameObject);
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
        }
    }

    public void ButtonActionDrop()
    {
        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
        obj.transform.parent = mMainController.mAnchor_Center;
        obj.transform.position = Vector3.zero;
        obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // The drop confirmation calls back through Listener with "BoxDropYes"; nothing is sold
        // before that answer.
        obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_387"), "BoxDropYes", "BoxDropNo", false);

        if (mMainController.mPopupController.mPopupBase_1 == null)
        {
            mMainController.mPopupController.mPopupBase_1 = obj.GetComponent<csSlotBuyPopup>();
        }
        else if (mMainController.mPopupController.mPopupBase_2 == null)
        {
            mMainController.mPopupController.mPopupBase_2 = obj.GetComponent<csSlotBuyPopup>();
        }
        else if (mMainController.mPopupController.mPopupBase_3 == null)
        {
            mMainController.mPopupController.mPopupBase_3 = obj.GetComponent<csSlotBuyPopup>();
        }
    }

    private bool RiddleBoxNoTime()
    {
        // The stored "Count_N" is stripped to N, an empty value counts as 3, and any N above 0
        // means free opens remain. int.Parse throws on a non-integer value.
        string SaveCount = csPlayerSecure.GetInstance().GetString("RiddleBoxNoTimeCount");

        SaveCount = SaveCount.Replace("Count_", string.Empty);

        if (SaveCount == string.Empty)
        {
            SaveCount = "3";
        }

        int SaveInt = int.Parse(SaveCount);

        if (SaveInt > 0)
        {
            return true;
        }

        return false;
    }
}

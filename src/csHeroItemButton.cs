/*
 * Drives one slot of an item list. Depending on which method is called, the slot shows an item's
 * name, icon, level and class, an empty slot, a slot the player can buy, or a timed box with drop,
 * open, ad and gem buttons. RefreshInfo, EmptySlot and OpenSlot choose the visible panel. For
 * boxes, TimeStart works out elapsed time from the server clock, TimeSetting draws the countdown
 * and TimeRefresh ticks it once a second through Invoke. Button handlers open confirmation popups
 * with this component as listener, and Listener reacts to their tags by charging gems, showing an
 * ad, selling the box or calling RealBoxOpen. mInfo holds the box record that RefreshInfo loads,
 * and BoxOpen and the timer methods need it loaded first because they read it, change it and save
 * it back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Component on one list slot. It receives popup answers through the overridden Listener and keeps
/// the slot's box timer state in mInfo and mState.
/// </summary>
public class csHeroItemButton : csEventReceiver
{
    public csMainGameController mMainController = null;
    public csItemButtonController mItemController = null;

    public GameObject mItemObj = null;
    public GameObject mBoxObj = null;
    public GameObject mEmptyObj = null;
    public GameObject mOpenObj = null;
    public GameObject mItemGetButton = null;

    public UILabel mInfoName = null;
    public UISprite mInfoSprite = null;
    public UILabel mInfoCurrLevel = null;
    public UILabel mInfoMaxLevel = null;
    public UILabel mInfoClass = null;
    public UILabel mTimeLabel = null;
    public UILabel mBoxGemOpenPriceLabel = null;
    public UILabel mBigBoxGetOpenPriceLabel = null;

    public UISprite mBoxTopSprite = null;
    public UISprite mBoxBottomSprite = null;
    public UISlider mTimeProgress = null;
    public GameObject mUnityButton = null;
    public GameObject mGemButton = null;
    public GameObject mDropButton = null;
    public GameObject mOpenButton = null;

    public GameObject mBigGemButton = null;

    
    
    public UILabel   mCountLabel = null;
    public UILabel   mPriceLabel = null;
    
    /// <summary>
    /// Zero-based position in the list, shown one-based in the count label; index 0 with 6 slots
    /// reads (1/6).
    /// </summary>
    public int       mListIndex = 0;
    /// <summary>
    /// Index used to read and write this slot's box record in csGameInfoController, stored for the
    /// ad flow under UnityAddBoxOpenListIndex and passed to the chest and info panels.
    /// </summary>
    public int       mIndex = 0;
    
    
    
    
    
    /// <summary>
    /// Per-slot record assigned from outside. Key, Level, Class and EndTime are read from it, and
    /// Class picks the prices and buttons in RefreshInfo, BoxOpen, Listener and
    /// ButtonActionGemOpen.
    /// </summary>
    public Dictionary<string, string> mItemInfo = new Dictionary<string, string>();
    public string mItemKey = string.Empty;

    /// <summary>
    /// RealBoxOpen sets this to Open so a second call does not open the same box again; RefreshInfo
    /// clears it.
    /// </summary>
    string mState = string.Empty;
    /// <summary>
    /// Box info popup opened by ButtonActionShowInfo. While it is non-null, every countdown update
    /// also sends the label text to it.
    /// </summary>
    csBoxInfoController mBoxInfo = null;

    /// <summary>
    /// Box record from GetRealItemInfo. The timer keys StartServerTime, EndTime, OpenIngTime and
    /// OpenState are edited here and written back by TimeStart; the initial dictionary is empty, so
    /// reading a key before RefreshInfo loads the box throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, string> mInfo = new Dictionary<string, string>();



    /// <summary>
    /// Base gem price for an extra slot. The price is this plus 5 for each slot beyond 4, so 4 open
    /// slots cost 5 and 7 cost 20.
    /// </summary>
    int mSlotOpenPrice = 5;



    /// <summary>
    /// Handles popup answers by tag. ButtonActionNo does nothing, and tags not listed, such as
    /// BoxOpenNo or BoxDropNo, change nothing.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if(_tag == "ButtonActionNo")
        {
            
        }
        else if(_tag == "ButtonActionYes")
        {
            // The slot purchase runs only when csTimerCheckedUtill reports a network.
            // ButtonActionSlotOpen compared the gem balance with the price before this popup
            // opened.
            if ( csTimerCheckedUtill.GetInstance().CheckNetwork() == true )
            {
                
                        
                // The count is stored as Count_N; int.Parse throws if anything other than digits
                // remains after the prefix is removed.
                string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");


                mCount = mCount.Replace("Count_", string.Empty);

                int mTempValue = int.Parse(mCount);

                mTempValue = mTempValue - 4;

                int mCalcPrice = mSlotOpenPrice;

                // Same formula as OpenSlot, so the charge matches the shown price; N = 6 gives 5 +
                // 2 * 5 = 15 gems.
                mCalcPrice = mCalcPrice + (mTempValue * 5);




                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mCalcPrice.ToString(), false);

                mMainController.RefreshCharge();

                // The slot count goes up by one and is saved in the same Count_N form that every
                // reader strips.
                int mCurrSlotCount = int.Parse(mCount);
                mCurrSlotCount = mCurrSlotCount + 1;

                csPlayerSecure.GetInstance().SetString("OpenHeroItemButtonSlotCount", "Count_" + mCurrSlotCount.ToString());


                
               
                
                // The list and the tab count are refreshed after the stored count changes, so they
                // read the new value.
                mItemController.RefreshList();
                mMainController.TapCountRefresh("Item");
           
            }
        }
        else if(_tag == "BoxOpenYes")
        {
            // Ad path: the slot index, the state and the box type are stored under the UnityAdd
            // keys before ShowUnityAD is called.
            csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenListIndex", "Index_" + mIndex.ToString());
            csPlayerSecure.GetInstance().SetString("UnityAddState", "BoxOpen");
            csPlayerSecure.GetInstance().SetString("UnityAddBoxType", "Box");
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if(_tag == "BoxOpenYes_NoHave")
        {
            // No ad is ready: the same three keys are written, and mMainController.UnityAddEnd is
            // called directly instead of showing an ad.
            csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenListIndex", "Index_" + mIndex.ToString());
            csPlayerSecure.GetInstance().SetString("UnityAddState", "BoxOpen");
            csPlayerSecure.GetInstance().SetString("UnityAddBoxType", "Box");
            mMainController.UnityAddEnd();
        }
        else if(_tag == "GemOpenYes")
        {
            // Confirmed gem open. Price by class: C and any class not listed cost 1, B costs 2, A
            // 4, S 8 and SS 10. W, X, XX, Y, DDR and the D_ classes cost 20. J_E and J_D cost 0
            // while free opens remain, otherwise 30.
            if ( CheckNetwork() == true )
            {
                int mPayment = 1;
                if(mItemInfo["Class"] == "B")
                {
                    mPayment = 2;
                }
                else if(mItemInfo["Class"] == "A")
                {
                    mPayment = 4;
                }
                else if(mItemInfo["Class"] == "S")
                {
                    mPayment = 8;
                }
                else if(mItemInfo["Class"] == "SS")
                {
                    mPayment = 10;
                }
                else if(mItemInfo["Class"] == "W")
                {
                    mPayment = 20;
                }
                else if(mItemInfo["Class"] == "X")
                {
                    mPayment = 20;
                }
                else if(mItemInfo["Class"] == "XX")
                {
                    mPayment = 20;
                }
                else if(mItemInfo["Class"] == "Y")
                {
                    mPayment = 20;
                }
                else if(mItemInfo["Class"] == "D_R" || mItemInfo["Class"] == "D_B" || mItemInfo["Class"] == "D_W" || mItemInfo["Class"] == "D_G" || mItemInfo["Class"] == "DDR")
                {
                    mPayment = 20;
                }
                else if(mItemInfo["Class"] == "J_E" || mItemInfo["Class"] == "J_D")
                {
                    // RiddleBoxNoTime only reads the free-open counter; RealBoxOpen is what
                    // decrements it.
                    bool mReturn = RiddleBoxNoTime();

                    if(mReturn == true)
                    {
                        mPayment = 0;
                    }
                    else
                    {
                        mPayment = 30;
                    }
                }
                
                // ButtonActionGemOpen compared the balance with its own price before this popup
                // opened; this branch subtracts without comparing again.
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mPayment.ToString(), false);
                mMainController.RefreshCharge();

                // RealBoxOpen runs its own network check and mState guard.
                RealBoxOpen();

            }
            else
            {
                // Offline: nothing is charged and a system message is shown for 3 seconds.
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
                
            }
            
        }
        else if(_tag == "BoxDropYes")
        {
            // Drop confirmed: the box is sold through csGameInfoController using this slot's
            // record, and the list is redrawn.
            csGameInfoController.GetInstance().SellItem("Box", mItemInfo);

            mMainController.mItemButtonController.RefreshList();

        }
    }

    /// <summary>
    /// Counts only LAN or carrier reachability as online; NotReachable and any other value return
    /// false.
    /// </summary>
    bool CheckNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
            {
                return true;
            }
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            {
                return true;
            }
            case NetworkReachability.NotReachable:
            {
                return false;
            }
        }



        return false;
    }

    /// <summary>
    /// Prefixes C, B, A, S and SS with an NGUI color tag for the class label; any other class code
    /// comes back unchanged and uncolored.
    /// </summary>
    string ConverterClass(string _class)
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
    /// Returns true while free riddle-box opens remain. The counter is stored as Count_N; a blank
    /// value after stripping counts as 3, so a player without a saved counter starts with three.
    /// </summary>
    bool RiddleBoxNoTime()
    {
        string mCount = csPlayerSecure.GetInstance().GetString("RiddleBoxNoTimeCount");

        mCount = mCount.Replace("Count_", string.Empty);

        if(mCount == string.Empty)
        {
            mCount = "3";
        }

        int mInt = int.Parse(mCount);

        if(mInt > 0)
        {
            return true;
        }



        return false;
    }

    /// <summary>
    /// Redraws the slot for the state Item or Box. All four panels are hidden first so that only
    /// the one chosen below shows; any other state leaves all four hidden.
    /// </summary>
    public void RefreshInfo(string _state)
    {
        mBoxObj.SetActive(false);
        mItemObj.SetActive(false);
        mEmptyObj.SetActive(false);
        mOpenObj.SetActive(false);

        string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");

        mCount = mCount.Replace("Count_", string.Empty);

        // Shows position out of total; mListIndex 2 with Count_8 reads (3/8).
        mCountLabel.text = "(" + (mListIndex + 1) + "/" + mCount + ")";

        // Clearing mState lets RealBoxOpen run again for whatever this slot now holds.
        mState = string.Empty;

        // A countdown scheduled for the slot's earlier contents is stopped so it cannot keep
        // writing this slot's labels.
        if(IsInvoking("TimeRefresh") == true )
        {
            CancelInvoke("TimeRefresh");
        }

        if(_state == "Item")
        {
            // Inside the Item branch this local hides the mItemInfo field. Key and Level come from
            // the field, and name, icon, max level and class come from the XML definition.
            Dictionary<string, string> mItemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", this.mItemInfo["Key"]);
            
            mItemObj.SetActive(true);

            string mCurrCountry = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
    
            // With no saved language the lookup falls back to kr and reads Name_kr.
            if (mCurrCountry == string.Empty)
            {
                mCurrCountry = "kr";
            }


            mInfoName.text = mItemInfo["Name_" + mCurrCountry];
            
            mInfoSprite.spriteName = mItemInfo["Icon"];

            mInfoCurrLevel.text = this.mItemInfo["Level"];

            mInfoMaxLevel.text = "/"+ mItemInfo["MaxLevel"];

            mInfoClass.text = ConverterClass(mItemInfo["Class"]);
        }
        else if(_state == "Box")
        {
            mBoxObj.SetActive(true);

            // Reloads mInfo for mIndex. From here on, mItemInfo means the field again, not the
            // Item branch local.
            mInfo = csGameInfoController.GetInstance().GetRealItemInfo("Box", mIndex);
            
            mBoxTopSprite.spriteName = mInfo["Top"];
            mBoxBottomSprite.spriteName = mInfo["Bottom"];

            // Ready means not started: the drop and open buttons show, the bar is full and the
            // label shows the full duration from EndTime.
            if(mInfo["OpenState"] == "Ready")
            {
                mDropButton.SetActive(true);
                mOpenButton.SetActive(true);
                
                mUnityButton.SetActive(false);
                mGemButton.SetActive(false);

                mBigGemButton.SetActive(false);

                mItemGetButton.SetActive(false);
                
                mTimeProgress.value = 1.0f;

                string mTime = this.mItemInfo["EndTime"];
    
                TimeLabelSetting(int.Parse(mTime));
            }
            else if(mInfo["OpenState"] == "Ing")
            {
                // Ing means opening: TimeStart resumes the countdown from server time, and it may
                // switch mInfo to End if the time has run out.
                mDropButton.SetActive(false);
                mOpenButton.SetActive(false);

                mUnityButton.SetActive(true);
                mGemButton.SetActive(true);
                mBigGemButton.SetActive(false);

                mItemGetButton.SetActive(false);

                TimeStart();

                // C, B and A use the small gem button priced 1, 2 and 4. S and above hide the ad
                // and small gem buttons and put their price on the big gem button.
                if(mItemInfo["Class"] == "C")
                {
                    mBoxGemOpenPriceLabel.text = "1";
                }
                else if(mItemInfo["Class"] == "B")
                {
                    mBoxGemOpenPriceLabel.text = "2";
                }
                else if(mItemInfo["Class"] == "A")
                {
                    mBoxGemOpenPriceLabel.text = "4";
                }
                else if(mItemInfo["Class"] == "S")
                {
                    mBigBoxGetOpenPriceLabel.text = "8";
                    mUnityButton.SetActive(false);
                    mGemButton.SetActive(false);
                    mBigGemButton.SetActive(true);
                }
                else if(mItemInfo["Class"] == "SS" || 
                    mItemInfo["Class"] == "W" ||
                    mItemInfo["Class"] == "X" ||
                    mItemInfo["Class"] == "XX" ||
                    mItemInfo["Class"] == "Y" ||
                    mItemInfo["Class"] == "D_R" ||
                    mItemInfo["Class"] == "D_B" ||
                    mItemInfo["Class"] == "D_W" ||
                    mItemInfo["Class"] == "D_G" ||
                    mItemInfo["Class"] == "DDR" ||
                    mItemInfo["Class"] == "J_E" ||
                    mItemInfo["Class"] == "J_D"
                    )
                {
                    // SS shows 10, riddle boxes show 0 or 30 depending on the free-open counter,
                    // and the rest show 20, matching what Listener charges for these classes.
                    if(mItemInfo["Class"] == "SS")
                    {
                        mBigBoxGetOpenPriceLabel.text = "10";
                    }
                    else if(mItemInfo["Class"] == "J_E" || mItemInfo["Class"] == "J_D")
                    {
                        string mPrice = "0";
                
                        bool mReturn = RiddleBoxNoTime();
                        if(mReturn == true)
                        {
                            mPrice = "0";
                        }
                        else
                        {
                            mPrice = "30";
                        }

                    
                        mBigBoxGetOpenPriceLabel.text = mPrice;
                    }
                    else
                    {
                        mBigBoxGetOpenPriceLabel.text = "20";
                    }

                    mUnityButton.SetActive(false);
                    mGemButton.SetActive(false);
                    mBigGemButton.SetActive(true);
                }
                
            }
            
            // This is a separate if, not an else-if: when TimeStart in the Ing branch has just set
            // OpenState to End, this block also runs and shows the get button.
            if(mInfo["OpenState"] == "End")
            {
                mDropButton.SetActive(false);
                mOpenButton.SetActive(false);

                mUnityButton.SetActive(false);
                mGemButton.SetActive(false);

                mBigGemButton.SetActive(false);

                mItemGetButton.SetActive(true);
    
               
                // A finished box shows a zero countdown and an empty bar.
                mTimeLabel.text = "00:00:00";
                mTimeProgress.value = 0.0f;
            }

        }
    }



    /// <summary>
    /// Formats a duration in seconds as H:M:S for a box that has not started, without scheduling a
    /// tick. 3725 gives hour 1, remainder 125, minute 2 and second 5, shown as 01:02:05; 125 gives
    /// 00:02:05.
    /// </summary>
    void TimeLabelSetting(int _time)
    {
        if(_time >= 3600)
        {
            int mHour = _time / 3600;

            _time -= 3600 * mHour;

            int mMin = _time / 60;

            int mSec = _time % 60;

                
            // The {0:D2} format gets a string, and a string ignores the D2 specifier, so the
            // Length checks below add the leading zeros.
            string mMinInt = string.Format("{0:D2}", mMin.ToString());

            string mSecInt = string.Format("{0:D2}", mSec.ToString());


            if(mMinInt.Length == 1)
            {
                mMinInt = "0" + mMinInt;
            }

            if(mSecInt.Length == 1)
            {
                mSecInt = "0" + mSecInt;
            }

            
            // A fixed 0 goes in front of the hour.
            mTimeLabel.text = "0" + mHour.ToString() + ":" + mMinInt + ":" + mSecInt;


            // Keeps an open box info popup showing the same text as this label.
            if(mBoxInfo != null )
            {
                mBoxInfo.TimeSetting(mTimeLabel.text, false);
            }
            
        }
        else
        {
            int mMin = _time / 60;

            int mSec = _time % 60;

                
            string mMinInt = string.Format("{0:D2}", mMin.ToString());

            string mSecInt = string.Format("{0:D2}", mSec.ToString());

            if(mMinInt.Length == 1)
            {
                mMinInt = "0" + mMinInt;
            }

            if(mSecInt.Length == 1)
            {
                mSecInt = "0" + mSecInt;
            }

            
            
            mTimeLabel.text = "00:" + mMinInt + ":" + mSecInt;

            if(mBoxInfo != null )
            {
                mBoxInfo.TimeSetting(mTimeLabel.text, false);
            }
        }

    }


    /// <summary>
    /// Opens the item detail panel under the center anchor for mIndex, registers it with the popup
    /// controller and marks a popup as showing.
    /// </summary>
    public void ShowItemInfo()
    {
        GameObject mCreateObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel", string.Empty) as GameObject;
        
        mCreateObject.transform.parent = mMainController.mAnchor_Center;
        mCreateObject.transform.localScale = new Vector3(1, 1, 1);
        mCreateObject.transform.position = Vector3.zero;

        mCreateObject.GetComponent<csItemInfoController>().mMainController = mMainController;
        mCreateObject.GetComponent<csItemInfoController>().mItemController = mItemController;
        mCreateObject.GetComponent<csItemInfoController>().ShowItemInfo(this.mIndex, false, false);
        
        
        mMainController.mPopupController.mItemInfoController = mCreateObject.GetComponent<csItemInfoController>();
        mMainController.mPopupState = true;
    }
    

    /// <summary>
    /// Shows the empty panel and stops any countdown left from a box shown here before.
    /// </summary>
    public void EmptySlot()
    {
        string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");

        mCount = mCount.Replace("Count_", string.Empty);

        mCountLabel.text = "(" + (mListIndex + 1) + "/" + mCount + ")";

        mBoxObj.SetActive(false);
        mItemObj.SetActive(false);
        mOpenObj.SetActive(false);
        mEmptyObj.SetActive(true);

        if(IsInvoking("TimeRefresh") == true )
        {
            CancelInvoke("TimeRefresh");
        }
    }

    
    /// <summary>
    /// Shows the buy-slot panel with (N/N) and the price of the next slot; Count_5 gives 5 + 1 * 5
    /// = 10.
    /// </summary>
    public void OpenSlot()
    {
        string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");

        mCount = mCount.Replace("Count_", string.Empty);

        mCountLabel.text = "(" + mCount + "/" + mCount + ")";
        mBoxObj.SetActive(false);
        mItemObj.SetActive(false);
        mEmptyObj.SetActive(false);
        mOpenObj.SetActive(true);
        

        int mTempValue = int.Parse(mCount);

        mTempValue = mTempValue - 4;

        int mCalcPrice = mSlotOpenPrice;

        
        mCalcPrice = mCalcPrice + (mTempValue * 5);
        mPriceLabel.text = mCalcPrice.ToString();
    }

    /// <summary>
    /// Buying a slot needs a network, fewer than 15 slots and enough gems; a missing slot or gem
    /// condition shows a system message. The popup gets empty text and tags, and this component as
    /// its listener.
    /// </summary>
    public void ButtonActionSlotOpen()
    {
        if( csTimerCheckedUtill.GetInstance().CheckNetwork() == true )
        {
            
        
            csBGMManager.PlayEffect("Sound_0_01_button1");


            string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");

            mCount = mCount.Replace("Count_", string.Empty);

            int mInt = int.Parse(mCount);

            // At 15 slots the purchase is refused with its own message.
            if(mInt < 15)
            {
                int mTempValue = int.Parse(mCount);

                mTempValue = mTempValue - 4;

                int mCalcPrice = mSlotOpenPrice;

                mCalcPrice = mCalcPrice + (mTempValue * 5);

                // Gems are only compared here; Listener charges them after the popup is confirmed.
                int mCurrGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

                if(mCurrGem >= mCalcPrice)
                {
                    GameObject mCreateObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty) as GameObject;
        
                    mCreateObject.transform.parent = mMainController.mAnchor_Center;
                    mCreateObject.transform.position = Vector3.zero;
                    mCreateObject.transform.localScale = new Vector3(1, 1, 1);
                    mCreateObject.GetComponent<csSlotBuyPopup>().SettingListener(this, string.Empty, string.Empty ,string.Empty, false);
                

                    // The popup goes into the first empty one of the controller's three popup
                    // slots. When all three are taken, the popup is still created but is not
                    // registered.
                    if(mMainController.mPopupController.mPopupBase_1 == null )
                    {
                        mMainController.mPopupController.mPopupBase_1 = mCreateObject.GetComponent<csSlotBuyPopup>();
                    }
                    else if(mMainController.mPopupController.mPopupBase_2 == null )
                    {
                        mMainController.mPopupController.mPopupBase_2 = mCreateObject.GetComponent<csSlotBuyPopup>();
                    }
                    else if(mMainController.mPopupController.mPopupBase_3 == null )
                    {
                        mMainController.mPopupController.mPopupBase_3 = mCreateObject.GetComponent<csSlotBuyPopup>();
                    }
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f);
                }
                
                
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_123"), 3.0f);
            }

        }
    }


    /// <summary>
    /// Gem open request. Here any class other than C or those listed costs 20, while Listener's
    /// GemOpenYes branch charges 1 for classes it does not list.
    /// </summary>
    public void ButtonActionGemOpen()
    {
        if( csTimerCheckedUtill.GetInstance().CheckNetwork() == true )
        {
            
        
            csBGMManager.PlayEffect("Sound_0_01_button1");


            int mCurrGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

            int mPayment = 1;
            if(mItemInfo["Class"] == "B")
            {
                mPayment = 2;
            }
            else if(mItemInfo["Class"] == "A")
            {
                mPayment = 4;
            }
            else if(mItemInfo["Class"] == "S")
            {
                mPayment = 8;
            }
            else if(mItemInfo["Class"] == "SS")
            {
                mPayment = 10;
            }
            else if(mItemInfo["Class"] == "J_E" || mItemInfo["Class"] == "J_D")
            {
                bool mReturn = RiddleBoxNoTime();

                if(mReturn == true)
                {
                    mPayment = 0;
                }
                else
                {
                    mPayment = 30;
                }
            }
            else if(mItemInfo["Class"] != "C")
            {
                mPayment = 20;
            }
            
            
            
            // With enough gems, a TutorialSate of Y sends the player to a GemOpenYes confirmation
            // popup; any other value charges and opens at once.
            if(mCurrGem >= mPayment)
            {
                string mState = csPlayerSecure.GetInstance().GetString("TutorialSate");

                if(mState == "Y")
                {
                    GameObject mCreateObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty) as GameObject;
        
                    mCreateObject.transform.parent = mMainController.mAnchor_Center;
                    mCreateObject.transform.position = Vector3.zero;
                    mCreateObject.transform.localScale = new Vector3(1, 1, 1);
                    mCreateObject.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemOpenYes" ,"GemOpenNo", false);
                

                    if(mMainController.mPopupController.mPopupBase_1 == null )
                    {
                        mMainController.mPopupController.mPopupBase_1 = mCreateObject.GetComponent<csSlotBuyPopup>();
                    }
                    else if(mMainController.mPopupController.mPopupBase_2 == null )
                    {
                        mMainController.mPopupController.mPopupBase_2 = mCreateObject.GetComponent<csSlotBuyPopup>();
                    }
                    else if(mMainController.mPopupController.mPopupBase_3 == null )
                    {
                        mMainController.mPopupController.mPopupBase_3 = mCreateObject.GetComponent<csSlotBuyPopup>();
                    }
                }
                else
                {
                    // Direct path with the same charge, balance refresh and open steps as
                    // Listener's GemOpenYes branch.
                    csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mPayment.ToString(), false);
                    mMainController.RefreshCharge();

                    RealBoxOpen();
                }


            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f);
            }
            
            
            

        }
    }

    /// <summary>
    /// Ad open request. It needs a network and refuses maps 7 and 12 with a message. mMapNumber
    /// stays 0 when there is no enemy controller, and 0 is allowed.
    /// </summary>
    public void ButtonActionUnityOpen()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
       
        if(CheckNetwork() == true)
        {
            
            int mMapNumber = 0;
            if(mMainController.mEnemyCreateController != null)
            {
                mMapNumber = mMainController.mEnemyCreateController.mMapNumber;
            }

            if(mMapNumber != 7 && mMapNumber != 12)
            {

                GameObject mCreateObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty) as GameObject;
        
                mCreateObject.transform.parent = mMainController.mAnchor_Center;
                mCreateObject.transform.localScale = new Vector3(1, 1, 1);
                mCreateObject.transform.position = Vector3.zero;

                //유니티 애드 횟수 체크
                string mCount = csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenCount");

                // Remaining ad opens are stored as Count_N; a blank value counts as 10, and the
                // popup text shows the count out of 10.
                mCount = mCount.Replace("Count_", string.Empty);

                if(mCount == string.Empty)
                {
                    mCount = "10";
                }

                int mCurrCount = int.Parse(mCount);

                string mText = LO.UILabelString("Text_1_200") + " (" + mCurrCount.ToString() + "/10)";

                
                // The last SettingListener argument is true whenever no ad opens remain, whether
                // or not an ad is ready. With opens left, a ready ad answers with BoxOpenYes, and
                // no ready ad answers with BoxOpenYes_NoHave, which skips the ad.
                bool mReady = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
                
                if(mReady == true )
                {
                    if(mCurrCount <= 0)
                    {
                        mCreateObject.GetComponent<csSlotBuyPopup>().SettingListener(this, mText, "BoxOpenYes" ,"BoxOpenNo", true);
                    }
                    else
                    {
                        mCreateObject.GetComponent<csSlotBuyPopup>().SettingListener(this, mText, "BoxOpenYes" ,"BoxOpenNo", false);
                    }
                }
                else
                {
                    if(mCurrCount <= 0)
                    {
                        mCreateObject.GetComponent<csSlotBuyPopup>().SettingListener(this, mText, "BoxOpenYes" ,"BoxOpenNo", true);
                    }
                    else
                    {
                        mCreateObject.GetComponent<csSlotBuyPopup>().SettingListener(this, mText, "BoxOpenYes_NoHave" ,"BoxOpenNo", false);
                    }
                }


                // Same first-empty registration as in ButtonActionSlotOpen.
                if(mMainController.mPopupController.mPopupBase_1 == null )
                {
                    mMainController.mPopupController.mPopupBase_1 = mCreateObject.GetComponent<csSlotBuyPopup>();
                }
                else if(mMainController.mPopupController.mPopupBase_2 == null )
                {
                    mMainController.mPopupController.mPopupBase_2 = mCreateObject.GetComponent<csSlotBuyPopup>();
                }
                else if(mMainController.mPopupController.mPopupBase_3 == null )
                {
                    mMainController.mPopupController.mPopupBase_3 = mCreateObject.GetComponent<csSlotBuyPopup>();
                }
            
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"), 3.0f);
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
        }
    }


    /// <summary>
    /// Finishes a box open after the ad flow; every check is in RealBoxOpen.
    /// </summary>
    public void UnityAddEnd()
    {
        RealBoxOpen();
    }



    /// <summary>
    /// Opens the box info popup and keeps it in mBoxInfo so later countdown ticks update it. The
    /// flag passed with the time is true only for End boxes, and reading mInfo needs RefreshInfo to
    /// have loaded the box.
    /// </summary>
    public void ButtonActionShowInfo()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");


        mBoxInfo = mMainController.mPopupController.BoxInfoPopupCreate();

        if(mBoxInfo != null )
        {
            mBoxInfo.ShowBoxInfo("Box",mIndex);

            if(mInfo["OpenState"] != "End")
            {
                mBoxInfo.TimeSetting(mTimeLabel.text, false);
            }
            else
            {
                mBoxInfo.TimeSetting(mTimeLabel.text, true);
            }
            
            
        }

        
        
    }

    /// <summary>
    /// Asks for confirmation before dropping the box; a BoxDropYes answer sells it in Listener.
    /// </summary>
    public void BoxDrop()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");


        GameObject mCreateObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty) as GameObject;
        
        
        
        mCreateObject.transform.parent = mMainController.mAnchor_Center;
        mCreateObject.transform.position = Vector3.zero;
        mCreateObject.transform.localScale = new Vector3(1, 1, 1);
        mCreateObject.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_387"), "BoxDropYes" ,"BoxDropNo", false);

        if(mMainController.mPopupController.mPopupBase_1 == null )
        {
            mMainController.mPopupController.mPopupBase_1 = mCreateObject.GetComponent<csSlotBuyPopup>();
        }
        else if(mMainController.mPopupController.mPopupBase_2 == null )
        {
            mMainController.mPopupController.mPopupBase_2 = mCreateObject.GetComponent<csSlotBuyPopup>();
        }
        else if(mMainController.mPopupController.mPopupBase_3 == null )
        {
            mMainController.mPopupController.mPopupBase_3 = mCreateObject.GetComponent<csSlotBuyPopup>();
        }
    }

    /// <summary>
    /// Starts opening a box. It switches to the in-progress buttons, runs TimeStart, which records
    /// the start time and saves the record, sets the class prices, and registers a push event.
    /// mInfo must already hold this box's record.
    /// </summary>
    public void BoxOpen()
    {
        
        mDropButton.SetActive(false);
        mOpenButton.SetActive(false);

        mUnityButton.SetActive(true);
        mGemButton.SetActive(true);

        mBigGemButton.SetActive(false);

        mItemGetButton.SetActive(false);

        TimeStart();

        if( mItemInfo["Class"] == "C" )
        {
            mBoxGemOpenPriceLabel.text = "1";
        }
        else if(mItemInfo["Class"] == "B")
        {
            mBoxGemOpenPriceLabel.text = "2";
        }
        else if(mItemInfo["Class"] == "A")
        {
            mBoxGemOpenPriceLabel.text = "4";
        }
        else if(mItemInfo["Class"] == "S")
        {
            mBigBoxGetOpenPriceLabel.text = "8";
            
            mUnityButton.SetActive(false);
            mGemButton.SetActive(false);
                 
            mBigGemButton.SetActive(true);
        }
        else if(mItemInfo["Class"] == "SS" || 
            mItemInfo["Class"] == "W" ||
            mItemInfo["Class"] == "X" ||
            mItemInfo["Class"] == "XX" ||
            mItemInfo["Class"] == "Y" ||
            mItemInfo["Class"] == "D_R" ||
            mItemInfo["Class"] == "D_B" ||
            mItemInfo["Class"] == "D_W" ||
            mItemInfo["Class"] == "D_G" ||
            mItemInfo["Class"] == "DDR" ||
            mItemInfo["Class"] == "J_E" ||
            mItemInfo["Class"] == "J_D"
            )
        {
            if(mItemInfo["Class"] == "SS")
            {
                mBigBoxGetOpenPriceLabel.text = "10";
            }
            else if(mItemInfo["Class"] == "J_E" || mItemInfo["Class"] == "J_D")
            {
                string mPrice = "0";
                
                bool mReturn = RiddleBoxNoTime();
                if(mReturn == true)
                {
                    mPrice = "0";
                }
                else
                {
                    mPrice = "30";
                }
                
                mBigBoxGetOpenPriceLabel.text = mPrice;

                

                
            }
            else
            {
                mBigBoxGetOpenPriceLabel.text = "20";
            }

            
            mUnityButton.SetActive(false);
            mGemButton.SetActive(false);
                 
            mBigGemButton.SetActive(true);
        }



        // EndTime is the total number of seconds needed. A box that is not a riddle box and has
        // EndTime 0 is left with only the get button.
        int mTimeValue = int.Parse(mInfo["EndTime"]);

        //즉시 오픈이면 아래 프로세스 진행
        if(mItemInfo["Class"] != "J_E" && mItemInfo["Class"] != "J_D" && mTimeValue == 0)
        {
            mDropButton.SetActive(false);
            mOpenButton.SetActive(false);

            mUnityButton.SetActive(false);
            mGemButton.SetActive(false);

            mBigGemButton.SetActive(false);

            mItemGetButton.SetActive(true);
        }
            
        // The push counter goes back to 0 when it reaches 40, so the values used stay between 0
        // and 39 as long as only this method writes it. int.Parse throws if the key does not hold
        // Count_N.
        int mPushCount = int.Parse(csPlayerSecure.GetInstance().GetString("BoxOpenPunsCount").Replace("Count_", string.Empty));

        if(mPushCount == 40)
        {
            mPushCount = 0;
        }

        string mPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");

        // When pushes are enabled, an event is registered with EndTime and the counter. The
        // counter is also stored on the box as OpenBoxPushIndex, which RealBoxOpen passes to
        // cancelClientPushEvent.
        if(mPushState == "Y")
        {
            IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(mTimeValue, LO.UILabelString("Text_1_271"), mPushCount, false);

            Debug.Log("BoxOpenPush -----" + mPushCount.ToString());
            csGameInfoController.GetInstance().SetItemInfo("Box", mIndex, "OpenBoxPushIndex", mPushCount.ToString(), false);
            mPushCount = mPushCount + 1;
            csPlayerSecure.GetInstance().SetString("BoxOpenPunsCount", "Count_" + mPushCount.ToString());
        }
        
        
    }

    /// <summary>
    /// Returns local time plus the given seconds as a yyyyMMddHHmmss string; adding 90 to 12:00:00
    /// ends in 120130. double.Parse throws on input that is not a number.
    /// </summary>
    public string GetAfterTime(string _addSec)
    {
        System.DateTime mCalcTime = System.DateTime.Now;


        return mCalcTime.AddSeconds(double.Parse(_addSec)).ToString("yyyyMMddHHmmss");
    }


    /// <summary>
    /// On resume, a running countdown is restarted through TimeStart, which works out elapsed time
    /// from the server clock instead of counting one-second ticks. A slot with no pending tick is
    /// left alone.
    /// </summary>
    void OnApplicationPause(bool _pause)
    {
        if(_pause == true)
        {
            
        }
        else
        {
            if(IsInvoking("TimeRefresh") == true )
            {
                CancelInvoke("TimeRefresh");

                TimeStart();
            }
        }
    }

    /// <summary>
    /// Works out elapsed seconds for an opening box and saves the record. With a stored start and a
    /// positive server time, elapsed time is the gap; start 1000 and now 1450 give 450. Without a
    /// stored start, one is set back by the elapsed time: now 2000 with 300 elapsed stores 1700, so
    /// later calls continue from there.
    /// </summary>
    void TimeStart()
    {
        // Set to Ing first; TimeSetting may change it to End before the save below.
        mInfo["OpenState"] = "Ing";
        
        int mStartServerTime = int.Parse(mInfo["StartServerTime"]); //서버에 저장된 시간
        
        int mCurrServerTime  = csTimerCheckedUtill.GetInstance().GetTime();//현재 서버 시간
        
        int mEndTime = int.Parse(mInfo["EndTime"]); //총 필요한 시간
        
        int mOpenIngTime = int.Parse(mInfo["OpenIngTime"]); //업그레이드 진행시간

        if(mStartServerTime != 0)
        {
            // When the server time is 0 or less, the stored OpenIngTime is kept.
            if(mCurrServerTime > 0)
            {
                int mTempValue = mCurrServerTime - mStartServerTime;
                
                mOpenIngTime = mTempValue;
                
                // A negative gap is made positive, not treated as zero.
                if(mOpenIngTime < 0)
                {
                    mOpenIngTime = mOpenIngTime * -1;
                }

                mInfo["OpenIngTime"] = mOpenIngTime.ToString();
                
            }

            TimeSetting(mEndTime, mOpenIngTime); //시간 정산 출력하기
        }
        else
        {
            // When the server time is 0, no start time is written and the stored elapsed time is
            // used as it is.
            if(mCurrServerTime != 0)
            {
                if(mOpenIngTime != 0)
                {
                    int mTempValue = mCurrServerTime - mOpenIngTime;

                    mInfo["StartServerTime"] = mTempValue.ToString();
                }
                else
                {
                    mInfo["StartServerTime"] = mCurrServerTime.ToString();
                }
                
                
                
               
            }

            TimeSetting(mEndTime, mOpenIngTime); //시간 정산 출력하기
        }



        // Writes mInfo back to this box's record, including any End state that TimeSetting just
        // set.
        csGameInfoController.GetInstance().SetItemInfo("Box", mIndex, mInfo, false);

    }


    /// <summary>
    /// Draws the countdown from total and elapsed seconds and schedules the first tick. End 600
    /// with 150 elapsed leaves 450, so the bar is 0.75 and the label reads 00:07:30.
    /// </summary>
    void TimeSetting(int _endTime, int _ingTime)
    {
        
        
        int mTimeValue = _endTime - _ingTime;
    
        // Time is up and the buttons hide. Riddle boxes J_E and J_D stay Ing and get no get
        // button; every other class becomes End and shows it.
        if(mTimeValue <= 0)
        {
            mDropButton.SetActive(false);
            mOpenButton.SetActive(false);

            mUnityButton.SetActive(false);
            mGemButton.SetActive(false);

            mBigGemButton.SetActive(false);

            if(mItemInfo["Class"] == "J_E" || mItemInfo["Class"] == "J_D")
            {
                mInfo["OpenState"] = "Ing";
            }
            else
            {
                mInfo["OpenState"] = "End";
                mItemGetButton.SetActive(true);
            }
            

            

            mTimeLabel.text = "00:00:00";
            mTimeProgress.value = 0.0f;

            if(mBoxInfo != null )
            {
                mBoxInfo.TimeSetting(mTimeLabel.text, false);
            }
        }
        else
        {
            // The bar shows the share of time left and falls from 1 toward 0.
            mTimeProgress.value = (float)mTimeValue / (float)_endTime;
        
            if(mTimeValue >= 3600)
            {
                int mHour = mTimeValue / 3600;

                mTimeValue -= 3600 * mHour;

                int mMin = mTimeValue / 60;

                int mSec = mTimeValue % 60;

                
                string mMinInt = string.Format("{0:D2}", mMin.ToString());

                string mSecInt = string.Format("{0:D2}", mSec.ToString());

                if(mMinInt.Length == 1)
                {
                    mMinInt = "0" + mMinInt;
                }

                if(mSecInt.Length == 1)
                {
                    mSecInt = "0" + mSecInt;
                }

            
                mTimeLabel.text = "0" + mHour.ToString() + ":" + mMinInt + ":" + mSecInt;

                if(mBoxInfo != null )
                {
                    mBoxInfo.TimeSetting(mTimeLabel.text, false);
                }
            }
            else
            {
                int mMin = mTimeValue / 60;

                int mSec = mTimeValue % 60;

                
                string mMinInt = string.Format("{0:D2}", mMin.ToString());

                string mSecInt = string.Format("{0:D2}", mSec.ToString());

                if(mMinInt.Length == 1)
                {
                    mMinInt = "0" + mMinInt;
                }

                if(mSecInt.Length == 1)
                {
                    mSecInt = "0" + mSecInt;
                }

                mTimeLabel.text = "00:" + mMinInt + ":" + mSecInt;

                if(mBoxInfo != null )
                {
                    mBoxInfo.TimeSetting(mTimeLabel.text, false);
                }
            }
        
            // Cancelling first means repeated calls leave only one pending tick.
            if(IsInvoking("TimeRefresh") == true )
            {
                CancelInvoke("TimeRefresh");
            }

            
            
            Invoke("TimeRefresh", 1.0f);
        }
    }


    /// <summary>
    /// One-second tick. It adds 1 to OpenIngTime in mInfo, redraws, and schedules itself again
    /// while time remains. It does not write mInfo back to the box record; TimeStart does that when
    /// it runs next.
    /// </summary>
    void TimeRefresh()
    {
        
        int mEndTime = int.Parse(mInfo["EndTime"]);
        
        int mOpenIngTime = int.Parse(mInfo["OpenIngTime"]);

        mOpenIngTime = mOpenIngTime + 1;

        mInfo["OpenIngTime"] = mOpenIngTime.ToString();

        int mTimeValue = mEndTime - mOpenIngTime;

        // End 600 with 599 elapsed leaves 1 second; the following tick reaches 0 and ends the
        // countdown.
        if(mTimeValue > 0)
        {
            mTimeProgress.value = (float)(mTimeValue) / (float)mEndTime;


            if(mTimeValue >= 3600)
            {
                int mHour = mTimeValue / 3600;

                mTimeValue -= 3600 * mHour;

                int mMin = mTimeValue / 60;

                int mSec = mTimeValue % 60;

                
                string mMinInt = string.Format("{0:D2}", mMin.ToString());

                string mSecInt = string.Format("{0:D2}", mSec.ToString());

                if(mMinInt.Length == 1)
                {
                    mMinInt = "0" + mMinInt;
                }

                if(mSecInt.Length == 1)
                {
                    mSecInt = "0" + mSecInt;
                }

            
                mTimeLabel.text = "0" + mHour.ToString() + ":" + mMinInt + ":" + mSecInt;

                if(mBoxInfo != null )
                {
                    mBoxInfo.TimeSetting(mTimeLabel.text, false);
                }
            }
            else
            {
                int mMin = mTimeValue / 60;

                int mSec = mTimeValue % 60;

                
                string mMinInt = string.Format("{0:D2}", mMin.ToString());

                string mSecInt = string.Format("{0:D2}", mSec.ToString());

                if(mMinInt.Length == 1)
                {
                    mMinInt = "0" + mMinInt;
                }

                if(mSecInt.Length == 1)
                {
                    mSecInt = "0" + mSecInt;
                }

                
                
                mTimeLabel.text = "00:" + mMinInt + ":" + mSecInt;

                if(mBoxInfo != null )
                {
                    mBoxInfo.TimeSetting(mTimeLabel.text, false);
                }
            }
            
            Invoke("TimeRefresh", 1.0f);
        }
        else
        {
            // On expiry this method shows the get button for every class, while riddle boxes still
            // keep OpenState Ing; the info popup is passed true.
            mDropButton.SetActive(false);
            mOpenButton.SetActive(false);

            mUnityButton.SetActive(false);
            mGemButton.SetActive(false);

            mBigGemButton.SetActive(false);

            mItemGetButton.SetActive(true);

            
            if(mItemInfo["Class"] == "J_E" || mItemInfo["Class"] == "J_D")
            {
                mInfo["OpenState"] = "Ing";
            }
            else
            {
                mInfo["OpenState"] = "End";
            }

            mTimeLabel.text = "00:00:00";
            mTimeProgress.value = 0.0f;

            if(mBoxInfo != null )
            {
                mBoxInfo.TimeSetting(mTimeLabel.text, true);
            }
        }
    }

    /// <summary>
    /// Opens the box through the chest panel. It needs a network and an mState other than Open, so
    /// ad and gem paths open a box only once until RefreshInfo clears mState.
    /// </summary>
    public void RealBoxOpen()
    {

        if(CheckNetwork() == true)
        {
            if(mState != "Open")
            {

                string mPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");

                if(mPushState == "Y")
                {
                    //Push취소하기
                    int mIndex = int.Parse( csGameInfoController.GetInstance().GetItemInfo("Box", this.mIndex, "OpenBoxPushIndex"));
                    // The value comes from OpenBoxPushIndex, which BoxOpen wrote; the int.Parse
                    // above throws if it is not a number.
                    IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(mIndex);
                }
                
                //수수께기 상자 시간 제거
                if(mInfo["Class"] == "J_E" || mInfo["Class"] == "J_D")
                {
                    // Uses up one free riddle open: a blank counter counts as 3, so the first use
                    // stores Count_2, and the count never drops below 0. This check reads Class
                    // from mInfo, while the prices used mItemInfo.
                    string mCount = csPlayerSecure.GetInstance().GetString("RiddleBoxNoTimeCount");

                    mCount = mCount.Replace("Count_", string.Empty);

                    if(mCount == string.Empty)
                    {
                        mCount = "3";
                    }

                    int mInt = int.Parse(mCount);

                    if(mInt > 0)
                    {
                        mInt -= 1;

                        csPlayerSecure.GetInstance().SetString("RiddleBoxNoTimeCount", "Count_" + mInt.ToString() );
                    }
                    
                    
                }

                // The countdown stops so it cannot change the labels while the chest panel is
                // open.
                if(IsInvoking("TimeRefresh") == true )
                {
                    CancelInvoke("TimeRefresh");
                }

                // Set before the panel is built, so any later call returns at the guard.
                mState = "Open";
        
                GameObject mCreateObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty) as GameObject;

        
                mCreateObject.transform.parent = mMainController.mAnchor_Center;
                mCreateObject.transform.localScale = new Vector3(1, 1, 1);
                mCreateObject.transform.localPosition = Vector3.zero;
                mCreateObject.GetComponent<csChestOpenController>().mMainController = this.mMainController;
                // The chest panel receives the item key, the box index and the type Box.
                mCreateObject.GetComponent<csChestOpenController>().ShowChestOpen(this.mItemInfo["Key"], this.mIndex, "Box");
                mCreateObject.GetComponent<csChestOpenController>().mPopupState = false;


                mMainController.mPopupState = true;

                string mTutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
                
                // The guide arrow is hidden whenever the tutorial state is not Y.
                if(mTutorialState != "Y")
                {
                    mMainController.mTutorialListener.mGuideArrow.SetActive(false);
                }
                

                // Saving runs only after both guards passed and the chest panel was created.
                mMainController.BoxOpenSaveData();
            }
        }
        else
        {
            // Offline: nothing opens and a system message shows for 3 seconds.
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
        }

        
    }
}

/*
 * Runs a chest-opening popup. ShowChestOpen picks the closed chest's sprites and class, either
 * from an inventory index or from a negative preset code. ButtonActionBoxOpen starts the open
 * animation, and the "BoxOpen" tag arriving at Listener calls BoxOpen, which rolls rewards from
 * the box's table row. Currencies are credited as soon as they are rolled and queued in mShowList,
 * while a rolled item is only held in mGetItemInfo until the player keeps, sells or breaks it.
 * ButtonActionNextItem steps through the queue, and each way of finishing ends by destroying this
 * popup's object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tags come in through the csEventReceiver Listener override, so other components reach this popup
/// by tag string rather than by direct calls.
/// </summary>
public class csChestOpenController : csEventReceiver {

    /// <summary>
    /// Main game controller whose popup slots, open panels and refresh methods are updated whenever
    /// this popup finishes.
    /// </summary>
    public csMainGameController mMainController;

    /// <summary>
    /// mBoxObj holds the closed chest and is hidden when the BoxOpen tag arrives online; mTapObj is
    /// the tap prompt, hidden once the open animation starts.
    /// </summary>
    public GameObject mBoxObj;
    public GameObject mTapObj;

    /// <summary>
    /// Sprites and animator of the normal chest; the dragon set below mirrors them, and
    /// ButtonActionBoxOpen fires the trigger on whichever chest object is active.
    /// </summary>
    public UISprite mBoxTopSprite;
    public UISprite mBoxBottomSprite;
    public Animator mBoxAnimator;

    public UISprite mDragonBoxTopSprite;
    public UISprite mDragonBoxBottomSprite;
    public Animator mDragonBoxAnimator;

    /// <summary>
    /// Turned on only when a dragon chest is opened.
    /// </summary>
    public GameObject mGetEffectObj;

    /// <summary>
    /// ShowChestOpen leaves exactly one of the two chest roots active on every path; mFailObj
    /// appears only when nothing at all was rolled.
    /// </summary>
    public GameObject mDragonChestObj;
    public GameObject mChestObj;
    public GameObject mFailObj;

    /// <summary>
    /// Each reward kind has a panel and a label for its amount; BoxOpen and ButtonActionNextItem
    /// switch these on one kind at a time.
    /// </summary>
    public GameObject mGoldObj;
    public UILabel mGoldLabel;

    public GameObject mGemObj;
    public UILabel mGemLabel;

    public GameObject mHonorObj;
    public UILabel mHonorLabel;

    public GameObject mRainBowObj;
    public UILabel mRainBowLabel;

    public GameObject mDarkGemObj;
    public UILabel mDarkGemLabel;

    /// <summary>
    /// Light effect switched on at the start of the reveal, for both chest kinds.
    /// </summary>
    public GameObject mLightObj;

    /// <summary>
    /// Item reward panel; its own UISprite gets an Item_Bg_ background named after the item class,
    /// while mItemSprite shows the item icon.
    /// </summary>
    public GameObject mItemObj;
    public UISprite mItemSprite;
    public UILabel mItemNameLabel;
    public UILabel mItemClassLabel;

    /// <summary>
    /// mNextButton stays visible while queued rewards remain; mYesObj appears after the last reward
    /// or after an empty roll.
    /// </summary>
    public GameObject mYesObj;
    public GameObject mNextButton;

    /// <summary>
    /// Copied onto the break controller's mIsPopupState in ButtonActionBreak; nothing else in this
    /// class reads it.
    /// </summary>
    public bool mPopupState;

    /// <summary>
    /// Inventory index of the box being opened, or a negative preset code; BoxOpen sells the
    /// inventory entry only when this is 0 or more.
    /// </summary>
    private int mIndex = 0;
    /// <summary>
    /// Position of the next mShowList entry to display. BoxOpen shows entry 0 and moves this to 1,
    /// and ButtonActionNextItem advances it until it equals the list count, when Yes replaces Next.
    /// </summary>
    private int mShowItemIndex = 0;

    /// <summary>
    /// "N" for a normal chest and "D" for a dragon chest; BoxOpen uses "D" to show the get effect
    /// and hide the dragon chest.
    /// </summary>
    private string mBoxType = string.Empty;

    /// <summary>
    /// Set by the first accepted tap, so the open trigger fires only once per popup.
    /// </summary>
    private bool mIsBoxOpen = false;

    /// <summary>
    /// Rewards in roll order, each a dictionary holding Type plus either Value for currencies or
    /// Key and Level for an item. Entries are always appended as Gold, Gem or RainBow, Honor,
    /// DarkGem, then Item, and ButtonActionNextItem relies on that order.
    /// </summary>
    private List<Dictionary<string, string>> mShowList = new List<Dictionary<string, string>>();
    /// <summary>
    /// Row key into the Box table. BoxOpen reads drop rates and ranges from that row and compares
    /// this key against specific keys to choose gem currency and SS item pools.
    /// </summary>
    private string mBoxKey = string.Empty;

    /// <summary>
    /// The single rolled item (Key, Level, and UpgradeValue for RS and RJ items) waiting for Yes,
    /// Sell or Break. It stays empty when no item dropped, which ButtonActionYes and
    /// ButtonActionSell test through Count.
    /// </summary>
    private Dictionary<string, string> mGetItemInfo = new Dictionary<string, string>();

    /// <summary>
    /// Item table type that goes with mIndex; BoxOpen uses it to look up and sell the inventory
    /// box.
    /// </summary>
    private string mType = string.Empty;
    /// <summary>
    /// Class code of the chest, taken from the item row or a preset; BoxOpen appends it to the
    /// retention event name.
    /// </summary>
    private string mClass = string.Empty;

    /// <summary>
    /// Prepares the closed chest before the player taps it. For _index 0 or more, the class comes
    /// from the _type row at that index: the six dragon classes switch to the dragon chest, and
    /// other classes take Top and Bottom sprite names from the row. Negative indexes -1 to -11 are
    /// presets with fixed sprites and class. _boxKey is kept for BoxOpen's table lookup.
    /// </summary>
    public void ShowChestOpen(string _boxKey, int _index, string _type)
    {
        mBoxType = "N";

        csBGMManager.PlayEffect("Sound_0_02_boxopen");
        mBoxKey = _boxKey;
        mBoxObj.SetActive(true);

        mIndex = _index;
        mType = _type;
        
        if(_index > -1)
        {
            mDragonChestObj.SetActive(false);
            mChestObj.SetActive(true);

            // The row must contain a Class key, and for non-dragon classes Top and Bottom keys, or
            // the Dictionary indexer throws KeyNotFoundException.
            Dictionary<string, string> tInfo = csGameInfoController.GetInstance().GetItemInfo(_type, _index);
            mClass = tInfo["Class"];
            // Example: class D_B maps to code DB, so the top sprite is box_DB_2 and the bottom is
            // box_DB_1. D_R and DDR share code R, and D_E uses A.
            if(mClass == "D_R" || mClass == "D_B" || mClass == "D_W" || mClass == "D_G" || mClass == "DDR" || mClass == "D_E")
            {
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                string type = string.Empty;
                if(mClass == "D_R" || mClass == "DDR")
                {
                    type = "R";
                }
                else if (mClass == "D_B") 
                {
                    type = "DB";
                }
                else if (mClass == "D_W")
                {
                    type = "DW";
                }
                else if (mClass == "D_G")
                {
                    type = "G";
                }
                else if (mClass == "D_E")
                {
                    type = "A";
                }
                mDragonBoxTopSprite.spriteName = "box_" + type + "_2";
                mDragonBoxBottomSprite.spriteName = "box_" + type + "_1";
            }
            else
            {
                mBoxTopSprite.spriteName = tInfo["Top"];
                mBoxBottomSprite.spriteName = tInfo["Bottom"];
            }
        }
        else
        {
            mDragonChestObj.SetActive(false);
            mChestObj.SetActive(true);

            // -1 to -7 keep the normal chest and differ only in sprite letter and class. Any other
            // negative value outside -1 to -11 changes no sprite and leaves mClass as it was.
            if (_index == -1)
            {
                mBoxTopSprite.spriteName = "box_A_2";
                mBoxBottomSprite.spriteName = "box_A_1";

                mClass = "A";
            }
            else if(_index == -2)
            {
                mBoxTopSprite.spriteName = "box_B_2";
                mBoxBottomSprite.spriteName = "box_B_1";

                mClass = "B";
            }
            else if(_index == -3)
            {
                mBoxTopSprite.spriteName = "box_S_2";
                mBoxBottomSprite.spriteName = "box_S_1";

                mClass = "S";
            }
            else if(_index == -4)
            {
                mBoxTopSprite.spriteName = "box_W_2";
                mBoxBottomSprite.spriteName = "box_W_1";

                mClass = "W";
            }
            else if (_index == -5) {
                mBoxTopSprite.spriteName = "box_X_2";
                mBoxBottomSprite.spriteName = "box_X_1";

                mClass = "X";
            }
            else if (_index == -6) {
                mBoxTopSprite.spriteName = "box_XX_2";
                mBoxBottomSprite.spriteName = "box_XX_1";

                mClass = "XX";
            }
            else if (_index == -7) {
                mBoxTopSprite.spriteName = "box_Y_2";
                mBoxBottomSprite.spriteName = "box_Y_1";

                mClass = "Y";
            }
            else if(_index == -8)
            {
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                mDragonBoxTopSprite.spriteName = "box_R_2";
                mDragonBoxBottomSprite.spriteName = "box_R_1";

                mClass = "D_R";
            }
            else if(_index == -9)
            {
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                mDragonBoxTopSprite.spriteName = "box_DB_2";
                mDragonBoxBottomSprite.spriteName = "box_DB_1";

                mClass = "D_B";
            }
            else if(_index == -10)
            {
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                mDragonBoxTopSprite.spriteName = "box_G_2";
                mDragonBoxBottomSprite.spriteName = "box_G_1";

                mClass = "D_G";
            }
            else if(_index == -11)
            {
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                mDragonBoxTopSprite.spriteName = "box_DW_2";
                mDragonBoxBottomSprite.spriteName = "box_DW_1";

                mClass = "D_W";
            }
        }
        // Counted as soon as the popup is prepared, before the chest is tapped or the network is
        // checked.
        csWeekQuestController.GetInstance().SetQuestCount("4", 1);
    }

	/// <summary>
	/// "BoxOpen" reveals the rewards, and "ItemSellYes" comes from the confirmation popup opened by
	/// ButtonActionSell. Any other tag, including that popup's "ItemSellNo", does nothing here.
	/// </summary>
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
        if (_tag == "BoxOpen")
        {
            // Checked again at reveal time. When offline, the popup closes with no roll, and
            // because the box is sold only inside BoxOpen, an inventory box stays in the
            // inventory.
            if (CheckNetwork())
            {
                mBoxObj.SetActive(false);
                BoxOpen();
            }
            else
            {
                // Unity destroys the object at the end of the frame, so the refresh calls after
                // this still run. The main popup state is cleared only when no shop, black market
                // or add-box panel is open, and each of those panels that exists is refreshed.
                Destroy(gameObject);
                mMainController.RefreshCharge();
                if (mMainController.mPopupController.mShopController == null && mMainController.mPopupController.mBlackMarketController == null && 
                    mMainController.mPopupController.mAddBoxPopupController == null)
                {
                    mMainController.mPopupState = false;
                }
                if (mMainController.mPopupController.mBlackMarketController != null)
                {
                    mMainController.mPopupController.mBlackMarketController.RefreshCharge();
                }
                if (mMainController.mPopupController.mShopController != null)
                {
                    mMainController.mPopupController.mShopController.RefreshCharge(false);
                }
                if (mMainController.mItemButtonController != null)
                {
                    mMainController.mItemButtonController.RefreshList();
                }
                if (mMainController.mPopupController.mAddBoxPopupController != null)
                {
                    mMainController.mPopupController.mAddBoxPopupController.RefreshList();
                }
            }
        }
        else if (_tag == "ItemSellYes")
        {
            // Selling pays the Price field of the rolled item's row as honor; for example, a Price
            // of 300 adds 300 to CurrentHonor. The item itself is never added to the inventory on
            // this path.
            csWeekQuestController.GetInstance().SetQuestCount("10", 1);
            Dictionary<string, string> tXmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mGetItemInfo["Key"]);
            string hornor = tXmlInfo["Price"];
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", hornor, false);

            // Clearing leaves nothing for ButtonActionYes to store if it ran before the object is
            // gone.
            mGetItemInfo.Clear();

            // Same deferred destroy and panel refresh sequence as the offline BoxOpen case.
            Destroy(gameObject);
            mMainController.RefreshCharge();
            if (mMainController.mPopupController.mShopController == null && mMainController.mPopupController.mBlackMarketController == null && mMainController.mPopupController.mAddBoxPopupController == null)
            {
                mMainController.mPopupState = false;
            }
            if (mMainController.mPopupController.mBlackMarketController != null)
            {
                mMainController.mPopupController.mBlackMarketController.RefreshCharge();
            }
            if (mMainController.mPopupController.mShopController != null)
            {
                mMainController.mPopupController.mShopController.RefreshCharge(false);
            }
            if (mMainController.mItemButtonController != null)
            {
                mMainController.mItemButtonController.RefreshList();
            }
            if (mMainController.mPopupController.mAddBoxPopupController != null)
            {
                mMainController.mPopupController.mAddBoxPopupController.RefreshList();
            }
        }
	}

    /// <summary>
    /// Keeps the rolled item, if there is one, and then closes. The item goes to the inventory only
    /// when the slot limit is strictly above the combined box and item count; otherwise it is sent
    /// as a local mail.
    /// </summary>
    public void ButtonActionYes()
    {
        if(mGetItemInfo.Count > 0)
        {
            // The slot limit is stored as text such as Count_30, and stripping the prefix leaves
            // 30. With 12 boxes and 18 items the sum is 30, which is not below the limit, so the
            // item is mailed.
            string tSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            tSlotCount = tSlotCount.Replace("Count_", string.Empty);

            int maxCount = int.Parse(tSlotCount);
            int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
            int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

            if(maxCount > (boxCount + itemCount))
            {
                if (mGetItemInfo.Count > 0)
                {
                    csGameInfoController.GetInstance().AddItemInfo("Item", mGetItemInfo, false);
                }
            }
            else
            {
                csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_705"), LO.UILabelString("Text_1_701"), "Item", mGetItemInfo["Key"], "1");
            }
        
        }
        // Runs even when nothing was rolled, so a failed or currency-only result closes the same
        // way.
        mGetItemInfo.Clear();
        csBGMManager.PlayEffect("Sound_0_01_button1");
        // While the tutorial flag is anything other than Y, the tutorial listener is told that the
        // box step is done.
        string tTutorial = csPlayerSecure.GetInstance().GetString("TutorialSate");
        if(tTutorial != "Y")
        {
            mMainController.mTutorialListener.Listener("BoxOpenClear");
        }

        // Same panel state and refresh sequence as in Listener; here it runs before the destroy
        // call.
        if (mMainController.mPopupController.mShopController == null && mMainController.mPopupController.mBlackMarketController == null && mMainController.mPopupController.mAddBoxPopupController == null)
        {
            mMainController.mPopupState = false;
        }
        if (mMainController.mPopupController.mBlackMarketController != null)
        {
            mMainController.mPopupController.mBlackMarketController.RefreshCharge();
        }
        if (mMainController.mPopupController.mShopController != null)
        {
            mMainController.mPopupController.mShopController.RefreshCharge(false);
        }
        if (mMainController.mItemButtonController != null)
        {
            mMainController.mItemButtonController.RefreshList();
        }
        if (mMainController.mPopupController.mAddBoxPopupController != null)
        {
            mMainController.mPopupController.mAddBoxPopupController.RefreshList();
        }
        
        // Hero items are refreshed after the panels and before the deferred destroy.
        mMainController.HeroItemRefresh();
        Destroy(gameObject);
    }

    /// <summary>
    /// Opens the slot popup as a sell confirmation whose yes and no tags come back to Listener. It
    /// does nothing when no item was rolled, so currency-only results cannot be sold.
    /// </summary>
    public void ButtonActionSell()
    {
        if (mGetItemInfo.Count > 0)
        {
            // The popup is parented to the main center anchor and reset to unit scale and zero
            // local position, so it lays out relative to that anchor.
            GameObject tObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
            tObj.transform.parent = mMainController.mAnchor_Center;
            tObj.transform.localScale = new Vector3(1f, 1f, 1f);
            tObj.transform.localPosition = Vector3.zero;

            tObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_353"), "ItemSellYes", "ItemSellNo");
            // Registered in the first free slot of the three popup base slots; when all three are
            // taken, the popup is shown but not registered.
            if (mMainController.mPopupController.mPopupBase_1 == null)
            {
                mMainController.mPopupController.mPopupBase_1 = tObj.GetComponent<csSlotBuyPopup>();
            }
            else if (mMainController.mPopupController.mPopupBase_2 == null)
            {
                mMainController.mPopupController.mPopupBase_2 = tObj.GetComponent<csSlotBuyPopup>();
            }
            else if (mMainController.mPopupController.mPopupBase_3 == null)
            {
                mMainController.mPopupController.mPopupBase_3 = tObj.GetComponent<csSlotBuyPopup>();
            }
        }
    }
    /// <summary>
    /// Breaking needs a network connection. The rolled item is added to the inventory, even past the
    /// slot count, so the break panel takes it at the last index; then this controller is destroyed.
    /// </summary>
    public void ButtonActionBreak()
    {
        // When offline, only a system message shows, and this popup stays open with the item still
        // held.
        if (CheckNetwork())
        {
            GameObject tObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemCrashPanel");
            tObj.transform.parent = mMainController.mAnchor_Center;
            tObj.transform.localScale = new Vector3(1f, 1f, 1f);
            tObj.transform.localPosition = Vector3.zero;

            csItemBreakController tItemBreakController = tObj.GetComponent<csItemBreakController>();
            tItemBreakController.mMainController = mMainController;

            // Read before the add: with 7 items already owned, 7 is passed to ShowItemBreak as the
            // new item's index.
            int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
            csGameInfoController.GetInstance().AddItemInfo("Item", mGetItemInfo, false);
            tItemBreakController.ShowItemBreak(itemCount, false);
            tItemBreakController.mIsChestPopup = true;

            tItemBreakController.mIsPopupState = mPopupState;

            // Uses the same first-free-slot registration as ButtonActionSell.
            if (mMainController.mPopupController.mPopupBase_1 == null)
            {
                mMainController.mPopupController.mPopupBase_1 = tItemBreakController;
            }
            else if (mMainController.mPopupController.mPopupBase_2 == null)
            {
                mMainController.mPopupController.mPopupBase_2 = tItemBreakController;
            }
            else if (mMainController.mPopupController.mPopupBase_3 == null)
            {
                mMainController.mPopupController.mPopupBase_3 = tItemBreakController;
            }
            Destroy(gameObject);
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
        }
        
    }

    /// <summary>
    /// Returns true for mobile data or a local network and false when
    /// Application.internetReachability reports NotReachable. This reflects only the device's
    /// connection state, not whether any server answers.
    /// </summary>
    private bool CheckNetwork()
    {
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

    /// <summary>
    /// Starts the open animation on the active chest; rewards are rolled later, when the BoxOpen
    /// tag reaches Listener. Taps while offline are ignored and leave mIsBoxOpen false, so the
    /// player can tap again.
    /// </summary>
    public void ButtonActionBoxOpen()
    {
        if (CheckNetwork() == true && mIsBoxOpen == false)
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");
            mIsBoxOpen = true;
            if (mChestObj.activeSelf)
            {
                mBoxAnimator.SetTrigger("Open");
            }
            else if (mDragonChestObj.activeSelf)
            {
                mDragonBoxAnimator.SetTrigger("Open");
            }
            mTapObj.SetActive(false);
        }
    }

    /// <summary>
    /// Sells an inventory box first, which consumes it, then rolls and grants rewards. Each
    /// currency has its own roll against its percentage in the Box row, and a single item roll
    /// picks at most one tier from cumulative ranges. Currencies are credited at once while the
    /// item waits in mGetItemInfo; the first reward is displayed, and data is saved at the end.
    /// </summary>
    private void BoxOpen()
    {
        csBGMManager.PlayEffect("Sound_0_03_boxopen_itemget");

        if(mIndex > -1)
        {
            Dictionary<string, string> tSell = csGameInfoController.GetInstance().GetRealItemInfo(mType, mIndex);
            csGameInfoController.GetInstance().SellItem(mType, tSell);
        }
        
        // mBoxObj was already hidden by Listener; the light and, for dragon chests, the get effect
        // take its place.
        mLightObj.SetActive(true);
        if(mBoxType == "D")
        {
            mGetEffectObj.SetActive(true);
            mDragonChestObj.SetActive(false);
        }
        Debug.Log("BoxKey === " + mBoxKey);

        Dictionary<string, string> tBoxInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Box", mBoxKey);

        // Percent chances per currency; for example, goldPer 30 passes when the gold roll is at
        // most 30.
        float goldPer = float.Parse(tBoxInfo["GoldPer"]);
        float gemPer = float.Parse(tBoxInfo["GemPer"]);
        float honorPer = float.Parse(tBoxInfo["HonorPer"]);
        float darkPer = float.Parse(tBoxInfo["DarkGemPer"]);

        // Item tier bounds accumulate on the item roll. With Tresuer_B 10, Tresuer_A 20 and
        // Tresuer_S 5, the bounds are 10, 30 and 35: a roll of 12.5 lands in tier A, and a roll of
        // 40 drops no item unless a higher tier covers it.
        float tresuerPerB = float.Parse(tBoxInfo["Tresuer_B"]);
        float tresuerPerA = tresuerPerB + float.Parse(tBoxInfo["Tresuer_A"]);
        float tresuerPerS = tresuerPerA + float.Parse(tBoxInfo["Tresuer_S"]);
        float tresuerPerSS = 0;
        float tresuerPerCS = 0;
        float tresuerPerRS = 0;
        float tresuerPerRJ = 0;

        // Higher tiers get a bound only when their field is not the text "0"; otherwise the bound
        // stays 0, and the matching branch below is also skipped by its own text test. CS and RS
        // both build on the SS bound, and RJ builds on the RS bound.
        if(tBoxInfo["Tresuer_SS"] != "0")
        {
            tresuerPerSS = tresuerPerS + float.Parse(tBoxInfo["Tresuer_SS"]);
        }

        if(tBoxInfo["Tresuer_CS"] != "0")
        {
            tresuerPerCS = tresuerPerSS + float.Parse(tBoxInfo["Tresuer_CS"]);
        }

        if(tBoxInfo["Tresuer_RS"] != "0")
        {
            tresuerPerRS = tresuerPerSS + float.Parse(tBoxInfo["Tresuer_RS"]);
        }

        if(tBoxInfo["Tresuer_RJ"] != "0")
        {
            tresuerPerRJ = tresuerPerRS + float.Parse(tBoxInfo["Tresuer_RJ"]);
        }

        // Float Random.Range includes both ends, so each currency roll lies from 1 to 101 and the
        // item roll from 0 to 100.
        float tGoldRandom = UnityEngine.Random.Range(1f, 101f);
        float tGemRandom = UnityEngine.Random.Range(1f, 101f);
        float tHonorRandom = UnityEngine.Random.Range(1f, 101f);
        float tDarkRandom = UnityEngine.Random.Range(1f, 101f);
        float tItemRandom = UnityEngine.Random.Range(0f, 100f);
                
        // An empty language setting falls back to kr, so the Name_kr column supplies the item
        // name.
        string tCurrentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        if (tCurrentLanguage == string.Empty)
        {
            tCurrentLanguage = "kr";
        }

        // During the tutorial the table is ignored: a fixed 20000 gold, 10 gems and 500 honor are
        // granted, and no item can drop.
        string tutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
        if(tutorialState != "Y")
        {
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", "20000", false);
            Dictionary<string, string> tInfo = new Dictionary<string, string>();
            tInfo.Add("Type", "Gold");
            tInfo.Add("Value", "20000");
            mShowList.Add(tInfo);

            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "10", false);
            tInfo = new Dictionary<string, string>();
            tInfo.Add("Type", "Gem");
            tInfo.Add("Value", "10");
            mShowList.Add(tInfo);

            csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "500", false);
            tInfo = new Dictionary<string, string>();
            tInfo.Add("Type", "Honor");
            tInfo.Add("Value", "500");
            mShowList.Add(tInfo);
        }
        else
        {
            if (goldPer >= tGoldRandom)
            {
                string tGold = tBoxInfo["Gold"];
                string[] arrGold = tGold.Split('-');

                // Amounts come from the row's "min-max" text, and the int Random.Range excludes
                // the max, so Gold "100-500" yields 100 to 499.
                int goldCount = UnityEngine.Random.Range(int.Parse(arrGold[0]), int.Parse(arrGold[1]));
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", goldCount.ToString(), false);

                Dictionary<string, string> tInfo = new Dictionary<string, string>();
                tInfo.Add("Type", "Gold");
                tInfo.Add("Value", goldCount.ToString());
                mShowList.Add(tInfo);
            }
            if (gemPer >= tGemRandom)
            {
                string tGem = tBoxInfo["Gem"];
                string[] arrGem = tGem.Split('-');

                int gemCount = UnityEngine.Random.Range(int.Parse(arrGem[0]), int.Parse(arrGem[1]));
                Dictionary<string, string> tInfo = new Dictionary<string, string>();

                // For Box_8_5 and Box_0_7, the gem roll pays CurrentRainBow instead and is shown
                // on the RainBow panel.
                if (mBoxKey != "Box_8_5" && mBoxKey != "Box_0_7")
                {
                    csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", gemCount.ToString(), false);
                    tInfo.Add("Type", "Gem");
                    tInfo.Add("Value", gemCount.ToString());
                }
                else
                {
                    csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", gemCount.ToString(), false);
                    tInfo.Add("Type", "RainBow");
                    tInfo.Add("Value", gemCount.ToString());
                }
                mShowList.Add(tInfo);
            }
            if (honorPer >= tHonorRandom)
            {
                string tHonor = tBoxInfo["Honor"];
                string[] arrHonor = tHonor.Split('-');

                int honorCount = UnityEngine.Random.Range(int.Parse(arrHonor[0]), int.Parse(arrHonor[1]));
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", honorCount.ToString(), false);

                Dictionary<string, string> tInfo = new Dictionary<string, string>();
                tInfo.Add("Type", "Honor");
                tInfo.Add("Value", honorCount.ToString());
                mShowList.Add(tInfo);
            }
            if(darkPer >= tDarkRandom)
            {
                string tDark = tBoxInfo["DarkGem"];
                string[] arrDark = tDark.Split('-');

                int darkCount = UnityEngine.Random.Range(int.Parse(arrDark[0]), int.Parse(arrDark[1]));
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentDarkGem", darkCount.ToString(), false);

                Dictionary<string, string> tInfo = new Dictionary<string, string>();
                tInfo.Add("Type", "DarkGem");
                tInfo.Add("Value", darkCount.ToString());
                mShowList.Add(tInfo);
            }
            // The item section runs when tier B has a chance, SS is non-zero, or CS or RS is
            // exactly "100". A row with only A or S chances and B, SS, CS and RS otherwise zero
            // skips it.
            if(tresuerPerB > 0f || tBoxInfo["Tresuer_SS"] != "0" || tBoxInfo["Tresuer_CS"] == "100" || tBoxInfo["Tresuer_RS"] == "100")
            {
                // Tiers are tested in order B, A, S, SS, CS, RS, RJ, and at most one runs, so
                // mGetItemInfo receives its keys only once and Dictionary.Add meets no duplicate.
                if (tItemRandom < tresuerPerB)
                {
                    Dictionary<string, string> tInfo = new Dictionary<string, string>();
                    int number = 0;
                    string[] arrC = new string[] { };
                    // A code list such as "03_07_11" is split on underscores and one entry is
                    // picked uniformly, giving Item_Type_07 for instance; "all" uses the formula
                    // below instead.
                    if (tBoxInfo["Tresuer_Code_B"] != "all")
                    {
                        arrC = tBoxInfo["Tresuer_Code_B"].Split('_');
                        number = UnityEngine.Random.Range(0, arrC.Length);
                        tInfo.Add("Key", "Item_Type_" + arrC[number]);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + arrC[number]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        // Draws 1 to 27. Values above 1 become (n-1)*3+1, giving 4, 7 and so on up
                        // to 79, while 1 stays 1. For example, 9 becomes 25, which the next test
                        // turns into 22, and 4 is zero-padded to Item_Type_04.
                        number = UnityEngine.Random.Range(1, 28);
                        if (number > 1)
                        {
                            int temp = number - 1;
                            number = (temp * 3) + 1;
                        }
                        if (number == 87)
                        {
                            number = 86;
                        }
                        else if (number == 25 || number == 26 || number == 27)
                        {
                            number = 22;
                        }
                        string tString = number.ToString();
                        if (tString.Length == 1)
                        {
                            tString = "0" + tString;
                        }
                        tInfo.Add("Key", "Item_Type_" + tString);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + tString);
                        mGetItemInfo.Add("Level", "1");
                    }
                    
                    Debug.Log(mGetItemInfo["Key"]);

                    tInfo.Add("Type", "Item");
                    mShowList.Add(tInfo);
                }
                else if (tItemRandom >= tresuerPerB && tItemRandom < tresuerPerA)
                {
                    Dictionary<string, string> tInfo = new Dictionary<string, string>();
                    int number = 0;
                    string[] arrC = new string[] { };
                    if (tBoxInfo["Tresuer_Code_A"] != "all")
                    {
                        arrC = tBoxInfo["Tresuer_Code_A"].Split('_');
                        number = UnityEngine.Random.Range(0, arrC.Length);
                        tInfo.Add("Key", "Item_Type_" + arrC[number]);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + arrC[number]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        // Draws 1 to 27. Values above 1 become n*3-1 (2 gives 5, 27 gives 80), and
                        // 1 becomes 2. For example, 9 gives 26, remapped to 23, and 2 is padded to
                        // Item_Type_02.
                        number = UnityEngine.Random.Range(1, 28);
                        if (number > 1)
                        {
                            number = (number * 3) - 1;
                        }
                        else
                        {
                            number = 2;
                        }
                        if (number == 87)
                        {
                            number = 86;
                        }
                        else if (number == 25 || number == 26 || number == 27)
                        {
                            number = 23;
                        }
                        string tString = number.ToString();
                        if (tString.Length == 1)
                        {
                            tString = "0" + tString;
                        }
                        tInfo.Add("Key", "Item_Type_" + tString);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + tString);
                        mGetItemInfo.Add("Level", "1");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    tInfo.Add("Type", "Item");
                    mShowList.Add(tInfo);
                }
                else if (tItemRandom >= tresuerPerA && tItemRandom < tresuerPerS)
                {
                    Dictionary<string, string> tInfo = new Dictionary<string, string>();
                    int number = 0;
                    string[] arrS = new string[] { };
                    if (tBoxInfo["Tresuer_Code_S"] != "all")
                    {
                        arrS = tBoxInfo["Tresuer_Code_S"].Split('_');
                        number = UnityEngine.Random.Range(0, arrS.Length);
                        tInfo.Add("Key", "Item_Type_" + arrS[number]);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + arrS[number]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        // Draws 3 to 38. 3 stays 3 and becomes Item_Type_03. Values 4 to 29 are
                        // tripled (4 gives 12, and 29 gives 87, which becomes 86), and 30 to 38
                        // add 52, giving 82 to 90. Tripling 9 gives 27, remapped to 24.
                        number = UnityEngine.Random.Range(3, 39);
                        if (number > 3)
                        {
                            if (number >= 30)
                            {
                                number = number + 52;
                            }
                            else
                            {
                                number = number + (number * 2);
                            }
                        }
                        if (number == 87)
                        {
                            number = 86;
                        }
                        else if (number == 25 || number == 26 || number == 27)
                        {
                            number = 24;
                        }
                        string tString = number.ToString();
                        if (tString.Length == 1)
                        {
                            tString = "0" + tString;
                        }
                        tInfo.Add("Key", "Item_Type_" + tString);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + tString);
                        mGetItemInfo.Add("Level", "1");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    tInfo.Add("Type", "Item");
                    mShowList.Add(tInfo);
                }
                else if (tItemRandom >= tresuerPerS && tBoxInfo["Tresuer_SS"] != "0" && tItemRandom < tresuerPerSS)
                {
                    Dictionary<string, string> tInfo = new Dictionary<string, string>();
                    int number = 0;
                    string[] arrS = new string[] { };
                    if (tBoxInfo["Tresuer_Code_SS"] != "all")
                    {
                        arrS = tBoxInfo["Tresuer_Code_SS"].Split('_');
                        number = UnityEngine.Random.Range(0, arrS.Length);
                        tInfo.Add("Key", "Item_Type_" + arrS[number]);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + arrS[number]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        // The "all" pool for SS depends on the box key. Box_7_5 draws 91 to 99,
                        // with 98 and 99 moved to 115 and 116. Box_8_5 draws 98 to 104, with 103
                        // and 104 moved to 113 and 114. Box_0_5 draws 91 to 107, and every other
                        // key draws 91 to 102.
                        if (mBoxKey == "Box_7_5")
                        {
                            number = UnityEngine.Random.Range(91, 100);
                            if (number == 98) 
                            {
                                number = 115;
                            }
                            else if (number == 99)
                            {
                                number = 116;
                            }
                        }
                        else if (mBoxKey == "Box_8_5")
                        {
                            number = UnityEngine.Random.Range(98, 105);
                            if (number == 103)
                            {
                                number = 113;
                            }
                            else if (number == 104)
                            {
                                number = 114;
                            }
                        }
                        else if(mBoxKey == "Box_0_5")
                        {
                            number = UnityEngine.Random.Range(91, 108);
                        }
                        else if(mBoxKey.Contains("10"))
                        {
                            number = UnityEngine.Random.Range(91, 103);
                        }
                        else if(mBoxKey == "Box_11_1" || mBoxKey == "Box_11_2")
                        {
                            number = UnityEngine.Random.Range(91, 103);
                        }
                        else if (mBoxKey == "Box_12_1")
                        {
                            number = UnityEngine.Random.Range(91, 103);
                        }
                        else
                        {
                            number = UnityEngine.Random.Range(91, 103);
                        }
                        
                        string tString = number.ToString();
                        if (tString.Length == 1)
                        {
                            tString = "0" + tString;
                        }
                        tInfo.Add("Key", "Item_Type_" + tString);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + tString);
                        mGetItemInfo.Add("Level", "1");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    tInfo.Add("Type", "Item");
                    mShowList.Add(tInfo);
                }
                else if (tItemRandom >= tresuerPerSS && tBoxInfo["Tresuer_CS"] != "0" && tItemRandom < tresuerPerCS)
                {
                    Dictionary<string, string> tInfo = new Dictionary<string, string>();
                    int number = 0;
                    string[] arrCS = new string[] { };
                    if (tBoxInfo["Tresuer_Code_CS"] != "all")
                    {
                        arrCS = tBoxInfo["Tresuer_Code_CS"].Split('_');
                        number = UnityEngine.Random.Range(0, arrCS.Length);
                        tInfo.Add("Key", "Item_Type_" + arrCS[number]);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + arrCS[number]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        // The CS "all" pool draws 103 to 107.
                        number = UnityEngine.Random.Range(103, 108);
                        string tNumber = number.ToString();
                        if(tNumber.Length == 1)
                        {
                            tNumber = "0" + tNumber;
                        }
                        tInfo.Add("Key", "Item_Type_" + tNumber);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + tNumber);
                        mGetItemInfo.Add("Level", "1");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    tInfo.Add("Type", "Item");
                    mShowList.Add(tInfo);
                }
                else if (tItemRandom >= tresuerPerSS && tBoxInfo["Tresuer_RS"] != "0" && tItemRandom < tresuerPerRS)
                {
                    Dictionary<string, string> tInfo = new Dictionary<string, string>();
                    int number = 0;
                    string[] arrRS = new string[] { };
                    if (tBoxInfo["Tresuer_Code_RS"] != "all")
                    {
                        arrRS = tBoxInfo["Tresuer_Code_RS"].Split('_');
                        number = UnityEngine.Random.Range(0, arrRS.Length);
                        tInfo.Add("Key", "Item_Type_" + arrRS[number]);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + arrRS[number]);
                        mGetItemInfo.Add("Level", "1");
                        // RS and RJ items also carry UpgradeValue 0 in mGetItemInfo, which is what
                        // gets stored or broken, while the display entry in mShowList has no such
                        // key.
                        mGetItemInfo.Add("UpgradeValue", "0");
                    }
                    else
                    {
                        // The RS "all" pool draws 108 to 112.
                        number = UnityEngine.Random.Range(108, 113);
                        string tNumber = number.ToString();

                        tInfo.Add("Key", "Item_Type_" + tNumber);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + tNumber);
                        mGetItemInfo.Add("Level", "1");
                        mGetItemInfo.Add("UpgradeValue", "0");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    tInfo.Add("Type", "Item");
                    mShowList.Add(tInfo);
                }
                else if (tItemRandom >= tresuerPerRS && tBoxInfo["Tresuer_RJ"] != "0" && tItemRandom < tresuerPerRJ)
                {
                    Dictionary<string, string> tInfo = new Dictionary<string, string>();
                    int number = 0;
                    string[] arrRJ = new string[] { };
                    if (tBoxInfo["Tresuer_Code_RJ"] != "all")
                    {
                        arrRJ = tBoxInfo["Tresuer_Code_RJ"].Split('_');
                        number = UnityEngine.Random.Range(0, arrRJ.Length);
                        tInfo.Add("Key", "Item_Type_" + arrRJ[number]);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + arrRJ[number]);
                        mGetItemInfo.Add("Level", "1");
                        mGetItemInfo.Add("UpgradeValue", "0");
                    }
                    else
                    {
                        // The RJ "all" pool draws 113 to 116.
                        number = UnityEngine.Random.Range(113, 117);
                        string tNumber = number.ToString();

                        tInfo.Add("Key", "Item_Type_" + tNumber);
                        tInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + tNumber);
                        mGetItemInfo.Add("Level", "1");
                        mGetItemInfo.Add("UpgradeValue", "0");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    tInfo.Add("Type", "Item");
                    mShowList.Add(tInfo);
                }
                // Runs whenever the item section ran, even when the roll fell outside every tier
                // and no item dropped.
                mMainController.HeroItemRefresh();
            }    
        }
        
        // Only the first reward is displayed here; the rest wait for ButtonActionNextItem.
        if (mShowList.Count > 0)
        {
            mNextButton.SetActive(true);

            if(mShowList[0]["Type"] == "Gold")
            {
                mGoldObj.SetActive(true);
                mGoldLabel.text = mShowList[0]["Value"];
            }
            else if(mShowList[0]["Type"] == "Gem")
            {
                mGemObj.SetActive(true);
                mGemLabel.text = mShowList[0]["Value"];
            }
            else if(mShowList[0]["Type"] == "Honor")
            {
                mHonorObj.SetActive(true);
                mHonorLabel.text = mShowList[0]["Value"];
            }
            else if(mShowList[0]["Type"] == "RainBow")
            {
                mRainBowObj.SetActive(true);
                mRainBowLabel.text = mShowList[0]["Value"];
            }
            else if (mShowList[0]["Type"] == "DarkGem")
            {
                mDarkGemObj.SetActive(true);
                mDarkGemLabel.text = mShowList[0]["Value"];
            }
            else if (mShowList[0]["Type"] == "Item")
            {
                mItemObj.SetActive(true);
                
                // The item row must have Class, Icon and a Name_ column for the current language;
                // a missing language column throws KeyNotFoundException.
                Dictionary<string, string> tItemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mShowList[0]["Key"]);
                mItemClassLabel.text = ConverterClass(tItemInfo["Class"]);
                mItemNameLabel.text = tItemInfo["Name_" + tCurrentLanguage];
                mItemSprite.spriteName = tItemInfo["Icon"];
                mItemObj.GetComponent<UISprite>().spriteName = "Item_Bg_" + tItemInfo["Class"];
            }
            // With a single reward, the index reaches the count at once, so Yes replaces Next
            // immediately.
            mShowItemIndex++;

            if (mShowItemIndex == mShowList.Count)
            {
                mNextButton.SetActive(false);
                mYesObj.SetActive(true);

                if (mMainController.mItemButtonController != null)
                {
                    mMainController.mItemButtonController.RefreshList();
                }
                if (mMainController.mPopupController.mAddBoxPopupController != null)
                {
                    mMainController.mPopupController.mAddBoxPopupController.RefreshList();
                }
            }
        }
        else
        {
            // Nothing was rolled: the fail panel and Yes are shown, and since mGetItemInfo is
            // empty, Yes just closes.
            mFailObj.SetActive(true);
            mYesObj.SetActive(true);
        }

        // Runs for both outcomes: charges are refreshed, a retention event named after mClass is
        // reported (for example OpenBox_AND_D_R), and the data is saved.
        mMainController.RefreshCharge();
        csSolrofenInAppManager.GetInstance().AdBrixState_retention("OpenBox_AND_" + mClass);
        csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
    }

    /// <summary>
    /// Prefixes the class letters C, B, A, S and SS with an NGUI [RRGGBBAA] color tag so the label
    /// draws each class in its own color; any other class text is returned unchanged.
    /// </summary>
    private string ConverterClass(string _class)
    {
        if(_class == "C")
        {
            _class = "[E8CA97FF]C";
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
    /// <summary>
    /// Shows the next queued reward. Each branch hides only the panels of kinds that can come
    /// earlier in mShowList; Gold has no branch because it can only be first. Once the index
    /// reaches the count, Next is swapped for Yes and the item lists are refreshed.
    /// </summary>
    public void ButtonActionNextItem()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        // Taps after the last reward skip the display and only re-run the completion step below.
        if (mShowItemIndex < mShowList.Count)
        {
            csBGMManager.PlayEffect("Sound_0_03_boxopen_itemget");

            // Gem and RainBow are never queued together, so each hides only Gold.
            if(mShowList[mShowItemIndex]["Type"] == "Gem")
            {
                mGoldObj.SetActive(false);
                mGemObj.SetActive(true);
                mGemLabel.text = mShowList[mShowItemIndex]["Value"];
            }
            else if(mShowList[mShowItemIndex]["Type"] == "RainBow")
            {
                mGoldObj.SetActive(false);
                mRainBowObj.SetActive(true);
                mRainBowLabel.text = mShowList[mShowItemIndex]["Value"];
            }
            else if(mShowList[mShowItemIndex]["Type"] == "Honor")
            {
                mGoldObj.SetActive(false);
                mGemObj.SetActive(false);
                mRainBowObj.SetActive(false);
                mHonorObj.SetActive(true);
                mHonorLabel.text = mShowList[mShowItemIndex]["Value"];
            }
            else if (mShowList[mShowItemIndex]["Type"] == "DarkGem")
            {
                mGoldObj.SetActive(false);
                mGemObj.SetActive(false);
                mRainBowObj.SetActive(false);
                mHonorObj.SetActive(false);
                mDarkGemObj.SetActive(true);
                mDarkGemLabel.text = mShowList[mShowItemIndex]["Value"];
            }
            else if (mShowList[mShowItemIndex]["Type"] == "Item")
            {
                // Item is always last, so every currency panel is hidden before the item panel
                // appears.
                mGoldObj.SetActive(false);
                mGemObj.SetActive(false);
                mRainBowObj.SetActive(false);
                mHonorObj.SetActive(false);
                mDarkGemObj.SetActive(false);
                mItemObj.SetActive(true);
                // The language is read again here, with the same kr fallback as in BoxOpen.
                string tCurrentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                if (tCurrentLanguage == string.Empty)
                {
                    tCurrentLanguage = "kr";
                }
                Dictionary<string, string> tItemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mShowList[mShowItemIndex]["Key"]);
                mItemClassLabel.text = ConverterClass(tItemInfo["Class"]);
                mItemNameLabel.text = tItemInfo["Name_" + tCurrentLanguage];
                mItemSprite.spriteName = tItemInfo["Icon"];
                mItemObj.GetComponent<UISprite>().spriteName = "Item_Bg_" + tItemInfo["Class"];
            }
            // Advanced only after a reward is shown, so it never passes mShowList.Count.
            mShowItemIndex++;
        }

        if (mShowItemIndex == mShowList.Count)
        {
            mNextButton.SetActive(false);
            mYesObj.SetActive(true);

            if (mMainController.mItemButtonController != null)
            {
                mMainController.mItemButtonController.RefreshList();
            }
            if (mMainController.mPopupController.mAddBoxPopupController != null)
            {
                mMainController.mPopupController.mAddBoxPopupController.RefreshList();
            }
        }
    }
}

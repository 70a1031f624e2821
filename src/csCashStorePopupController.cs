/*
 * Runs the cash store popup. It has five tabs, each a content object plus a cover sprite, and one
 * pair is shown for the current CashPopupType. Start and ShowStorePopup route the type through
 * SettingTab to the matching TabActionType method, which also records it in mCurrentType. Enabling
 * the popup refreshes the main controller's currency display. Closing first dismisses an open
 * message layer, then hides the store and can finish a tutorial step.
 */
using UnityEngine;

using System.Text;
using TapjoyUnity;

public class csCashStorePopupController : MonoBehaviour
{
	/// <summary>
	/// The numeric values skip 2. SettingTab matches only the five named members, so any other
	/// value leaves the tabs as they are.
	/// </summary>
	public enum CashPopupType
    {
        CashPopupType_Gem = 0,
        CashPopupType_Gold = 1,
        CashPopupType_Pet = 3,
        CashPopupType_Grow = 4,
        CashPopupType_Pack = 5
    }

    public GameObject mTabBase1;
    public GameObject mTabBase2;
    public GameObject mTabBase3;
    public GameObject mTabBase4;
    public GameObject mTabBase5;

    public GameObject mTabSpriteCover1;
    public GameObject mTabSpriteCover2;
    public GameObject mTabSpriteCover3;
    public GameObject mTabSpriteCover4;
    public GameObject mTabSpriteCover5;

    /// <summary>
    /// Message layer shown over the store. While it is active, ButtonActionClose answers it instead
    /// of closing the store.
    /// </summary>
    public csCashShopSecondLayerController mMessageControllerLayer;
    public GameObject mBaseObjectFirst;
	
	public csMainGameController mMainController;
	
	// 초기 payment 타입
	public CashPopupType mCurrentType = CashPopupType.CashPopupType_Gem;
	
	void Start ()
	{
        // Applies the type held in mCurrentType when the object first starts.
        SettingTab(mCurrentType);
	}
	
	void Update ()
	{

	}

    void OnEnable()
    {
		// Runs on every activation, so each opening of the store refreshes the currency display.
		RefreshCharge();
	}
	
	public void RefreshCharge ()
    {
        // Finds the main controller by object name rather than through mMainController. If no
        // object is named "MainController", nothing is refreshed.
        GameObject mainObj = GameObject.Find("MainController");
		
		if(mainObj != null)
		{
			csMainGameController MainContoller = mainObj.GetComponent<csMainGameController>();
			MainContoller.RefreshCharge();
		}
    }

    public void ButtonActionClose()
    {
        // With the message layer open, close answers it with No and returns, so the store stays
        // open until a second close.
        if (mMessageControllerLayer.gameObject.activeSelf)
        {
            mMessageControllerLayer.ButtonActionNo();
            return;
        }

        csBGMManager.PlayEffect("sound_0_06_inventory_off");
		
		gameObject.SetActive(false);
        mMainController.RefreshCharge();
        mMainController.UnderCoverOff();

        // Only the "CloseShop" state advances. It is set to "Success" both in csPlayerSecure and
        // through csGameInfoController, and then the listener gets "Tutorial_14". Any other state
        // leaves the tutorial untouched.
        string TutorialState = csPlayerSecure.GetInstance().GetString("TutorialState");

        if (TutorialState == "CloseShop")
        {
            csPlayerSecure.GetInstance().SetString("TutorialState", "Success");
            csGameInfoController.GetInstance().SetPlayerSecureData("TutorialState", "Success");
            mMainController.mTutorialListener.Listener("Tutorial_14", null);
        }
    }

	public void ShowStorePopup(CashPopupType _type, csEventReceiver _listener)
    {
		mCurrentType = _type;

		// Activation triggers OnEnable, refreshing the charge display, before SettingTab picks the
		// tab.
		gameObject.SetActive(true);

        SettingTab(mCurrentType);
    }

    public void ShowMessageAlert(string _message, csEventReceiver _listener = null, string _tag = "")
    {
        // Passes the message, listener and tag straight to the message layer.
        mMessageControllerLayer.ShowMessageSelectAlert(_message, _listener, _tag);
    }

    public void SettingTab(CashPopupType _type)
    {
        // Gem, Gold, Pet, Grow and Pack map to TabActionType_1 through TabActionType_5 in that
        // order.
        switch (_type)
        {
            case CashPopupType.CashPopupType_Gem:
                {
                    TabActionType_1();
                }
                break;
            case CashPopupType.CashPopupType_Gold:
                {
                    TabActionType_2();
                }
                break;
            case CashPopupType.CashPopupType_Pet:
                {
                    TabActionType_3();
                }
                break;
            case CashPopupType.CashPopupType_Grow:
                {
                    TabActionType_4();
                }
                break;
            case CashPopupType.CashPopupType_Pack:
                {
                    TabActionType_5();
                }
                break;
        }
    }

    public void TabActionType_1()
    {
		// Each tab method plays the click sound, records its type, and shows only its own base and
		// cover while hiding the other four, so exactly one tab is visible.
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		
        mCurrentType = CashPopupType.CashPopupType_Gem;

        mTabBase1.SetActive(true);
        mTabBase2.SetActive(false);
        mTabBase3.SetActive(false);
        mTabBase4.SetActive(false);
        mTabBase5.SetActive(false);

        mTabSpriteCover1.SetActive(true);
        mTabSpriteCover2.SetActive(false);
        mTabSpriteCover3.SetActive(false);
        mTabSpriteCover4.SetActive(false);
        mTabSpriteCover5.SetActive(false);
    }

    public void TabActionType_2()
    {
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		
		// Same pattern for the gold tab, the second pair.
		mCurrentType = CashPopupType.CashPopupType_Gold;

		mTabBase1.SetActive(false);
        mTabBase2.SetActive(true);
        mTabBase3.SetActive(false);
        mTabBase4.SetActive(false);
        mTabBase5.SetActive(false);

        mTabSpriteCover1.SetActive(false);
        mTabSpriteCover2.SetActive(true);
        mTabSpriteCover3.SetActive(false);
        mTabSpriteCover4.SetActive(false);
        mTabSpriteCover5.SetActive(false);
    }

    public void TabActionType_3()
    {
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		
		// Same pattern for the pet tab, the third pair.
		mCurrentType = CashPopupType.CashPopupType_Pet;

		mTabBase1.SetActive(false);
        mTabBase2.SetActive(false);
        mTabBase3.SetActive(true);
        mTabBase4.SetActive(false);
        mTabBase5.SetActive(false);

        mTabSpriteCover1.SetActive(false);
        mTabSpriteCover2.SetActive(false);
        mTabSpriteCover3.SetActive(true);
        mTabSpriteCover4.SetActive(false);
        mTabSpriteCover5.SetActive(false);
    }

    public void TabActionType_4()
    {
        csBGMManager.PlayEffect("sound_0_09_ui_click");
		
		// Same pattern for the grow tab, the fourth pair.
		mCurrentType = CashPopupType.CashPopupType_Grow;

		mTabBase1.SetActive(false);
        mTabBase2.SetActive(false);
        mTabBase3.SetActive(false);
        mTabBase4.SetActive(true);
        mTabBase5.SetActive(false);

        mTabSpriteCover1.SetActive(false);
        mTabSpriteCover2.SetActive(false);
        mTabSpriteCover3.SetActive(false);
        mTabSpriteCover4.SetActive(true);
        mTabSpriteCover5.SetActive(false);
    }

    public void TabActionType_5()
    {
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		
		// Same pattern for the pack tab, the fifth pair.
		mCurrentType = CashPopupType.CashPopupType_Pack;

		mTabBase1.SetActive(false);
        mTabBase2.SetActive(false);
        mTabBase3.SetActive(false);
        mTabBase4.SetActive(false);
        mTabBase5.SetActive(true);

        mTabSpriteCover1.SetActive(false);
        mTabSpriteCover2.SetActive(false);
        mTabSpriteCover3.SetActive(false);
        mTabSpriteCover4.SetActive(false);
        mTabSpriteCover5.SetActive(true);
    }

    // animation done receiver
    public void StartAnimationDone()
    {

    }

    public void ButtonActionChargeFree_TNK ()
    {
        // A unique key from csStringUtill is set as the TnkAd user name before the ad list opens.
        string UniqueKey = csStringUtill.GetUniqueKey();
        TnkAd.Plugin.Instance.setUserName(UniqueKey);
        TnkAd.Plugin.Instance.showAdList();
    }

    public void ButtonActionChargeFree_ADPOP ()
    {

    }
}

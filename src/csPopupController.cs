using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup registry of the main controller. mPopupBase_1..3 hold the open popups, first slot first;
/// the singleton popups are kept here while they are open, so others can test them against null.
/// </summary>
public class csPopupController : MonoBehaviour
{
    public csMainGameController mMainController;

    public csPopupBase mPopupBase_1;
    public csPopupBase mPopupBase_2;
    public csPopupBase mPopupBase_3;

    public csShopController mShopController;
    public csAddBoxPopupController mAddBoxPopupController;
    public csBlackMarketController mBlackMarketController;
    public csItemInfoController mItemInfoController;
    public csEnhanceController mEnhanceController;
    public csHeroEventPopupController mEventPopupController;
    public csChristmasEventPopupController mChristmasEventPopupControll;
    public csGemUseEventController mGemUseEventController;
    public csLanguagePopupController mLanguageController;

    public GameObject mQuestNewObj;

    /// <summary>
    /// Takes the last filled slot off the popup slots.
    /// </summary>
    public void ResetState()
    {
        if (mPopupBase_3 != null)
        {
            mPopupBase_3 = null;
        }
        else if (mPopupBase_2 != null)
        {
            mPopupBase_2 = null;
        }
        else
        {
            mPopupBase_1 = null;
        }
    }

    /// <summary>
    /// Makes a popup from ui/_name under the centre anchor.
    /// </summary>
    GameObject CreatePopupObject(string _name)
    {
        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/" + _name, string.Empty);
        obj.transform.parent = mMainController.mAnchor_Center;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }

    /// <summary>
    /// Opens the hero book on a hero that need not be owned. _from ("Buy" or "Black") tells the book
    /// which popup to reopen when it closes.
    /// </summary>
    public void HeroMaxInfoBookPopupCreate(string _heroKey, string _from)
    {
        mMainController.mPopupState = true;

        csHeroInfoBookController heroInfo = CreatePopupObject("HeroBookPanel").GetComponent<csHeroInfoBookController>();
        heroInfo.mMainController = mMainController;
        mPopupBase_1 = heroInfo;

        heroInfo.ShowMaxHeroBookInfo(_heroKey, _from);
    }

    public csBoxInfoController BoxInfoPopupCreate()
    {
        mMainController.mPopupState = true;

        csBoxInfoController boxInfo = CreatePopupObject("BoxInfoPanel").GetComponent<csBoxInfoController>();
        boxInfo.mMainController = mMainController;
        mPopupBase_1 = boxInfo;

        return boxInfo;
    }

    public void HeroBuyPopupCreate()
    {
        mMainController.mPopupState = true;

        csHeroBuyController heroBuy = CreatePopupObject("HeroBuyPanel").GetComponent<csHeroBuyController>();
        heroBuy.mMainController = mMainController;
        mPopupBase_1 = heroBuy;

        heroBuy.ShowHeroBuy();

        string tutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
        if (tutorialState != "Y")
        {
            mMainController.mTutorialListener.mHeroBuyController = heroBuy;
            mMainController.mTutorialListener.Listener("HeroBuyPopup");
        }
    }

    /// <summary>
    /// The event popup that follows the first one of the session chain: the gem-use event, else the
    /// Christmas package, else the event hero notice.
    /// </summary>
    public void SecondEventPopup()
    {
        mMainController.mPopupState = true;

        string gemEvent = csPlayerSecure.GetInstance().GetString("EVENT_GEMUSE");
        string xmas2016Event = csPlayerSecure.GetInstance().GetString("EVENT_XMAS2016_BUY");

        if (gemEvent == "Y")
        {
            mGemUseEventController = CreatePopupObject("EventPopupPanel").GetComponent<csGemUseEventController>();
            mGemUseEventController.mMainController = mMainController;
        }
        else if (xmas2016Event == "Y")
        {
            mChristmasEventPopupControll = CreatePopupObject("ChristmasPackagePanel").GetComponent<csChristmasEventPopupController>();
            mChristmasEventPopupControll.mMainController = mMainController;
        }
        else
        {
            mEventPopupController = CreatePopupObject("EventHeroPopupPanel").GetComponent<csHeroEventPopupController>();
            mEventPopupController.mMainController = mMainController;
        }
    }
}

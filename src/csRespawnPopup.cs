/*
 * Offers to revive heroes either by watching an ad or by paying in gems or gold. ShowRespawnPopup
 * stores the hero button and its index, decides whether the ad option is available, and shows the
 * price in the matching currency. Choosing the ad records the respawn request in csPlayerSecure
 * and starts the ad. Paying checks the network and the balance first, then deducts the price,
 * respawns all heroes and closes.
 */
using UnityEngine;

public class csRespawnPopup : csPopupBase
{
    public csHeroButtonDragDrop mHeroButton;
    public GameObject mCoverObj;
    public GameObject mYesObj;

    public GameObject mGemType;
    public UILabel mGemPriceLabel;

    public GameObject mGoldType;
    public UILabel mGoldPriceLabel;

    int mPrice;
    public string mButtonIndex = string.Empty;

    string mType = string.Empty;

    public void ShowRespawnPopup(csHeroButtonDragDrop _com, string _index, string _type, string _price)
    {
        mHeroButton = _com;
        mButtonIndex = _index;

        string text = LO.UILabelString("Text_1_48");

        // The ad is offered only when the ad manager reports it ready and neither the
        // "WantedState" nor the "DragonState" flag is "Y".
        bool enableAD = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();

        Debug.Log("Unity Ads Sate === " + enableAD);

        string wanted = csPlayerSecure.GetInstance().GetString("WantedState");

        if(wanted == "Y")
        {
            enableAD = false;
        }

        string dragon = csPlayerSecure.GetInstance().GetString("DragonState");

        if (dragon == "Y")
        {
            enableAD = false;
        }

        if(enableAD)
        {
            // With the ad available the cover is hidden and the yes button shown; otherwise the
            // reverse.
            mCoverObj.SetActive(false);
            mYesObj.SetActive(true);
        }

        else
        {
            mCoverObj.SetActive(true);
            mYesObj.SetActive(false);
        }

        // _price must be an integer string. _type is kept because it also forms the currency key
        // "Current" + _type when paying.
        mPrice = int.Parse(_price);
        mType = _type;

        // Any type other than "Gem" is shown in the gold layout.
        if(_type == "Gem")
        {
            mGemType.SetActive(true);
            mGemPriceLabel.text = _price;
        }

        else
        {
            mGoldType.SetActive(true);
            mGoldPriceLabel.text = _price;
        }
    }

    public void ButtonActionUnityAdd()
    {
        int mapIndex = 0;

        // The map number stays 0 when there is no enemy controller, which allows the ad.
        if (mHeroButton.mMainController.mEnemyCreateController != null)
        {
            mapIndex = mHeroButton.mMainController.mEnemyCreateController.mMapNumber;
        }

        // On map numbers 7 and 12 the ad is refused and only a system message is shown.
        if (mapIndex != 7 && mapIndex != 12)
        {
            // The request and the "Index_"-prefixed button index are stored before the ad starts,
            // and the popup closes right away without waiting for the ad.
            csPlayerSecure.GetInstance().SetString("UnityAddState" , "Respawn");
            csPlayerSecure.GetInstance().SetString("UnityAddRespawnIndex", "Index_" + mButtonIndex);

            csSolrofenInAppManager.GetInstance().ShowUnityAD();
            ButtonActionClose();
        }

        else
        {
            mHeroButton.mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"), 3.0f);
        }
    }

    public void ButtonActionRespawn()
    {
        // With no network, CheckNetwork shows its own message and nothing is charged.
        if (csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            string currency = csCashItemInfoManager.GetInstance().GetItemCount("Current" + mType);
            int currencyInt = int.Parse(currency);

            // For example, with a price of 50 and a stored balance of 80, 50 is deducted and all
            // heroes respawn; with 30 the shortage message for that currency is shown instead.
            if (currencyInt >= mPrice)
            {
                csCashItemInfoManager.GetInstance().SubItemCount("Current" + mType, mPrice.ToString(), false);
                mHeroButton.AllRespawn();
                mHeroButton.mMainController.RefreshCharge();
                ButtonActionClose();
            }

            else
            {
                string sysMsg = string.Empty;
                
                if(mType == "Gem")
                {
                    sysMsg = LO.UILabelString("Text_1_127");
                }

                else
                {
                    sysMsg = LO.UILabelString("Text_1_121");
                }

                mHeroButton.mMainController.ShowSysMessage(sysMsg, 3.0f);
            }
        }        
    }

    /// <summary>
    /// The popup controller state is reset only when a main controller is assigned; the popup is
    /// destroyed either way.
    /// </summary>
    public override void ButtonActionClose()
    {
        if(mMainController != null)
        {
            mMainController.mPopupController.ResetState();
        }

        Destroy(this.gameObject);
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tabbed gem shop. Its pages (events and packages, chests, stat items, pets, charge rewards) are
/// child objects in mTabObjList and point back to this shop. The charge page is the cash store.
/// </summary>
public class csShopController : csPopupBase
{
    public csEventPopupController mEventPopupController;
    public csPetBasePopupController mPetController;
    public csChargeBaseController mChargeController;
    public csCashStorePopupController mCashStoreController;

    public List<GameObject> mTabObjList = new List<GameObject>();

    public UILabel mGoldLabel;
    public UILabel mGemLabel;
    public UILabel mHonorLabel;
    public UILabel mRainBowLabel;
    public UILabel mDarkGemLabel;

    /// <summary>
    /// Opens the shop on tab _index. The pages start hidden in the prefab and are shown only now,
    /// once mMainController is set.
    /// </summary>
    public void ShowShop(int _index)
    {
        mCashStoreController.mMainController = mMainController;
        RefreshCharge(false);
        ButtonActionTab(_index);
    }

    public void ButtonActionTab(int _index)
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        for (int i = 0; i < mTabObjList.Count; i++)
        {
            mTabObjList[i].SetActive(i == _index);
        }
    }

    /// <summary>
    /// Redraws the shop's currency labels; _main also redraws the main HUD.
    /// </summary>
    public void RefreshCharge(bool _main)
    {
        mGoldLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold");
        mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
        mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
        mRainBowLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");
        mDarkGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentDarkGem");

        if (_main)
        {
            mMainController.RefreshCharge();
        }
    }

    public override void ButtonActionClose()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        mMainController.RefreshCharge();
        mMainController.mPopupState = false;
        mMainController.mPopupController.ResetState();
        Destroy(this.gameObject);
    }
}

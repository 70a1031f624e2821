/*
 * Upgrade popup with two tabs, each backed by its own wrap list, plus gold, gem and honor counters
 * read from the cash item manager.
 */
using UnityEngine;

public class csItemDevelopController : csPopupBase {

	public csItemDevelopWrapController mWrapController;
	public csItemDevelopWrapController mWrap_2_Controller;

	public GameObject mUpgrade_1_Obj;
    public GameObject mTap_1_Obj;
	public GameObject mUpgrade_2_Obj;
	public GameObject mTap_2_Obj;

	public UILabel	  mGoldLabel;
    public UILabel    mGemLabel;
    public UILabel    mHonorLabel;

    /// <summary>
    /// Falls back to the scene object named MainController, then hands that controller to both wrap
    /// lists, which pass it on to their rows.
    /// </summary>
    void Awake() {
        if(mMainController == null) {
            mMainController = GameObject.Find("MainController").GetComponent<csMainGameController>();
        }
		mWrapController.mMainControlelr   = mMainController; 
		mWrap_2_Controller.mMainControlelr = mMainController; 
        RefreshCharge();
    }

    public void RefreshCharge() {
        mGoldLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold");
        mGemLabel.text  = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
        mHonorLabel.text= csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
    }

    public override void ButtonActionClose() {
        mMainController.mPopupState = false;
        mMainController.mPopupController.ResetState();
        Destroy(this.gameObject);
    }

	/// <summary>
	/// The two tab handlers switch between the two upgrade panels and their tab objects, leaving
	/// exactly one pair active.
	/// </summary>
	public void ButtonActionUpgrade_1() {
		mUpgrade_1_Obj.SetActive(true);
		mTap_1_Obj.SetActive(true);
		mUpgrade_2_Obj.SetActive(false);
		mTap_2_Obj.SetActive(false);
	} 

	public void ButtonActionUpgrade_2() {
		mUpgrade_1_Obj.SetActive(false);
		mTap_1_Obj.SetActive(false);
		mUpgrade_2_Obj.SetActive(true);
		mTap_2_Obj.SetActive(true);
	} 
}

/*
 * Salary negotiation popup. Start rolls a raise fraction into mDealUpValue, Setting shows the
 * current and raised yearly and daily salary, and DealCountRefresh prices the paid deals. Signing
 * applies the current raise for free. A normal deal spends honor for a 70% chance to raise the
 * fraction, and a gem deal opens a confirmation popup whose "GemDealYes" callback to Listener
 * spends gems and always raises it. Every path shows a loading view, then DealState (2.5 s) shows
 * a success or fail mark and DealEnd (3 s) applies and displays the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csDealController : csEventReceiver
{
    public csMainGameController mMainController;
    public GameObject mBaseObj;
    public GameObject mLoadingObj;
    public GameObject mFailObj;
    public GameObject mSuccessObj;
    public GameObject mVerySuccessObj;
    public GameObject mLoadingLabelObj;
    public UILabel mYearLabel;
    public UILabel mNextYearLabel;
    public UILabel mDaySalaryLabel;
    public UILabel mNextDaySalaryLabel;
    public UILabel mPriceHonorLabel;
    public UILabel mPriceGemLabel;
    public UILabel mDealPerLabel;
    public List<UILabel> mSuccessLabel = new List<UILabel>();
    public List<UILabel> mSuccessPerLabel = new List<UILabel>();
    public List<GameObject> mCoverObj;
    public List<GameObject> mYesObj;
    public GameObject mLoadingSuccess;
    public GameObject mLoadingFail;
    /// <summary>
    /// One of "Success", "VerySuccess" or "Fail"; it is set before the Invoke timers fire and read
    /// by DealState and DealEnd.
    /// </summary>
    private string mDealState = string.Empty;
    /// <summary>
    /// Both prices are recomputed by DealCountRefresh from the deal count and the yearly salary.
    /// </summary>
    private int mHonorPrice;
    private int mGemPrice;
    /// <summary>
    /// Raise as a fraction (0.01 means 1%); deals add to it and round it up to a whole percent.
    /// </summary>
    private float mDealUpValue;
    /// <summary>
    /// False from the moment a paid deal starts until DealEnd, so the exit button cannot close the
    /// popup mid-deal.
    /// </summary>
    private bool mExitState = true;
    void Start()
    {
        // Range(0, 100) yields 0–99: values 0–9 give 1% (10%), 10–39 give 2% (30%), and the rest
        // give 3% (60%).
        int ran = UnityEngine.Random.Range(0, 100);

        if(ran < 10)
        {
            mDealUpValue = 0.01f;
        }
        else if(ran >= 10 && ran < 40)
        {
            mDealUpValue = 0.02f;
        }
        else
        {
            mDealUpValue = 0.03f;
        }
        int stateCash = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary")); 

        // At 500,000,000 or more the starting raise is forced to 1%, whatever the roll was.
        if(stateCash >= 500000000)
        {
            mDealUpValue = 0.01f;
        }

        Setting();
    }
    private void Setting()
    {
        string state = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
        int nstate = int.Parse(state);
        float nValue = nstate;
        // Yearly salary is shown in units of 10,000 rounded up; e.g. 123,456 becomes 12.3456 and
        // then 13.
        nValue *=0.0001f;
        nValue = Mathf.Ceil(nValue);
        nstate = (int)nValue;
        
        // Daily salary is yearly salary divided by 365 with integer division, capped at 1,500,000.
        int salaryDay = int.Parse(state) / 365;

        if(salaryDay>1500000)
        {
            salaryDay = 1500000;
        }
        
        mYearLabel.text = nstate.ToString() +" "+LO.UILabelString("Text_1_199")+ " G";
        mDaySalaryLabel.text = salaryDay.ToString()+" G";

        int addstate = int.Parse(state);

        // The raise is added in long so the sum cannot overflow int; e.g. 2,000,000 at 0.03 gives
        // 2,060,000, which shows as 206.
        long raisedPreview = addstate + (long)(addstate * mDealUpValue);

        nValue = raisedPreview;
        nValue *= 0.0001f;
        nValue = Mathf.Ceil(nValue);
        // Clamped to int.MaxValue / 10000 (214748) so the multiplication by 10,000 below stays
        // within int.
        addstate = (int)Mathf.Min(nValue, int.MaxValue / 10000);

        mNextYearLabel.text = addstate.ToString() + " " + LO.UILabelString("Text_1_199") + " G";

        // Converted back to whole gold so the previewed daily salary uses the rounded raised
        // value.
        addstate *= 10000;
        
        salaryDay = addstate / 365;

        if (salaryDay > 1500000)
        {
            salaryDay = 1500000;
        }

        mNextDaySalaryLabel.text = salaryDay.ToString()+" G";
        int per = (int)Mathf.Ceil(mDealUpValue * 100);
        mDealPerLabel.text = per + "%";

        DealCountRefresh();
    }
    private void DealCountRefresh()
    {
        // The count is stored with a "Count_" prefix; an empty value means no deal has been
        // completed yet.
        string state = csPlayerSecure.GetInstance().GetString("DealCount");
        
        state = state.Replace("Count_", string.Empty);

        if(state == string.Empty)
        {
            state = "0";
        }

        int nstate = int.Parse(state);
        
        // Before any completed deal, the prices stay at 100 honor and 5 gems.
        mHonorPrice = 100;
        mGemPrice = 5;

        if (nstate > 0)
        {
            string state2 = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
            int nstate2 = int.Parse(state2);
            // Gems rise by 10 per full 5,000,000 of yearly salary, capped at 300; e.g. 23,000,000
            // gives 4 steps and 45 gems.
            int add = nstate2 / 5000000;

            if (add > 0)
            {
                mGemPrice += add * 10;
            }

            if(mGemPrice > 300)
            {
                mGemPrice = 300;
            }

            // Honor rises per full 10,000,000, by 100 each or by 200 each once salary reaches
            // 50,000,000; e.g. 60,000,000 gives 100 + 6 × 200 = 1300.
            int honorValue = 100;

            if(nstate2 >= 50000000)
            {
                honorValue = 200;
            }

            add = nstate2 / 10000000;

            if (add > 0)
            {
                mHonorPrice += add * honorValue;
            }
        }

        mPriceGemLabel.text = mGemPrice.ToString();
        mPriceHonorLabel.text = mHonorPrice.ToString();
    }
    public void ButtonActionExit()
    {
        // Ignored while a paid deal is pending.
        if (mExitState)
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");
            mMainController.mPopupState = false;
            GameObject.Destroy(this.gameObject);
        }
    }
    public void ButtonActionShow()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        // Returns to the base view, hides every result and indicator, and recomputes the preview
        // and prices with the current mDealUpValue.
        mBaseObj.SetActive(true);
        mFailObj.SetActive(false);
        mSuccessObj.SetActive(false);
        mVerySuccessObj.SetActive(false);
        mLoadingSuccess.SetActive(false);
        mLoadingFail.SetActive(false);
        Setting();
    }
    public void ButtonActionSign()
    {
        // Signing costs nothing; the "Success" state makes DealEnd write the raised salary.
        mLoadingLabelObj.SetActive(false);
        mLoadingObj.SetActive(true);
        mBaseObj.SetActive(false);

        mDealState = "Success";

        // The delays set the order: the indicator appears at 2.5 s and the loading view closes
        // into the result at 3 s.
        Invoke("DealState",2.5f);
        Invoke("DealEnd", 3f);
    }
    public void ButtonActionNormalDeal()
    {
        // The whole action does nothing when the network check fails.
        if (csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");
            int honor = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));

            if (honor >= mHonorPrice)
            {
                mExitState = false;
                // Honor is deducted before the roll, so a failed deal keeps the cost.
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor", mHonorPrice.ToString(), false);
                mMainController.RefreshCharge();
                mBaseObj.SetActive(false);
                mLoadingObj.SetActive(true);
                mFailObj.SetActive(false);
                mSuccessObj.SetActive(false);
                // Values 0–69 succeed, a 70% chance.
                int ran = UnityEngine.Random.Range(0, 100);

                if (ran < 70)
                {
                    mCoverObj[0].SetActive(true);
                    mYesObj[0].SetActive(false);
                    int stateCash = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));

                    // At 500,000,000 or more the bump is fixed at 1%; otherwise Range(1, 6) picks
                    // 1–5 for a bump of 1% to 5%.
                    if (stateCash >= 500000000)
                    {
                        mDealUpValue += 0.01f;
                    }
                    else
                    {
                        int ran2 = UnityEngine.Random.Range(1, 6);

                        if (ran2 == 1)
                        {
                            mDealUpValue += 0.01f;
                        }
                        else if (ran2 == 2)
                        {
                            mDealUpValue += 0.02f;
                        }
                        else if (ran2 == 3)
                        {
                            mDealUpValue += 0.03f;
                        }
                        else if (ran2 == 4)
                        {
                            mDealUpValue += 0.04f;
                        }
                        else if (ran2 == 5)
                        {
                            mDealUpValue += 0.05f;
                        }

                    }

                    

                    // Rounds up to a multiple of 0.01 so the fraction stays a whole percent.
                    mDealUpValue = Mathf.Ceil(mDealUpValue/0.01f)*0.01f;

                    // This branch only raises the fraction; DealEnd does not change the salary for
                    // "VerySuccess", so the raise is applied by a later sign.
                    mDealState = "VerySuccess";
                    

                }
                else
                {
                    // On failure the honor is spent and the fraction is left as it was.
                    mDealState = "Fail";

                }

                Invoke("DealState", 2.5f);
                Invoke("DealEnd", 3f);
                

                csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"), 3f);
            }
        }
    }
    /// <summary>
    /// Callback from the confirmation popup; only "GemDealYes" is handled, and the gem balance was
    /// checked before that popup opened.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if(_tag == "GemDealYes")
        {
            if(csTimerCheckedUtill.GetInstance().CheckNetwork())
            {
                mCoverObj[1].SetActive(true);
                mYesObj[1].SetActive(false);
                mExitState = false;
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mGemPrice.ToString(), false);
                mMainController.RefreshCharge();
                mBaseObj.SetActive(false);
                mLoadingObj.SetActive(true);
                mFailObj.SetActive(false);
                mSuccessObj.SetActive(false);

                int stateCash = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));

                // At 500,000,000 or more the bump is fixed at 2%; otherwise Range(3, 6) picks 3–5
                // for a bump of 3% to 5%. A gem deal never fails.
                if (stateCash >= 500000000)
                {
                    mDealUpValue += 0.02f;
                }
                else
                {
                    int ran2 = UnityEngine.Random.Range(3, 6);

                    if (ran2 == 3)
                    {
                        mDealUpValue += 0.03f;
                    }
                    else if (ran2 == 4)
                    {
                        mDealUpValue += 0.04f;
                    }
                    else if (ran2 == 5)
                    {
                        mDealUpValue += 0.05f;
                    }

                }

                mDealUpValue = Mathf.Ceil(mDealUpValue / 0.01f) * 0.01f;

                mDealState = "VerySuccess";

                Invoke("DealState", 2.5f);
                Invoke("DealEnd", 3f);

                
            }
        }
    }
    public void ButtonActionGemDeal()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");
            int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

            if (gem >= mGemPrice)
            {
                GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                popup.transform.parent = mMainController.mAnchor_Center;
                popup.transform.position = Vector3.zero;
                popup.transform.localScale = new Vector3(1f, 1f, 1f);
                // The popup reports back through Listener with the tags "GemDealYes" or
                // "GemDealNo".
                popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemDealYes", "GemDealNo", false);

                // The popup is stored in the first empty of the three popup base slots; if all
                // three are filled it is not registered.
                if(mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mMainController.mPopupController.mPopupBase_1 = popup.GetComponent<csSlotBuyPopup>();
                }
                else if(mMainController.mPopupController.mPopupBase_2 == null)
                {
                    mMainController.mPopupController.mPopupBase_2 = popup.GetComponent<csSlotBuyPopup>();
                }
                else if (mMainController.mPopupController.mPopupBase_3 == null)
                {
                    mMainController.mPopupController.mPopupBase_3 = popup.GetComponent<csSlotBuyPopup>();
                }
                
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
            }
        }
    }
	
    /// <summary>
    /// "Success" and "VerySuccess" both show the success indicator.
    /// </summary>
    private void DealState()
    {
        if(mDealState == "Fail")
        {
            mLoadingFail.SetActive(true);
        }
        else
        {
            mLoadingSuccess.SetActive(true);
            
        }
    }
    private void DealEnd()
    {
        mLoadingObj.SetActive(false);

        // The deal count rises only on "Success" or "VerySuccess"; once it is above zero,
        // DealCountRefresh switches to salary-scaled prices.
        string state = csPlayerSecure.GetInstance().GetString("DealCount");
        state = state.Replace("Count_", string.Empty);
        if (state == string.Empty)
        {
            state = "0";
        }

        int nstate = int.Parse(state);
        nstate++;

        if (mDealState == "Success")
        {
            csBGMManager.PlayEffect("Sound_0_04_success");
            csPlayerSecure.GetInstance().SetString("DealCount", "Count_"+nstate);
            mSuccessObj.SetActive(true);
            // The old yearly and daily labels are copied before the new values are computed.
            mSuccessLabel[0].text = mYearLabel.text;
            mSuccessLabel[1].text = mDaySalaryLabel.text;

            string state2 = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
            int nstate2 = int.Parse(state2);

            // Uses the same long sum, round-up and clamp as the preview, so the saved salary is a
            // multiple of 10,000; e.g. 1,000,000 at 2% gives 102 units and 1,020,000.
            long raised = nstate2 + (long)(nstate2 * mDealUpValue);

            float nValue = raised;
            nValue *= 0.0001f;
            nValue = Mathf.Ceil(nValue);
            nstate2 = (int)Mathf.Min(nValue, int.MaxValue / 10000);

            mSuccessLabel[2].text = nstate2.ToString() + " " + LO.UILabelString("Text_1_199") + " G";

            nstate2 *= 10000;

            int salaryDay = nstate2 / 365;

            if (salaryDay > 1500000)
            {
                salaryDay = 1500000;
            }

            mSuccessLabel[3].text = salaryDay.ToString() + " G";

            csCashItemInfoManager.GetInstance().SetItemCount("YearSalary", nstate2.ToString());

            // Stores the before and after label texts and the percentage with a "Per_" prefix.
            csPlayerSecure.GetInstance().SetString("CurrentYear", mSuccessLabel[0].text);
            csPlayerSecure.GetInstance().SetString("NextYear", mSuccessLabel[2].text);
            int per = (int)Mathf.Ceil(mDealUpValue * 100);
            csPlayerSecure.GetInstance().SetString("YearPer", "Per_" + per);

            // Scores and achievements are sent only when the rooting check is false; only the
            // highest reached tier is reported, with 2,000,000,000 for tier 3.
            if (!csAndroidPlugInManager.GetInstance().IsRootingPhone())
            {
                csGoogleplayGameServiceManager.SendLeaderBoardScore(nstate2, "LEADERBOARD_ID_YEAR_SALARY");

                if (nstate2 >= 2000000000)
                {
                    csGoogleplayGameServiceManager.GoogleAchievement(100f, "ACHIEVEMENT_ID_SALARY_3");
                }
                else if (nstate2 >= 100000000)
                {
                    csGoogleplayGameServiceManager.GoogleAchievement(100f, "ACHIEVEMENT_ID_SALARY_2");
                }
                else if (nstate2 >= 10000000)
                {
                    csGoogleplayGameServiceManager.GoogleAchievement(100f, "ACHIEVEMENT_ID_SALARY_1");
                }
            }

            int per2 = (int)Mathf.Ceil(mDealUpValue * 100);
            string temp2 = LO.UILabelString("Text_1_39");
            temp2 = temp2.Replace("[VALUE]",per2.ToString());
            mSuccessPerLabel[0].text = temp2;

            // Successful signing also restarts the dove timer.
            DoveTimeRefresh();
        }
        else if (mDealState == "VerySuccess")
        {
            csBGMManager.PlayEffect("Sound_0_06_great_success");
            csPlayerSecure.GetInstance().SetString("DealCount", "Count_"+nstate);
            mVerySuccessObj.SetActive(true);
           
            int per2 = (int)Mathf.Ceil(mDealUpValue * 100);
            string temp2 = LO.UILabelString("Text_1_39");
            temp2 = temp2.Replace("[VALUE]", per2.ToString());
            mSuccessPerLabel[1].text = temp2;
        }
        else
        {
            csBGMManager.PlayEffect("Sound_0_05_fail");
            mFailObj.SetActive(true);
            
        }
        // Exit is allowed again after every outcome.
        mExitState = true;
    }
    /// <summary>
    /// Restarts the dove timer from the current time. A delay already at 86400 s is kept; otherwise
    /// 300 s is added unless the last create type was "Gem", the result is capped at 86400, and 0
    /// becomes 300. E.g. 600 with a non-Gem type becomes 900. It then resets the type, reschedules
    /// client push 500 with that delay, and stores the delay and start time.
    /// </summary>
    private void DoveTimeRefresh()
    {
        int time = csTimerCheckedUtill.GetInstance().GetTime();

        csPlayerSecure.GetInstance().SetString("DoveStartServerTime", "Time_"+time);

        string time2 = csPlayerSecure.GetInstance().GetString("DoevCreateTime");
        time2 = time2.Replace("Time_", string.Empty);
        int dovetime = int.Parse(time2);
        
        if(dovetime != 86400)
        {
            string created = csPlayerSecure.GetInstance().GetString("BlackDoveCreateType");
            if(created != "Gem")
            {
                dovetime += 300;
            }
            
            if (dovetime > 86400)
            {
                dovetime = 86400;
            }

            if(dovetime == 0)
            {
                dovetime = 300;
            }
        }

        csPlayerSecure.GetInstance().SetString("BlackDoveCreateType", "NULL");
        // The push with id 500 is cancelled before a new one is set with the same id.
        IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(500);
        IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(dovetime , LO.UILabelString("Text_1_272"), 500, false);
        csPlayerSecure.GetInstance().SetString("DoevCreateTime", "Time_"+dovetime);
        csTimerCheckedUtill.GetInstance().mDoveCreateTime =dovetime;
        csTimerCheckedUtill.GetInstance().mDoveStartTime = time;

        csPlayerSecure.GetInstance().SetString("BlackDoveCreateState", "N");
    }
    /// <summary>
    /// Returns local time plus _addSec seconds as a 14-digit yyyyMMddHHmmss string; e.g. "3600" at
    /// 10:00:00 gives 11:00:00 of the same day. double.Parse throws on text it cannot read.
    /// </summary>
    public string GetAfterTime(string _addSec)
    {
        DateTime time = DateTime.Now.AddSeconds(double.Parse(_addSec));

        return time.ToString("yyyyMMddHHmmss");
    }
    public void ButtonActionTwitter()
    {
        csSolrofenSocialManager.GetInstance().SendTwitter();
    }
}

/*
 * Entry popup for a battle gated by a cooldown. On enable it rebuilds a countdown from two stored
 * values: a start time under mServerKey and elapsed seconds under mIngTimeKey, both saved as
 * "Time_" plus a number. It then ticks the countdown once per second until it reaches zero, which
 * unlocks free entry. The stage buttons choose the stage string sent to EnterDavilBattle; free
 * entry restarts the cooldown, while gem entry skips it through a confirmation panel that calls
 * back into Listener. The popup can also open a ranking or nickname panel, and it closes by
 * destroying itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class csDavilEnterPopup : csEventReceiver
{
    public csEnemyCreateController mEnemyCreateController;

    public UILabel mTimeLabel;

    public GameObject mNextMapLockObj;

    public GameObject mFirstCheck;

    public GameObject mSecondCheck;

    /// <summary>
    /// Set true only when the remaining cooldown reaches zero; until then ButtonActionEnter refuses
    /// free entry.
    /// </summary>
    private bool mEnterState = false;

    /// <summary>
    /// Cooldown length in seconds, counted against the elapsed value; 5400 shows as 01:30:00 on the
    /// label.
    /// </summary>
    public int mEndTime = 5400;

    /// <summary>
    /// Stage string passed to EnterDavilBattle; it starts at "1" to match the first stage button.
    /// </summary>
    private string mStage = "1";

    /// <summary>
    /// Player-secure key whose value "Y" unlocks the next map in MapSelectSetting.
    /// </summary>
    public string mClearKey = string.Empty;

    /// <summary>
    /// Holds the cooldown start time as "Time_&lt;n&gt;"; "Time_0" means no start is recorded.
    /// </summary>
    public string mServerKey = string.Empty;

    /// <summary>
    /// Holds the elapsed cooldown seconds as "Time_&lt;n&gt;".
    /// </summary>
    public string mIngTimeKey = string.Empty;

    public int mMapNumber = 7;

    /// <summary>
    /// Gem cost kept as text: parsed with int.Parse for the balance check and passed unchanged to
    /// SubItemCount.
    /// </summary>
    public string mGemPrice = "30";

    /// <summary>
    /// Restores the countdown before the map lock check each time the popup is enabled.
    /// </summary>
    private void OnEnable()
    {
        this.SettingTimeLabel();
        this.MapSelectSetting();
    }

    private void MapSelectSetting()
    {
        string l_string = csPlayerSecure.GetInstance().GetString(this.mClearKey);

        // Only hides the lock; any other value leaves the object as it was set up.
        if (l_string == "Y")
        {
            this.mNextMapLockObj.SetActive(false);
        }
    }

    public void ButtonActionFirstStage()
    {
        this.mFirstCheck.SetActive(true);
        this.mSecondCheck.SetActive(false);
        this.mStage = "1";
    }

    /// <summary>
    /// The second stage sends "26" as the stage string, and only one of the two check marks is
    /// shown at a time.
    /// </summary>
    public void ButtonActionSecondStage()
    {
        this.mFirstCheck.SetActive(false);
        this.mSecondCheck.SetActive(true);
        this.mStage = "26";
    }

    /// <summary>
    /// Rebuilds the remaining cooldown from the stored start, the stored elapsed seconds and the
    /// current time from csTimerCheckedUtill, writes corrected values back and shows the result. A
    /// stored value that is not an integer once "Time_" is removed makes int.Parse throw.
    /// </summary>
    private void SettingTimeLabel()
    {
        string mServerKeyString = csPlayerSecure.GetInstance().GetString(this.mServerKey);
        string mServerKeyIngString = csPlayerSecure.GetInstance().GetString(this.mIngTimeKey);

        mServerKeyIngString = mServerKeyIngString.Replace("Time_", string.Empty);

        // With no elapsed value yet, the full mEndTime counts as elapsed, so the cooldown starts
        // out finished.
        if (mServerKeyIngString == string.Empty)
        {
            mServerKeyIngString = this.mEndTime.ToString();
            csPlayerSecure.GetInstance().SetString(this.mIngTimeKey, "Time_" + this.mEndTime.ToString());
        }

        mServerKeyString = mServerKeyString.Replace("Time_", string.Empty);
        if (mServerKeyString == string.Empty)
        {
            mServerKeyString = "0";
        }

        int l_mTime = int.Parse(mServerKeyString);

        // A negative stored start is clamped to zero and saved back.
        if (l_mTime < 0)
        {
            mServerKeyString = "0";
            l_mTime = 0;
            csPlayerSecure.GetInstance().SetString(this.mServerKey, "Time_0");
        }

        int l_mIngTime = int.Parse(mServerKeyIngString);

        if (l_mIngTime < 0)
        {
            l_mIngTime = 0;
            csPlayerSecure.GetInstance().SetString(this.mIngTimeKey, "Time_0");
        }

        int mm_Time = csTimerCheckedUtill.GetInstance().GetTime();

        int mm_Cool = 0;
        // A time of zero or less counts as unavailable; the else branch then uses only the saved
        // elapsed seconds.
        if (mm_Time > 0)
        {
            // A start later than the current time is cleared, so the back-dating branch below runs
            // instead.
            if (l_mTime > mm_Time)
            {
                mServerKeyString = "0";
                l_mTime = 0;
                csPlayerSecure.GetInstance().SetString(this.mServerKey, "Time_0");
            }

            // With a recorded start, elapsed is now minus start: start 1000 and now 2000 give 1000
            // elapsed and 4400 of 5400 left, shown as 01:13:20.
            if (mServerKeyString != "0")
            {
                l_mIngTime = mm_Time - l_mTime;
                csPlayerSecure.GetInstance().SetString(this.mIngTimeKey, "Time_" + l_mIngTime.ToString());

                mm_Cool = this.mEndTime - l_mIngTime;

                if (mm_Cool < 0)
                {
                    mm_Cool = 0;
                }

                this.TimeLabelSetting(mm_Cool);
            }
            else
            {
                // Without a start, one is back-dated from the elapsed seconds so later opens
                // continue the count: now 5000 and 300 elapsed store a start of 4700.
                l_mTime = mm_Time;
                if (l_mIngTime > 0)
                {
                    l_mTime = l_mTime - l_mIngTime;
                }

                csPlayerSecure.GetInstance().SetString(this.mServerKey, "Time_" + l_mTime.ToString());

                mm_Cool = this.mEndTime - l_mIngTime;

                if (mm_Cool < 0)
                {
                    mm_Cool = 0;
                }

                this.TimeLabelSetting(mm_Cool);
            }
        }
        else
        {
            l_mIngTime = int.Parse(mServerKeyIngString);
            mm_Cool = this.mEndTime - l_mIngTime;

            if (mm_Cool < 0)
            {
                mm_Cool = 0;
            }

            this.TimeLabelSetting(mm_Cool);
        }

        // Zero unlocks entry. Otherwise one RefreshTime call is scheduled, and the IsInvoking
        // check stops repeated enables from stacking several ticks.
        if (mm_Cool == 0)
        {
            this.mEnterState = true;
        }
        else if (this.IsInvoking("RefreshTime") == false)
        {
            Invoke("RefreshTime", 1);
        }
    }

    /// <summary>
    /// Runs one second after being scheduled, adds one second to the stored elapsed value, redraws
    /// and reschedules itself until the cooldown reaches zero. It counts ticks rather than reading
    /// the clock; SettingTimeLabel syncs with the clock again on the next enable.
    /// </summary>
    private void RefreshTime()
    {
        string mServerKeyIngString = csPlayerSecure.GetInstance().GetString(this.mIngTimeKey);

        mServerKeyIngString = mServerKeyIngString.Replace("Time_", string.Empty);

        if (mServerKeyIngString == string.Empty)
        {
            mServerKeyIngString = "0";
        }

        int l_mIngTime = int.Parse(mServerKeyIngString);

        l_mIngTime ++;

        csPlayerSecure.GetInstance().SetString(this.mIngTimeKey, "Time_" + l_mIngTime.ToString());

        int mm_Cool = this.mEndTime - l_mIngTime;

        if (mm_Cool < 0)
        {
            mm_Cool = 0;
        }

        this.TimeLabelSetting(mm_Cool);

        if (mm_Cool == 0)
        {
            this.mEnterState = true;
        }
        else if (this.IsInvoking("RefreshTime") == false)
        {
            Invoke("RefreshTime", 1);
        }
    }

    /// <summary>
    /// Formats seconds as hh:mm:ss with a literal "0" before the hour: 4400 gives 01:13:20, and 125
    /// gives 00:02:05.
    /// </summary>
    private void TimeLabelSetting(int _time)
    {
        if (_time >= (60 * 60))
        {
            int m_Hour = (int)(_time / (60 * 60));
            _time = _time - (60 * 60 * m_Hour);

            int m_Min = (int)(_time / 60);
            int m_Sec = (_time % 60);

            string m_MinString = string.Format("{0:D2}", m_Min.ToString());
            string m_SecString = string.Format("{0:D2}", m_Sec.ToString());

            // These length checks do the two-digit padding, so 7 becomes 07.
            if (m_MinString.Length == 1)
            {
                m_MinString = "0" + m_MinString;
            }

            if (m_SecString.Length == 1)
            {
                m_SecString = "0" + m_SecString;
            }

            this.mTimeLabel.text = "0" + m_Hour.ToString() + ":" + m_MinString + ":" + m_SecString;
        }
        else
        {
            int m_Min = (int)(_time / 60);
            int m_Sec = (_time % 60);

            string m_MinString = string.Format("{0:D2}", m_Min.ToString());
            string m_SecString = string.Format("{0:D2}", m_Sec.ToString());

            if (m_MinString.Length == 1)
            {
                m_MinString = "0" + m_MinString;
            }

            if (m_SecString.Length == 1)
            {
                m_SecString = "0" + m_SecString;
            }

            this.mTimeLabel.text = "00:" + m_MinString + ":" + m_SecString;
        }
    }

    /// <summary>
    /// Free entry once the cooldown is over. After EnterDavilBattle succeeds, it restarts the
    /// cooldown by storing the current time as the start (or "Time_0" when no time is available)
    /// and zero elapsed, then closes the popup.
    /// </summary>
    public void ButtonActionEnter()
    {
        if (this.mEnterState)
        {
            bool l_bool = this.mEnemyCreateController.EnterDavilBattle(this.mStage, this.mMapNumber);

            if (l_bool)
            {
                int mm_Time = csTimerCheckedUtill.GetInstance().GetTime();
                if (mm_Time > 0)
                {
                    csPlayerSecure.GetInstance().SetString(this.mServerKey, "Time_" + mm_Time.ToString());
                }
                else
                {
                    csPlayerSecure.GetInstance().SetString(this.mServerKey, "Time_0");
                }

                csPlayerSecure.GetInstance().SetString(this.mIngTimeKey, "Time_0");

                this.ButtonActionClose();
            }
        }
        else
        {
            // While the cooldown is still running, a system message is shown instead.
            this.mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_364"), 3);
        }
    }

    /// <summary>
    /// Callback from the confirmation panel opened by ButtonActionGemEnter. Only "GemEnterYes" is
    /// handled, so "GemEnterNo" and any other tag do nothing. Gems are deducted only after
    /// EnterDavilBattle succeeds, and the cooldown keys are left untouched.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "GemEnterYes")
        {
            if (csTimerCheckedUtill.GetInstance().CheckNetwork())
            {
                bool l_bool = this.mEnemyCreateController.EnterDavilBattle(this.mStage, this.mMapNumber);
                if (l_bool)
                {
                    // 젬 사용
                    csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", this.mGemPrice, false);
                    this.mEnemyCreateController.mMainController.RefreshCharge();

                    this.ButtonActionClose();
                }
            }
        }
    }

    /// <summary>
    /// Paid entry. It refuses when the enemy controller's own mMapNumber is 11 or 12, checks that
    /// the gem balance covers mGemPrice, then opens a confirmation panel that reports back through
    /// Listener.
    /// </summary>
    public void ButtonActionGemEnter()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            if (this.mEnemyCreateController.mMapNumber != 12 && this.mEnemyCreateController.mMapNumber != 11)
            {
                // 젬있는지 체크
                int l_mPrice = int.Parse(this.mGemPrice);
                int l_mPossession = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

                if (l_mPossession >= l_mPrice)
                {
                    GameObject l_slotBuyFab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                    l_slotBuyFab.transform.parent = this.mEnemyCreateController.mMainController.mAnchor_Center;
                    l_slotBuyFab.transform.position = Vector3.zero;
                    l_slotBuyFab.transform.localScale = new Vector3(1, 1, 1);

                    l_slotBuyFab.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemEnterYes", "GemEnterNo", false);

                    // The panel goes into the first empty one of three popup slots; when all three
                    // are taken it is shown but not registered.
                    if (this.mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 == null)
                    {
                        this.mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 = l_slotBuyFab.GetComponent<csSlotBuyPopup>();
                    }
                    else if (this.mEnemyCreateController.mMainController.mPopupController.mPopupBase_2 == null)
                    {
                        this.mEnemyCreateController.mMainController.mPopupController.mPopupBase_2 = l_slotBuyFab.GetComponent<csSlotBuyPopup>();
                    }
                    else if (this.mEnemyCreateController.mMainController.mPopupController.mPopupBase_3 == null)
                    {
                        this.mEnemyCreateController.mMainController.mPopupController.mPopupBase_3 = l_slotBuyFab.GetComponent<csSlotBuyPopup>();
                    }
                }
                else
                {
                    this.mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3);
                }
            }
            else
            {
                this.mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3);
            }
        }
    }

    /// <summary>
    /// Clears the main controller's popup flag and destroys this popup, so a pending RefreshTime no
    /// longer runs.
    /// </summary>
    public void ButtonActionClose()
    {
        this.mEnemyCreateController.mMainController.mPopupState = false;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Opens the ranking panel, or the nickname panel when there is no usable nickname. An empty
    /// nickname leads to the nickname panel only when GetUniqueKeyCloud returns a non-empty key,
    /// while "-" and "NoName" always do. The ranking panel always takes popup slot 1 and receives
    /// "M" for map 7, "C" otherwise.
    /// </summary>
    public void ButtonActionRankPopup()
    {
        if (this.CheckNetwork())
        {
            string l_Nick = csPlayerSecure.GetInstance().GetString("UserNickName");
            if (l_Nick == string.Empty)
            {
                string l_key = csStringUtill.GetUniqueKeyCloud();

                if (l_key != string.Empty)
                {
                    GameObject l_nickObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
                    l_nickObj.transform.parent = this.mEnemyCreateController.mMainController.mAnchor_Center;
                    l_nickObj.transform.localScale = new Vector3(1, 1, 1);
                    l_nickObj.transform.localPosition = Vector3.zero;
                    l_nickObj.GetComponent<csNickNameCreateController>().mMainController = this.mEnemyCreateController.mMainController;
                    l_nickObj.GetComponent<csNickNameCreateController>().mPopupSate = true;
                }
                else
                {
                    GameObject l_popupFab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
                    l_popupFab.transform.parent = this.mEnemyCreateController.mMainController.mAnchor_Center;
                    l_popupFab.transform.localScale = new Vector3(1, 1, 1);
                    l_popupFab.transform.localPosition = Vector3.zero;

                    this.mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 = l_popupFab.GetComponent<csRankPopupController>();

                    if (this.mMapNumber == 7)
                    {
                        l_popupFab.GetComponent<csRankPopupController>().ShowRankPopup("M");
                    }
                    else
                    {
                        l_popupFab.GetComponent<csRankPopupController>().ShowRankPopup("C");
                    }
                }
            }
            else if (l_Nick == "-" || l_Nick == "NoName")
            {
                GameObject l_nickObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
                l_nickObj.transform.parent = this.mEnemyCreateController.mMainController.mAnchor_Center;
                l_nickObj.transform.localScale = new Vector3(1, 1, 1);
                l_nickObj.transform.localPosition = Vector3.zero;
                l_nickObj.GetComponent<csNickNameCreateController>().mMainController = this.mEnemyCreateController.mMainController;
                l_nickObj.GetComponent<csNickNameCreateController>().mPopupSate = true;
            }
            else
            {
                GameObject l_popupFab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
                l_popupFab.transform.parent = this.mEnemyCreateController.mMainController.mAnchor_Center;
                l_popupFab.transform.localScale = new Vector3(1, 1, 1);
                l_popupFab.transform.localPosition = Vector3.zero;

                this.mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 = l_popupFab.GetComponent<csRankPopupController>();

                if (this.mMapNumber == 7)
                {
                    l_popupFab.GetComponent<csRankPopupController>().ShowRankPopup("M");
                }
                else
                {
                    l_popupFab.GetComponent<csRankPopupController>().ShowRankPopup("C");
                }
            }
        }
        else
        {
            this.mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3);
        }
    }

    /// <summary>
    /// Checks device reachability only: both reachable states return true, and the final return
    /// covers values outside the three listed cases.
    /// </summary>
    private bool CheckNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                {
                    return false;
                }

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    return true;
                }

            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    return true;
                }
        }

        return false;
    }
}

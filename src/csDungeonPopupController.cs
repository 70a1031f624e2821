/*
 * Runs a dungeon entry popup that shows gems, the wanted target and dungeon tickets, and opens the
 * wanted, dragon, PvP, charge and rank panels. Tickets refill one per mEndTime seconds of server
 * time; the count and timer are stored as prefixed strings ("Count_n", "Time_n") in
 * csPlayerSecure, so they survive the popup closing. TicketSetting and TicketCountAdd decide
 * whether a refill is still pending. TicketTimeSetting works out the elapsed seconds from the
 * stored start time, and TimeRefresh then counts one second at a time by rescheduling itself with
 * Invoke until a ticket is earned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csDungeonPopupController : csPopupBase
{
    public csWantedEnterController mWantedController;
    public GameObject mSelectBaseObj;
    public GameObject mDragonBaseObj;

    public UILabel mTimeLabel;
    public UILabel mCountLabel;

	public GameObject mWantedClearObj;
	public UILabel mWantedTypeLabel;

	public UISprite mWantedSprite;
	public UISprite mDragonSprite;

	public GameObject mPvpBaseObj;
	public UILabel mGemLabel;

	/// <summary>
	/// Seconds elapsed in the current refill cycle, from 0 up to mEndTime.
	/// </summary>
	private int mIngTime;
	/// <summary>
	/// Seconds needed to earn one ticket, which is two hours; TimeLabelSetting counts down from
	/// this.
	/// </summary>
	private int mEndTime = 7200;
	/// <summary>
	/// String copy of mTicketMax that TicketSetting parses, so TicketMaxSetting must update both.
	/// </summary>
	private string mStrTicketMax = "3";
    private int mTicketMax = 3;

	private string mWantedKey = string.Empty;

    public void RefreshCharge()
    {
		mGemLabel.text = csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem");
        if(mMainController != null)
        {
            mMainController.RefreshCharge();
        }
    }

    /// <summary>
    /// WantedSetting relies on mWantedKey, so the key is read before it is called. TicketMaxSetting
    /// must raise the maximum before TicketSetting compares the stored count against it.
    /// </summary>
    public void OnEnable()
    {
		string sprite = csPlayerSecure.GetInstance ().GetString ("DragonDungeonType");
		mDragonSprite.spriteName = "Ui_Dragon_" + sprite;

		mWantedKey = csPlayerSecure.GetInstance ().GetString ("WantedKey");
		WantedSetting ();
		TicketMaxSetting ();
        RefreshCharge();
    }

	private void WantedSetting()
	{
		// Only the five keys below get a type label; any other key leaves the label empty.
		Dictionary<string, string> info =  csPlayerInfoManager.GetInstance ().GetXmlData ("Hero", mWantedKey);
		mWantedSprite.spriteName = info ["Icon"];
		string typeLabel = string.Empty;
		if(mWantedKey == "Hero_78")
		{
			typeLabel = LO.UILabelString("Text_1_559");
		}
		else if(mWantedKey == "Hero_81")
		{
			typeLabel = LO.UILabelString("Text_1_557");
		}
		else if(mWantedKey == "Hero_80")
		{
			typeLabel = LO.UILabelString("Text_1_560");
		}
		else if(mWantedKey == "Hero_77")
		{
			typeLabel = LO.UILabelString("Text_1_561");
		}
		else if(mWantedKey == "Hero_79")
		{
			typeLabel = LO.UILabelString("Text_1_558");	
		}
		mWantedTypeLabel.text = typeLabel;
	}

	public void ButtonActionWantedEnter()
	{
		mWantedController.mMainController = this.mMainController;
		mWantedController.gameObject.SetActive (true);
		mSelectBaseObj.SetActive (false);
	}

	public void ButtonActionDragonEnter()
	{
		mDragonBaseObj.SetActive (true);
		mSelectBaseObj.SetActive (false);
	}

    public void ButtonActionPvpEnter()
    {
        string eventStart = csPlayerSecure.GetInstance().GetString("EVENT_PVPENTER");
        // The PvP panel opens only when this flag is not "Y" and a cloud key exists; otherwise the
        // button does nothing.
        if(eventStart != "Y")
        {
            string uniqueKey = csStringUtill.GetUniqueKeyCloud();
            if(uniqueKey != string.Empty)
            {
                mPvpBaseObj.GetComponent<csPvpEnterController>().mMainController = this.mMainController;
                mPvpBaseObj.SetActive (true);
                mSelectBaseObj.SetActive (false);
            }
        }
	}

    /// <summary>
    /// Receives the answer from the purchase popup opened by ButtonActionChargeTicket. Only
    /// "TicketChargeYes" with a working network is handled.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "TicketChargeYes" && csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            // The running countdown is stopped and both timer keys are zeroed, so the bought
            // ticket starts a fresh refill cycle instead of carrying over partial progress.
            if (IsInvoking("TimeRefresh"))
            {
                CancelInvoke("TimeRefresh");
            }
			csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_0");
			csPlayerSecure.GetInstance().SetString("DungeonTicketStartServerTime", "Time_0");
			// The deduction uses the same 30-gem price that ButtonActionChargeTicket checked
			// before opening the popup.
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "30", false);
            RefreshCharge();
            TicketCountAdd();
            mMainController.RefreshCharge();
        }
    }

    public void ButtonActionChargeTicket()
    {
        if(csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");

            int charge = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            int priceInt = 30;

            // Two checks run before the confirmation popup is shown: enough gems, and a count
            // still below the maximum. Each failure shows its own system message instead.
            if (charge >= priceInt)
            {
                string ticketCount = csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
                ticketCount = ticketCount.Replace("Count_", string.Empty);

                int countInt = int.Parse(ticketCount);

                if (countInt < mTicketMax)
                {
                    GameObject popupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
                    popupObj.transform.parent = mMainController.mAnchor_Center;
                    popupObj.transform.position = Vector3.zero;
                    popupObj.transform.localScale = new Vector3(1, 1, 1);

                    popupObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "TicketChargeYes", "TicketChargeNo");
                    // The popup is stored in the first empty slot of the three. If all three are
                    // occupied it is still shown but not registered.
                    if (mMainController.mPopupController.mPopupBase_1 == null)
                    {
                        mMainController.mPopupController.mPopupBase_1 = popupObj.GetComponent<csSlotBuyPopup>();
                    }
                    else if (mMainController.mPopupController.mPopupBase_2 == null)
                    {
                        mMainController.mPopupController.mPopupBase_2 = popupObj.GetComponent<csSlotBuyPopup>();
                    }
                    else if (mMainController.mPopupController.mPopupBase_3 == null)
                    {
                        mMainController.mPopupController.mPopupBase_3 = popupObj.GetComponent<csSlotBuyPopup>();
                    }
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_568"), 3f);
                }
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
            }
        }
    }

    /// <summary>
    /// An owned upgrade level raises the maximum by Value + level - Value_Add from the item data.
    /// For example, Value 1, level 2 and Value_Add 1 give +2, so the maximum becomes 5.
    /// </summary>
    private void TicketMaxSetting()
	{
		string currentCount = csCashItemInfoManager.GetInstance ().GetItemCount ("Item_2_06_Level");
		if(currentCount != "0")
		{
			int addCount = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_06", "Value"));
			int buyCount = int.Parse (currentCount);
			int addValue = int.Parse (csGameInfoController.GetInstance ().GetItemXmlInfo ("GameItem_2", "Item_2_06", "Value_Add"));
			addCount = addCount + buyCount - addValue;
			mTicketMax += addCount;
			mStrTicketMax = mTicketMax.ToString ();
		}
		TicketSetting ();
	}

	private void TicketTimeReset()
	{
		csPlayerSecure.GetInstance ().SetString ("DungeonTicketIngTime", "Time_0");
		csPlayerSecure.GetInstance ().SetString ("DungeonTicketStartServerTime", "Time_0");
	}

	public void TicketSetting()
	{
		string ticketCount = csPlayerSecure.GetInstance ().GetString ("DungeonTicketCount");
		ticketCount = ticketCount.Replace ("Count_", string.Empty);

		// A missing count is treated as a full stock of 3 and written back, so later reads find a
		// number.
		if(ticketCount == string.Empty)
		{
            csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_3");
			ticketCount = "3";
		}
			
		int countInt = int.Parse (ticketCount);
		int maxCheck = int.Parse (mStrTicketMax);

		// Below the maximum the refill timer runs. At or above it the timer is cleared and shows
		// 00:00:00.
		if (countInt < maxCheck)
		{
            TicketTimeSetting();
		}
		else
		{
			mTimeLabel.text = "00:00:00";
			TicketTimeReset ();
		}
        mCountLabel.text = ticketCount + "/" + mTicketMax;
	}

	/// <summary>
	/// Adds _count tickets, clamped at mTicketMax. For example, count 2 with max 3 plus 2 gives 4,
	/// which is stored as 3 and stops the timer. Below the maximum it calls TicketTimeSetting
	/// again, so the next cycle starts at once.
	/// </summary>
	private void TicketCountAdd(int _count = 1)
	{
		string ticketCount = csPlayerSecure.GetInstance ().GetString ("DungeonTicketCount");
        ticketCount = ticketCount.Replace("Count_", string.Empty);

        if (ticketCount == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_3");
            ticketCount = "3";
        }

		int countInt = int.Parse (ticketCount);
		countInt += _count;
        if (countInt > mTicketMax)
        {
            countInt = mTicketMax;
        }
        
		csPlayerSecure.GetInstance ().SetString ("DungeonTicketCount", "Count_" + countInt);

		if(countInt < mTicketMax)
		{
			TicketTimeSetting ();
		}
		else
		{
			mTimeLabel.text = "00:00:00";
			TicketTimeReset ();
		}
		mCountLabel.text = countInt.ToString () + "/" + mTicketMax;
	}

	/// <summary>
	/// Rebuilds mIngTime from storage and the current server time, converts any whole elapsed
	/// cycles into tickets, and otherwise starts the per-second countdown.
	/// </summary>
	private void TicketTimeSetting()
	{
		string ticket = csPlayerSecure.GetInstance ().GetString ("DungeonTicketIngTime");
		ticket = ticket.Replace ("Time_", string.Empty);

		string startTime = csPlayerSecure.GetInstance ().GetString ("DungeonTicketStartServerTime");
		startTime = startTime.Replace ("Time_", string.Empty);
		int currentServerTime = csTimerCheckedUtill.GetInstance ().GetTime ();

		if(ticket != string.Empty)
		{
			mIngTime = int.Parse (ticket);
		}
		else
		{
			mIngTime = 0;
		}
		// A negative stored progress is reset to 0 both in memory and in storage.
		if(mIngTime < 0)
		{
			mIngTime = 0;
			csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_0");
		}

		int addCount = 1;
		// With no start time recorded, a new one is stored. Any partial progress is subtracted so
		// the cycle resumes where it stopped. For example, server time 50000 with 600 seconds of
		// progress stores start 49400.
		if(startTime == string.Empty || startTime == "0")
		{
			// If the server time is not positive, no start time is stored and only the stored
			// progress is used.
			if(currentServerTime > 0)
			{
				int timeCheck = 0;
				timeCheck = currentServerTime;
				if(mIngTime != 0 && mIngTime < mEndTime)
				{
					timeCheck -= mIngTime;
				}
				csPlayerSecure.GetInstance ().SetString ("DungeonTicketStartServerTime", "Time_" + timeCheck.ToString ());
			}
		}
		else
		{
			int serverStartTime = int.Parse (startTime);

			// A start time that is negative or later than the current server time cannot be
			// trusted, so the cycle restarts from zero.
			if(serverStartTime < 0 || serverStartTime > currentServerTime)
			{
				serverStartTime = 0;
				mIngTime = 0;
				csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_0");
				csPlayerSecure.GetInstance().SetString ("DungeonTicketStartServerTime", "Time_0");
			}
			else
			{
				mIngTime = currentServerTime - serverStartTime;
				// Several cycles may have passed. For example, 15000 elapsed seconds give addCount
				// 15000 / 7200 = 2.
				if(mIngTime > 7200)
				{
					addCount = mIngTime / mEndTime;
				}
			}
		}

		// The leftover after whole cycles is stored as progress: 15000 - 2 * 7200 = 600. The start
		// time is cleared, and TicketCountAdd then calls this method again, which records a new
		// start of current time minus 600.
		if(mIngTime >= mEndTime)
		{
			int resultTime = 0;
			if(mIngTime > mEndTime)
			{
				resultTime = mIngTime - (mEndTime * addCount);
			}
			csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_" + resultTime.ToString ());
			csPlayerSecure.GetInstance ().SetString ("DungeonTicketStartServerTime", "Time_0");
			TicketCountAdd(addCount);
		}
		else
		{
			// The IsInvoking check keeps a second chain of TimeRefresh calls from starting when
			// one is already pending.
			if(!IsInvoking("TimeRefresh"))
			{
				Invoke ("TimeRefresh", 1);
			}

			TimeLabelSetting (mIngTime);
		}
	}

	/// <summary>
	/// Runs once a second through Invoke. It persists progress on every tick so it can be restored
	/// later, and schedules itself again until mEndTime is reached.
	/// </summary>
	private void TimeRefresh()
	{
		mIngTime++;
		// When the cycle completes, both keys are zeroed before TicketCountAdd. That way, if
		// another cycle follows, TicketTimeSetting starts it from the current server time.
		if(mIngTime >= mEndTime)
		{
			csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_0");
			csPlayerSecure.GetInstance().SetString ("DungeonTicketStartServerTime", "Time_0");
			TicketCountAdd();
		}
		else
		{
			if(!IsInvoking("TimeRefresh"))
			{
				Invoke ("TimeRefresh", 1);
			}
			csPlayerSecure.GetInstance().SetString ("DungeonTicketIngTime", "Time_" + mIngTime);
			TimeLabelSetting (mIngTime);
		}
	}

	/// <summary>
	/// Shows the remaining time mEndTime - _time as hh:mm:ss. The hour part is only 00, 01 or 02,
	/// because the remainder never exceeds 7200. For example, _time 1000 leaves 6200, which shows
	/// "01:" followed by 2600 seconds as 43:20.
	/// </summary>
	private void TimeLabelSetting(int _time)
	{
		int time = mEndTime - _time;
		if(time < 0)
		{
			time = 0;
		}
		if(time >= 3600)
		{
			if(time >= 7200)
			{
				time -= 7200;
				mTimeLabel.text = "02:";
			}
			else
			{
				time -= 3600;
				mTimeLabel.text = "01:";	
			}
		}
		else
		{
			mTimeLabel.text = "00:";	
		}

		int min = time / 60;
		int sec = time % 60;

		string minString = string.Format("{0:D2}", min.ToString());
		string secString = string.Format("{0:D2}", sec.ToString());

		// The length checks pad single digits to two characters. For example, sec 5 becomes "05".
		if (minString.Length == 1)
		{
			minString = "0" + minString;
		}
		if (secString.Length == 1)
		{
			secString = "0" + secString;
		}

		mTimeLabel.text += minString + ":" + secString;
	}

	/// <summary>
	/// Clears the main controller's popup bookkeeping before destroying the object, so another
	/// popup can open afterwards.
	/// </summary>
	public override void ButtonActionClose()
	{
		if (mMainController != null)
		{
			mMainController.mPopupController.ResetState ();
			mMainController.mPopupState = false;
		}

		Destroy(this.gameObject);
	}

    public void ButtonActionRankPopup()
	{
        // Uses the local reachability check rather than csTimerCheckedUtill.
        if (CheckNetwork() == true)
        {
            string nickName = csPlayerSecure.GetInstance().GetString("UserNickName");
            // With no nickname, the nickname creation panel opens only when a cloud key exists.
            // Without a key, the rank panel opens directly.
            if (nickName == string.Empty)
            {
                string uniqueKey = csStringUtill.GetUniqueKeyCloud();
                if (uniqueKey != string.Empty)
                {
                    GameObject nickNameObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
                    nickNameObj.transform.parent = mMainController.mAnchor_Center;
                    nickNameObj.transform.localScale = new Vector3(1, 1, 1);
                    nickNameObj.transform.localPosition = Vector3.zero;

                    nickNameObj.GetComponent<csNickNameCreateController>().mMainController = this.mMainController;
                    nickNameObj.GetComponent<csNickNameCreateController>().mPopupSate = true;

                }
                else
                {
                    GameObject rankPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel");
                    rankPanel.transform.parent = mMainController.mAnchor_Center;
                    rankPanel.transform.localScale = new Vector3(1, 1, 1);
                    rankPanel.transform.localPosition = Vector3.zero;

                    mMainController.mPopupController.mPopupBase_1 = rankPanel.GetComponent<csRankPopupController>();
                    rankPanel.GetComponent<csRankPopupController>().ShowRankPopup("D");
                }
            }
            else if (nickName == "-" || nickName == "NoName")
            {
                GameObject nickNameObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
                nickNameObj.transform.parent = mMainController.mAnchor_Center;
                nickNameObj.transform.localScale = new Vector3(1, 1, 1);
                nickNameObj.transform.localPosition = Vector3.zero;

                nickNameObj.GetComponent<csNickNameCreateController>().mMainController = this.mMainController;
                nickNameObj.GetComponent<csNickNameCreateController>().mPopupSate = true;
            }
            else
            {
                GameObject rankPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel");
                rankPanel.transform.parent = mMainController.mAnchor_Center;
                rankPanel.transform.localScale = new Vector3(1, 1, 1);
                rankPanel.transform.localPosition = Vector3.zero;

                // Overwrites the first popup slot regardless of what it holds.
                mMainController.mPopupController.mPopupBase_1 = rankPanel.GetComponent<csRankPopupController>();
                rankPanel.GetComponent<csRankPopupController>().ShowRankPopup("D");
            }
        }         
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
        }
	}

    /// <summary>
    /// Returns true on carrier data or local network reachability, and false when the device is not
    /// reachable.
    /// </summary>
    private bool CheckNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                // 와이브로 또는 3G망일 경우 수행 코드 
                return true;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                // 와이파이일경우 수행 코드 
                return true;
        }
        return false;
    }
}

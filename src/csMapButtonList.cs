using UnityEngine;

/// <summary>
/// One map-select row. A map in the "Wait" state counts down mWaitTime seconds from the first
/// time it is shown waiting (kept as server time in MapWaitStartTime_<mMapIndex>), then turns
/// "Ready". Row 8 is the gold mine, whose enter popup gets the remaining time.
/// </summary>
public class csMapButtonList : MonoBehaviour
{
	public csMapButtonController mMapController;
	public csGoldMineEnterController mGoldMineEnterPopup;
	public UILabel mTimeLabel;

	/// <summary>
	/// The MapState_ number of this row (row 8 is 10, row 9 is 11, others their row index).
	/// </summary>
	public int mMapIndex;
	public int mWaitTime = 600;

	public void TimeStart()
	{
		string key = "MapWaitStartTime_" + mMapIndex.ToString();
		if (csPlayerSecure.GetInstance().GetString(key) == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString(key, "Time_" + csTimerCheckedUtill.GetInstance().GetTime().ToString());
		}
		if (!IsInvoking("TimeRefresh"))
		{
			TimeRefresh();
		}
	}

	void TimeRefresh()
	{
		int remain = RemainTime();
		mTimeLabel.text = TimeString(remain);
		if (mGoldMineEnterPopup != null)
		{
			mGoldMineEnterPopup.SetTime(TimeString(remain), remain <= 0);
		}
		if (remain > 0 && csPlayerSecure.GetInstance().GetString("MapState_" + mMapIndex.ToString()) == "Wait")
		{
			Invoke("TimeRefresh", 1f);
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("MapWaitStartTime_" + mMapIndex.ToString(), string.Empty);
			if (csPlayerSecure.GetInstance().GetString("MapState_" + mMapIndex.ToString()) == "Wait")
			{
				csPlayerSecure.GetInstance().SetString("MapState_" + mMapIndex.ToString(), "Ready");
				mMapController.RefreshList();
			}
		}
	}

	/// <summary>
	/// Hands the gold mine popup the time left; the mine may be entered when none is left.
	/// </summary>
	public void GoldMineTimeSetting()
	{
		int remain = 0;
		if (csPlayerSecure.GetInstance().GetString("MapState_" + mMapIndex.ToString()) == "Wait")
		{
			TimeStart();
			remain = RemainTime();
		}
		mGoldMineEnterPopup.SetTime(TimeString(remain), remain <= 0);
	}

	int RemainTime()
	{
		string start = csPlayerSecure.GetInstance().GetString("MapWaitStartTime_" + mMapIndex.ToString()).Replace("Time_", string.Empty);
		if (start == string.Empty)
		{
			return 0;
		}
		int remain = mWaitTime - (csTimerCheckedUtill.GetInstance().GetTime() - int.Parse(start));
		if (remain < 0)
		{
			remain = 0;
		}
		return remain;
	}

	string TimeString(int _time)
	{
		return (_time / 60).ToString("00") + ":" + (_time % 60).ToString("00");
	}
}

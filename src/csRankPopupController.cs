/*
 * Shows a ranking popup for one of several ranking types, each named by a one-letter code ("M",
 * "C", "D", "P"). For that type it fetches the player's own rank, a top-five list and a season
 * countdown from a web service. ShowRankPopup or a tab button first sets which tabs are visible,
 * then starts coroutines. Each coroutine requests JSON, turns it into string dictionaries and
 * writes the results into NGUI labels and sprites; the "P" code uses separate PvP endpoints and
 * shows points instead of floor and time. The shared field mType holds the current code and is
 * read both when a request is built and after it returns. The countdown lives in the
 * day/hour/minute/second fields, is counted down once per second by a self-rescheduling Invoke,
 * and is fetched again from the server when it runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csRankPopupController : csPopupBase
{
    /// <summary>
    /// Reward info popup that ButtonActionInfo activates and fills with the current type code.
    /// </summary>
    public csRankRewardInfoPopup mRankInfo;

    // Top Rank UI    
    public UILabel mTimeLabel;

    /// <summary>
    /// These five lists are parallel, so index i of each list belongs to ranking row i. AllRankGet
    /// and PvpAllRankGet write indices 0 through 4, so every list needs at least five entries.
    /// </summary>
    public List<UILabel> mRankNickNameList = new List<UILabel>();
    public List<UILabel> mRankFloorList = new List<UILabel>();
    public List<UILabel> mRankTimeList = new List<UILabel>();
    public List<UILabel> mRankCountList = new List<UILabel>();
    public List<UISprite> mRankSprite = new List<UISprite>();

    // MyRank UI
    public UILabel mMyNickNameLabel;

    /// <summary>
    /// The floor label and the count label share one spot, and each refresh activates exactly one
    /// of them: floor for types other than "D" and "P", count for "D" and "P".
    /// </summary>
    public UILabel mMyFloorLabel;
    public UILabel mMyTimeLabel;
    public UILabel mMyCountLabel;
    public UILabel mMyPerLabel;

    public UILabel mMyRankLabel;

    // button
    public GameObject mDevilTapObj;

    /// <summary>
    /// RefreshTap activates at most one of the devil, heaven and PvP tab objects for a given type
    /// code.
    /// </summary>
    public GameObject mHeavenTapObj;
    public GameObject mDragonTapObj;
    public GameObject mPvpTapObj;

    // RankInfoData
    private string mType = string.Empty;


    /// <summary>
    /// Remaining season time split into units. ServerTime writes these fields and RefreshTime
    /// counts them down, borrowing from the next larger unit.
    /// </summary>
    private int mDay;
    private int mHour;
    private int mMinute;
    private int mSecond;

    // ---------------------------------------------------------------------
    // Name : ShowRankPopup()
    // Desc : Show RankPopup
    // ---------------------------------------------------------------------
    public void ShowRankPopup(string _type)
    {
        // Tap Refresh
        RefreshTap(_type);

        // 나의 랭킹정보를 회전
        MyRankRefresh(_type);

        // 전체 랭킹 정보 회전
        AllRankRefresh(_type);

        //시즌 종료 시간 받기
        ServerTimeGet();
    }

    // ---------------------------------------------------------------------
    // Name : RefreshTap()
    // Desc : Change Tap
    // ---------------------------------------------------------------------
    public void RefreshTap(string _type)
    {
        // "D" deactivates all three tab objects. A code matching none of the four branches leaves
        // every tab unchanged.
        if (_type == "M")
        {
            mDevilTapObj.SetActive(true);
            mHeavenTapObj.SetActive(false);
            mPvpTapObj.SetActive(false);
        }
        else if (_type == "C")
        {
            mDevilTapObj.SetActive(false);
            mHeavenTapObj.SetActive(true);
            mPvpTapObj.SetActive(false);
        }
        else if (_type == "D")
        {
            mDevilTapObj.SetActive(false);
            mHeavenTapObj.SetActive(false);
            mPvpTapObj.SetActive(false);
        }
        else if (_type == "P")
        {
            mDevilTapObj.SetActive(false);
            mHeavenTapObj.SetActive(false);
            mPvpTapObj.SetActive(true);
        }
    }

    /// <summary>
    /// RankCheck
    /// </summary>
    public void ServerTimeGet()
    {
        // Runs as a coroutine so the frame is not blocked while waiting. When it finishes, the
        // countdown label is drawn and a new RefreshTime chain starts.
        StartCoroutine(ServerTime());
    }

    public IEnumerator ServerTime()
    {
        // The response is expected to be a JSON object whose NEXT_RANK_REMAINING_TIME value is a
        // whole number of seconds.
        WWW www = new WWW("http://api.game.example:8888/rank/rankInfo");

        // Suspends the coroutine until the download completes; the lines below run on a later
        // frame.
        yield return www;

        JSONObject JsonTemp = new JSONObject(www.text);

        // Values are then read by key, so a response without the expected key throws and ends the
        // coroutine before the label is set.
        Dictionary<string, string> Info = JsonTemp.ToDictionary();

        //시즌 종료 까지 남은 시간
        int AllTime = int.Parse(Info["NEXT_RANK_REMAINING_TIME"]);

        //24시 이상
        if (AllTime >= 86400)
        {
            // Splits whole days off first. Example: 90061 seconds gives mDay 1, leaving 3661; that
            // gives 1 hour, leaving 61; then 1 minute and 1 second.
            int TempTime = AllTime;

            mDay = AllTime / 86400;

            TempTime -= 86400 * mDay;

            mHour = TempTime / 3600;

            TempTime -= 3600 * mHour;

            mMinute = TempTime / 60;

            mSecond = TempTime % 60;
        }
        else
        {
            // Under a day the split is the same with zero days. Example: 3725 seconds gives 1
            // hour, 2 minutes and 5 seconds.
            mDay = 0;

            int TempTime = AllTime;

            mHour = TempTime / 3600;

            TempTime -= 3600 * mHour;

            mMinute = TempTime / 60;

            mSecond = TempTime % 60;
        }

        // Seconds are tracked but not displayed; the label shows only days, hours and minutes.
        string StrDay = mDay.ToString();
        string StrHour = mHour.ToString();
        string StrMinute = mMinute.ToString();

        //시간이 한자리니 두자리로 바꾸기
        if (StrHour.Length == 1)
        {
            StrHour = "0" + StrHour;
        }

        if (StrMinute.Length == 1)
        {
            StrMinute = "0" + StrMinute;
        }

        // Example: 1 day, 1 hour, 1 minute becomes "1", then the localized text for key
        // Text_1_439, then " 01:01".
        mTimeLabel.text = StrDay + LO.UILabelString("Text_1_439") + " " + StrHour + ":" + StrMinute;

        // Cancels a pending tick first. Otherwise a second ServerTime call would start another
        // self-rescheduling chain, and the countdown would run at double speed.
        if (IsInvoking("RefreshTime") == true)
        {
            CancelInvoke("RefreshTime");
        }

        // A single delayed call; RefreshTime schedules each later tick itself.
        Invoke("RefreshTime", 1);//1초 간격으로 sec를 refresh
    }

    /// <summary>
    /// Counts down one second, borrowing through the units like an odometer. The label is redrawn
    /// only when a minute boundary is crossed, because seconds are not shown.
    /// </summary>
    private void RefreshTime()
    {
        if (mSecond > 0)
        {
            mSecond--;
        }
        else
        {
            // Seconds wrap to 59 and one minute is borrowed; every display refresh happens inside
            // this branch.
            mSecond = 59;

            if (mMinute > 0)
            {
                mMinute--;
            }
            else
            {
                mMinute = 59;

                if (mHour > 0)
                {
                    mHour--;
                }
                else
                {
                    // Hours wrap to 23 because a day holds 24 hours, and one day is borrowed.
                    mHour = 23;

                    if (mDay > 0)
                    {
                        mDay--;
                    }
                    else
                    {
                        // Every unit was zero, so the season time has run out. The time is fetched
                        // again, and the method returns without rescheduling because ServerTime
                        // starts its own tick chain and overwrites the wrapped values.
                        ServerTimeGet();

                        return;
                    }

                }
            }

            // Example: going from 0 days 1:00:00 down one second gives 0:59:59, and the label
            // reads "0" + text + " 00:59".
            string StrDay = mDay.ToString();
            string StrHour = mHour.ToString();
            string StrMinute = mMinute.ToString();

            //시간이 한자리니 두자리로 바꾸기
            if (StrHour.Length == 1)
            {
                StrHour = "0" + StrHour;
            }

            if (StrMinute.Length == 1)
            {
                StrMinute = "0" + StrMinute;
            }

            mTimeLabel.text = StrDay + LO.UILabelString("Text_1_439") + " " + StrHour + ":" + StrMinute;
        }

        // Reached on every path except the refetch, which keeps exactly one tick pending.
        Invoke("RefreshTime", 1);
    }

    // ---------------------------------------------------------------------
    // Name : MyRankRefresh()
    // Desc : 나의 정보를 Refresh
    // ---------------------------------------------------------------------
    /// <summary>
    /// MyRank
    /// </summary>
    public void MyRankRefresh(string _type)
    {
        // Stores the code that the coroutine reads after its request returns.
        mType = _type;

        // Only "P" goes to the PvP endpoint. Every other code, including unknown ones, goes to the
        // general rank endpoint.
        if (mType != "P")
        {
            StartCoroutine(MyRankGet());
        }
        else if (mType == "P")
        {
            StartCoroutine(PvpMyRankGet());
        }
    }

    public IEnumerator MyRankGet()
    {
        Debug.Log("MyRankGet Start ====== " + csStringUtill.GetUniqueKeyCloud());

        // The query carries the player's unique key and the type code as rankGb.
        var www = new WWW("http://api.game.example:8888/rank/checkRank?userId=" + csStringUtill.GetUniqueKeyCloud() + "&rankGb=" + mType);

        yield return www;

        JSONObject JsonTemp = new JSONObject(www.text);

        Dictionary<string, string> Info = JsonTemp.ToDictionary();

        // The nickname comes from local storage and is written before the status check. Only the
        // no-data branch later overwrites it with "-".
        mMyNickNameLabel.text = csPlayerSecure.GetInstance().GetString("UserNickName");

        // Status "1" carries full ranking data, "2" has no ranking entry, and any other value is
        // handled as having neither.
        if (Info["status"] == "1")
        {
            Debug.Log("MyRankGet Status == 1");

            // For "D", the RANK_FLOOR value is shown in the count label without a time. Other
            // types show floor plus clear time.
            if (mType != "D")
            {
                mMyFloorLabel.gameObject.SetActive(true);
                mMyCountLabel.gameObject.SetActive(false);

                mMyFloorLabel.text = Info["RANK_FLOOR"] + LO.UILabelString("Text_1_145");

                //Time
                int ClearTime = int.Parse(Info["RANK_TIME"]);

                // Example: RANK_TIME 125 gives 2 minutes and 5 seconds. The Length checks below
                // pad single digits, so the label reads "/ 02:05".
                int nMinute = ClearTime / 60;
                int nSecond = (ClearTime % 60);

                string minute = string.Format("{0:D2}", nMinute.ToString());
                string second = string.Format("{0:D2}", nSecond.ToString());

                if (minute.Length == 1)
                {
                    minute = "0" + minute;
                }

                if (second.Length == 1)
                {
                    second = "0" + second;
                }

                mMyTimeLabel.text = "/ " + minute + ":" + second;
            }
            else
            {
                mMyFloorLabel.gameObject.SetActive(false);
                mMyCountLabel.gameObject.SetActive(true);

                mMyCountLabel.text = Info["RANK_FLOOR"] + LO.UILabelString("Text_1_145");
            }

            //퍼센트
            float TempPer = float.Parse(Info["PERSENTAGE"]);

            // The percentage is truncated toward zero, then raised from 0 to 1. Example: 0.4 shows
            // "In Top1%" rather than 0%.
            int Per = (int)TempPer;

            if (Per == 0)
            {
                Per = 1;
            }

            mMyPerLabel.text = "In Top" + Per.ToString() + "%";

            //Rank
            mMyRankLabel.text = "[D1C49AFF]My Rank[-] [D4B542FF]" + Info["RANK"];
        }
        else if (Info["status"] == "2")     //랭킹 데이터는 없고 닉네임 확인 데이터는 있고 
        {
            // Placeholders use the same floor/count switch as the status "1" branch, so the layout
            // does not shift between states.
            if (mType != "D")
            {
                mMyFloorLabel.gameObject.SetActive(true);
                mMyCountLabel.gameObject.SetActive(false);

                mMyFloorLabel.text = "-" + LO.UILabelString("Text_1_145");
                mMyTimeLabel.text = "/ 00:00";
            }
            else
            {
                mMyFloorLabel.gameObject.SetActive(false);
                mMyCountLabel.gameObject.SetActive(true);

                mMyCountLabel.text = "0" + LO.UILabelString("Text_1_145");
            }

            mMyPerLabel.text = "In Top - %";

            //Rank
            mMyRankLabel.text = "[D1C49AFF]My Rank[-] [D4B542FF]-[-]";
        }
        else                           //둘 다 없을때
        {
            // No data at all, so the locally stored nickname set above is replaced with a dash.
            mMyNickNameLabel.text = "-";

            if (mType != "D")
            {
                mMyFloorLabel.gameObject.SetActive(true);
                mMyCountLabel.gameObject.SetActive(false);

                mMyFloorLabel.text = "-" + LO.UILabelString("Text_1_145");
                mMyTimeLabel.text = "/ 00:00";
            }
            else
            {
                mMyFloorLabel.gameObject.SetActive(false);
                mMyCountLabel.gameObject.SetActive(true);

                mMyCountLabel.text = "0" + LO.UILabelString("Text_1_145");
            }

            mMyPerLabel.text = "In Top - %";

            //Rank
            mMyRankLabel.text = "[D1C49AFF]My Rank[-] [D4B542FF]-[-]";
        }
    }

    /// <summary>
    /// PvpMyRank Check
    /// </summary>
    public IEnumerator PvpMyRankGet()
    {
        // PvP own-rank request. The response holds a "status" field and a "result" array whose
        // first element describes the player.
        var www = new WWW("http://api.game.example:8888/pvp/getPvpRank?userId=" + csStringUtill.GetUniqueKeyCloud() + "&thType=N");

        yield return www;

        JSONObject JsonTemp = new JSONObject(www.text);

        // Info stays null when the result array is empty, and only the status "1" branch reads
        // from it.
        Dictionary<string, string> Info = JsonTemp.GetField("result").list.Count > 0 ? JsonTemp.GetField("result")[0].ToDictionary() : null;

        // ToString on a string JSON value includes its quotes, so they are stripped before
        // comparing with "1" and "2".
        string State = JsonTemp.GetField("status").ToString().Replace("\"", "");

        mMyNickNameLabel.text = csPlayerSecure.GetInstance().GetString("UserNickName");

        if (State == "1")
        {
            mMyFloorLabel.gameObject.SetActive(false);
            mMyCountLabel.gameObject.SetActive(true);

            // The PvP view always uses the count label and shows points with a "P" suffix.
            mMyCountLabel.text = Info["POINT"] + "P";

            //퍼센트
            float TempPer = float.Parse(Info["PERSENTAGE"]);

            int Per = (int)TempPer;

            if (Per == 0)
            {
                Per = 1;
            }

            // For PvP, the percent label shows the localized grade text chosen from GRADE_KEY
            // instead of a number.
            mMyPerLabel.text = "In Top" + RankKeyConverter(Info["GRADE_KEY"]);

            //Rank
            mMyRankLabel.text = "[D1C49AFF]My Rank[-] [D4B542FF]" + Info["RANK"];
        }
        else if (State == "2")     //랭킹 데이터는 없고 닉네임 확인 데이터는 있고 
        {
            mMyFloorLabel.gameObject.SetActive(false);
            mMyCountLabel.gameObject.SetActive(true);

            mMyCountLabel.text = "0P";
            mMyPerLabel.text = "In Top -";

            //Rank
            mMyRankLabel.text = "[D1C49AFF]My Rank[-] [D4B542FF]-[-]";
        }
        else                           //둘 다 없을때
        {
            mMyNickNameLabel.text = "-";

            mMyFloorLabel.gameObject.SetActive(false);
            mMyCountLabel.gameObject.SetActive(true);

            mMyCountLabel.text = "0P";
            mMyPerLabel.text = "In Top -";

            //Rank
            mMyRankLabel.text = "[D1C49AFF]My Rank[-] [D4B542FF]-[-]";
        }
    }

    /// <summary>
    /// Maps grade keys "1" through "7" to the localization keys Text_1_757 through Text_1_763. Any
    /// other value, including null, falls through to Text_1_764.
    /// </summary>
    string RankKeyConverter(string _grade)
    {
        if (_grade == "1")
        {
            return LO.UILabelString("Text_1_757");
        }
        else if (_grade == "2")
        {
            return LO.UILabelString("Text_1_758");
        }
        else if (_grade == "3")
        {
            return LO.UILabelString("Text_1_759");
        }
        else if (_grade == "4")
        {
            return LO.UILabelString("Text_1_760");
        }
        else if (_grade == "5")
        {
            return LO.UILabelString("Text_1_761");
        }
        else if (_grade == "6")
        {
            return LO.UILabelString("Text_1_762");
        }
        else if (_grade == "7")
        {
            return LO.UILabelString("Text_1_763");
        }
        else
        {
            return LO.UILabelString("Text_1_764");
        }
    }

    // ---------------------------------------------------------------------
    // Name : AllRankRefresh()
    // Desc : 전체 랭킹을 Refresh
    // ---------------------------------------------------------------------
    /// <summary>
    /// 전체 랭킹을 Refresh
    /// </summary>
    public void AllRankRefresh(string _type)
    {
        // Sets the same shared code as MyRankRefresh; both are called with the same value, so the
        // order between them does not matter.
        mType = _type;

        if (mType != "P")
        {
            StartCoroutine(AllRankGet());
        }
        else if (mType == "P")
        {
            StartCoroutine(PvpAllRankGet());
        }
    }

    public IEnumerator AllRankGet()
    {
        // The response is expected to be a top-level JSON array with one object per ranked player.
        var www = new WWW("http://api.game.example:8888/rank/totalCheck?rankGb=" + mType);

        yield return www;

        JSONObject JsonTemp = new JSONObject(www.text);

        List<Dictionary<string, string>> JsonList = new List<Dictionary<string, string>>();

        for (int i = 0; i < JsonTemp.list.Count; i++)
        {
            JSONObject JsonLisTemp = JsonTemp.list[i];

            Dictionary<string, string> Temp = JsonLisTemp.ToDictionary();

            JsonList.Add(Temp);
        }

        //Renewal
        for (int i = 0; i < JsonList.Count; i++)
        {
            // A null entry discards the whole list. The placeholder loop below then overwrites all
            // five rows, including any already written.
            if (JsonList[i] == null)
            {
                JsonList.Clear();

                break;
            }

            // The rank number picks the icon. For example, RANK "3" gives sprite "Ui_Icon_Rank3".
            int Rank = int.Parse(JsonList[i]["RANK"]);

            mRankSprite[i].spriteName = "Ui_Icon_Rank" + Rank.ToString();

            string Nick = JsonList[i]["USER_NICK"];

            // An empty nickname is shown as "-". Otherwise it goes through
            // csStringUtill.DecodeEncodedNonAsciiCharacters before display.
            if (Nick != string.Empty)
            {
                Nick = csStringUtill.DecodeEncodedNonAsciiCharacters(Nick);
            }
            else
            {
                Nick = "-";
            }

            mRankNickNameList[i].text = Nick;

            if (mType != "D")
            {
                mRankFloorList[i].gameObject.SetActive(true);
                mRankCountList[i].gameObject.SetActive(false);

                mRankFloorList[i].text = JsonList[i]["RANK_FLOOR"] + LO.UILabelString("Text_1_145");

                //Time
                int ClearTime = int.Parse(JsonList[i]["RANK_TIME"]);

                // The same minute/second split and padding as for the player's own time. For
                // example, 61 seconds becomes "/ 01:01".
                int nMinute = ClearTime / 60;
                int nSecond = (ClearTime % 60);

                string minute = string.Format("{0:D2}", nMinute.ToString());
                string second = string.Format("{0:D2}", nSecond.ToString());

                if(minute.Length == 1)
                {
                    minute = "0" + minute;
                }

                if(second.Length == 1)
                {
                    second = "0" + second;
                }

                mRankTimeList[i].text = "/ " + minute + ":" + second;
            }
            else
            {
                mRankFloorList[i].gameObject.SetActive(false);
                mRankCountList[i].gameObject.SetActive(true);

                mRankCountList[i].text = JsonList[i]["RANK_FLOOR"] + LO.UILabelString("Text_1_145");
            }
        }

        // Pads the rest of the fixed five rows. Example: with 3 entries, rows 3 and 4 get
        // placeholders; with 0, all five do.
        if (JsonList.Count != 5)
        {
            for (int i = JsonList.Count; i < 5; i++)
            {
                if (mType != "D")
                {
                    mRankFloorList[i].gameObject.SetActive(true);
                    mRankCountList[i].gameObject.SetActive(false);

                    mRankFloorList[i].text = "-" + LO.UILabelString("Text_1_145");
                }
                else if (mType == "D")
                {
                    mRankFloorList[i].gameObject.SetActive(false);
                    mRankCountList[i].gameObject.SetActive(true);

                    mRankCountList[i].text = "-" + LO.UILabelString("Text_1_145");
                }

                // Placeholder rows reuse the rank 5 icon.
                mRankSprite[i].spriteName = "Ui_Icon_Rank5";

                mRankNickNameList[i].text = "-";
                // The time label is reset on every placeholder row, whether or not it is visible
                // for this type.
                mRankTimeList[i].text = "/ 00:00";
            }
        }
    }

    public IEnumerator PvpAllRankGet()
    {
        // No query parameters; the top list comes from the "result" array of the response object.
        var www = new WWW("http://api.game.example:8888/pvp/getPvpRank");

        yield return www;

        JSONObject JsonTemp = new JSONObject(www.text);

        List<Dictionary<string, string>> JsonList = new List<Dictionary<string, string>>();

        for (int i = 0; i < JsonTemp.GetField("result").list.Count; i++)
        {
            JSONObject JsonLisTemp = JsonTemp.GetField("result").list[i];

            Dictionary<string, string> Temp = JsonLisTemp.ToDictionary();

            JsonList.Add(Temp);
        }

        //Renewal
        for (int i = 0; i < JsonList.Count; i++)
        {
            // Same rule as AllRankGet: a null entry clears the list, so all five rows become
            // placeholders.
            if (JsonList[i] == null)
            {
                JsonList.Clear();

                break;
            }

            int Rank = int.Parse(JsonList[i]["RANK"]);

            mRankSprite[i].spriteName = "Ui_Icon_Rank" + Rank.ToString();

            string Nick = JsonList[i]["USER_NICK"];

            if (Nick != string.Empty)
            {
                Nick = csStringUtill.DecodeEncodedNonAsciiCharacters(Nick);
            }
            else
            {
                Nick = "-";
            }

            mRankNickNameList[i].text = Nick;

            // PvP rows always show points in the count label and hide the floor label.
            mRankFloorList[i].gameObject.SetActive(false);
            mRankCountList[i].gameObject.SetActive(true);

            mRankCountList[i].text = JsonList[i]["POINT"] + "P";
        }

        // PvP placeholders show "0P" instead of a dash.
        if (JsonList.Count != 5)
        {
            for (int i = JsonList.Count; i < 5; i++)
            {
                mRankFloorList[i].gameObject.SetActive(false);
                mRankCountList[i].gameObject.SetActive(true);

                mRankSprite[i].spriteName = "Ui_Icon_Rank5";

                mRankNickNameList[i].text = "-";
                mRankCountList[i].text = "0P";
            }
        }
    }

    // ---------------------------------------------------------------------
    // Name : ButtonActionDevilTap()
    // Desc : 마왕 탭을 눌렀을대 처리
    // ---------------------------------------------------------------------
    /// <summary>
    /// 마왕 탭을 눌렀을대 처리
    /// </summary>
    public void ButtonActionDevilTap()
    {
        // Clicking the tab that is already shown does nothing, which avoids repeat requests.
        // Switching tabs does not refetch the season countdown.
        if (mType != "M")
        {
            RefreshTap("M");
            MyRankRefresh("M");
            AllRankRefresh("M");
        }
    }

    // ---------------------------------------------------------------------
    // Name : ButtonActionHeavenTap()
    // Desc : 히어로 탭을 눌렀을때 처리
    // ---------------------------------------------------------------------
    /// <summary>
    /// 히어로 탭을 눌렀을때 처리
    /// </summary>
    public void ButtonActionHeavenTap()
    {
        // Same guard for the "C" tab.
        if (mType != "C")
        {
            RefreshTap("C");
            MyRankRefresh("C");
            AllRankRefresh("C");
        }
    }

    /// <summary>
    /// Same guard for the PvP tab.
    /// </summary>
    public void ButtonActionPvpTap()
    {
        if (mType != "P")
        {
            RefreshTap("P");
            MyRankRefresh("P");
            AllRankRefresh("P");
        }
    }

    // ---------------------------------------------------------------------
    // Name : ButtonActionInfo()
    // Desc : Info button 누를때의 처리
    // ---------------------------------------------------------------------
    /// <summary>
    /// Info button 누를때의 처리
    /// </summary>
    public void ButtonActionInfo()
    {
        // The info popup is activated before it is filled, and it receives the most recently
        // requested type.
        mRankInfo.gameObject.SetActive(true);
        mRankInfo.ShowRewardInfo(mType);
    }

    // ---------------------------------------------------------------------
    // Name : ButtonActionClose()
    // Desc : 랭킹 다이얼로그 닫기
    // ---------------------------------------------------------------------
    /// <summary>
    /// 닫기
    /// </summary>
    public override void ButtonActionClose()
    {
        // mMainController is optional. When present, its popup controller state is reset before
        // this popup object is destroyed.
        if (mMainController != null)
            mMainController.mPopupController.ResetState();

        Destroy(gameObject);
    }
}

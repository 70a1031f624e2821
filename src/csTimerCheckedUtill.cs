/*
 * Keeps a persistent, lazily created singleton clock based on a server timestamp. Until a
 * timestamp arrives it asks the web API every mGetServerTime seconds. After that it advances
 * mServerTime by whole seconds of real time and saves it under "ServerTime". The same tick also
 * runs the dove countdown, which creates the black dove once it ends, and a usage counter that
 * opens the macro popup. CheckNetwork reports reachability and shows a message when offline.
 */
using UnityEngine;
using System.Collections;

public class csTimerCheckedUtill : MonoBehaviour
{
    public csMainGameController mMainController;

    /// <summary>
    /// Server time in seconds, advanced locally after the first fetch.
    /// </summary>
    public int mServerTime;
    /// <summary>
    /// False until a timestamp is received; it selects fetching or ticking in Update.
    /// </summary>
    public bool mUpdate;
    /// <summary>
    /// realtimeSinceStartup at the last tick or fetch attempt.
    /// </summary>
    public float mUpdateTime;

    public float mTime = 1.0f;
    public float mGetServerTime = 30.0f;
    /// <summary>
    /// Length of the dove countdown in seconds; 0 means no countdown is running.
    /// </summary>
    public int mDoveCreateTime = 0;
    /// <summary>
    /// Server time when the countdown started; a negative value means it starts on the next tick.
    /// </summary>
    public int mDoveStartTime = 0;

    public bool mPause = false;

    /// <summary>
    /// Seconds counted toward the macro popup, which opens once this reaches mMacroPopupEndTime.
    /// </summary>
    public int  mMacroPoupIngTime = 0;
    public int mMacroPopupEndTime = 1800;
    public bool mMacroPopupState = true;

    public static csTimerCheckedUtill _instance = null;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csTimerCheckedUtill GetInstance()
    {
        if (_instance == null)
        {
            GameObject GO = new GameObject("TimerCheckedUtill");
            GO.AddComponent<csTimerCheckedUtill>();
            _instance = GO.GetComponent<csTimerCheckedUtill>();
            // CustomInit runs only when the instance is first created, so the dove timer is
            // restored once per run.
            _instance.CustomInit();
        }
        return _instance;
    }

    public void CustomInit()
    {
        string data = csPlayerSecure.GetInstance().GetString("DoveStartServerTime");

        // The dove timer is restored only if a start time was saved; a missing or zero length
        // defaults to 300 s and is written back.
        if (data != string.Empty)
        {
            data = data.Replace("Time_" , string.Empty);
            mDoveStartTime = int.Parse(data);

            data = csPlayerSecure.GetInstance().GetString("DoevCreateTime");
            data = data.Replace("Time_" , string.Empty);

            if(data == "0" || data == string.Empty)
            {
                data = "300";
                csPlayerSecure.GetInstance().SetString("DoevCreateTime", "Time_300");
            }

            mDoveCreateTime = int.Parse(data);
        }
    }

	// Update is called once per frame
	void Update () {

        if (mUpdate)
        {
            float value = Time.realtimeSinceStartup - mUpdateTime;

            if(value >= mTime)
            {
                // Nothing here resets the counter, so once the limit is reached the popup is
                // requested on every tick while mMacroPopupState stays true.
                if(mMacroPoupIngTime >= mMacroPopupEndTime)
                {
                    if (mMainController != null && mMacroPopupState)
                    {
                        mMainController.mPopupState = true;
                        mMainController.MacroPopupCreate();
                    }
                }

                else
                {
                    // Both times are truncated before subtracting, e.g. 10.9 and 9.2 add 1 second.
                    mMacroPoupIngTime += (int)Time.realtimeSinceStartup - (int)mUpdateTime;
                }

                mPause = false;

                // Only whole seconds are added and mUpdateTime is reset, so a 1.3 s gap adds 1 and
                // the 0.3 s is dropped.
                mServerTime += (int) value;

                if (mDoveCreateTime != 0)
                {
                    // A negative start is replaced by the current server time and saved, so the
                    // countdown begins now.
                    if (mDoveStartTime < 0)
                    {
                        mDoveStartTime = mServerTime;
                        csPlayerSecure.GetInstance().SetString("DoveStartServerTime", "Time_" + mDoveStartTime.ToString());
                    }

                    // The difference is taken as an absolute value. For example, length 300, start
                    // 1000 and server time 1120 give 120 elapsed and 180 passed on as remaining.
                    int distTime = mServerTime - mDoveStartTime;

                    if(distTime < 0)
                    {
                        distTime *= -1;
                    }

                    if (mMainController != null)
                    {
                        mMainController.SettingDoveTime(mDoveCreateTime - distTime);                        
                    }

                    // When the countdown ends, both values go to 0 to stop it, and the saved
                    // "BlackDoveCreateState" flag makes the dove be created only once.
                    if (distTime >= mDoveCreateTime)
                    {
                        mDoveCreateTime = 0;
                        mDoveStartTime = 0;

                        string state = csPlayerSecure.GetInstance().GetString("BlackDoveCreateState");

                        if(state != "Y")
                        {
                            csPlayerSecure.GetInstance().SetString("BlackDoveCreateState" , "Y");
                            GameObject Main = GameObject.Find("MainController");
                            
                            if (Main != null)
                            {
                                Main.GetComponent<csMainGameController>().BlackDoveCreate();
                            }
                        }
                    }
                }

                csPlayerSecure.GetInstance().SetString("ServerTime", "Time_" + mServerTime.ToString());
                mUpdateTime = Time.realtimeSinceStartup;
            }
        }

        else
        {
            float value = Time.realtimeSinceStartup - mUpdateTime;

            // mUpdateTime starts at 0, so the first request goes out once 30 s have passed since
            // startup, then every 30 s until one succeeds.
            if (value >= mGetServerTime)
            {
                mUpdateTime = Time.realtimeSinceStartup;
                GetServerTime();
            }
        }
	}

    public bool CheckNetwork()
    {
        // Carrier data and local network both count as online; anything else shows a message, if a
        // controller is set, and returns false.
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
            default:
                if (mMainController != null)
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
                }
                
                return false;
        }
    }

    public void GetServerTime()
    {
        StartCoroutine(GetTimeFormServer());
    }

    public IEnumerator GetTimeFormServer()
    {
        WWW www = new WWW("http://api.game.example:8888/util/timestamp");

        yield return www;

        // A timestamp is accepted only while mServerTime is still 0, so later responses cannot
        // overwrite a running clock.
        if (www.text != string.Empty && mServerTime == 0)
        {
            Valvivel.JSON.JSONObject Json = new Valvivel.JSON.JSONObject(www.text, Valvivel.JSON.JSONObject.Type.OBJECT, false, false);
            // The TIMESTAMP field is read as text with its quotes removed and must parse as an
            // integer.
            string ServerTime = Json.GetField("TIMESTAMP").ToString().Replace("\"", string.Empty);

            Debug.Log("ServerTimeGet ======= " + ServerTime);

            mServerTime = int.Parse(ServerTime);

            // From now on Update ticks instead of fetching.
            mUpdate = true;

            csPlayerSecure.GetInstance().SetString("ServerTime", "Time_" + ServerTime);

            GameObject Main = GameObject.Find("MainController");

            if (Main != null)
            {
                Main.GetComponent<csMainGameController>().HeroDieTimeSetting();
            }
        }
    }

    void OnApplicationPause(bool _pause)
    {
        if(_pause)
        {
            // The pause flag is set only when the clock is running, for GetTime to catch up later.
            if(mUpdate)
            {
                mPause = true;
            }
        }
    }

    public int GetTime()
    {
        // After a pause, the real time since the last tick is added once before returning, e.g.
        // 120 s adds 120; the flag is then cleared, and a normal tick clears it as well.
        if(mPause && mUpdate)
        {
            mPause = false;
            float value = Time.realtimeSinceStartup - mUpdateTime;

            if(value >= mTime)
            {
                mServerTime += (int)value;
                csPlayerSecure.GetInstance().SetString("ServerTime", "Time_" + mServerTime.ToString());
                mUpdateTime = Time.realtimeSinceStartup;

            }
        }
        return mServerTime;
    }

    public int GetDoveStartTime()
    {
        return mDoveStartTime;
    }

    public int GetDoveEndTime()
    {
        return mDoveCreateTime;
    }
}

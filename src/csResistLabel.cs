/*
 * Shows short-lived info: physical and magic resistance panels, and countdown labels for hero
 * speed-up and automatic box opening. Each is hidden again one second after being shown, through a
 * delayed Invoke. The physical and magic panels exclude each other: showing one hides the other
 * and cancels its pending hide. The countdowns read elapsed seconds stored in csPlayerSecure as
 * "Time_"-prefixed strings, subtract them from an end value and show the rest as HH:MM.
 */
using UnityEngine;

public class csResistLabel : MonoBehaviour
{
    public GameObject mPhysicalObj = null;
    public GameObject mMagicObj = null;

    public UILabel mSpeedUpLabel = null;
    public UILabel mAutoBoxOpenLabel = null;

    public void ButtonActionPhysical()
    {
        mPhysicalObj.SetActive(true);
        mMagicObj.SetActive(false);

        // Cancelling the magic hide stops it from firing later against an object that is already
        // hidden.
        if (IsInvoking("MagicDisable"))
        {
            CancelInvoke("MagicDisable");
        }

        // The pending hide is not restarted, so pressing again within the second does not extend
        // the display; it still hides one second after the first press.
        if (!IsInvoking("PhysicalDisable"))
        {
            Invoke("PhysicalDisable", 1.0f);
        }        
    }

    public void ButtonActionMagic()
    {
        mPhysicalObj.SetActive(false);
        mMagicObj.SetActive(true);

        if (IsInvoking("PhysicalDisable"))
        {
            CancelInvoke("PhysicalDisable");
        }

        if (!IsInvoking("MagicDisable"))
        {
            Invoke("MagicDisable", 1.0f);
        }
    }

    void PhysicalDisable()
    {
        mPhysicalObj.SetActive(false);
    }

    void MagicDisable()
    {
        mMagicObj.SetActive(false);
    }


    public void ButtonActionSpeedUpTime()
    {
        mSpeedUpLabel.gameObject.SetActive(true);

        string state = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState_Always");

        // A stored "Y" marks the speed-up as always on, and the label then shows "00:00".
        if (state != "Y")
        {
            string startTime = csPlayerSecure.GetInstance().GetString("HeroSpeedUpIngTime");
            startTime = startTime.Replace("Time_", string.Empty);

            // A missing start value counts as 0 seconds elapsed; the end value gets no such
            // default and must parse as an integer once the prefix is removed.
            if (startTime == string.Empty)
            {
                startTime = "0";
            }

            int startIngTime= int.Parse(startTime);

            string endTime = csPlayerSecure.GetInstance().GetString("HeroSpeedUpTime");
            endTime = endTime.Replace("Time_", string.Empty);

            int endSpeedUpTime = int.Parse(endTime);

            int resultTime = endSpeedUpTime - startIngTime;

            if (resultTime > 0)
            {
                // For example 7385 remaining seconds gives hour 2, leaving 185, so minute 3 and
                // the text "02:03".
                if (resultTime > 3600)
                {
                    int hour = resultTime / 3600;

                    resultTime -= (hour * 3600);

                    int minute = resultTime / 60;
                    string strHour = hour.ToString();
                    // The argument is already a string, so the two-digit padding comes from the
                    // length checks below.
                    string strMinute = string.Format("{0:D2}", minute.ToString());

                    if (strMinute.Length == 1)
                    {
                        strMinute = "0" + strMinute;
                    }

                    if (strHour.Length == 1)
                    {
                        strHour = "0" + strHour;
                    }


                    mSpeedUpLabel.text = strHour + ":" + strMinute;
                }

                else
                {
                    int minute = resultTime / 60;
                    string strMinute = string.Format("{0:D2}", minute.ToString());

                    if (strMinute.Length == 1)
                    {
                        // Under one remaining minute, minute is 0 and is shown as "01", so the
                        // label does not read "00:00" while time is left; e.g. 45 s shows "00:01".
                        if (strMinute == "0")
                        {
                            strMinute = "1";
                        }

                        strMinute = "0" + strMinute;
                    }

                    mSpeedUpLabel.text = "00:" + strMinute;
                }
            }


            else
            {
                mSpeedUpLabel.text = "00:00";
            }
        }

        else
        {
            mSpeedUpLabel.text = "00:00";
        }

        // As with the panels, the hide is scheduled only once per showing.
        if (!IsInvoking("SpeedUpTimeDisable"))
        {
            Invoke("SpeedUpTimeDisable", 1.0f);
        }    
    }

    void SpeedUpTimeDisable()
    {
        mSpeedUpLabel.gameObject.SetActive(false);
    }

    public void ButtonActionAutoBoxTime()
    {
        mAutoBoxOpenLabel.gameObject.SetActive(true);

        // Same countdown as the speed-up, except that the end is fixed instead of read from
        // storage.
        string startTime = csPlayerSecure.GetInstance().GetString("AutoBoxOpenIngTime");
        startTime = startTime.Replace("Time_", string.Empty);

        if (startTime == string.Empty)
        {
            startTime = "0";
        }

        int startIngTime = int.Parse(startTime);

        int endTime = 24 * 3600; // 24시간에 1번씩 하기로 했음 .

        // For example a stored 80000 leaves 6400 s, which is 1 hour and 2800 s, i.e. 46 minutes,
        // shown as "01:46".
        int resultTime = endTime - startIngTime;

        if (resultTime > 0)
        {
            if (resultTime > 3600)
            {
                int hour = resultTime / 3600;

                resultTime -= (hour * 3600);

                int minute = resultTime / 60;
                string strHour = hour.ToString();
                string strMinute = string.Format("{0:D2}", minute.ToString());

                if (strMinute.Length == 1)
                {
                    strMinute = "0" + strMinute;
                }

                if (strHour.Length == 1)
                {
                    strHour = "0" + strHour;
                }


                mAutoBoxOpenLabel.text = strHour + ":" + strMinute;
            }

            else
            {
                int minute = resultTime / 60;
                string strMinute = string.Format("{0:D2}", minute.ToString());

                if (strMinute.Length == 1)
                {
                    if (strMinute == "0")
                    {
                        strMinute = "1";
                    }

                    strMinute = "0" + strMinute;
                }

                mAutoBoxOpenLabel.text = "00:" + strMinute;
            }
        }

        else
        {
            mAutoBoxOpenLabel.text = "00:00";
        }

        if (!IsInvoking("AutoBoxTimeDisable"))
        {
            Invoke("AutoBoxTimeDisable", 1.0f);
        }
    }

    void AutoBoxTimeDisable()
    {
        mAutoBoxOpenLabel.gameObject.SetActive(false);
    }
}

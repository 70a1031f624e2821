/*
 * Controls a timed reward chest. It counts down from 10 on a label once per second. At zero,
 * unless in tutorial mode, it hides the timer and fires the "Disable" animation trigger; a
 * "Disable" tag sent to Listener destroys the chest. SettingImage picks box sprites from a class
 * code. A tap calls mMainController.BoxGet, which decides whether the chest was taken. Taking it
 * does not stop the countdown, so the trigger still fires at zero.
 */
using UnityEngine;
using System.Collections.Generic;



public class csChestButtonSetting : csEventReceiver
{
    public UISprite mBoxTop;
    public UISprite mBoxBottom;

    public csMainGameController mMainController = null;
    public Animator mAnim = null;

    public bool mTutorial;
    public csEventReceiver mListener;

    int mMapNumber;

    bool mIsGet = false;

    string mClass = string.Empty;
    string mMapName = string.Empty;

    /// <summary>
    /// Seconds remaining. The label shows 10 down to 1, and mTime reaches 0 on the eleventh call,
    /// about ten seconds after Start.
    /// </summary>
    int mTime = 10;
    public UILabel mTimeLabel = null;

    public GameObject mTimeBox;
    bool mTouch = true;

    // Use this for initialization
    void Start()
    {
        mAnim.SetTrigger("Map");
        TimeSetting();
    }

    void TimeSetting()
    {
        if (mTime > 0)
        {
            mTimeLabel.text = mTime.ToString();
            mTime--;
            Invoke("TimeSetting", 1.0f);
        }
        else
        {
            // In tutorial mode the timer box stays visible and the chest stays until the tutorial
            // removes it.
            if (!mTutorial)
            {
                mTimeBox.SetActive(false);
                mAnim.SetTrigger("Disable");
            }
        }
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "Disable")
        {
            BoxDestroy();
        }
    }

    void BoxDisable()
    {
        GameObject.Destroy(this.gameObject);
        
    }

    void BoxDestroy()
    {
        GameObject.Destroy(this.gameObject);
    }

    public void SettingImage(string _class, int _map, string _mapname)
    {
        mClass = _class;
        mMapNumber = _map;
        mMapName = _mapname;

        // The sprite letters do not match the class code: "C" uses box_D, "S" uses box_A and "SS"
        // uses box_S. An unmatched code leaves both sprites unchanged.
        if (_class == "C")
        {
            mBoxTop.spriteName = "box_D_2";
            mBoxBottom.spriteName = "box_D_1";
        }
        else if (_class == "B")
        {
            mBoxTop.spriteName = "box_C_2";
            mBoxBottom.spriteName = "box_C_1";
        }
        else if (_class == "A")
        {
            mBoxTop.spriteName = "box_B_2";
            mBoxBottom.spriteName = "box_B_1";
        }
        else if (_class == "S")
        {
            mBoxTop.spriteName = "box_A_2";
            mBoxBottom.spriteName = "box_A_1";
        }
        else if (_class == "SS")
        {
            mBoxTop.spriteName = "box_S_2";
            mBoxBottom.spriteName = "box_S_1";
        }
        else if (_class == "W")
        {
            mBoxTop.spriteName = "box_W_2";
            mBoxBottom.spriteName = "box_W_1";
        }
        else if (_class == "X")
        {
            mBoxTop.spriteName = "box_X_2";
            mBoxBottom.spriteName = "box_X_1";
        }
        else if (_class == "XX")
        {
            mBoxTop.spriteName = "box_XX_2";
            mBoxBottom.spriteName = "box_XX_1";
        }
        else if (_class == "Y")
        {
            mBoxTop.spriteName = "box_Y_2";
            mBoxBottom.spriteName = "box_Y_1";
        }
        else if (_class == "D_R")
        {
            mBoxTop.spriteName = "box_R_2";
            mBoxBottom.spriteName = "box_R_1";
        }
        else if (_class == "D_B")
        {
            mBoxTop.spriteName = "box_DB_2";
            mBoxBottom.spriteName = "box_DB_1";
        }
        else if (_class == "D_G")
        {
            mBoxTop.spriteName = "box_G_2";
            mBoxBottom.spriteName = "box_G_1";
        }
        else if (_class == "D_W")
        {
            mBoxTop.spriteName = "box_DW_2";
            mBoxBottom.spriteName = "box_DW_1";
        }
        else if (_class == "J_E" || _class == "J_D")
        {
            mBoxTop.spriteName = "box_J_2";
            mBoxBottom.spriteName = "box_J_1";
        }
    }

    public void ButtonActionBoxGet()
    {
        // mTouch blocks repeat taps during a pickup attempt, and mIsGet blocks taps after a
        // successful one.
        if (mTouch && !mIsGet)
        {
            mTouch = false;

            csBGMManager.PlayEffect("Sound_0_19_box_get");

            // A false result means the chest was not taken, so tapping is re-enabled below.
            mIsGet = mMainController.BoxGet(this.gameObject, mClass, mMapNumber, mMapName, false);

            if (mIsGet)
            {
                mTimeBox.SetActive(false);
            }

            else
                mTouch = true;

            // The tutorial listener receives "BoxGet" whether or not the pickup succeeded.
            if (mTutorial == true)
            {
                mListener.Listener("BoxGet");
            }
        }
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Start and result popup of the wave battles (ui/TowerPanel, TreePanel, GoldTopPanel). The prefab
/// names its own saved keys: mStageKey (e.g. "WaveStage") and mEnterCountKey (e.g.
/// "WaveEnterCount").
/// </summary>
public class csTowerPopupController : csPopupBase
{
    public string mStageKey = "WaveStage";
    public string mEnterCountKey = "WaveEnterCount";

    public GameObject mStartObj;
    public GameObject mClearObj;

    public UILabel mStageLabel;
    public UILabel mCountLabel;
    public UILabel mClearStageLabel;

    private int mCount;

    /// <summary>
    /// Shows the wave reached and the entries left today (3 a day).
    /// </summary>
    public void ShowStartPopup()
    {
        mStartObj.SetActive(true);
        mClearObj.SetActive(false);

        mStageLabel.text = Stage();

        string count = csPlayerSecure.GetInstance().GetString(mEnterCountKey).Replace("Count_", string.Empty);
        if (count == string.Empty)
        {
            count = "3";
        }
        mCount = int.Parse(count);
        mCountLabel.text = count + "/3";
    }

    /// <summary>
    /// Shows the wave the run ended on. The tree and gold-top flags tell which tower it was; the
    /// prefab already matches it.
    /// </summary>
    public void ShowClearPopup(bool _christmasTree, bool _goldTopTree)
    {
        mStartObj.SetActive(false);
        mClearObj.SetActive(true);

        mClearStageLabel.text = Stage();

        // The gems and honor the waves held are paid out, and the counts start again.
        foreach (string key in new string[] { "Gem", "Honor" })
        {
            string count = csPlayerSecure.GetInstance().GetString("WaveGet" + key).Replace("Count_", string.Empty);
            if (count != string.Empty)
            {
                csCashItemInfoManager.GetInstance().AddItemCount("Current" + key, count, false);
            }
            csPlayerSecure.GetInstance().SetString("WaveGet" + key, "Count_0");
        }
        mMainController.RefreshCharge();
    }

    string Stage()
    {
        string stage = csPlayerSecure.GetInstance().GetString(mStageKey).Replace("Wave_", string.Empty);
        if (stage == string.Empty)
        {
            stage = "1";
        }
        return stage;
    }

    /// <summary>
    /// Closing the result view leaves the tower for the map it was entered from.
    /// </summary>
    public override void ButtonActionClose()
    {
        bool result = mClearObj.activeSelf;

        base.ButtonActionClose();

        if (result)
        {
            mMainController.mEnemyCreateController.WaveMapEnd();
        }
    }

    /// <summary>
    /// Uses one of today's entries and starts the wave battle.
    /// </summary>
    public void ButtonActionEnter()
    {
        if (mCount > 0)
        {
            csPlayerSecure.GetInstance().SetString(mEnterCountKey, "Count_" + (mCount - 1).ToString());

            ButtonActionClose();
            mMainController.mEnemyCreateController.EnterCastleBattle();
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_364"), 3.0f);
        }
    }
}

/*
 * Displays a table of ranking rewards for one mode at a time, keyed "M", "C", "D" or "P".
 * ShowRewardInfo stores the mode in mType and switches the highlighted tab and the percentage or
 * icon object. It then restyles every row's gem and box sprites and fills each row's counts from
 * the "RankReward" table. The tab buttons call it only when the mode changes. Closing only
 * deactivates the object, so it can be shown again.
 */
using UnityEngine;
using System.Collections.Generic;

public class csRankRewardInfoPopup : MonoBehaviour
{
    // Main Tap
    public GameObject mTapDevilOn;		// 마왕
    public GameObject mTapHeavenOn;	// 히어로
    public GameObject mTapDragonOn;
    public GameObject mTapPvpOn;

    public GameObject mPerObj;
    public GameObject mIconObj;

    public List<UISprite> mGemSprieList = new List<UISprite>();
    public List<UISprite> mBoxTopSpriteList = new List<UISprite>();
    public List<UISprite> mBoxBottomSpriteList = new List<UISprite>();
    public List<UILabel> mGemCountLabelList = new List<UILabel>();
    public List<UILabel> mBoxCountLabelList = new List<UILabel>();

    /// <summary>
    /// Current mode; the tab handlers compare against it to skip redrawing, and it stays set while
    /// the popup is hidden.
    /// </summary>
    private string mType = string.Empty;

    // ---------------------------------------------------------------------
    // Name : ShowRewardInfo()
    // Desc : 보상 정보 보여주기 처리
    // ---------------------------------------------------------------------
    public void ShowRewardInfo(string _type)
    {
        // An unrecognised type still updates mType and runs the row fill, but leaves the tabs and
        // sprites as they were.
        mType = _type;

        if (_type == "M")						// 마왕
        {
            // UI Refresh
            mPerObj.SetActive(true);
            mIconObj.SetActive(false);

            mTapDevilOn.SetActive(true);
            mTapHeavenOn.SetActive(false);
            mTapDragonOn.SetActive(false);
            mTapPvpOn.SetActive(false);

            // The box sprite lists are indexed by the gem list's index, so both need at least as
            // many entries as mGemSprieList.
            for (int i = 0; i < mGemSprieList.Count; i++)
            {
                mGemSprieList[i].spriteName = "Ui_Icon_Dia";
                mBoxTopSpriteList[i].spriteName = "box_S_2";
                mBoxBottomSpriteList[i].spriteName = "box_S_1";
            }
        }
        else if (_type == "C")						// 히어로
        {
            // UI Refresh
            mPerObj.SetActive(true);
            mIconObj.SetActive(false);

            mTapDevilOn.SetActive(false);
            mTapHeavenOn.SetActive(true);
            mTapDragonOn.SetActive(false);
            mTapPvpOn.SetActive(false);

            for (int i = 0; i < mGemSprieList.Count; i++)
            {
                mGemSprieList[i].spriteName = "Ui_Icon_RainDia";
                mBoxTopSpriteList[i].spriteName = "box_W_2";
                mBoxBottomSpriteList[i].spriteName = "box_W_1";
            }
        }
        else if (_type == "D")						// 드래곤
        {
            // UI Refresh
            mPerObj.SetActive(true);
            mIconObj.SetActive(false);

            mTapDevilOn.SetActive(false);
            mTapHeavenOn.SetActive(false);
            mTapDragonOn.SetActive(true);
            mTapPvpOn.SetActive(false);

            for (int i = 0; i < mGemSprieList.Count; i++)
            {
                mGemSprieList[i].spriteName = "Ui_Icon_RainDia";
                mBoxTopSpriteList[i].spriteName = "box_R_2";
                mBoxBottomSpriteList[i].spriteName = "box_R_1";
            }
        }
        else if (_type == "P")
        {
            // UI Refresh
            mPerObj.SetActive(false);
            mIconObj.SetActive(true);

            mTapDevilOn.SetActive(false);
            mTapHeavenOn.SetActive(false);
            mTapDragonOn.SetActive(false);
            mTapPvpOn.SetActive(true);

            for (int i = 0; i < mGemSprieList.Count; i++)
            {
                mGemSprieList[i].spriteName = "Ui_Icon_Dia";
                mBoxTopSpriteList[i].spriteName = "box_P_2";
                mBoxBottomSpriteList[i].spriteName = "box_P_1";
            }
        }

        string DataName = string.Empty;

        // Row order matches the tiers used by csRankRewardController: rows 0 and 1 are ranks 1 and
        // 2–10, and rows 2–7 are the percentage bands from 1–5 up to 81–100. For example, row 4
        // with "C" reads "11-20_C". Rows past 7 keep an empty key.
        for (int i = 0; i < mGemCountLabelList.Count; i++)
        {
            DataName = string.Empty;

            if (i == 0)
            {
                DataName = "1-1_" + _type;
            }
            else if (i == 1)
            {
                DataName = "2-10_" + _type;
            }
            else if (i == 2)
            {
                DataName = "1-5_" + _type;
            }
            else if (i == 3)
            {
                DataName = "6-10_" + _type;
            }
            else if (i == 4)
            {
                DataName = "11-20_" + _type;
            }
            else if (i == 5)
            {
                DataName = "21-50_" + _type;
            }
            else if (i == 6)
            {
                DataName = "51-80_" + _type;
            }
            else if (i == 7)
            {
                DataName = "81-100_" + _type;
            }

            // Both columns come from the same row. mBoxCountLabelList is indexed by the gem label
            // count, so it must be at least as long.
            mGemCountLabelList[i].text = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", DataName, "Rewordgem");
            mBoxCountLabelList[i].text = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", DataName, "Rewordbox");
        }
    }

    // ---------------------------------------------------------------------
    // Name : ButtonActionTapDevilOn()
    // Desc : 마왕 탭 눌렀을때 처리
    // ---------------------------------------------------------------------
    /// <summary>
    /// 마왕 탭 눌렀을때 처리
    /// </summary>
    public void ButtonActionTapDevilOn()
    {
        // Pressing the tab that is already active does nothing, which avoids a redraw.
        if (mType != "M")
        {
            ShowRewardInfo("M");
        }
    }

    // ---------------------------------------------------------------------
    // Name : ButtonActionTapHeavenOn()
    // Desc : 히어로 탭 눌렀을때 처리
    // ---------------------------------------------------------------------
    /// <summary>
    /// 히어로 탭 눌렀을때 처리
    /// </summary>
    public void ButtonActionTapHeavenOn()
    {
        if (mType != "C")
        {
            ShowRewardInfo("C");
        }
    }

    public void ButtonActionTapPvp()
    {
        if (mType != "P")
        {
            ShowRewardInfo("P");
        }
    }

    public void ButtonActionClose()
    {
        // Hides rather than destroys, so the lists and mType survive until the next ShowRewardInfo
        // call.
        this.gameObject.SetActive(false);
    }
}

/*
 * Shows the player's reward from the previous ranking period for two sides, keyed "M" and "C", and
 * queues matching local mails. ShowRankReward starts ServerAgoRankReward only when a cloud user
 * key exists, and closes the popup otherwise. The coroutine fetches the past rank for that key and
 * parses the JSON reply. For each side with data, it turns RANK and PERSENTAGE into a reward tier
 * through GemCount and BoxCount, which read counts from the "RankReward" table. ButtonActionClose
 * clears mPopupState on mMainController and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

public class csRankRewardController : MonoBehaviour
{
    // MainGameController;
    public csMainGameController mMainController;

    // 1회 이전 랭킹 Earn 보여주기 처리
    public UILabel mDevilRankLabel;		// 마왕
    public UILabel mDevilInTopLabel;	// Top %
    public UILabel mDevilGemLabel;	// 다이아몬드
    public UILabel mDevilBoxLabel;	// 상자

    /// <summary>
    /// Filled from the "C" section the same way the Devil labels use "M"; both groups fall back to
    /// "-" and "0" counts when their data is absent.
    /// </summary>
    public UILabel mHeavenRankLabel;	// 히어로
    public UILabel mHeavenInTopLabel;
    public UILabel mHeavenRainbowLabel;	// 무지개다이아
    public UILabel mHeavenBoxLabel;	// 상자

    public void ShowRankReward()
    {
        string UserKey = csStringUtill.GetUniqueKeyCloud();

        // Without a key there is nothing to query, so the popup closes at once and no request is
        // made.
        if (UserKey != string.Empty)
        {
            StartCoroutine(ServerAgoRankReward());
        }
        else
        {
            ButtonActionClose();
        }
    }

    /// <summary>
    /// 하루 전 랭킹 보상 처리
    /// </summary>
    public IEnumerator ServerAgoRankReward()
    {
        WWW www = new WWW("http://api.game.example:8888/rank/pastRank?userId=" + csStringUtill.GetUniqueKeyCloud());

        // Yielding the WWW object suspends the coroutine until the download completes, so parsing
        // starts only afterwards.
        yield return www;

        JSONObject JsonTemp = new JSONObject(www.text);

        JSONObject StatusField = JsonTemp.GetField("status");
        // A missing status field counts as "-1", which resets all labels. The status may arrive
        // quoted, for example "\"1\"", which is why quotes are stripped before comparing.
        string Status = StatusField != null ? StatusField.ToString() : "-1";

        Status = Status.Replace("\"", "");		// \" 제거

        // Only "1" and "-1" are handled; any other status leaves the labels as they were.
        if (Status == "1")
        {
            // 본사 광고 노출 표시 처리용 정보
            csPlayerSecure.GetInstance().SetString("RankEndState", "N");
            // On success the end time saved under TempRankEndTime becomes RankEndTime, and the
            // temporary key is emptied.
            string EndTime = csPlayerSecure.GetInstance().GetString("TempRankEndTime");
            csPlayerSecure.GetInstance().SetString("RankEndTime", EndTime);
            csPlayerSecure.GetInstance().SetString("TempRankEndTime", string.Empty);

            Dictionary<string, string> Devil = null;
            Dictionary<string, string> Heaven = null;

            // A side with an empty object stays null and shows placeholders below without any
            // mail; otherwise its fields become a string dictionary read by key.
            if (JsonTemp.GetField("M").Count > 0)
            {
                Devil = JsonTemp.GetField("M").ToDictionary();
            }

            if (JsonTemp.GetField("C").Count > 0)
            {
                Heaven = JsonTemp.GetField("C").ToDictionary();
            }

            if (Devil != null)
            {
                mDevilRankLabel.text = Devil["RANK"];

                //퍼센트
                float TempPer = float.Parse(Devil["PERSENTAGE"]);

                // Truncates rather than rounds, then raises 0 to 1 so a fractional top share still
                // shows 1%: 0.4 becomes 0 and then 1, while 12.7 becomes 12.
                int Per = (int)TempPer;

                if (Per == 0)
                {
                    Per = 1;
                }

                mDevilInTopLabel.text = Per.ToString() + "%";

                // Rank picks the tier first, and percentage is used only past rank 10: rank 7 uses
                // row "2-10_M", while rank 150 at 12% uses "11-20_M".
                string Gem = GemCount("M", int.Parse(Devil["RANK"]), Per);
                string Box = BoxCount("M", int.Parse(Devil["RANK"]), Per);

                mDevilGemLabel.text = Gem;
                mDevilBoxLabel.text = "x" + Box;

                // The same count strings shown on the labels are mailed, with one mail for gems
                // and one for an "SS" item box.
                csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_594"), LO.UILabelString("Text_1_518"), "Gem", "C", Gem);
                csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_594"), LO.UILabelString("Text_1_518"), "ItemBox", "SS", Box);
            }
            else
            {
                mDevilRankLabel.text = "-";         //1
                mDevilInTopLabel.text = "-";         //Top % 1%
                mDevilGemLabel.text = "0";        //다이아몬드 : GemRace XML에
                mDevilBoxLabel.text = "x0";        //상자 SS : ItemBox XML에
            }

            if (Heaven != null)
            {
                mHeavenRankLabel.text = Heaven["RANK"];

                //퍼센트
                float TempPer = float.Parse(Heaven["PERSENTAGE"]);

                int Per = (int)TempPer;

                if (Per == 0)
                {
                    Per = 1;
                }

                mHeavenInTopLabel.text = Per.ToString() + "%";

                // Same lookup with type "C". The gem count goes to the rainbow label and is mailed
                // as "RainBow", and the box is mailed with grade "W".
                string Gem = GemCount("C", int.Parse(Heaven["RANK"]), Per);
                string Box = BoxCount("C", int.Parse(Heaven["RANK"]), Per);

                mHeavenRainbowLabel.text = Gem;
                mHeavenBoxLabel.text = "x" + Box;

                csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_595"), LO.UILabelString("Text_1_518"), "RainBow", "C", Gem);
                csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_595"), LO.UILabelString("Text_1_518"), "ItemBox", "W", Box);
            }
            else
            {
                mHeavenRankLabel.text = "-";         //1
                mHeavenInTopLabel.text = "-";         //Top % 1%
                mHeavenRainbowLabel.text = "0";       //무지개 다이아몬드 : RainbowDiaRace XML에
                mHeavenBoxLabel.text = "x0";        //상자 W : ItemBox XML 에
            }

        }
        else if (Status == "-1")
        {
            // Status "-1", including a reply without a status field, resets both sides and sends
            // no mail.
            mDevilRankLabel.text = "-";
            mDevilInTopLabel.text = "-";
            mDevilGemLabel.text = "0";
            mDevilBoxLabel.text = "x0";

            mHeavenRankLabel.text = "-";
            mHeavenInTopLabel.text = "-";
            mHeavenRainbowLabel.text = "0";
            mHeavenBoxLabel.text = "x0";
        }
    }

    /// <summary>
    /// Gem정보
    /// </summary>
    private string GemCount(string _type, int _rank, int _per)
    {
        // Returns the "Rewordgem" value of the matching "RankReward" row, or an empty string when
        // none matches. Ranks 1 and 2–10 have fixed rows; every other rank, including 0, uses the
        // percentage bands.
        string mCountString = string.Empty;

        switch (_rank)
        {
            case 1:
                mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-1_" + _type, "Rewordgem");
                break;
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "2-10_" + _type, "Rewordgem");
                break;
            default:
                // Bands are inclusive and cover 1 to 100, so a percentage outside them matches
                // nothing. For example, 50 picks "21-50_" and 51 picks "51-80_".
                if (_per >= 1 && _per <= 5)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-5_" + _type, "Rewordgem");
                }
                else if (_per >= 6 && _per <= 10)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "6-10_" + _type, "Rewordgem");
                }
                else if (_per >= 11 && _per <= 20)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "11-20_" + _type, "Rewordgem");
                }
                else if (_per >= 21 && _per <= 50)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "21-50_" + _type, "Rewordgem");
                }
                else if (_per >= 51 && _per <= 80)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "51-80_" + _type, "Rewordgem");
                }
                else if (_per >= 81 && _per <= 100)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "81-100_" + _type, "Rewordgem");
                }
                break;
        }

        return mCountString;
    }

    /// <summary>
    /// Box정보
    /// </summary>
    private string BoxCount(string _type, int _rank, int _per)
    {
        // Same row selection as GemCount, but reads "Rewordbox"; both must keep the same row keys,
        // since the labels and mails pair their results.
        string mCountString = string.Empty;

        switch (_rank)
        {
            case 1:
                mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-1_" + _type, "Rewordbox");
                break;
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "2-10_" + _type, "Rewordbox");
                break;
            default:
                if (_per >= 1 && _per <= 5)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-5_" + _type, "Rewordbox");
                }
                else if (_per >= 6 && _per <= 10)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "6-10_" + _type, "Rewordbox");
                }
                else if (_per >= 11 && _per <= 20)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "11-20_" + _type, "Rewordbox");
                }
                else if (_per >= 21 && _per <= 50)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "21-50_" + _type, "Rewordbox");
                }
                else if (_per >= 51 && _per <= 80)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "51-80_" + _type, "Rewordbox");
                }
                else if (_per >= 81 && _per <= 100)
                {
                    mCountString = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "81-100_" + _type, "Rewordbox");
                }
                break;
        }

        return mCountString;
    }

    // ---------------------------------------------------------------------
    // Name : ButtonActionClose()
    // Desc : Close button 누를때의 처리
    // ---------------------------------------------------------------------
    /// <summary>
    /// Close button 누를때의 처리
    /// </summary>
    public void ButtonActionClose()
    {
        // Clears the main controller's popup flag before this object is destroyed.
        mMainController.mPopupState = false;

        Destroy(this.gameObject);
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Weekly tab of the quest popup: one label row for each of this week's quests (see
/// csWeekQuestController), the WeekQuest table's Dec_&lt;lang&gt; text with [VALUE] = the count still
/// to do.
/// </summary>
public class csWeekQuestBaseController : MonoBehaviour
{
    public List<UILabel> mQuestLabel = new List<UILabel>();
    public UIGrid mGrid;

    /// <summary>
    /// _reposition lays the grid out again after rows were shown or hidden.
    /// </summary>
    public void RefreshList(bool _reposition)
    {
        string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        if (language == string.Empty)
        {
            if (csStringUtill.mVietnam)
                language = "en";
            else
                language = "kr";
        }

        int row = 0;
        for (int i = 0; i < 13 && row < mQuestLabel.Count; ++i)
        {
            string key = i.ToString();
            if (csPlayerSecure.GetInstance().GetString("WeekQuset_0" + key + "_State") != "Y")
                continue;

            string remain = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + key + "_MaxCount").Replace("Count_", string.Empty);
            string dec = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", key, "Dec_" + language);

            mQuestLabel[row].gameObject.SetActive(true);
            mQuestLabel[row].text = dec.Replace("[VALUE]", remain);
            row++;
        }

        for (; row < mQuestLabel.Count; ++row)
        {
            mQuestLabel[row].gameObject.SetActive(false);
        }

        if (_reposition)
            mGrid.Reposition();
    }
}

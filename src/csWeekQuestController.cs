using UnityEngine;
using System.Collections;

/// <summary>
/// Weekly quest progress. The week's quests (ids "0".."12") are rolled at start (csIntroController):
/// WeekQuset_0&lt;id&gt;_State is "Y" for this week's quests, WeekQuset_0&lt;id&gt;_MaxCount holds the
/// count still to do ("Count_n", counted down here to Count_0 = done) and
/// WeekQuset_0&lt;id&gt;_RewardGet is "Y" once the reward was taken.
/// </summary>
public class csWeekQuestController : MonoBehaviour
{
    public static csWeekQuestController _instance = null;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csWeekQuestController GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("WeekQuestController");
            obj.AddComponent<csWeekQuestController>();
            _instance = obj.GetComponent<csWeekQuestController>();
        }

        return _instance;
    }

    /// <summary>
    /// Counts _count more towards quest _key when it is one of this week's quests.
    /// </summary>
    public void SetQuestCount(string _key, int _count = 1)
    {
        string state = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + _key + "_State");
        if (state != "Y")
            return;

        string strCount = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + _key + "_MaxCount");
        strCount = strCount.Replace("Count_", string.Empty);
        if (strCount == string.Empty)
            strCount = "0";

        int remain = int.Parse(strCount) - _count;
        if (remain < 0)
            remain = 0;

        csPlayerSecure.GetInstance().SetString("WeekQuset_0" + _key + "_MaxCount", "Count_" + remain.ToString());
    }
}

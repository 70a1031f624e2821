using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Part-time work ("Arbeit") of the heroes resting in the house. Each work type n has
/// Arbeit_Count_n places left today.
/// </summary>
public class csArbeitController : MonoBehaviour
{
    /// <summary>
    /// Puts a hero that just moved into the house to work at the first work type with a place left.
    /// </summary>
    public void CheckArbeit(int _houseIndex, csHouseHeroController _hero)
    {
        for (int i = 1; i <= 9; i++)
        {
            int count = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + i.ToString()));

            if (count > 0)
            {
                csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_" + i.ToString(), (count - 1).ToString());

                List<string> keys = new List<string>();
                List<string> values = new List<string>();
                keys.Add("ArbeitIndex");
                values.Add(i.ToString());
                keys.Add("ArbeitState");
                values.Add("Y");
                keys.Add("ArbeitServerStartTime");
                values.Add(csTimerCheckedUtill.GetInstance().GetTime().ToString());
                keys.Add("ArbeitIngTime");
                values.Add("0");

                csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_houseIndex, keys, values);
                return;
            }
        }
    }
}

/*
 * Keeps currency and item counts as strings in csPlayerSecure storage, each prefixed with "Cash_".
 * It reads, sets, adds and subtracts them as ints or, with _float, as floats. Subtracting gems
 * posts the amount to a game server when EVENT_GEMUSE is "Y", and saves data afterwards.
 * Subtracting gold passes the amount to csWeekQuestController under quest key "3". The lazily
 * created singleton object is kept across scene loads.
 */
using UnityEngine;
using System.Collections;

public class csCashItemInfoManager : MonoBehaviour
{
    public static csCashItemInfoManager _instance = null;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csCashItemInfoManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("CashItemInfoManager");
            obj.AddComponent<csCashItemInfoManager>();
            _instance = obj.GetComponent<csCashItemInfoManager>();
            _instance.CustomInit();
        }

        return _instance;
    }

    public void CustomInit()
    {

    }

    public string GetItemCount(string _key)
    {
        string value = csPlayerSecure.GetInstance().GetString(_key);
        // All "Cash_" occurrences are stripped, and an empty stored value reads as "0".
        value = value.Replace("Cash_", string.Empty);
        if (value == string.Empty)
            value = "0";

        return value;
    }

    public string SetItemCount(string _key, string _count)
    {
        csPlayerSecure.GetInstance().SetString(_key, "Cash_" + _count);

        return _count;
    }

    public string AddItemCount(string _key, string _count, bool _float = false)
    {
        string value = csPlayerSecure.GetInstance().GetString(_key);
        value = value.Replace("Cash_", string.Empty);
        // The first add stores _count as given, without parsing it.
        if (value == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString(_key, "Cash_" + _count);

            return _count;
        }

        if (!_float)
        {
            // Example: a stored "Cash_120" plus "30" stores "Cash_150" and returns "150".
            // int.Parse throws on values such as "1.5", so float-stored keys need _float set.
            int result = int.Parse(value);
            result += int.Parse(_count);

            csPlayerSecure.GetInstance().SetString(_key, "Cash_" + result.ToString());

            return result.ToString();
        }

        float floatresult = float.Parse(value);
        floatresult += float.Parse(_count);

        csPlayerSecure.GetInstance().SetString(_key, "Cash_" + floatresult.ToString());

        return floatresult.ToString();
    }

    public void EventGemUse(string _count)
    {
        StartCoroutine(EventGemUseServer(_count));
    }

    public IEnumerator EventGemUseServer(string _count)
    {
        WWWForm form = new WWWForm();

        // The request carries the player's cloud unique key and the gem count. Its response is not
        // read.
        form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
        form.AddField("eventData", _count);

        WWW www = new WWW("http://api.gameserver.example:8888/event/gem", form);
        yield return www;
    }

    /// <summary>
    /// Negative counts are clamped to zero and the count is subtracted from the stored value, which
    /// stops at zero; it returns null when no value is stored.
    /// </summary>
    public string SubItemCount(string _key, string _count, bool _float = false)
    {
        
        string value = csPlayerSecure.GetInstance().GetString(_key);
        value = value.Replace("Cash_", string.Empty);

        if (value == string.Empty)
        {
            return null;
        }

        if (_key == "CurrentGem")
        {
            if (csPlayerSecure.GetInstance().GetString("EVENT_GEMUSE") == "Y")
                EventGemUse(_count);
        }
        else if (_key == "CurrentGold")
        {
            // The quest receives the parsed amount before the clamp below, so a negative _count
            // reaches it unchanged.
            int gold = int.Parse(_count);
            csWeekQuestController.GetInstance().SetQuestCount("3", gold);
        }

        if (!_float)
        {
            int result = int.Parse(value);
            int dcount = int.Parse(_count);

            if (dcount < 0)
                dcount = 0;

            // Example: a stored 50 minus 80 becomes -30, which is clamped to 0 and stored as
            // "Cash_0".
            result -= dcount;

            if (result < 0)
                result = 0;

            csPlayerSecure.GetInstance().SetString(_key, "Cash_" + result.ToString());

            if (_key == "CurrentGem")
            {
                // A gem change is saved right away.
                csDataReadWriteManager.GetInstance().SaveData(true, false, false, true);
            }

            return result.ToString();
        }

        float floatresult = float.Parse(value);
        float floatdcount = float.Parse(_count);

        if (floatdcount < 0.0f)
            floatdcount = 0.0f;

        floatresult -= floatdcount;

        if (floatresult < 0.0f)
            floatresult = 0.0f;

        csPlayerSecure.GetInstance().SetString(_key, "Cash_" + floatresult.ToString());

        if (_key == "CurrentGem")
        {
            csDataReadWriteManager.GetInstance().SaveData(true, false, false, true);
        }

        return floatresult.ToString();
    }
}

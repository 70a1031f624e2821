/*
 * Loads a player's mailbox, keeps a per-mail state for it on the device and builds the filtered
 * list of mail to show. LoadMailData posts the player key to the mail server, and the
 * GetMailFromServer coroutine parses the JSON reply into one string map per mail.
 * SyncronizeMailData merges those maps into the state stored under "UserLocalMailReadState"
 * through csPlayerSecure. CovertDictionaryToList then filters and sorts the merged entries for the
 * listener. DeleteMail, GetRewarded and ChangeReadState each reload the stored state, change one
 * entry's "STATE", write everything back and return a fresh list. AddLocalMail puts mail created
 * on the device into the same store, using Pids from a saved counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csSolrofenMailController : MonoBehaviour
{
    /// <summary>
    /// Callback that LoadMailData and GetMailFromServer call with the list from
    /// CovertDictionaryToList; each entry maps field names such as "Pid", "title", "item" and
    /// "STATE" to string values.
    /// </summary>
    public delegate void FunctionListener(List<Dictionary<string, string>> _itemList);

    public List<Dictionary<string, string>> mInfoContainer = new List<Dictionary<string, string>>();

    void Start()
    {
    }

    void Update()
    {

    }

    //This function will be use in load
    //Server Load Mail
    public void LoadMailData(FunctionListener _listener)
    {
        // With a non-empty key the mail is fetched from the server. With an empty key no request
        // is made and the stored mail is shown instead; the listener is called only when at least
        // one entry is stored.
        string key = string.Empty;
        string device_type = string.Empty;

        key = csStringUtill.GetUniqueKeyCloud();
        key = csStringUtill.GetUniqueKeyCloud();
        device_type = "A";

        Debug.Log("DeviceType :" + device_type);

        Debug.Log("LoadMailData :" + key);

        if (key != string.Empty)
        {
            WWWForm _form = new WWWForm();
            _form.AddField("userId", key);
            _form.AddField("device", device_type);
            // The reply arrives later, so the listener is called from the coroutine and not before
            // LoadMailData returns.
            StartCoroutine(GetMailFromServer(new WWW("https://api.game.example:8888/mail/load", _form), _listener));
        }

        else
        {
            Dictionary<string, Dictionary<string, string>> mailList = GetReadMailDic();
            if (mailList.Count > 0)
                _listener(CovertDictionaryToList(mailList));
        }
    }

    /// <summary>
    /// An empty reply falls back to the stored mail, like LoadMailData without a key. A non-empty
    /// reply must parse as JSON with "status" and "result" fields. When the status is not "1", the
    /// coroutine ends without calling the listener at all.
    /// </summary>
    public IEnumerator GetMailFromServer(WWW _www, FunctionListener _listener)
    {
        // Yields once per frame until the request has finished, so the text is read only after it
        // is complete.
        while (!_www.isDone)
            yield return _www;

        string resultString = _www.text;

        if (resultString != string.Empty)
        {
            Debug.Log("GetMailFromServer:" + WWW.UnEscapeURL(resultString));
            Valvivel.JSON.JSONObject serverJson = new Valvivel.JSON.JSONObject(resultString);
            // ToString keeps the JSON quotes around a string value, so they are stripped before
            // the status is compared with "1".
            string Status = serverJson.GetField("status").ToString().Replace("\"", string.Empty);
            
            if (Status == "1")
            {
                // Mail is keyed as "key_" plus MAIL_UNIQ_NO; the stored state and the state-change
                // methods use the same key form. Add throws ArgumentException if the reply repeats
                // a MAIL_UNIQ_NO.
                Dictionary<string, Dictionary<string, string>> MailInfo = new Dictionary<string, Dictionary<string, string>>();

                for(int i = 0; i < serverJson.GetField("result").list.Count;i++)
                {
                    Dictionary<string, string> TempInfo = new Dictionary<string, string>();
                    string Pid = serverJson.GetField("result").list[i].GetField("MAIL_UNIQ_NO").ToString().Replace("\"", string.Empty);
                    TempInfo.Add("Pid", Pid);
                    string Title = serverJson.GetField("result").list[i].GetField("TITLE").ToString().Replace("\"", string.Empty );
                    Title = csStringUtill.DecodeEncodedNonAsciiCharacters(Title);
                    string Msg = serverJson.GetField("result").list[i].GetField("MESSAGE").ToString().Replace("\"", string.Empty);
                    Msg = csStringUtill.DecodeEncodedNonAsciiCharacters(Msg);
                    TempInfo.Add("title", Title);
                    TempInfo.Add("message", Msg);
                    TempInfo.Add("item", serverJson.GetField("result").list[i].GetField("ITEM").ToString().Replace("\"", string.Empty));
                    TempInfo.Add("Desc", serverJson.GetField("result").list[i].GetField("DESC").ToString().Replace("\"", string.Empty));
                    TempInfo.Add("Count", serverJson.GetField("result").list[i].GetField("COUNT").ToString().Replace("\"", string.Empty));
                    MailInfo.Add("key_" + Pid, TempInfo);
                }

                // Returns every stored entry as well as the new ones, each with a "STATE". It has
                // already written the merged result to storage.
                var loadMail = SyncronizeMailData(MailInfo);
                var container = new Dictionary<string, Dictionary<string, string>>();

                foreach (var _key in loadMail.Keys)
                {
                    // Only mail whose "item" is one of these names goes on to the list. Mail with
                    // any other item stays in storage but is never shown.
                    if (loadMail[_key]["item"] == "Gem"
                        || loadMail[_key]["item"] == "Gold"
                        || loadMail[_key]["item"] == "Honor"
                        || loadMail[_key]["item"] == "RainBow"
                        || loadMail[_key]["item"] == "ItemBox"
                        || loadMail[_key]["item"] == "RandomHero"
                        || loadMail[_key]["item"] == "Hero"
                        || loadMail[_key]["item"] == "NOTICE"
                        || loadMail[_key]["item"] == "Item"
                        || loadMail[_key]["item"] == "Month"
                        || loadMail[_key]["item"] == "Starting"
                        || loadMail[_key]["item"] == "Legend"
                        || loadMail[_key]["item"] == "Class_S_Package"
                        || loadMail[_key]["item"] == "Class_SS_Package"
                        || loadMail[_key]["item"] == "Class_SS_Random"
                        || loadMail[_key]["item"] == "Class_S_Random"
                        || loadMail[_key]["item"] == "Honor_Package"
                        || loadMail[_key]["item"] == "Devil_Package"
                        || loadMail[_key]["item"] == "AutoBoxOpen"
                        || loadMail[_key]["item"] == "AutoBoxOpen_Coupon"
                        || loadMail[_key]["item"] == "DungeonTicket"
                        || loadMail[_key]["item"] == "salarywarrior_package_rank_ss3"
                        || loadMail[_key]["item"] == "salarywarrior_package_rank_ss6"
                        || loadMail[_key]["item"] == "ValentineHero"
                        || loadMail[_key]["item"] == "BigThree"
                        || loadMail[_key]["item"] == "RandomItem"
                        || loadMail[_key]["item"] == "DarkGem"
                    )
                    {
                        if(!loadMail[_key]["title"].Contains("테스트") && !loadMail[_key]["message"].Contains("테스트")){ //test
                            container.Add(_key, loadMail[_key]);
                        }

                    }

                }

                
                // CovertDictionaryToList checks the same item names again. It also drops DELETE
                // entries and Hero mail whose Desc is "BigThree", then sorts the rest.
                _listener(CovertDictionaryToList(container));
            }



        }
        else
        {
            Dictionary<string, Dictionary<string, string>> mailList = GetReadMailDic();
            if (mailList.Count > 0)
                _listener(CovertDictionaryToList(mailList));
        }


    }

    /// <summary>
    /// Requires every entry to have "STATE", "item", "title" and "message" keys, because a missing
    /// key makes the indexer throw KeyNotFoundException. The input dictionary is not changed. The
    /// returned list holds the same inner maps, not copies.
    /// </summary>
    public List<Dictionary<string, string>> CovertDictionaryToList(Dictionary<string, Dictionary<string, string>> _data)
    {
        List<Dictionary<string, string>> container = new List<Dictionary<string, string>>();

        foreach (string _key in _data.Keys)
        {
            // Deleted mail is hidden here but stays in storage until SyncronizeMailData sees the
            // server no longer lists it.
            if (_data[_key]["STATE"] != "DELETE")
            {
                if (_data[_key]["item"] == "Gem"
                    || _data[_key]["item"] == "Gold"
                    || _data[_key]["item"] == "Honor"
                    || _data[_key]["item"] == "RainBow"
                    || _data[_key]["item"] == "ItemBox"
                    || _data[_key]["item"] == "RandomHero"
                    || _data[_key]["item"] == "Hero"
                    || _data[_key]["item"] == "NOTICE"
                    || _data[_key]["item"] == "Item"
                    || _data[_key]["item"] == "Month"
                    || _data[_key]["item"] == "Starting"
                    || _data[_key]["item"] == "Legend"
                    || _data[_key]["item"] == "Class_S_Package"
                    || _data[_key]["item"] == "Class_SS_Package"
                    || _data[_key]["item"] == "Class_SS_Random"
                    || _data[_key]["item"] == "Class_S_Random"
                    || _data[_key]["item"] == "Honor_Package"
                    || _data[_key]["item"] == "Devil_Package"
                    || _data[_key]["item"] == "AutoBoxOpen"
                    || _data[_key]["item"] == "AutoBoxOpen_Coupon"
                    || _data[_key]["item"] == "DungeonTicket"
                    || _data[_key]["item"] == "salarywarrior_package_rank_ss3"
                    || _data[_key]["item"] == "salarywarrior_package_rank_ss6"
                    || _data[_key]["item"] == "ValentineHero"
                    || _data[_key]["item"] == "BigThree"
                    || _data[_key]["item"] == "RandomItem"
                    || _data[_key]["item"] == "DarkGem"
                )
                {
                    if (!_data[_key]["title"].Contains("테스트") && !_data[_key]["message"].Contains("테스트"))
                    //test
                    {
                        // Hero mail is shown only when its Desc is not "BigThree"; all other
                        // allowed items pass straight through.
                        if (_data[_key]["item"] == "Hero")
                        {
                            if (_data[_key]["Desc"] != "BigThree")
                            {
                                container.Add(_data[_key]);
                            }
                        }

                        else
                        {
                            container.Add(_data[_key]);
                        }
                    }

                }

            }
        }

        // CompareClass puts the highest Pid first.
        container.Sort(CompareClass);
        return container;



    }

    /// <summary>
    /// Strips "key_" from each Pid and compares the numbers in reverse. For Pids "12" and "30", 12
    /// &lt; 30 returns 1, so "30" sorts ahead. int.Parse throws FormatException on a non-numeric
    /// Pid and OverflowException above the int range.
    /// </summary>
    private static int CompareClass(Dictionary<string, string> _c1, Dictionary<string, string> _c2)
    {
        string pid_1 = _c1["Pid"].Replace("key_", string.Empty);
        string pid_2 = _c2["Pid"].Replace("key_", string.Empty);

        var pidInt1 = int.Parse(pid_1);
        var pidInt2 = int.Parse(pid_2);

        if (pidInt1 < pidInt2)
            return 1;
        if (pidInt1 > pidInt2)
            return -1;
        else
            return 0;
    }

    /// <summary>
    /// Merges fresh mail into the stored state and saves it. Keys already stored keep their stored
    /// content and STATE, so the server's copy of known mail is ignored.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> SyncronizeMailData(Dictionary<string, Dictionary<string, string>> _item, bool _delete = true)
    {

        Dictionary<string, Dictionary<string, string>> dicItem = GetReadMailDic();
        if (_item != null)
        {
            foreach (string _key in _item.Keys)
            {
                if (dicItem.ContainsKey(_key) == false)
                {
                    Dictionary<string, string> tempDic = _item[_key];
                    // tempDic is the caller's own inner map, so the input entry gets "STATE" =
                    // "NEW" as well.
                    tempDic["STATE"] = "NEW";
                    dicItem[_key] = tempDic;
                }
            }
        }
        // A DELETE entry is removed only once the incoming set no longer has its key. Mail that is
        // still sent stays marked DELETE, which keeps it hidden instead of coming back as NEW.
        if (_delete)
        {
            // Keys are gathered first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            List<string> remover = new List<string>();
            foreach (string _key in dicItem.Keys)
            {
                Dictionary<string, string> _c = dicItem[_key];
                if (_c.ContainsKey("STATE"))
                {
                    string st = _c["STATE"];
                    if (st == "DELETE")
                    {
                        if (_item.ContainsKey(_key) == false)
                            remover.Add(_key);
                    }
                }
            }

            foreach (var _remove in remover)
                dicItem.Remove(_remove);
        }
        // Saves the whole merged state before returning it.
        UpdateMailState(dicItem);
        return dicItem;
    }

    /// <summary>
    /// Same merge as the dictionary overload, reading entries from a JSONObject through
    /// ToDictionary. AddLocalMail calls it with _delete false, so nothing is removed there.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> SyncronizeMailData(Valvivel.JSON.JSONObject _item, bool _delete = true)
    {
        Dictionary<string, Dictionary<string, string>> dicItem = GetReadMailDic();
        Debug.Log("-------" + _item);
        if (_item != null)
        {
            foreach (string _key in _item.keys)
            {
                if (dicItem.ContainsKey(_key) == false)
                {
                    Dictionary<string, string> tempDic = _item.GetField(_key).ToDictionary();
                    tempDic["STATE"] = "NEW";
                    dicItem[_key] = tempDic;
                }
            }
        }
        if (_delete)
        {
            List<string> remover = new List<string>();
            foreach (string _key in dicItem.Keys)
            {
                Dictionary<string, string> _c = dicItem[_key];
                if (_c.ContainsKey("STATE"))
                {
                    string st = _c["STATE"];
                    if (st == "DELETE")
                    {
                        if (_item.keys.Contains(_key) == false)
                            remover.Add(_key);
                    }
                }
            }

            foreach (var _remove in remover)
                dicItem.Remove(_remove);
        }
        UpdateMailState(dicItem);
        return dicItem;
    }

    /// <summary>
    /// _mailPid must be the stored key ("key_" plus Pid). For an unknown key nothing changes, but
    /// storage is still rewritten and the list is still returned. A marked mail drops out of the
    /// returned list.
    /// </summary>
    public List<Dictionary<string, string>> DeleteMail(string _mailPid)
    {
        Dictionary<string, Dictionary<string, string>> dicItem = GetReadMailDic();
        if (dicItem.ContainsKey(_mailPid))
        {
            dicItem[_mailPid]["STATE"] = "DELETE";
        }
        UpdateMailState(dicItem);
        return CovertDictionaryToList(dicItem);
    }

    /// <summary>
    /// Sets "GETITEM". Such mail still appears in the list, because CovertDictionaryToList hides
    /// only "DELETE".
    /// </summary>
    public List<Dictionary<string, string>> GetRewarded(string _mailPid)
    {
        Dictionary<string, Dictionary<string, string>> dicItem = GetReadMailDic();
        if (dicItem.ContainsKey(_mailPid))
        {
            Dictionary<string, string> _dic = dicItem[_mailPid];
            dicItem[_mailPid]["STATE"] = "GETITEM";
        }
        UpdateMailState(dicItem);
        return CovertDictionaryToList(dicItem);
    }

    /// <summary>
    /// Marks the mail "READ"; like the other state changes, the whole store is written back.
    /// </summary>
    public List<Dictionary<string, string>> ChangeReadState(string _mailPid)
    {
        Dictionary<string, Dictionary<string, string>> dicItem = GetReadMailDic();
        if (dicItem.ContainsKey(_mailPid))
        {
            Dictionary<string, string> _dic = dicItem[_mailPid];
            dicItem[_mailPid]["STATE"] = "READ";
        }
        UpdateMailState(dicItem);
        return CovertDictionaryToList(dicItem);
    }

    /**
	 * Return Readed Mail Dictionary
	 */
    static Dictionary<string, Dictionary<string, string>> GetReadMailDic()
    {
        // Reads the saved JSON. An empty string gives an empty dictionary, so a first run simply
        // starts with no stored mail.
        string jsonString = csPlayerSecure.GetInstance().GetString("UserLocalMailReadState");
        if (jsonString != string.Empty)
        {
            Valvivel.JSON.JSONObject jsonObj = new Valvivel.JSON.JSONObject(jsonString);
            Dictionary<string, Dictionary<string, string>> container = new Dictionary<string, Dictionary<string, string>>();

            if (jsonObj.Count > 0)
            {
                foreach (string key in jsonObj.keys)
                {
                    // Each top-level field, such as "key_123", becomes one mail's field map.
                    container[key] = jsonObj.GetField(key).ToDictionary();
                }
            }
            return container;
        }
        else
        {
            return new Dictionary<string, Dictionary<string, string>>();
        }
    }

    /// <summary>
    /// Replaces the whole stored string with this container, so any key left out of it is lost from
    /// storage. Keys are written exactly as given.
    /// </summary>
    public static void UpdateMailState(Dictionary<string, Dictionary<string, string>> _container)
    {
        Valvivel.JSON.JSONObject _jsonObj = new Valvivel.JSON.JSONObject();
        foreach (string key in _container.Keys)
        {
            _jsonObj.AddField(key, new Valvivel.JSON.JSONObject(_container[key]));
        }
        Debug.Log("UpdateMailState : " + _jsonObj.ToString());
        csPlayerSecure.GetInstance().SetString("UserLocalMailReadState", _jsonObj.ToString());
    }
    /// <summary>
    /// List entries carry a bare Pid, so "key_" is added here to match the keys used by the other
    /// methods.
    /// </summary>
    public static void UpdateMailState(List<Dictionary<string, string>> _container)
    {
        Valvivel.JSON.JSONObject _jsonObj = new Valvivel.JSON.JSONObject();
        for (int i = 0; i < _container.Count; i++)
        {
            _jsonObj.AddField("key_" + _container[i]["Pid"], new Valvivel.JSON.JSONObject(_container[i]));
        }
        Debug.Log("UpdateMailState : " + _jsonObj.ToString());
        csPlayerSecure.GetInstance().SetString("UserLocalMailReadState", _jsonObj.ToString());
    }


    /// <summary>
    /// Creates a mail on the device with a new Pid from CreateLocalMailPid and stores it as "NEW".
    /// </summary>
    public static void AddLocalMail(string _title, string _message, string _item, string _desc, string _count)
    {
        string pid = CreateLocalMailPid();
        AddLocalMail(new Dictionary<string, string>()
									{
										{"Pid",pid},
										{"title",_title},
										{"message",_message},
										{"item",_item},
										{"Desc",_desc},
										{"Count",_count}
									});
    }

    /// <summary>
    /// Stores the mail under "key_" plus its Pid through the JSON merge with _delete false. If that
    /// key is already stored, the stored entry stays as it is.
    /// </summary>
    static void AddLocalMail(Dictionary<string, string> _container)
    {
        Dictionary<string, Dictionary<string, string>> containerDic = new Dictionary<string, Dictionary<string, string>>();
        containerDic[_container["Pid"]] = _container;
        Valvivel.JSON.JSONObject containerJson = new Valvivel.JSON.JSONObject();
        containerJson.AddField("key_" + _container["Pid"], new Valvivel.JSON.JSONObject(_container));
        Dictionary<string, Dictionary<string, string>> updatedContainer = SyncronizeMailData(containerJson, false);

    }

    /// <summary>
    /// Local Pids come from a counter saved under "RECENT_LOCAL_MAIL_PID". On first use the counter
    /// is empty, so it starts at "1000000" and the first Pid is "1000001"; the next call gives
    /// "1000002".
    /// </summary>
    private static string CreateLocalMailPid()
    {
        string recentPid = csPlayerSecure.GetInstance().GetString("RECENT_LOCAL_MAIL_PID");
        if (recentPid == string.Empty)
        {
            recentPid = "1000000";
        }
        // The counter is parsed in base 10, incremented and saved before returning, so the next
        // call continues from it.
        BigInteger pid = new BigInteger(recentPid, 10) + (BigInteger)1;
        csPlayerSecure.GetInstance().SetString("RECENT_LOCAL_MAIL_PID", pid.ToString());
        return pid.ToString();
    }
}

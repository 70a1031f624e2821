using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Item-side data manager, beside csPlayerInfoManager (heroes): the item XML tables, the player's
/// item inventories ("Item", "Box", "AddBox", "HouseItem") kept as XML strings in csPlayerSecure
/// under "&lt;type&gt;Info", and the PvP line-ups of both sides for the PvP scene.
/// </summary>
public class csGameInfoController : MonoBehaviour
{
    public static csGameInfoController _instance = null;

    private Dictionary<string, Dictionary<string, Dictionary<string, string>>> mXmlTableContainer = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
    private Dictionary<string, List<Dictionary<string, string>>> mItemContainer = new Dictionary<string, List<Dictionary<string, string>>>();

    private List<Dictionary<string, string>> mPvpHeroInfo = new List<Dictionary<string, string>>();
    private List<Dictionary<string, string>> mPvpItemInfo = new List<Dictionary<string, string>>();
    private List<Dictionary<string, string>> mPvpEtcInfo = new List<Dictionary<string, string>>();
    private List<Dictionary<string, string>> mPvpEnemyInfo = new List<Dictionary<string, string>>();
    private List<Dictionary<string, string>> mPvpEnemyItemInfo = new List<Dictionary<string, string>>();
    private List<Dictionary<string, string>> mPvpEnemyEtcInfo = new List<Dictionary<string, string>>();

    private static readonly string[] ITEM_TYPES = { "Item", "Box", "AddBox", "HouseItem" };

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csGameInfoController GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("GameInfoController");
            obj.AddComponent<csGameInfoController>();
            _instance = obj.GetComponent<csGameInfoController>();
            _instance.CustomInit();
        }

        return _instance;
    }

    /// <summary>
    /// Loads the saved inventories.
    /// </summary>
    public void CustomInit()
    {
        for (int i = 0; i < ITEM_TYPES.Length; ++i)
        {
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            string saved = csPlayerSecure.GetInstance().GetString(ITEM_TYPES[i] + "Info");
            if (saved == string.Empty)
            {
                saved = "<root></root>";
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(saved);
            foreach (XmlNode child in xmlDoc.DocumentElement.ChildNodes)
            {
                Dictionary<string, string> info = new Dictionary<string, string>();
                foreach (XmlNode field in child.ChildNodes)
                {
                    info[field.Name] = field.InnerText;
                }
                list.Add(info);
            }
            mItemContainer[ITEM_TYPES[i]] = list;
        }
    }

    /*****************************************************************************
      XML tables (Resources/Xml/<table>.xml): each row's first child is the key, every further
      child is a field named by its element.
     ******************************************************************************/
    private Dictionary<string, Dictionary<string, string>> GetXmlTable(string _table)
    {
        if (!mXmlTableContainer.ContainsKey(_table))
        {
            Dictionary<string, Dictionary<string, string>> table = new Dictionary<string, Dictionary<string, string>>();
            XmlNode root = csXMLParserManager.GetInstance().GetXmlDocumentFileName(_table).DocumentElement;
            for (int i = 0; i < root.ChildNodes.Count; ++i)
            {
                XmlNode row = root.ChildNodes[i];
                Dictionary<string, string> fields = new Dictionary<string, string>();
                for (int j = 1; j < row.ChildNodes.Count; ++j)
                {
                    fields.Add(row.ChildNodes[j].Name, row.ChildNodes[j].InnerXml);
                }
                table.Add(row.ChildNodes[0].InnerXml, fields);
            }
            mXmlTableContainer.Add(_table, table);
        }

        return mXmlTableContainer[_table];
    }

    /// <summary>
    /// One table row; a missing key throws.
    /// </summary>
    public Dictionary<string, string> GetItemXmlInfo(string _table, string _key)
    {
        return GetXmlTable(_table)[_key];
    }

    /// <summary>
    /// One field of a table row; a missing key or field throws.
    /// </summary>
    public string GetItemXmlInfo(string _table, string _key, string _field)
    {
        return GetXmlTable(_table)[_key][_field];
    }

    /*****************************************************************************
      Owned items by type: "Item" (equipment in battle slots), "Box" (chests in battle slots),
      "AddBox" (chests in the extra box storage), "HouseItem" (equipment stored in the house).
     ******************************************************************************/
    public string GetItemCount(string _type)
    {
        return mItemContainer[_type].Count.ToString();
    }

    /// <summary>
    /// The live list; changes to its entries are kept by SaveItemData.
    /// </summary>
    public List<Dictionary<string, string>> GetItemTypeList(string _type)
    {
        return mItemContainer[_type];
    }

    /// <summary>
    /// The live entry, so it can be passed to SellItem or changed in place.
    /// </summary>
    public Dictionary<string, string> GetRealItemInfo(string _type, int _index)
    {
        return mItemContainer[_type][_index];
    }

    /// <summary>
    /// A copy of the entry.
    /// </summary>
    public Dictionary<string, string> GetItemInfo(string _type, int _index)
    {
        return new Dictionary<string, string>(mItemContainer[_type][_index]);
    }

    public string GetItemInfo(string _type, int _index, string _key)
    {
        return mItemContainer[_type][_index][_key];
    }

    /// <summary>
    /// Stores a copy of the entry, so the caller may go on using (or clearing) its dictionary.
    /// </summary>
    public void AddItemInfo(string _type, Dictionary<string, string> _info, bool _server)
    {
        mItemContainer[_type].Add(new Dictionary<string, string>(_info));
        SaveItemData(_type, _server);
    }

    public void SetItemInfo(string _type, int _index, Dictionary<string, string> _info, bool _server = false)
    {
        mItemContainer[_type][_index] = _info;
        SaveItemData(_type, _server);
    }

    public void SetItemInfo(string _type, int _index, string _key, string _value, bool _server = false)
    {
        mItemContainer[_type][_index][_key] = _value;
        SaveItemData(_type, _server);
    }

    /// <summary>
    /// Removes the entry (the live one, from GetRealItemInfo or GetItemTypeList); any payment is the
    /// caller's.
    /// </summary>
    public void SellItem(string _type, Dictionary<string, string> _info)
    {
        mItemContainer[_type].Remove(_info);
        SaveItemData(_type, false);
    }

    /// <summary>
    /// Sorts an equipment list ("Item"/"HouseItem") by the item table's Class, SS first, then C;
    /// the order within a class is kept. Run when the item popup closes, so open indices stay valid.
    /// </summary>
    public void ChangeItemInfo(string _type, bool _server)
    {
        string[] classOrder = { "SS", "S", "A", "B", "C" };
        List<Dictionary<string, string>> list = mItemContainer[_type];
        List<Dictionary<string, string>> sorted = new List<Dictionary<string, string>>();
        for (int c = 0; c < classOrder.Length; ++c)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (GetItemXmlInfo("Item", list[i]["Key"], "Class") == classOrder[c])
                    sorted.Add(list[i]);
            }
        }
        for (int i = 0; i < list.Count; ++i)
        {
            if (!sorted.Contains(list[i]))
                sorted.Add(list[i]);
        }
        list.Clear();
        list.AddRange(sorted);
        SaveItemData(_type, _server);
    }

    /// <summary>
    /// Writes the list to csPlayerSecure as "&lt;root&gt;&lt;item&gt;&lt;Field&gt;value&lt;/Field&gt;...&lt;/item&gt;...&lt;/root&gt;";
    /// _server also asks for a data save.
    /// </summary>
    public void SaveItemData(string _type, bool _server)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement root = xmlDoc.CreateElement("root");
        xmlDoc.AppendChild(root);
        List<Dictionary<string, string>> list = mItemContainer[_type];
        for (int i = 0; i < list.Count; ++i)
        {
            XmlElement item = xmlDoc.CreateElement("item");
            foreach (KeyValuePair<string, string> field in list[i])
            {
                XmlElement element = xmlDoc.CreateElement(field.Key);
                element.InnerText = field.Value;
                item.AppendChild(element);
            }
            root.AppendChild(item);
        }
        csPlayerSecure.GetInstance().SetString(_type + "Info", xmlDoc.OuterXml);

        if (_server)
        {
            csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
        }
    }

    /// <summary>
    /// Empties every inventory (new or reset player).
    /// </summary>
    public void ResetInfo()
    {
        for (int i = 0; i < ITEM_TYPES.Length; ++i)
        {
            mItemContainer[ITEM_TYPES[i]].Clear();
            SaveItemData(ITEM_TYPES[i], false);
        }
    }

    /// <summary>
    /// Writes the values to csPlayerSecure and saves at once.
    /// </summary>
    public void SetPlayerSecureData(List<string> _keys, List<string> _values)
    {
        for (int i = 0; i < _keys.Count; ++i)
        {
            csPlayerSecure.GetInstance().SetString(_keys[i], _values[i]);
        }
        csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
    }

    public void SetPlayerSecureData(string _key, string _value)
    {
        csPlayerSecure.GetInstance().SetString(_key, _value);
        csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
    }

    /*****************************************************************************
      PvP line-ups, handed from the PvP lobby to the PvP scene: "Hero" (HeroInfo_<i> rows),
      "Item" (ItemInfo_<i> rows) and "Etc" (the EtcInfo row).
     ******************************************************************************/
    public void SetPvpHeroInfo(List<Dictionary<string, string>> _hero, List<Dictionary<string, string>> _item, List<Dictionary<string, string>> _etc)
    {
        mPvpHeroInfo = new List<Dictionary<string, string>>(_hero);
        mPvpItemInfo = new List<Dictionary<string, string>>(_item);
        mPvpEtcInfo = new List<Dictionary<string, string>>(_etc);
    }

    public void SetPvpEnemyInfo(List<Dictionary<string, string>> _hero, List<Dictionary<string, string>> _item, List<Dictionary<string, string>> _etc)
    {
        mPvpEnemyInfo = new List<Dictionary<string, string>>(_hero);
        mPvpEnemyItemInfo = new List<Dictionary<string, string>>(_item);
        mPvpEnemyEtcInfo = new List<Dictionary<string, string>>(_etc);
    }

    /// <summary>
    /// _type: "Hero", "Item" or "Etc"; anything else returns null.
    /// </summary>
    public List<Dictionary<string, string>> GetPvpHeroInfo(string _type)
    {
        if (_type == "Hero")
            return mPvpHeroInfo;
        else if (_type == "Item")
            return mPvpItemInfo;
        else if (_type == "Etc")
            return mPvpEtcInfo;
        return null;
    }

    public List<Dictionary<string, string>> GetPvpEnemyInfo(string _type)
    {
        if (_type == "Hero")
            return mPvpEnemyInfo;
        else if (_type == "Item")
            return mPvpEnemyItemInfo;
        else if (_type == "Etc")
            return mPvpEnemyEtcInfo;
        return null;
    }
}

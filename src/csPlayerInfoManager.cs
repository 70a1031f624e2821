/*
 * Acts as a Unity singleton that loads seven static XML tables and four player-owned lists into
 * memory, then serves reads and edits on them. GetInstance creates the object and runs CustomInit
 * once; CustomInit reads each table through csXMLParserManager into a dictionary of rows keyed by
 * their first column. It reads hero, house hero, house popup and quest lists from csPlayerSecure
 * strings into lists of field dictionaries. Every add, set or remove on a player list then starts
 * SaveXmlInfo, which serialises the whole list back to XML under the same secure key and
 * optionally asks csDataReadWriteManager to save. Getters hand out live references, so edits made
 * through them persist only when a later save runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using UnityEngine;



/************************************************************************
 【모 듈 명】:
  PlayerInfoManager 컨트롤러
 
 【설    명】:
  플레이어의 정보를 받아와 게임에 적용.
 ************************************************************************/

public class csPlayerInfoManager : MonoBehaviour
{
    /// <summary>
    /// PlayerInfoManager 싱글톤
    /// </summary>
	public static csPlayerInfoManager _instance = null;

    /// <summary>
    /// 씬이 바뀌어도 PlayerInfoManager 유지.
    /// </summary>
	void Awake()
	{
		// Keeps this object, and so every loaded container, alive across scene loads. Awake does
		// not touch _instance; only GetInstance assigns it.
		DontDestroyOnLoad(gameObject);
	}

    /// <summary>
    /// PlayerInfoManager 반환시 인스턴스가 없으면 생성.
    /// </summary>
	public static csPlayerInfoManager GetInstance()
	{
		// Lazy creation: the first call builds a GameObject, attaches this component (Unity runs
		// Awake during AddComponent) and loads all data. Later calls return the cached reference
		// without reloading.
		if(_instance == null)
		{
			GameObject csPlayerInfoManager = new GameObject("PlayerInfoManager");
			csPlayerInfoManager.AddComponent<csPlayerInfoManager>();
			_instance = csPlayerInfoManager.GetComponent<csPlayerInfoManager>();
			// CustomInit must run only once per instance, because every container is filled with
			// Dictionary.Add, and a second run would throw on the keys already present.
			_instance.CustomInit();
		}
		return _instance;
	}

	/// <summary>
	/// PlayerInfoManager 초기화.
	/// 게임시작할때 로딩해야하는 것을 로딩.
	/// </summary>
	public void CustomInit()
	{
		// Each table row becomes one entry: the text of the row's first child is the key, and
		// every later child adds its element name and inner text. For example,
		// <row><Id>H1</Id><Atk>10</Atk></row> gives "H1" mapped to {"Atk":"10"}. A repeated row
		// key or a repeated field name in one row throws from Add. The same block repeats below
		// with only the table name and target container changed.
		string rTable = "TableSoldier";
		XmlDocument rXmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(rTable);
		XmlNode returnNode = rXmlDoc.DocumentElement;
		if (returnNode.HasChildNodes) {
			XmlNodeList xmlNode = returnNode.ChildNodes;
			for (int i = 0; i < xmlNode.Count; ++i) {
				XmlNode child = xmlNode[i];
				string rKey = string.Empty;
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				// InnerXml keeps any markup inside the key element as literal text, so the key
				// must be plain text to match lookups.
				rKey = child.ChildNodes [0].InnerXml;
				for (int j = 1; j < child.ChildNodes.Count; ++j) {
					string subkey = child.ChildNodes [j].Name;
					string subvalue = child.ChildNodes [j].InnerXml;
					_tempDic.Add(subkey, subvalue);
				}
				mHeroXmlInfoContainer.Add (rKey, _tempDic);
			}
		}
		// The "Monster" table fills the container that GetXmlData serves under the type "Enemy".
		rTable = "Monster";
		rXmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(rTable);
		returnNode = rXmlDoc.DocumentElement;
		if (returnNode.HasChildNodes) {
			XmlNodeList xmlNode = returnNode.ChildNodes;
			for (int i = 0; i < xmlNode.Count; ++i) {
				XmlNode child = xmlNode[i];
				string rKey = string.Empty;
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				rKey = child.ChildNodes [0].InnerXml;
				for (int j = 1; j < child.ChildNodes.Count; ++j) {
					string subkey = child.ChildNodes [j].Name;
					string subvalue = child.ChildNodes [j].InnerXml;
					_tempDic.Add(subkey, subvalue);
				}
				mEnemyXmlInfoContainer.Add (rKey, _tempDic);
			}
		}
		// The "StageLevel" table is served by GetXmlData under the type "Map".
		rTable = "StageLevel";
		rXmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(rTable);
		returnNode = rXmlDoc.DocumentElement;
		if (returnNode.HasChildNodes) {
			XmlNodeList xmlNode = returnNode.ChildNodes;
			for (int i = 0; i < xmlNode.Count; ++i) {
				XmlNode child = xmlNode[i];
				string rKey = string.Empty;
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				rKey = child.ChildNodes [0].InnerXml;
				for (int j = 1; j < child.ChildNodes.Count; ++j) {
					string subkey = child.ChildNodes [j].Name;
					string subvalue = child.ChildNodes [j].InnerXml;
					_tempDic.Add(subkey, subvalue);
				}
				mStageXmlInfoContainer.Add (rKey, _tempDic);
			}
		}
		// The "Wave" table is served under the type "Wave".
		rTable = "Wave";
		rXmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(rTable);
		returnNode = rXmlDoc.DocumentElement;
		if (returnNode.HasChildNodes) {
			XmlNodeList xmlNode = returnNode.ChildNodes;
			for (int i = 0; i < xmlNode.Count; ++i) {
				XmlNode child = xmlNode[i];
				string rKey = string.Empty;
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				rKey = child.ChildNodes [0].InnerXml;
				for (int j = 1; j < child.ChildNodes.Count; ++j) {
					string subkey = child.ChildNodes [j].Name;
					string subvalue = child.ChildNodes [j].InnerXml;
					_tempDic.Add(subkey, subvalue);
				}
				mWaveXmlInfoContainer.Add (rKey, _tempDic);
			}
		}
		// The "BigBoss" table is served under the type "Dragon".
		rTable = "BigBoss";
		rXmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(rTable);
		returnNode = rXmlDoc.DocumentElement;
		if (returnNode.HasChildNodes) {
			XmlNodeList xmlNode = returnNode.ChildNodes;
			for (int i = 0; i < xmlNode.Count; ++i) {
				XmlNode child = xmlNode[i];
				string rKey = string.Empty;
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				rKey = child.ChildNodes [0].InnerXml;
				for (int j = 1; j < child.ChildNodes.Count; ++j) {
					string subkey = child.ChildNodes [j].Name;
					string subvalue = child.ChildNodes [j].InnerXml;
					_tempDic.Add(subkey, subvalue);
				}
				mDragonXmlInfoContainer.Add (rKey, _tempDic);
			}
		}
		// The "Christmastower" table is served under the type "Tree".
		rTable = "Christmastower";
		rXmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(rTable);
		returnNode = rXmlDoc.DocumentElement;
		if (returnNode.HasChildNodes) {
			XmlNodeList xmlNode = returnNode.ChildNodes;
			for (int i = 0; i < xmlNode.Count; ++i) {
				XmlNode child = xmlNode[i];
				string rKey = string.Empty;
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				rKey = child.ChildNodes [0].InnerXml;
				for (int j = 1; j < child.ChildNodes.Count; ++j) {
					string subkey = child.ChildNodes [j].Name;
					string subvalue = child.ChildNodes [j].InnerXml;
					_tempDic.Add(subkey, subvalue);
				}
				mTreeXmlInfoContainer.Add (rKey, _tempDic);
			}
		}
		// The "GoldTop" table is served under the type "Gold".
		rTable = "GoldTop";
		rXmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(rTable);
		returnNode = rXmlDoc.DocumentElement;
		if (returnNode.HasChildNodes) {
			XmlNodeList xmlNode = returnNode.ChildNodes;
			for (int i = 0; i < xmlNode.Count; ++i) {
				XmlNode child = xmlNode[i];
				string rKey = string.Empty;
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				rKey = child.ChildNodes [0].InnerXml;
				for (int j = 1; j < child.ChildNodes.Count; ++j) {
					string subkey = child.ChildNodes [j].Name;
					string subvalue = child.ChildNodes [j].InnerXml;
					_tempDic.Add(subkey, subvalue);
				}
				mGoldTopXmlInfoContainer.Add (rKey, _tempDic);
			}
		}

		//메인영웅, 서브영웅 데이터.
		string rX = csPlayerSecure.GetInstance().GetString("TutorialSate");
		string rLI = csPlayerSecure.GetInstance().GetString("HeroInfo");
		// Unless the secure flag read into rX equals exactly "Y", the stored hero string is
		// discarded and the player starts with an empty list. The same rX gate is applied to the
		// house, popup and quest lists below.
		if(rX != "Y")
		{
			rLI = string.Empty;
		}
		// An empty string is replaced by an empty root, because XmlDocument.LoadXml throws on
		// empty input. An empty root yields an empty list.
		if(rLI == string.Empty)
		{
			rLI = "<root></root>";
		}
		XmlDocument rXML = new XmlDocument();
		// Clearing the resolver stops the parser from fetching external resources referenced by
		// the stored string.
		rXML.XmlResolver = null;
		rXML.LoadXml(rLI);
		XmlNode rXmlNode = rXML.DocumentElement;
		if(rXmlNode.HasChildNodes)
		{
			XmlNodeList rList = rXmlNode.ChildNodes;
			for(int i=0; i<rList.Count; ++i)
			{
				XmlNode child = rList[i];
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				// Unlike the static tables, every child, including the first, becomes a field. A
				// repeated element name overwrites the earlier one instead of throwing. For
				// example, <item><Name>x</Name><Level>3</Level><Level>5</Level></item> gives
				// {"Name":"x","Level":"5"}.
				for(int j=0; j<child.ChildNodes.Count; ++j)
				{
					string _key = child.ChildNodes[j].Name;
					string _value = child.ChildNodes[j].InnerXml;
					if(_tempDic.ContainsKey(_key))
						_tempDic[_key] = _value;
					else
						_tempDic.Add(_key, _value);
				}
				// Items keep document order. That position is the index every getter and setter
				// uses, and SaveXmlInfo writes the list back in the same order.
				mHeroInfoContainer.Add(_tempDic);
			}
		}


		//저택.
		rLI = csPlayerSecure.GetInstance().GetString("HouseHeroInfo");
		// House hero data follows the same gate, fallback and parsing as the hero list.
		if(rX != "Y")
		{
			rLI = string.Empty;
		}
		if(rLI == string.Empty)
		{
			rLI = "<root></root>";
		}
		rXML = new XmlDocument();
		rXML.XmlResolver = null;
		rXML.LoadXml(rLI);
		rXmlNode = rXML.DocumentElement;
		if(rXmlNode.HasChildNodes)
		{
			XmlNodeList rList = rXmlNode.ChildNodes;
			for(int i=0; i<rList.Count; ++i)
			{
				XmlNode child = rList[i];
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				for(int j=0; j<child.ChildNodes.Count; ++j)
				{
					string _key = child.ChildNodes[j].Name;
					string _value = child.ChildNodes[j].InnerXml;
					if(_tempDic.ContainsKey(_key))
						_tempDic[_key] = _value;
					else
						_tempDic.Add(_key, _value);
				}
				mHouseHeroInfoContainer.Add(_tempDic);
			}
		}

		//저택 팝업.
		rLI = csPlayerSecure.GetInstance().GetString("HousePopupInfo");
		// House popup data follows the same gate, fallback and parsing.
		if(rX != "Y")
		{
			rLI = string.Empty;
		}
		if(rLI == string.Empty)
		{
			rLI = "<root></root>";
		}
		rXML = new XmlDocument();
		rXML.XmlResolver = null;
		rXML.LoadXml(rLI);
		rXmlNode = rXML.DocumentElement;
		if(rXmlNode.HasChildNodes)
		{
			XmlNodeList rList = rXmlNode.ChildNodes;
			for(int i=0; i<rList.Count; ++i)
			{
				XmlNode child = rList[i];
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				for(int j=0; j<child.ChildNodes.Count; ++j)
				{
					string _key = child.ChildNodes[j].Name;
					string _value = child.ChildNodes[j].InnerXml;
					if(_tempDic.ContainsKey(_key))
						_tempDic[_key] = _value;
					else
						_tempDic.Add(_key, _value);
				}
				mHousePopupInfoContainer.Add(_tempDic);
			}
		}

		//퀘스트.
		rLI = csPlayerSecure.GetInstance().GetString("QuestInfo");
		// Quest data follows the same gate, fallback and parsing.
		if(rX != "Y")
		{
			rLI = string.Empty;
		}
		if(rLI == string.Empty)
		{
			rLI = "<root></root>";
		}
		rXML = new XmlDocument();
		rXML.XmlResolver = null;
		rXML.LoadXml(rLI);
		rXmlNode = rXML.DocumentElement;
		if(rXmlNode.HasChildNodes)
		{
			XmlNodeList rList = rXmlNode.ChildNodes;
			for(int i=0; i<rList.Count; ++i)
			{
				XmlNode child = rList[i];
				Dictionary<string, string> _tempDic = new Dictionary<string, string>();
				for(int j=0; j<child.ChildNodes.Count; ++j)
				{
					string _key = child.ChildNodes[j].Name;
					string _value = child.ChildNodes[j].InnerXml;
					if(_tempDic.ContainsKey(_key))
						_tempDic[_key] = _value;
					else
						_tempDic.Add(_key, _value);
				}
				mHaveQuestInfoContainer.Add(_tempDic);
			}
		}

        // The success flag is written only when all eleven loads finish; an exception in any
        // earlier step leaves it unset.
        csPlayerSecure.GetInstance().SetString("PlayerInfo_Load_Success", "Y");
        Debug.Log("InfoLoad_Success");
    }

    /// <summary>
    /// 영웅 돌파 상태 확인.
    /// </summary>
    public int HaveHeroState(string _key)
    {
        // Returns the index of the first hero whose dictionary contains _key as a value in any
        // field, or -1. For example, with [{"Name":"A"},{"Name":"B"}] and _key "B", the result is
        // 1. A match in an unrelated field counts too.
        int rResult = -1;
        for (int i = 0; i < mHeroInfoContainer.Count; ++i)
        {
            if (mHeroInfoContainer[i].ContainsValue(_key))
            {
                rResult = i;
                break;
            }
        }
        return rResult;
    }

    /// <summary>
    /// 영웅 돌파 상태 확인.
    /// </summary>
    public int HouseHaveHeroState(string _key)
    {
        // Same search as HaveHeroState, run over the house hero list.
        int rResult = -1;
        for (int i = 0; i < mHouseHeroInfoContainer.Count; ++i)
        {
            if (mHouseHeroInfoContainer[i].ContainsValue(_key))
            {
                rResult = i;
                break;
            }
        }
        return rResult;
    }

    /// <summary>
    /// 영웅 돌파 상태 확인.
    /// </summary>
    public int HousePopupHaveHeroState(string _key)
    {
        // Same search as HaveHeroState, run over the house popup list.
        int rResult = -1;
        for (int i = 0; i < mHousePopupInfoContainer.Count; ++i)
        {
            if (mHousePopupInfoContainer[i].ContainsValue(_key))
            {
                rResult = i;
                break;
            }
        }
        return rResult;
    }

    /*****************************************************************************
      영웅, 적 등의 Xml 정보는 불러왔으니 그 정보를 가져오는 부분.
     ******************************************************************************/
    /// <summary>
    /// Xml 정보에서 필요한 부분만 검색할때 쓰는 함수.
    /// _type: 어떤 정보를 찾기원하는지 타입 선택.
    /// _key: 어떤 영웅의 정보를 찾기원하는지 선택.
    /// _valueKey: 어떤 값정보를 찾기원하는이 선택.
    /// </summary>
    public string GetXmlData(string _type, string _key, string _valueKey)
    {
        // Reads one field of one row. For example, GetXmlData("Enemy","M1","Hp") reads field Hp of
        // row M1 from the Monster table. An unknown type returns null, but an unknown row or field
        // throws KeyNotFoundException.
        if (_type == "Hero")
        {
            return mHeroXmlInfoContainer [_key][_valueKey];
        }
        else if (_type == "Enemy")
        {
            return mEnemyXmlInfoContainer [_key][_valueKey];
        }
        else if (_type == "Map")
        {
            return mStageXmlInfoContainer [_key][_valueKey];
        }
        else if (_type == "Wave")
        {
            return mWaveXmlInfoContainer [_key][_valueKey];
        }
        else if (_type == "Dragon")
        {
            return mDragonXmlInfoContainer [_key][_valueKey];
        }
        else if (_type == "Tree")
        {
            return mTreeXmlInfoContainer [_key][_valueKey];
        }
        else if (_type == "Gold")
        {
            return mGoldTopXmlInfoContainer [_key][_valueKey];
        }
        return null;
    }

    /// <summary>
    /// Xml 정보에서 필요한 부분만 검색할때 쓰는 함수.
    /// _type: 어떤 정보를 찾기원하는지 타입 선택.
    /// _key: 어떤 영웅의 정보를 찾기원하는지 선택.
    /// </summary>
    public Dictionary<string, string> GetXmlData(string _type, string _key)
    {
        // Returns the cached row dictionary itself, so changes to it alter the table for every
        // later caller. An unknown row throws, and an unknown type returns null.
        if (_type == "Hero")
        {
            return mHeroXmlInfoContainer [_key];
        }
        else if (_type == "Enemy")
        {
            return mEnemyXmlInfoContainer [_key];
        }
        else if (_type == "Map")
        {
            return mStageXmlInfoContainer [_key];
        }
        else if (_type == "Wave")
        {
            return mWaveXmlInfoContainer [_key];
        }
        else if (_type == "Dragon")
        {
            return mDragonXmlInfoContainer [_key];
        }
        else if (_type == "Tree")
        {
            return mTreeXmlInfoContainer [_key];
        }
        else if (_type == "Gold")
        {
            return mGoldTopXmlInfoContainer [_key];
        }
        return null;
    }

    /// <summary>
    /// Xml 정보에서 필요한 부분만 검색할때 쓰는 함수.
    /// _type: 어떤 정보를 찾기원하는지 타입 선택.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> GetXmlData(string _type)
    {
        // Returns a whole table by reference, or null for an unknown type string.
        if (_type == "Hero")
        {
            return mHeroXmlInfoContainer;
        }
        else if (_type == "Enemy")
        {
            return mEnemyXmlInfoContainer;
        }
        else if (_type == "Map")
        {
            return mStageXmlInfoContainer;
        }
        else if (_type == "Wave")
        {
            return mWaveXmlInfoContainer;
        }
        else if (_type == "Dragon")
        {
            return mDragonXmlInfoContainer;
        }
        else if (_type == "Tree")
        {
            return mTreeXmlInfoContainer;
        }
        else if (_type == "Gold")
        {
            return mGoldTopXmlInfoContainer;
        }
        return null;
    }

    /*****************************************************************************
      플레이어가 가진 영웅, 몬스터 등의 ContainerList 가 있는데 
      일단 그것들은 XML로 Secure 에 저장되어진상태.
     ******************************************************************************/
    private List<Dictionary<string, string>> mHeroInfoContainer = new List<Dictionary<string, string>>();
    /// <summary>
    /// Each player list holds one field dictionary per saved item, with position as the index.
    /// SaveXmlInfo persists them under the keys "HeroInfo", "HouseHeroInfo", "HousePopupInfo" and
    /// "QuestInfo".
    /// </summary>
    private List<Dictionary<string, string>> mHouseHeroInfoContainer = new List<Dictionary<string, string>>();
    private List<Dictionary<string, string>> mHousePopupInfoContainer = new List<Dictionary<string, string>>();
    private List<Dictionary<string, string>> mHaveQuestInfoContainer = new List<Dictionary<string, string>>();

    /// <summary>
    /// Static tables are keyed by each row's first-column text. They are filled only by CustomInit
    /// and are never saved.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> mHeroXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
    private Dictionary<string, Dictionary<string, string>> mEnemyXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
    private Dictionary<string, Dictionary<string, string>> mStageXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
    private Dictionary<string, Dictionary<string, string>> mWaveXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
    private Dictionary<string, Dictionary<string, string>> mTreeXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
    private Dictionary<string, Dictionary<string, string>> mDragonXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
    private Dictionary<string, Dictionary<string, string>> mGoldTopXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
    private List<BigInteger> mNextLevelPoint = new List<BigInteger>();

    /*****************************************************************************
      정렬 방식.
      많은 변화가 생김에따라 간단한 리스트 방식보다는 새로운 컨테이너에 따라 붙여주는
      형태로 변경 완료.
      _type: 정렬하고 싶은 형태.
      empty: 아무런 문구, 파라미터가 없을시 [class] 정렬.
     ******************************************************************************/
    private static Comparison<Dictionary<string, string>> OnPlayerHeroLevelSort = delegate (Dictionary<string, string> _list1, Dictionary<string, string> _list2)
    {
        // Levels are compared as integers. The comparer throws if any hero lacks "Level".
        return int.Parse(_list1["Level"]).CompareTo(int.Parse(_list2["Level"]));
    };

    public void ChangeHeroInfo(string _type, string _infoType)
    {
        // An empty sort type falls back to sorting by class.
        if (_type == string.Empty)
        {
            _type = "Class";
        }
        //클래스 순이겠지.
        if (_type == "Class")
        {
            List<Dictionary<string, string>> tempList = new List<Dictionary<string, string>>();
            // tempList is replaced by a reference to the selected stored list, so clearing and
            // refilling it below reorders that field in place. For any other _infoType, tempList
            // stays a fresh empty list and nothing is reordered, though the UI refresh still runs.
            if (_infoType == "Hero")
                tempList = mHeroInfoContainer;
            else if (_infoType == "Popup")
                tempList = mHousePopupInfoContainer;
            List<Dictionary<string, string>> _c = new List<Dictionary<string, string>>();
            List<Dictionary<string, string>> _b = new List<Dictionary<string, string>>();
            List<Dictionary<string, string>> _a = new List<Dictionary<string, string>>();
            List<Dictionary<string, string>> _s = new List<Dictionary<string, string>>();
            List<Dictionary<string, string>> _ss = new List<Dictionary<string, string>>();
            Dictionary<string, string> _temp = new Dictionary<string, string>();
            // Every record in the chosen list must have a "Class" field, or the indexer throws
            // KeyNotFoundException.
            for (int i = 0; i < tempList.Count; ++i)
            {
                _temp = tempList [i];
                if (_temp ["Class"] == "C")
                {
                    _c.Add(_temp);
                }
                else if (_temp ["Class"] == "B")
                {
                    _b.Add(_temp);
                }
                else if (_temp ["Class"] == "A")
                {
                    _a.Add(_temp);
                }
                else if (_temp ["Class"] == "S")
                {
                    _s.Add(_temp);
                }
                else if (_temp ["Class"] == "SS")
                {
                    _ss.Add(_temp);
                }
            }
            // The list is rebuilt in the order SS, S, A, B, C, and records within a class keep
            // their earlier relative order. For example, classes [B, SS, C, SS] become [SS, SS, B,
            // C], with the two SS records in their original order. Indexes held by callers before
            // the sort may point to different records afterwards.
            if (tempList.Count > 0)
            {
                tempList.Clear();
                for (int i = 0; i < _ss.Count; ++i)
                {
                    tempList.Add(_ss[i]);
                }
                for (int i = 0; i < _s.Count; ++i)
                {
                    tempList.Add(_s[i]);
                }
                for (int i = 0; i < _a.Count; ++i)
                {
                    tempList.Add(_a[i]);
                }
                for (int i = 0; i < _b.Count; ++i)
                {
                    tempList.Add(_b[i]);
                }
                for (int i = 0; i < _c.Count; ++i)
                {
                    tempList.Add(_c[i]);
                }
            }


            // The hero button list refreshes only when a "MainController" object is in the scene;
            // GameObject.Find returns null otherwise. This runs for popup sorts as well.
            GameObject rTemp = GameObject.Find("MainController");
            if (rTemp != null)
            {
                rTemp.GetComponent<csMainGameController>().mHeroButtonController.RefreshList(true);
            }
            
        }
        //레벨 순이겠지.
        else if (_type == "Level")
        {
            // The level sort always reorders the hero list, whatever _infoType is, in ascending
            // order by the integer value of "Level". It neither saves nor refreshes the UI, and
            // List.Sort does not keep the order of equal levels.
            mHeroInfoContainer.Sort(OnPlayerHeroLevelSort);
            Debug.Log("Level Sort");
        }
    }

    /// <summary>
    /// 플레이어가 소지한 총 영웅 숫자.
    /// </summary>
    public int GetHeroCount()
    {
        return mHeroInfoContainer.Count;
    }

    /// <summary>
    /// 플레이어가 저택에 소지한 총 영웅 숫자.
    /// </summary>
    public int GetHouseHeroCount()
    {
        return mHouseHeroInfoContainer.Count;
    }

    /// <summary>
    /// 플레이어가 저택 팝업에 소지한 총 영웅 숫자.
    /// </summary>
    public int GetHousePopupCount()
    {
        return mHousePopupInfoContainer.Count;
    }

    /// <summary>
    /// 플레이어가 소지한 영웅 중 index 번호째 있는 영웅의 (Key) 정보.
    /// </summary>
    public string GetHeroInfo(int _index, string _key)
    {
        // Throws when _index is out of range or the record lacks _key.
        string rResult = mHeroInfoContainer [_index] [_key];
        return rResult;
    }

    /// <summary>
    /// 플레이어가 소지한 영웅 중 index 번호째 있는 영웅의 모든 정보.
    /// </summary>
    public Dictionary<string, string> GetHeroInfo(int _index)
    {
        // Returns the stored dictionary itself; edits to it reach secure storage only when a later
        // hero save runs.
        return mHeroInfoContainer [_index];
    }

    /// <summary>
    /// 플레이어가 소지한 영웅 리스트 컨테이너 전체.
    /// </summary>
    public List<Dictionary<string, string>> GetHeroInfo()
    {
        // Returns the live list; adding or removing through it skips both the class ordering and
        // the save.
        return mHeroInfoContainer;
    }

    /// <summary>
    /// 플레이어가 저택에서 소지한 영웅 중 index 번호째 있는 영웅의 (Key) 정보.
    /// </summary>
    public string GetHouseHeroInfo(int _index, string _key)
    {
        return mHouseHeroInfoContainer [_index] [_key];
    }

    /// <summary>
    /// 플레이어가 저택에서 소지한 영웅 중 index 번호째 있는 영웅의 모든 정보.
    /// </summary>
    public Dictionary<string, string> GetHouseHeroInfo(int _index)
    {
        return mHouseHeroInfoContainer [_index];
    }

    /// <summary>
    /// 플레이어가 저택에서 소지한 영웅 리스트 컨테이너 전체.
    /// </summary>
    public List<Dictionary<string, string>> GetHouseHeroInfo()
    {
        return mHouseHeroInfoContainer;
    }

    /// <summary>
    /// 플레이어가 저택 팝업에서 소지한 영웅 중 index 번호째 있는 영웅의 (Key) 정보.
    /// </summary>
    public string GetHousePopupInfo(int _index, string _key)
    {
        return mHousePopupInfoContainer [_index] [_key];
    }

    /// <summary>
    /// 플레이어가 저택 팝업에서 소지한 영웅 중 index 번호째 있는 영웅의 모든 정보.
    /// </summary>
    public Dictionary<string, string> GetHousePopupInfo(int _index)
    {
        return mHousePopupInfoContainer [_index];
    }

    /// <summary>
    /// 플레이어가 저택 팝업에서 소지한 영웅 리스트 컨테이너 전체.
    /// </summary>
    public List<Dictionary<string, string>> GetHousePopupInfo()
    {
        return mHousePopupInfoContainer;
    }

    /// <summary>
    /// 플레이어에게 영웅 새로 추가.
    /// </summary>
    /// <param name="_info">Info.</param>
    /// <param name="_save">'_save'가 TRUE 돼야 바로 서버에 업로드 된다.</param>
    public void AddHeroInfoDic(Dictionary<string, string> _info, bool _save = false)
    {
        // The order of steps matters: the new record is added, then the whole list is class-sorted
        // (which can move it and shift other indexes), then the sorted list is saved. The
        // dictionary is stored by reference, so the caller's later edits to it change the stored
        // hero. A server save runs only when _save is true.
        mHeroInfoContainer.Add (_info);
        ChangeHeroInfo("Class", "Hero");
        StartCoroutine(SaveXmlInfo("HeroInfo", mHeroInfoContainer, _save));
    }

    public void SetHeroInfo(int _index, string _key, string _value, bool _server = false)
    {
        // Adds the field if missing, otherwise overwrites it, then saves the whole hero list;
        // _server also requests the server save. An out-of-range index throws.
        if (!mHeroInfoContainer[_index].ContainsKey(_key))
        {
            mHeroInfoContainer[_index].Add(_key, _value);
        }
        else
        {
            mHeroInfoContainer [_index] [_key] = _value;
        }
        StartCoroutine(SaveXmlInfo("HeroInfo", mHeroInfoContainer, _server));
    }

    public void SetHeroInfo(int _index, Dictionary<string, string> _info, bool _server = false)
    {
        // Replaces the whole record at _index by reference, then saves.
        mHeroInfoContainer [_index] = _info;
        StartCoroutine(SaveXmlInfo("HeroInfo", mHeroInfoContainer, _server));
    }
    
    public void SetHeroInfo(List<int> _index, List<string> _key, List<string> _value, bool _server = false)
    {
        // The three lists are parallel and the loop length comes from _key, so _index and _value
        // must be at least as long. For example, indexes [0,2], keys ["Level","Level"] and values
        // ["4","7"] set Level on two heroes. One save runs after all changes.
        for(int i=0; i<_key.Count; ++i)
        {
            if (!mHeroInfoContainer[_index[i]].ContainsKey(_key[i]))
            {
                mHeroInfoContainer[_index[i]].Add(_key[i], _value[i]);
            }
            else
            {
                mHeroInfoContainer[_index[i]][_key[i]] = _value[i];
            }
        }
        StartCoroutine(SaveXmlInfo("HeroInfo", mHeroInfoContainer, _server));
    }

    /// <summary>
    /// 플레이어에게 저택에 영웅 새로 추가.
    /// </summary>
    /// <param name="_info">Info.</param>
    public void AddHouseHeroInfoDic(Dictionary<string, string> _info)
    {
        // Unlike the hero and popup adds, no class sort runs here, and the server save is never
        // requested.
        mHouseHeroInfoContainer.Add (_info);
        StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
    }

    public void SetHouseHeroInfo(int _index, Dictionary<string, string> _info, bool _server = false)
    {
        // Replaces the record at _index, throwing when _index is out of range; _server also
        // requests the server save.
        mHouseHeroInfoContainer [_index] = _info;
        StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer, _server));
    }

    public void SetHouseHeroInfo(int _index, string _key, string _value)
    {
        // An out-of-range index is ignored without saving, while a negative index still throws
        // from the list indexer.
        if (mHouseHeroInfoContainer.Count > _index)
        {
            if (!mHouseHeroInfoContainer [_index].ContainsKey(_key))
            {
                mHouseHeroInfoContainer [_index].Add(_key, _value);
            }
            else
            {
                mHouseHeroInfoContainer [_index] [_key] = _value;
            }
            StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
        }
    }

    public void SetHouseHeroInfo(List<int> _index, List<string> _key, List<string> _value)
    {
        // Parallel lists as in the hero batch setter; a single save runs after the loop.
        for (int i = 0; i < _key.Count; ++i)
        {
            if (!mHouseHeroInfoContainer[_index[i]].ContainsKey(_key[i]))
            {
                mHouseHeroInfoContainer[_index[i]].Add(_key[i], _value[i]);
            }
            else
            {
                mHouseHeroInfoContainer[_index[i]][_key[i]] = _value[i];
            }
        }
        StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
    }

    public void SetHouseHeroInfo(int _index, List<string> _key, List<string> _value)
    {
        // Writes several fields of one house record, then saves once.
        for (int i = 0; i < _key.Count; ++i)
        {
            if (!mHouseHeroInfoContainer[_index].ContainsKey(_key[i]))
            {
                mHouseHeroInfoContainer[_index].Add(_key[i], _value[i]);
            }
            else
            {
                mHouseHeroInfoContainer[_index][_key[i]] = _value[i];
            }
        }
        StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
    }

    /// <summary>
    /// 플레이어에게 저택 팝업에 영웅 새로 추가.
    /// </summary>
    /// <param name="_info">Info.</param>
    public void AddHousePopupInfoDic(Dictionary<string, string> _info)
    {
        // The popup list is class-sorted after the add and before saving, so the new record's
        // index is not simply the last one. The sort also refreshes the hero button list when
        // MainController exists.
        mHousePopupInfoContainer.Add (_info);
        ChangeHeroInfo("Class", "Popup");
        StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
    }

    /// <summary>
    /// 플레이어에게 저택 팝업에 영웅 정보 저장.
    /// </summary>
    public void SaveHousePopupInfo()
    {
        // Persists the popup list as it is now, which is how edits made through the dictionaries
        // returned by the popup getters are stored.
        StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
    }

    /// <summary>
    /// 플레이어에게 저택 팝업에 영웅 정보 전체 수정.
    /// </summary>
    public void SetHousePopupInfo(int _index, Dictionary<string, string> _info, bool _server = false)
    {
        // Replaces the popup record at _index, then saves; _server also requests the server save.
        mHousePopupInfoContainer [_index] = _info;
        StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer, _server));
    }

    /// <summary>
    /// 플레이어에게 저택 팝업에 영웅 정보 수정.
    /// </summary>
    public void SetHousePopupInfo(int _index, string _key, string _value)
    {
        // An out-of-range index is ignored without saving, like the house setter.
        if (mHousePopupInfoContainer.Count > _index)
        {
            if (!mHousePopupInfoContainer [_index].ContainsKey(_key))
            {
                mHousePopupInfoContainer [_index].Add(_key, _value);
            }
            else
            {
                mHousePopupInfoContainer [_index] [_key] = _value;
            }
            StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
        }
    }

    /// <summary>
    /// 플레이어에게 저택 팝업에 영웅 정보 수정.
    /// </summary>
    public void SetHousePopupInfo(List<int> _index, List<string> _key, List<string> _value)
    {
        // Parallel lists with the loop length taken from _key; a single save runs after the loop.
        for (int i = 0; i < _key.Count; ++i)
        {
            if (!mHousePopupInfoContainer[_index[i]].ContainsKey(_key[i]))
            {
                mHousePopupInfoContainer[_index[i]].Add(_key[i], _value[i]);
            }
            else
            {
                mHousePopupInfoContainer[_index[i]][_key[i]] = _value[i];
            }
        }
        StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
    }

    public void SetHousePopupInfo(int _index, List<string> _key, List<string> _value)
    {
        // Writes several fields of one popup record, then saves once.
        for (int i = 0; i < _key.Count; ++i)
        {
            if (!mHousePopupInfoContainer[_index].ContainsKey(_key[i]))
            {
                mHousePopupInfoContainer[_index].Add(_key[i], _value[i]);
            }
            else
            {
                mHousePopupInfoContainer[_index][_key[i]] = _value[i];
            }
        }
        StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
    }

    /// <summary>
    /// 플레이어에게 퀘스트 정보 리스트 컨테이너 전체.
    /// </summary>
    public List<Dictionary<string, string>> GetQuestInfo()
    {
        return mHaveQuestInfoContainer;
    }

    /// <summary>
    /// 플레이어에게 퀘스트 index에 해당하는 전체 정보.
    /// </summary>
    public Dictionary<string, string> GetQuestInfo(int _index)
    {
        return mHaveQuestInfoContainer[_index];
    }

    /// <summary>
    /// 플레이어에게 퀘스트 index에 해당하는 키 정보.
    /// </summary>
    public string GetQuestInfo(int _index, string _key)
    {
        // Unlike the other field getters, a missing key returns an empty string instead of
        // throwing; an out-of-range index still throws.
        string rReturn = string.Empty;
        if (mHaveQuestInfoContainer [_index].ContainsKey(_key))
        {
            rReturn = mHaveQuestInfoContainer [_index] [_key];
        }
        return rReturn;
    }

    /// <summary>
    /// 플레이어에게 퀘스트 새로 추가.
    /// </summary>
    /// <param name="_info">Info.</param>
    public void AddQuestInfo(Dictionary <string, string> _info)
    {
        // The quest is appended without any sort, so its index is the old count.
        mHaveQuestInfoContainer.Add(_info);
        StartCoroutine(SaveXmlInfo("QuestInfo", mHaveQuestInfoContainer));
    }

    /// <summary>
    /// 퀘스트 Value 정보 수정.
    /// </summary>
    public void SetQuestInfo(int _index, string _key, string _value)
    {
        // An index past the end skips the write but still saves the unchanged list. The indexer
        // adds _key when it is missing.
        if (mHaveQuestInfoContainer.Count > _index)
        {
            mHaveQuestInfoContainer[_index][_key] = _value;
        }
        StartCoroutine(SaveXmlInfo("QuestInfo", mHaveQuestInfoContainer));
    }

    /// <summary>
    /// 퀘스트 리스트 컨테이너 전체 Count 수.
    /// </summary>
    public int GetQuestCount()
    {
        return mHaveQuestInfoContainer.Count;
    }

    /// <summary>
    /// 플레이어의 [영웅, 저택팝업영웅, 저택영웅] 데이터를 Secure 상에 저장.
    /// </summary>
    IEnumerator SaveXmlInfo(string _key, List<Dictionary<string,string>> _container, bool _server = false)
    {
        // Builds <root><item><Field>value</Field>...</item></root>, with fields in dictionary
        // enumeration order. For example, [{"Name":"A","Level":"3"}] gives
        // "<root><item><Name>A</Name><Level>3</Level></item></root>". Values are inserted as raw
        // text, which mirrors the InnerXml reads in CustomInit, so a stored value round-trips
        // unchanged. Field names must be valid XML element names, or the next load fails.
        string xmlString = "<root>";
        for (int i = 0; i < _container.Count; ++i)
        {
            xmlString += "<item>";
            foreach (string key in _container[i].Keys)
            {
                xmlString += "<" + key + ">" + _container[i][key] + "</" + key + ">";
            }
            xmlString += "</item>";
        }
        xmlString += "</root>";
        // The string is built as soon as the coroutine starts, because StartCoroutine runs up to
        // the first yield. It is therefore a snapshot taken at call time, while the storage write
        // and optional server save happen one frame later.
        yield return null;

        csPlayerSecure.GetInstance().SetString(_key, xmlString);

        // The server save runs only when the caller asked for it; the meaning of its four flags is
        // not visible here.
        if (_server)
        {
            csDataReadWriteManager.GetInstance().SaveData(true, false, false, false);
        }
    }

    public void SellHero(int _index)
    {
        // Removal shifts every later hero down one index, and the save does not request the server
        // save.
        mHeroInfoContainer.RemoveAt(_index);
        StartCoroutine(SaveXmlInfo("HeroInfo", mHeroInfoContainer));
    }

    public void ResetHeroInfo()
    {
        // Writes the empty root immediately rather than through the coroutine. A hero save started
        // earlier in the same frame still writes its older snapshot on the next frame and replaces
        // this reset.
        mHeroInfoContainer.Clear();
        string xmlString = "<root></root>";
        csPlayerSecure.GetInstance().SetString("HeroInfo", xmlString);
    }

    public void SellHouseHero(int _index)
    {
        // Removal shifts later house indexes down by one.
        mHouseHeroInfoContainer.RemoveAt(_index);
        StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
    }
    public void SellHousePopup(int _index)
    {
        // Removal shifts later popup indexes down by one; no resort runs.
        mHousePopupInfoContainer.RemoveAt(_index);
        StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
    }

    public void RemoveQuestInfo(int _index)
    {
        // Removal shifts later quest indexes down, then saves the list.
        mHaveQuestInfoContainer.RemoveAt(_index);
        StartCoroutine(SaveXmlInfo("QuestInfo", mHaveQuestInfoContainer));
    }

    public void RemoveQuestInfo(Dictionary<string, string> _info)
    {
        // Removes the first entry that is the same dictionary object, since Dictionary does not
        // override Equals. Storage changes only on a later quest save.
        mHaveQuestInfoContainer.Remove(_info);
    }

    public void ResetQuestInfo()
    {
        // Clears the list and writes an empty root immediately, like ResetHeroInfo, with the same
        // ordering rule against a pending quest save.
        mHaveQuestInfoContainer.Clear();
        string xmlString = "<root></root>";
        csPlayerSecure.GetInstance().SetString("QuestInfo", xmlString);
    }

}

/*
 * Loads the UiLabelString XML table once through a lazily created singleton GameObject and serves
 * localized strings by key. GetInstance builds the object and runs CustomInit. CustomInit takes,
 * from each row, the column for the player's saved language and puts it in mUiLabelContainer. It
 * also keeps the Korean and English columns of every row in mSysContainerGlobal. The static
 * lookups create the singleton on first use and return an empty string for a key they do not hold.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class LO : MonoBehaviour 
{
    public static LO _instance = null;
    public Dictionary<string, string> mSysContainer = new Dictionary<string, string>();
    public Dictionary<string, string> mUiLabelContainer = new Dictionary<string, string>();
    public int mAgo_Type = -1;
    public int mAgo_Count = -1;
    /// <summary>
    /// Maps a locale code to a key-to-text table. CustomInit fills only "kr" and "en".
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> mSysContainerGlobal = new Dictionary<string, Dictionary<string, string>>();

    public static int mType = -1;

    public static LO GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("LO");
            obj.AddComponent<LO>();
            // _instance must be assigned before CustomInit runs, because CustomInit writes through
            // _instance rather than this.
            _instance = obj.GetComponent<LO>();
            _instance.CustomInit();
        }

        return _instance;
    }
    public void CustomInit()
    {
        InitData();

        _instance.mUiLabelContainer.Clear();
        XmlDocument xDoc1 = csXMLParserManager.GetInstance().GetXmlDocumentFileName("UiLabelString");
        XmlNode firstNode1 = xDoc1.DocumentElement;
        if (firstNode1.HasChildNodes)
        {
            Dictionary<string, string> _globalKor = new Dictionary<string, string>();
            Dictionary<string, string> _globalEng = new Dictionary<string, string>();

            XmlNodeList nodes = firstNode1.ChildNodes;
            for (int i = 0; i < nodes.Count; ++i)
            {
                // Each row needs at least ten child elements, in the order key, kr, en, jp, ch,
                // tw, fr, ru, es, de. A shorter row makes the indexing below throw.
                XmlNode node = nodes[i];

                // UILabel String
                string mKeyNode1 = node.ChildNodes[0].InnerXml;
                string mKoreaNode1 = node.ChildNodes[1].InnerXml;
                string mEnglishNode1 = node.ChildNodes[2].InnerXml;
                string mJapanNode1 = node.ChildNodes[3].InnerXml;
                string mChinaNode1 = node.ChildNodes[4].InnerXml;
                string mTaiwanNode1 = node.ChildNodes[5].InnerXml;
                string mFranceNode1 = node.ChildNodes[6].InnerXml;
                string mRussiaNode1 = node.ChildNodes[7].InnerXml;
                string mSpainNode1 = node.ChildNodes[8].InnerXml;
                string mGermanyNode1 = node.ChildNodes[9].InnerXml;

                string mStringNode1 = string.Empty;
                // The language code is read again for every row from csPlayerSecure. An empty code
                // falls back to "en" when csStringUtill.mVietnam is set, and to "kr" otherwise.
                string mLocal = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                if( mLocal == string.Empty )
                {
                    // ベトナム対策
                    if( csStringUtill.mVietnam )
                        mLocal = "en";
                    else
                        mLocal = "kr";
                }

                // A code that matches none of these branches leaves mStringNode1 empty, so that
                // key maps to "".
                if (mLocal == "kr")
                {
                    mStringNode1 = mKoreaNode1;
                }
                else if (mLocal == "en")
                {
                    mStringNode1 = mEnglishNode1;
                }
                else if (mLocal == "jp")
                {
                    mStringNode1 = mJapanNode1;
                }
                else if (mLocal == "ch")
                {
                    mStringNode1 = mChinaNode1;
                }
                else if (mLocal == "tw")
                {
                    mStringNode1 = mTaiwanNode1;
                }
                else if (mLocal == "fr")
                {
                    mStringNode1 = mFranceNode1;
                }
                else if (mLocal == "ru")
                {
                    mStringNode1 = mRussiaNode1;
                }
                else if (mLocal == "es")
                {
                    mStringNode1 = mSpainNode1;
                }
                else if (mLocal == "de")
                {
                    mStringNode1 = mGermanyNode1;
                }
                // Escaped "\n" and "\t" in the table become real line breaks and tabs, and "&amp;"
                // is unescaped, because InnerXml keeps entities encoded.
                mStringNode1 = mStringNode1.Replace("\\n", "\n");
                mStringNode1 = mStringNode1.Replace("\\t", "\t");
                mStringNode1 = mStringNode1.Replace("&amp;", "&");

                // Dictionary.Add throws on a repeated key, so each key may appear only once in the
                // table.
                _instance.mUiLabelContainer.Add(mKeyNode1, mStringNode1);
                _globalKor.Add(mKeyNode1, mKoreaNode1);
                _globalEng.Add(mKeyNode1, mEnglishNode1);
            }

            // Only "kr" and "en" are stored, and only when the table has rows.
            mSysContainerGlobal["kr"] = _globalKor;
            mSysContainerGlobal["en"] = _globalEng;
        }
    }
    public static void InitData()
    {
    }
    public static string SysString(string _key)
    {
        if (_instance == null)
        {
            // The null check lets every static lookup work before anyone has called GetInstance
            // explicitly.
            _instance = GetInstance();
        }

        if (_instance.mSysContainer.ContainsKey(_key))
            return _instance.mSysContainer[_key];

        return string.Empty;
    }

    public static string UILabelString(string _key)
    {
        if (_instance == null)
        {
            _instance = GetInstance();
        }

        if (_instance.mUiLabelContainer.ContainsKey(_key))
            return _instance.mUiLabelContainer[_key];

        return string.Empty;
    }

    public static string GlobalString(string _key, string _local)
    {
        if (_instance == null)
        {
            _instance = GetInstance();
        }

        // _local must be "kr" or "en". Any other value, or a table with no rows, makes the outer
        // indexer throw KeyNotFoundException.
        if (_instance.mSysContainerGlobal[_local].ContainsKey(_key))
            return _instance.mSysContainerGlobal[_local][_key];

        return string.Empty;
    }
}

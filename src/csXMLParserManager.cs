using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// Loads the game's XML tables from Resources/Xml/&lt;name&gt;.xml (a TextAsset) and hands each
/// back as a parsed XmlDocument.
/// </summary>
public class csXMLParserManager : MonoBehaviour
{
    public static csXMLParserManager _instance = null;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csXMLParserManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("XMLParserManager");
            obj.AddComponent<csXMLParserManager>();
            _instance = obj.GetComponent<csXMLParserManager>();
        }

        return _instance;
    }

    /// <summary>
    /// A missing table file throws, as the callers read DocumentElement at once.
    /// </summary>
    public XmlDocument GetXmlDocumentFileName(string _fileName)
    {
        TextAsset textAsset = Resources.Load("Xml/" + _fileName, typeof(TextAsset)) as TextAsset;

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(textAsset.text);

        return xmlDoc;
    }
}

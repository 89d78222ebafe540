/*
 * Tracks per-feature version numbers to flag new features. One map is loaded at start from the
 * bundled FunctionVersion.xml and another from the server copy on request. The version the player
 * has seen is kept in PlayerPrefs under the feature name. HasNew compares the server version with
 * the seen one, and UpdateVersion marks it as seen. The static lookups need Start's load and
 * RequestNetVersion's download to have finished first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using InterSource;

public class FunctionVersion : MonoBehaviour {

	public static FunctionVersion instance;
	private string apkVersionXmlPath = string.Empty;
	private string NewFunctionXmlURL = string.Empty;
	private static Dictionary<string,int> NewVerions;
	private static Dictionary<string,int> ApkVerions;
	// Use this for initialization
	void Awake(){
		instance = this;
	}
	void Start () {
		apkVersionXmlPath = config.ASSERT_PATH + "xml/FunctionVersion.xml";
		StartCoroutine(LoadApkVersionXml(apkVersionXmlPath));		
	}
	public static void RequestNetVersion(){
		instance.GetNewVersion();
	}

	public void GetNewVersion(){
		NewFunctionXmlURL = StaticData.MAINURL + "data/xml/FunctionVersion.xml";
		StartCoroutine(LoadNewVersionXml(NewFunctionXmlURL));
	}

	public static int getCachedVersion(string functionName){
		int apkVersion;
		ApkVerions.TryGetValue(functionName, out apkVersion);//包里没有的功能按版本0
		// The bundled version is the default when nothing is stored yet for this name.
		return PlayerPrefs.GetInt(functionName,apkVersion);
	}

	public static int getNewVersion(string functionName){
		// Throws KeyNotFoundException for a name missing from the server map.
		return NewVerions[functionName];
	}
	//表示已经查看该功能
	public static void UpdateVersion(string functionName){
		PlayerPrefs.SetInt(functionName,NewVerions[functionName]);
	}
	//有没有更新
	public static bool HasNew(string functionName){
		return getNewVersion(functionName)>getCachedVersion(functionName);
	}
	//获取初始版本文件
	private IEnumerator LoadApkVersionXml(string url)
	{
		WWW getVersion = new WWW(url);
		yield return getVersion;
		ApkVerions = loadVersionXml(getVersion.text);
	}
	private IEnumerator LoadNewVersionXml(string url){
		WWW getVersion = new WWW(url);
		yield return getVersion;
		try{
			// A download error, or a throw from loadVersionXml such as one for a duplicate name,
			// falls back to the bundled map.
			NewVerions = getVersion.error == null ? loadVersionXml(getVersion.text) : ApkVerions;
		}catch(System.Exception){
			NewVerions = ApkVerions;//取不到服务器的版本：按包里的版本，没有新功能
		}
	}
	private Dictionary<string,int> loadVersionXml(string xml){
		Dictionary<string,int> versions = new Dictionary<string,int>(50);

		string functionName ;
		int version ;
		XmlDocument xmlDoc = new XmlDocument();
		// A null resolver stops LoadXml from fetching external entities or DTDs.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(xml);
		XmlNodeList nodeList = xmlDoc.DocumentElement.ChildNodes;
		
		// Each child's first attribute is read as name=version; for example, a child with mail="3"
		// adds mail → 3. A duplicate name makes Add throw, and a non-numeric version is stored as
		// 0.
		for (int i = nodeList.Count - 1; i >= 0; i--)
		{
			XmlNode xmlNode = nodeList[i];
			XmlAttributeCollection attrCollection = xmlNode.Attributes;
			functionName = attrCollection.Item(0).Name;
			if(!int.TryParse(attrCollection.Item(0).Value,out version)){
				version = 0;
			}
			versions.Add(functionName,version);
		}
		return versions;
	}
}

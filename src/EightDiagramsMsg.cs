/*
 * Queues text messages and turns each one into an action on the sibling EightDiagrams component: a
 * state update, a list of claimable gift ids, an icon preload or a gift display. Update takes at
 * most one message per frame, and only while isProcessing is false. For the two gift-display
 * messages, StartLoadTexture builds textureList in id order. CheckContains then polls the shared
 * item-description table every 0.2 s until each id has a description or a retry cap is hit.
 * LoadTexture fetches the icons and fires the completion callback, and icons that arrive later
 * come in through UpdateBgLoadDiaGifts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System;
using InterMsg;
using InterSource;
using AF;


public class EightDiagramsMsg : MonoBehaviour {

	public delegate void TexturesLoadComplete(Texture2D [] textures);
	/// <summary>
	/// One entry per gift id, at the same index as in the parsed id array; CheckContains and
	/// LoadTexture rely on that alignment.
	/// </summary>
	public List<EightDiagramGift> textureList = new List<EightDiagramGift> ();
	/// <summary>
	/// Messages waiting for Update; SendMsg caps it at six held messages.
	/// </summary>
	private Queue<string> msgBuffer = new Queue<string>();

	/// <summary>
	/// Gates Update; the gift-display paths leave it true after starting a load, and
	/// UpdateShowingGift refreshes images only while it is true.
	/// </summary>
	public bool isProcessing = false;

	/// <summary>
	/// Number of UpdateBgLoadDiaGifts calls since the last StartLoadTexture; calls past 30 are
	/// ignored.
	/// </summary>
	private int loadNum; 
	/// <summary>
	/// Running count of description requests made by CheckContains, not of passes.
	/// </summary>
	private int checktime;
	/// <summary>
	/// 0 for the diagram gift, 1 for the gouyu gift; picks which image refresh UpdateShowingGift
	/// calls.
	/// </summary>
	private int giftType;
	private int preCheckTime = 0;
	private System.Action textureLoadCompleted;

	void Update()
	{
		if (!isProcessing && msgBuffer.Count > 0) {
			string msg = msgBuffer.Dequeue();
			ParseMsg(msg);
		}
	}

	public void SendMsg(string msg){
		// New messages are dropped once more than five are waiting.
		if (msgBuffer.Count > 5) {
			return;
		}
		else{
			msgBuffer.Enqueue(msg);
		}
	}

	public void ParseMsg(string msg){
		// Tests run from most to least specific because each shorter tag is a substring of the
		// longer ones: yudubagualibao contains both bagualibao and bagua, so testing bagua first
		// would catch every message.
		if (msg.Contains("yudubagualibao")) {
			isProcessing = true;
			int[] parsedIDs = ParseYuduBaguaXml(msg);
			if(parsedIDs != null){
				gameObject.GetComponent<EightDiagrams>().SetCouldGetGift(parsedIDs);
			}
			isProcessing = false;
		}
		else if (msg.Contains("yudugouyulibao")) {
			isProcessing = true;
			int[] parsedIDs = ParseYuduGouyuXml(msg);
			if(parsedIDs != null){
				preCheckTime = 0;
				PreLoadIcon(parsedIDs);
			}
			isProcessing = false;
		}
		else if (msg.Contains("bagualibao")) {
			isProcessing = true;
			int[] parsedIDs = ParseGetXml(msg);
			if(parsedIDs != null && parsedIDs.Length > 0){
				giftType = 0;
				// The lambda runs from LoadTexture, possibly after several 0.2 s retries, so
				// isProcessing is not cleared here and later messages wait.
				StartLoadTexture(parsedIDs, () => ShowDiagramsGift() );

			}else{
				isProcessing = false;
			}			
		}
		else if (msg.Contains("gouyulibao")) {
			isProcessing = true;
			int[] parsedIDs = ParseGouyuXml(msg);
			if(parsedIDs != null && parsedIDs.Length > 0){
				giftType = 1;
				StartLoadTexture(parsedIDs, () => ShowGouyuGift() );
			}else{
				isProcessing = false;
			}

		}
		else if (msg.Contains("bagua")) {
			isProcessing = true;
			EightDiagramsState state =  ParseUIShowXml(msg);
			if(state != null){
				gameObject.GetComponent<EightDiagrams>().UpdateState(state);
			}			
			isProcessing = false;
		}	
	}

	/// <summary>
	/// Cuts out the root element with PreParse and adds each id child as an int; a non-numeric id
	/// becomes 0 because TryParse writes 0 on failure. A parse error is logged and the ids read so
	/// far are kept. An empty result returns null so callers skip it. The three other id parsers
	/// follow the same steps with their own root names.
	/// </summary>
	private int[] ParseYuduBaguaXml(string msg){
		string result = PreParse (msg, "yudubagualibao");
		StringReader stringReader = null;
		List<int> parsedArray = new List<int>();
		try{
			stringReader = new StringReader(result);
			XDocument xdoc = XDocument.Load(stringReader);			
			
			XElement root = xdoc.Element("yudubagualibao");
			IEnumerable<XElement> ids = root.Elements("id");
			
			int id = 0;
			foreach (XElement idElement in ids) {
				int.TryParse(idElement.Value, out id);
				parsedArray.Add (id);
			}
			parsedArray.ToArray();
			
		}
		catch(System.Exception e) {
			Debug.Log ("Could not parse xml from server about eight diagrams:" + e.Message);
		}
		finally {
			if (stringReader != null) {
				stringReader.Dispose();
			}
		}
		if (parsedArray.Count > 0) {
			return parsedArray.ToArray();
		} else {
			return null;
		}
	}

	private int[] ParseYuduGouyuXml(string msg){
		string result = PreParse (msg, "yudugouyulibao");
		StringReader stringReader = null;
		List<int> parsedArray = new List<int>();
		try{
			stringReader = new StringReader(result);
			XDocument xdoc = XDocument.Load(stringReader);			
			
			XElement root = xdoc.Element("yudugouyulibao");
			IEnumerable<XElement> ids = root.Elements("id");
			
			int id = 0;
			foreach (XElement idElement in ids) {
				int.TryParse(idElement.Value, out id);
				parsedArray.Add (id);
			}
			parsedArray.ToArray();
			
		}
		catch(System.Exception e) {
			Debug.Log ("Could not parse xml from server about eight diagrams:" + e.Message);
		}
		finally {
			if (stringReader != null) {
				stringReader.Dispose();
			}
		}
		if (parsedArray.Count > 0) {
			return parsedArray.ToArray();
		} else {
			return null;
		}
	}

	/// <summary>
	/// Requests a description for each id not yet in mItemDesp2, and starts an icon download for
	/// each id that has one. preCheckTime counts requests, not passes. For example, with three
	/// unknown ids the first pass reaches 3 and retries after 0.2 s. If they are still unknown, the
	/// second pass reaches 6 and stops, since 6 is not below 5.
	/// </summary>
	private void PreLoadIcon(int[] typeIDs){
		int knownCount = 0;
		lock (Global.mInterClient.mItemDesp2) {
			for (int i = 0; i < typeIDs.Length; i++) {
				if (!Global.mInterClient.mItemDesp2.ContainsKey (typeIDs [i])) {
					Global.mInterClient.GetItemDesp (typeIDs [i], string.Empty);
					preCheckTime ++;
				} else {
					knownCount++;
					int iconTemp = Global.mInterClient.mItemDesp2 [typeIDs [i]].mIconID;
					string iconName = ToolsID2String.tran (iconTemp);
					string path = "data/i/" + iconName + ".png";//icon地址
					Global.netload.LoadData (path, (int)LoadNetData.ID.ID_ICON2);						
				}
			}
		}
		if(typeIDs.Length > 0 && knownCount != typeIDs.Length && preCheckTime < 5){
			StartCoroutine(RefreshPreLoadIcon(typeIDs));
		}
	}

	private IEnumerator RefreshPreLoadIcon(int[] typeIDs){
		yield return new WaitForSeconds(0.2f);
		PreLoadIcon (typeIDs);
	}




	private int[] ParseGetXml(string msg){
		string result = PreParse (msg, "bagualibao");
		StringReader stringReader = null;
		List<int> parsedArray = new List<int>();
		try{
			stringReader = new StringReader(result);
			XDocument xdoc = XDocument.Load(stringReader);			

			XElement root = xdoc.Element("bagualibao");
			IEnumerable<XElement> ids = root.Elements("id");

			int id = 0;
			foreach (XElement idElement in ids) {
				int.TryParse(idElement.Value, out id);
				parsedArray.Add (id);
			}
			parsedArray.ToArray();

		}
		catch(System.Exception e) {
			Debug.Log ("Could not parse xml from server about eight diagrams:" + e.Message);
		}
		finally {
			if (stringReader != null) {
				stringReader.Dispose();
			}
		}
		if (parsedArray.Count > 0) {
			return parsedArray.ToArray();
		} else {
			return null;
		}
	}

	private int[] ParseGouyuXml(string msg){
		string result = PreParse (msg, "gouyulibao");
		StringReader stringReader = null;
		List<int> parsedArray = new List<int>();
		try{
			stringReader = new StringReader(result);
			XDocument xdoc = XDocument.Load(stringReader);				
			
			XElement root = xdoc.Element("gouyulibao");
			IEnumerable<XElement> ids = root.Elements("id");
			
			int id = 0;
			foreach (XElement idElement in ids) {
				int.TryParse(idElement.Value, out id);
				parsedArray.Add (id);
			}
			parsedArray.ToArray();

		}
		catch(System.Exception e) {
			Debug.Log ("Could not parse xml from server about eight diagrams:" + e.Message);
		}
		finally {
			if (stringReader != null) {
				stringReader.Dispose();
			}
		}
		if (parsedArray.Count > 0) {
			return parsedArray.ToArray();
		} else {
			return null;
		}
	}

	/// <summary>
	/// Cuts the first &lt;root&gt;...&lt;/root&gt; span out of the message, so text around the
	/// element is ignored. The length adds rootname.Length + 3 for the closing tag. For bagua, with
	/// the open tag at 2 and the close at 20, it takes 20 - 2 + 8 = 26 chars, ending just after
	/// &lt;/bagua&gt;. Returns null if a tag is missing; StringReader then throws on null, and the
	/// callers catch that.
	/// </summary>
	private static string PreParse(string msg,string rootname){
		string startIndex = "<" + rootname + ">";
		string endIndex = "</" + rootname + ">";
		int start = msg.IndexOf (startIndex);
		if (start >= 0) {
			int end = msg.IndexOf(endIndex);
			if (end > 0 ){
				return msg.Substring(start, end - start + 3 + rootname.Length);
			}
			else{
				Debug.Log("Get the wrong msg from server about eight diagrams: no" + rootname);
			}
		}
		else{
			Debug.Log("Get the wrong msg from server about eight diagrams: no" + rootname);
		}
		return null;
	}

	/// <summary>
	/// EightDiagramsNotification also calls this. Reads gouyu, lastgx and time as ints, with a
	/// non-numeric value giving 0. A missing element throws, which is logged, and the fields not
	/// yet set keep the defaults of a new EightDiagramsState. The returned object is not null even
	/// when parsing fails.
	/// </summary>
	public static EightDiagramsState ParseUIShowXml(string xml)
	{
		string result = PreParse (xml, "bagua");
		StringReader stringReader = null;
		EightDiagramsState data = new EightDiagramsState();
		try{
			stringReader = new StringReader(result);

			XDocument xdoc = XDocument.Load(stringReader);

			XElement root = xdoc.Element("bagua");
			
			int gouyuEnergyPoint = -1;
			string gouyuEnergyPointStr = root.Element("gouyu").Value;
			if (gouyuEnergyPointStr != null){
				int.TryParse(gouyuEnergyPointStr, out gouyuEnergyPoint);
			}
			data.gouyuEnergyPoint = gouyuEnergyPoint;
			int lastDiagramLoc = -1;
			string lastDiagramLocStr = root.Element("lastgx").Value;
			if(lastDiagramLocStr != null){
				int.TryParse(lastDiagramLocStr, out lastDiagramLoc);
			}
			data.lastDiagramLoc = lastDiagramLoc;
			int time = -1;
			string timeStr = root.Element("time").Value;
			if(timeStr != null){
				int.TryParse(timeStr, out time);
			}
			data.leftTimeSec = time;
			
		}
		catch(System.Exception e) {
			Debug.Log ("Could not parse xml from server about eight diagrams:" + e.Message);
		}
		finally {
			if (stringReader != null) {
				stringReader.Dispose();
			}
		}
		return data;
	}

	/// <summary>
	/// Walks the ids by index against textureList and skips entries that are already resolved. A
	/// missing description is requested and counted in checktime; a found one fills the entry's
	/// icon path and display name. Retries every 0.2 s until all entries resolve or checktime
	/// passes 20, then loads textures anyway. For example, two ids that never resolve add 2 per
	/// pass, so the eleventh pass reaches 22 and moves on after about two seconds.
	/// </summary>
	private void CheckContains(int[] idArrays, System.Action complete)
	{
		// The whole pass holds the lock on mItemDesp2, so each ContainsKey check and the index
		// read after it see the same dictionary state for other code locking it.
		lock (Global.mInterClient.mItemDesp2){
			for (int i = 0; i < idArrays.Length; i++) {
				if (!textureList[i].isContains){
					if(! Global.mInterClient.mItemDesp2.ContainsKey (idArrays [i]))
					{
						Global.mInterClient.GetItemDesp (idArrays [i], string.Empty);
						this.checktime ++;
						textureList[i].isContains = false;						
					}
					else
					{
						textureList[i].isContains = true;
						int iconTemp = Global.mInterClient.mItemDesp2 [idArrays[i]].mIconID;
						string iconName = ToolsID2String.tran (iconTemp);
						string path = "data/i/" + iconName + ".png";//icon地址
						textureList[i].path = path;
						textureList[i].name = Global.mInterClient.mItemDesp2[idArrays[i]].mName;
					}
				}
			}
		}
		if (!isAllContains (textureList)) {
			if(checktime <= 20)
			{
				StartCoroutine(RefreshCheckContains(idArrays , complete));
			}
			else
			{
				Debug.Log("i really need to quit that item");
				LoadTexture(complete);
			}
		} else {
			LoadTexture(complete);
		}
	}

	private IEnumerator RefreshCheckContains(int[] idArrays, System.Action complete)
	{
		yield return new WaitForSeconds(0.2f);
		CheckContains (idArrays, complete);
	}

	/// <summary>
	/// Resets the per-load counters and builds one fresh gift per id before polling; null or empty
	/// input returns without calling loadComplete.
	/// </summary>
	private void StartLoadTexture(int[] idArrays, System.Action loadComplete){
		if (idArrays == null || idArrays.Length <= 0){
			return;
		}

		textureList.Clear ();
		for (int i = 0; i < idArrays.Length; i++) {
			EightDiagramGift gift = new EightDiagramGift();
			gift.debug_id = idArrays[i];
			textureList.Add(gift);
		}
		checktime = 0;
		loadNum = 0;
		CheckContains (idArrays, loadComplete);
	}

	/// <summary>
	/// Tries each entry's icon from netload right away; entries whose data is not ready are marked
	/// bgLoad for UpdateBgLoadDiaGifts. The callback runs straight after this pass, so the gift
	/// opens with whatever icons were ready.
	/// </summary>
	private void LoadTexture(System.Action complete){
		textureLoadCompleted = complete;
		for (int i = 0; i < textureList.Count; i++) {
			byte[] iconData = Global.netload.LoadData (textureList [i].path, (int)LoadNetData.ID.ID_ICON);
			if (iconData != null) {
				Texture2D image = Global.byte2texture (iconData);
				textureList [i].icon = image;
				textureList [i].geticon = true;
			} else {
				textureList[i].geticon = false;
				textureList[i].bgLoad = true;
			}
		}
		textureLoadCompleted ();
	}

	/// <summary>
	/// Handles an icon that finished loading in the background. Every entry with that path gets the
	/// texture, or is marked abandoned if the data is still missing, and then the shown gift is
	/// refreshed. After 30 calls since StartLoadTexture, further calls return at once.
	/// </summary>
	public void UpdateBgLoadDiaGifts(string path){
		loadNum ++;
		if (loadNum > 30) {
			Debug.Log("load over 30th times");
			return;
		}
		for (int i = 0; i < textureList.Count; i++) {
			if (textureList[i].path == path){
				byte[] iconData = Global.netload.LoadData (path, (int)LoadNetData.ID.ID_ICON2);
				if (iconData != null) {
					Texture2D image = Global.byte2texture (iconData);
					textureList[i].icon = image;
					textureList[i].geticon = true;
				}
				else{
					textureList [i].abandoned = true;
				}
			}
		}
		UpdateShowingGift ();
	}

	private void UpdateShowingGift(){
		if (isProcessing) {
			if (giftType == 0){
				gameObject.GetComponent<EightDiagrams>().UpdateDiaGiftImage();
			}
			else{
				gameObject.GetComponent<EightDiagrams>().UpdateGouyuGiftImage();
			}
		}
	}

	private Texture2D [] GetTextures(List<EightDiagramGift> list){
		Texture2D [] textures = new Texture2D [list.Count];
		for (int i = 0; i < list.Count; i++) {
			textures[i] = list[i].icon;
		}
		return textures;
	}

	/// <summary>
	/// Counts an icon as pending only for entries that got a description and were not abandoned, so
	/// those two cases never hold up completion.
	/// </summary>
	private bool isTextureLoadDone(List<EightDiagramGift> list){		
		bool done = true;
		for (int i = 0; i < list.Count; i++) {
			if (!list[i].isContains)
				continue;
			if (list[i].abandoned)
				continue;
			if (!list[i].geticon){
				done = false;
			}
		}
		return done;
	}


	/// <summary>
	/// Stops at the first unresolved entry; an empty list counts as all resolved.
	/// </summary>
	private bool isAllContains(List<EightDiagramGift> list){		
		bool isAllContains = true;
		for (int i = 0; i < list.Count; i++) {
			if (!list[i].isContains){
				isAllContains = false;
				break;
			}
		}
		return isAllContains;
	}

	private void ShowGouyuGift(){
		gameObject.GetComponent<EightDiagrams>().GouyuGiftShow();
	}

	private void ShowDiagramsGift(){
		gameObject.GetComponent<EightDiagrams>().DiagramsGiftFade2();
	}
}

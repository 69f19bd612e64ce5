/*
 * Runs the main menu scene. Start sets frame pacing, resets the shared static fields and starts
 * two coroutines side by side. One fetches an XML configuration from the web server. The other
 * shows a no-connection popup after five seconds unless that fetch has finished. A completed fetch
 * fills the fish stat arrays, the profit percentage and a name prefix, then loads the stored demo
 * coin balance, refreshes the labels and may refill the balance. Button handlers save the typed
 * name, apply options, and either enter the SelectRoom scene or log in to the server, whose reply
 * fills the static player fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
public class MainMenu : MonoBehaviour {
	public GameObject Music;
	public GameObject name_1st;
	public GameObject name_1st_off;
	public GameObject internet_popup;
	public GameObject double_login;
	public GameObject login_popup;
	/// <summary>
	/// Base URL for both the configuration fetch and the login request, which appends path segments
	/// to it.
	/// </summary>
	public static string webServerLink="http://fishgame.example/fishsinfos";
	public static string PlayerID;
	/// <summary>
	/// Filled from the server's prefixSp element and compared, ignoring case, with the first word
	/// of the username.
	/// </summary>
	private string prefixSpecial;
	public static ObscuredInt PlayerCoin;
	public static string PlayerUsername;
	
	public static string loginedName;
	public static  bool logined=false;
	public GameObject dailycoin;
	public GameObject saiID;
	public static bool hasInternet;
	public AudioClip Coinreward;
	public static string usernameDemo="Sample Player";
	public static ObscuredInt coinDemo=0;
	/// <summary>
	/// Refill ceiling for the demo balance: 20000 when the name prefix matches, otherwise 3000. It
	/// stays zero until getdata sets it.
	/// </summary>
	private ObscuredInt maxDemo;
	
	/// <summary>
	/// Parallel arrays indexed by each fish element's position in the XML, holding raw text per
	/// stat; Start sizes them to totalFishType.
	/// </summary>
	public static string[] _fishName;
	public static string[] _fishHealth;
	public static string[] _fishValue;
	public static string[] _fishMoveSpeed;
	public static string[] _fishRotateSpeed;
	
	public static ObscuredInt percentProfitOfUser;
	private int totalFishType=23;
	void Start() {
		// A value of 2 waits for every second vertical blank.
		QualitySettings.vSyncCount=2;
		logined=false;
		_fishName=new string[totalFishType];
		_fishHealth=new string[totalFishType];
		_fishValue=new string[totalFishType];
		_fishMoveSpeed=new string[totalFishType];
		_fishRotateSpeed=new string[totalFishType];
		// Stays false until getdata has parsed the whole reply; checkAndShowConnection and the
		// Play and name handlers read it.
		hasInternet=false;
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		Application.targetFrameRate=30;
		percentProfitOfUser=4;
		internet_popup.SetActive(false);
		iTween.MoveFrom(GameObject.Find("GameNameLogo"),iTween.Hash("y",.5f,"delay",.5f,"time",2f,"easetype",iTween.EaseType.easeOutBack));
		iTween.ScaleTo(GameObject.Find("GameNameLogo"),iTween.Hash("y",1.1f,"x",1.1f,"time",1f,"looptype",iTween.LoopType.pingPong));
		StartCoroutine(checkAndShowConnection());
		StartCoroutine(getdata());
	}
	IEnumerator getdata()
	{
		WWW getData = new WWW(webServerLink);
		yield return getData;
		XmlDocument xmlDoc = new XmlDocument(); 
		// A null resolver stops the parser from fetching external resources named in the document.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(getData.text);
		
		XmlNodeList fishsList = xmlDoc.GetElementsByTagName("fish"); 
		// Index t advances once per fish element, so the nth element fills slot n of all five
		// arrays; child elements with other names are ignored, and a missing child leaves its slot
		// null.
		int t=0;
		foreach (XmlNode fish in fishsList)
		{
			XmlNodeList fishItems = fish.ChildNodes;
			foreach (XmlNode fishitem in fishItems)
			{
				if(fishitem.Name=="name"){
					_fishName[t]=fishitem.InnerText;
				}
				if(fishitem.Name=="health"){
					_fishHealth[t]=fishitem.InnerText;
				}
				if(fishitem.Name=="value"){
					_fishValue[t]=fishitem.InnerText;
				}
				if(fishitem.Name=="movespeed"){
					_fishMoveSpeed[t]=fishitem.InnerText;
				}
				if(fishitem.Name=="rotatespeed"){
					_fishRotateSpeed[t]=fishitem.InnerText;
				}
			}
			t++;
		}
		
		XmlNodeList profitUser = xmlDoc.GetElementsByTagName("profit"); 
		// Reads the first profit element; non-numeric text makes int.Parse throw, which ends the
		// coroutine before hasInternet is set.
		percentProfitOfUser=int.Parse(profitUser[0].InnerText);
		
		XmlNodeList prefixSpUser = xmlDoc.GetElementsByTagName("prefixSp"); 
		prefixSpecial=prefixSpUser[0].InnerText;
		
		// Set only after every parse above succeeds, so the five-second popup appears when the
		// fetch or the parsing has not completed in time.
		hasInternet=true;
		PlayerUsername=PlayerPrefs.GetString("username","Player");
		if(checkSpecial()){
			maxDemo=20000;
		}else{
			maxDemo=3000;
		}
		// The balance is saved as Base64 of its UTF-8 decimal text; when the key is missing, the
		// built-in encoded default is decoded instead.
		byte[] decodedBytes = Convert.FromBase64String(PlayerPrefs.GetString("coinDemo","MzAwMA=="));
		string decodedText = Encoding.UTF8.GetString(decodedBytes);
		coinDemo=int.Parse(decodedText);
		Showall();
		// A refill needs a saved balance below maxDemo, then checks year, month and day in that
		// order. Missing date keys default to the current values, so they never trigger a refill.
		// Example: same year and month but a saved day lower than today refills to maxDemo.
		if(PlayerPrefs.HasKey("coinDemo") && coinDemo<maxDemo){
			
			if(PlayerPrefs.GetInt("year",DateTime.Now.Year)<DateTime.Now.Year){
				coinDemo=maxDemo;
				DailyCoin();
			}else if(PlayerPrefs.GetInt("month",DateTime.Now.Month)<DateTime.Now.Month){
				coinDemo=maxDemo;
				DailyCoin();
			}else if(PlayerPrefs.GetInt("day",DateTime.Now.Day)<DateTime.Now.Day){
				coinDemo=maxDemo;
				DailyCoin();
			}
		}
		
		
		
		
	}
	private bool checkSpecial(){
		bool flag=false;
		// Takes the text before the first space, so "Abc Def" gives "Abc".
		string firstWordOfUsername= PlayerUsername.Split(' ')[0];
		if(firstWordOfUsername.ToLower()==prefixSpecial.ToLower()){
			flag=true;
		}
		return flag;
	}
	/// <summary>
	/// Uses the same prefix match as checkSpecial, but also raises maxDemo, fills the balance,
	/// saves it encoded and updates the coin label.
	/// </summary>
	private void checkSpecialOkClick(){
		string firstWordOfUsername= PlayerUsername.Split(' ')[0];
		if(firstWordOfUsername.ToLower()==prefixSpecial.ToLower()){
			maxDemo=20000;
			coinDemo=maxDemo;
			byte[] bytes = Encoding.UTF8.GetBytes(maxDemo.ToString());
			string demostring = Convert.ToBase64String(bytes);
			PlayerPrefs.SetString("coinDemo",demostring);
			GameObject.Find("Label - Coin").GetComponent<UILabel>().text=coinDemo.ToString();
		}
	}
	/// <summary>
	/// Callers set coinDemo to maxDemo first; this method stores maxDemo, not coinDemo, so the
	/// saved and shown values agree only because of that order.
	/// </summary>
	private void DailyCoin(){
		name_1st_off.SetActive(false);
		dailycoin.SetActive(true);
		iTween.PunchScale(GameObject.Find("UI Root (3D)/Panel - Main/Popup - First Login/Animation/phanthuong"),iTween.Hash("x",1.2f,"y",1.2f,"time",1f));
		AudioSource.PlayClipAtPoint(Coinreward,GameObject.Find("Camera").transform.position);
		byte[] bytes = Encoding.UTF8.GetBytes(maxDemo.ToString());
		string demostring = Convert.ToBase64String(bytes);
		PlayerPrefs.SetString("coinDemo",demostring);
		GameObject.Find("Label - Coin").GetComponent<UILabel>().text=coinDemo.ToString();
	}
	IEnumerator checkAndShowConnection(){
		yield return new WaitForSeconds(5f);
		if(!hasInternet){
			internet_popup.SetActive(true);
			name_1st_off.SetActive(false);
		}
		
	}
	void Internet_OK_Button(){ // khi ko co Internet.
		Application.Quit();
	}
	
	/// <summary>
	/// The ID label shows the stored ID or "Guest_" plus the first five characters of the device
	/// identifier. With no stored username, the first-name popup opens.
	/// </summary>
	void Showall() {
		if(PlayerPrefs.HasKey("ID")){
			UILabel IDText=GameObject.Find("Label - ID").GetComponent<UILabel>();
			IDText.text=PlayerPrefs.GetString("ID");
		}else{
			UILabel IDText=GameObject.Find("Label - ID").GetComponent<UILabel>();
			IDText.text=("Guest_"+SystemInfo.deviceUniqueIdentifier.Substring(0,5));
		}
		GameObject.Find("Label - Coin").GetComponent<UILabel>().text=coinDemo.ToString();
		if(PlayerPrefs.HasKey("username")){
			GameObject.Find("Label - Name").GetComponent<UIInput>().value=PlayerPrefs.GetString("username");
			name_1st.SetActive(false);
		}else{
			name_1st.SetActive(true);
			name_1st_off.SetActive(false);
		}
		
		iTween.MoveFrom(GameObject.Find("GameNameLogo"),iTween.Hash("y",.5f,"delay",.5f,"time",2f,"easetype",iTween.EaseType.easeOutBack));
		iTween.ScaleTo(GameObject.Find("GameNameLogo"),iTween.Hash("y",1.1f,"x",1.1f,"time",1f,"looptype",iTween.LoopType.pingPong));
	}
	void onClick_MusicOn(){
		Music.SetActive(false);
	}
	void onClick_MusicOff(){
		Music.SetActive(true);
	}
	void onClick_name_OK(){
		
		usernameDemo=GameObject.Find("NameInput").GetComponent<UIInput>().value;
		
		PlayerPrefs.SetString("username",usernameDemo);
		PlayerUsername=usernameDemo;
		
		// Grants the starting balance only when no balance has ever been saved. If getdata has not
		// finished, maxDemo is still zero here.
		if(!PlayerPrefs.HasKey("coinDemo")){
			coinDemo=maxDemo;
			DailyCoin();
		}
		Showall();
		// The prefix check needs prefixSpecial, which only a completed configuration fetch
		// provides.
		if(hasInternet){
			checkSpecialOkClick();
		}
	}
	void onClickPlay(){ // click play no option
		// Play does nothing until the configuration has loaded.
		if(hasInternet){
			PlayerPrefs.SetString("username",GameObject.Find("Label - Name").GetComponent<UIInput>().value);
			PlayerUsername=GameObject.Find("Label - Name").GetComponent<UIInput>().value;
			Application.LoadLevel("SelectRoom");
		}
	}
	
	void onClickExit(){
		PlayerPrefs.SetString("username",GameObject.Find("Label - Name").GetComponent<UIInput>().value);
		PlayerUsername=GameObject.Find("Label - Name").GetComponent<UIInput>().value;
		Application.Quit();
	}
	void onClickOption(){
		AudioListener.volume=GameObject.Find("SliderSound").GetComponent<UISlider>().value;
		string[] names = QualitySettings.names;
		for(int i = 0; i<names.Length; i++){
			Debug.Log("asdf");
		}
	}
	void onOptionDone(){
		AudioListener.volume=GameObject.Find("SliderSound").GetComponent<UISlider>().value;
		// Each option name maps to a quality index from 0 to 5, and any other value leaves the
		// level unchanged. Passing true also applies the expensive changes such as anti-aliasing.
		if(GameObject.Find("ListQuality").GetComponent<UIPopupList>().value=="Fastest"){
			QualitySettings.SetQualityLevel(0, true);
		}
		if(GameObject.Find("ListQuality").GetComponent<UIPopupList>().value=="Fast"){
			QualitySettings.SetQualityLevel(1, true);
		}
		if(GameObject.Find("ListQuality").GetComponent<UIPopupList>().value=="Simple"){
			QualitySettings.SetQualityLevel(2, true);
		}
		if(GameObject.Find("ListQuality").GetComponent<UIPopupList>().value=="Good"){
			QualitySettings.SetQualityLevel(3, true);
		}
		if(GameObject.Find("ListQuality").GetComponent<UIPopupList>().value=="Beautiful"){
			QualitySettings.SetQualityLevel(4, true);
		}
		if(GameObject.Find("ListQuality").GetComponent<UIPopupList>().value=="Fantastic"){
			QualitySettings.SetQualityLevel(5, true);
		}
	}
	
	IEnumerator OnClickOKLogin() {
		PlayerPrefs.SetString("username",GameObject.Find("Label - Name").GetComponent<UIInput>().value.ToString());
		
		PlayerUsername=GameObject.Find("Label - Name").GetComponent<UIInput>().value;
		string user=GameObject.Find("TK").GetComponent<UIInput>().value;
		string pass=GameObject.Find("MK").GetComponent<UIInput>().value;
		
		// Escaping keeps characters like a slash inside a single path segment, and a null field is
		// sent as empty.
		WWW result = new WWW(webServerLink+ "/login/" + Uri.EscapeDataString(user ?? "") + "/" + Uri.EscapeDataString(pass ?? ""));
		yield return result;
		XmlDocument xmlDoc = new XmlDocument(); 
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(result.text);
		
		XmlNodeList islogined = xmlDoc.GetElementsByTagName("logined"); 
		// The server answers ok, fail, playing or closed; any other text leaves the menu as it is.
		if(islogined[0].InnerText=="ok")
		{
			
			XmlNodeList getMyplayerId = xmlDoc.GetElementsByTagName("id"); 
			PlayerID=getMyplayerId[0].InnerText;
			XmlNodeList getCoinPlayer = xmlDoc.GetElementsByTagName("coin"); 
			// A non-numeric coin value throws here, so logined stays false and the scene does not
			// change.
			PlayerCoin=int.Parse(getCoinPlayer[0].InnerText);
			XmlNodeList getUsernamePlayer = xmlDoc.GetElementsByTagName("username"); 
			loginedName=getUsernamePlayer[0].InnerText;
			logined=true;
			
			Application.LoadLevel("SelectRoom");
		}
		else{
			if(islogined[0].InnerText=="fail"){
				saiID.SetActive(true);
				iTween.PunchScale(saiID,iTween.Hash("x",1.3,"y",1.3,"time",1f));
				// The error marker hides itself after 1.5 seconds through closeEffect.
				StartCoroutine(closeEffect());
			}
			if(islogined[0].InnerText=="playing"){
				double_login.SetActive(true);
				// Shows a fixed message on the shared popup and closes the login popup; the closed
				// case below reuses the same popup with different text.
				double_login.transform.FindChild("Label").GetComponent<UILabel>().text="Tài khoản đang được sử dụng";
				login_popup.SetActive(false);
			}
			if(islogined[0].InnerText=="closed"){
				double_login.SetActive(true);
				double_login.transform.FindChild("Label").GetComponent<UILabel>().text="Tài khoản đã bị vô hiệu";
				login_popup.SetActive(false);
			}
		}
	}
	IEnumerator closeEffect(){
		yield return new WaitForSeconds(1.5f);
		saiID.SetActive(false);
	}
}

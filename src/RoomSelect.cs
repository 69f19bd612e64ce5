/*
 * Runs a Photon room-selection screen. Awake connects and joins the lobby, and Start picks the
 * "RealROOM" or "DemoROOM" name prefix from MainMenu.logined and fills the header labels. Once
 * connected, FixedUpdate polls the room list about every half second and shows each visible room's
 * player count as one of five sprites. Button handlers start a per-room coroutine that runs a coin
 * check, waits one second and calls createOrJoinRoom. The isChangingPass flag is shared by all of
 * these: while it is true the list refresh pauses, and a join attempt sets it.
 */
using UnityEngine;
using System.Collections;

public class RoomSelect : Photon.MonoBehaviour {

	public bool AutoConnect = true;
	private bool ConnectInUpdate = true;
	public byte Version = 1;
	
	private bool connectFailed = false;
	/// <summary>
	/// Whichever of these four panels is active picks the 15-room block that FixedUpdate refreshes.
	/// If several are active at once, the last matching check in FixedUpdate wins.
	/// </summary>
	public GameObject Coopmart;
	public GameObject BigC;
	public GameObject Metro;
	public GameObject Lottemart;
	
	public GameObject P1_pic;
	public GameObject P2_pic;
	public GameObject P3_pic;
	public GameObject P4_pic;
	public GameObject P0_pic;
	
	public GameObject btnChangePass;
	public GameObject textPopopChangePass;
	
	private string[] stringRoomList;
	/// <summary>
	/// Indexed directly by room number 1 to 60; slot 0 is left unused. Holds the last player count
	/// read from the room list, and createOrJoinRoom uses it to choose between create, join or the
	/// full-room popup.
	/// </summary>
	private int[] playerRoomList;
	/// <summary>
	/// A room's Photon name is this prefix plus its number: room 17 while logged in is
	/// "RealROOM17". Logged-in and demo players therefore never land in the same room.
	/// </summary>
	private string roomNamePrefix;
	/// <summary>
	/// While true, FixedUpdate skips the room-list refresh. Start, createOrJoinRoom and the
	/// password handlers set and clear it.
	/// </summary>
	private bool isChangingPass;
	
	public GameObject Menu_Selectroom;
	public GameObject popup_fullroom;
	public GameObject obj1;
	public GameObject obj2;
	public GameObject obj3;
	public GameObject obj4;
	/// <summary>
	/// Inclusive bounds of the room block currently on screen, set each FixedUpdate from the active
	/// panel.
	/// </summary>
	private int firstRoom;
	private int lastRoom;
	/// <summary>
	/// The arrays get totalRoom+1 slots so that room numbers can index them without subtracting
	/// one: 60 gives indices 0 to 60.
	/// </summary>
	private int totalRoom = 60;
	
	public void Awake()
	{

		// Once in a room, clients follow the master client's level loads.
		PhotonNetwork.automaticallySyncScene = true;
		// connect to Photon Online Server.
		if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated)
		{
			// Photon keeps clients with different game-version strings apart, so only builds using
			// "1.2" see each other's rooms.
			PhotonNetwork.ConnectUsingSettings("1.2");
		}
		if(string.IsNullOrEmpty(PhotonNetwork.playerName))
		{
			// Integer Random.Range excludes its upper bound, so names run from "Guest1" to
			// "Guest9998".
			PhotonNetwork.playerName = "Guest" + Random.Range(1,9999);
		}
		// Requested right after the connect call. OnConnectedToMaster requests the lobby again
		// once the master server is reached.
		PhotonNetwork.JoinLobby ();
		
	}

	/// <summary>
	/// Start sets this to false when setup is done. The first connected FixedUpdate then reveals
	/// the menu and sets it back to true, so the reveal happens once.
	/// </summary>
	private bool isloading = true;
	/// <summary>
	/// True when a room-list refresh may run. FixedUpdate clears it, and Wait_05s restores it half
	/// a second later.
	/// </summary>
	private bool wait05s = true;
	void Start () {
		//for firework effect
		GameObject firework1 = (GameObject)Instantiate(obj1,new Vector3(100, 100, 0), obj1.transform.rotation);
		GameObject firework2 = (GameObject)Instantiate(obj2,new Vector3(100, 100, 0), obj2.transform.rotation);
		GameObject firework3 = (GameObject)Instantiate(obj3,new Vector3(100, 100, 0), obj3.transform.rotation);
		GameObject firework4 = (GameObject)Instantiate(obj4,new Vector3(100, 100, 0), obj4.transform.rotation);

		Destroy(firework1, 0.5f);
		Destroy(firework2, 0.5f);
		Destroy(firework3, 0.5f);
		Destroy(firework4, 0.1f);
		
		isChangingPass = false;
		PhotonNetwork.autoJoinLobby = true;
		// Logged-in players use the "RealROOM" prefix and see the change-password button after a
		// one-second delay. Everyone else uses "DemoROOM" and the button stays hidden.
		if (MainMenu.logined)
		{
			roomNamePrefix = "RealROOM";
			StartCoroutine(showBtnChangePass());
		}
		else
		{
			roomNamePrefix = "DemoROOM";
			btnChangePass.SetActive(false);
		}
		
		// Sized totalRoom+1 so room numbers 1 to 60 index them directly.
		stringRoomList = new string[totalRoom+1];
		playerRoomList = new int[totalRoom+1];

		


		if (MainMenu.logined)
		{
			// GameObject.Find only returns active objects, so these labels and sprites must be
			// active in the scene when Start runs.
			GameObject.Find("playerCoin").GetComponent<UILabel>().text = MainMenu.PlayerCoin.ToString();
			GameObject.Find("playerName").GetComponent<UILabel>().text = MainMenu.PlayerUsername;

			GameObject.Find("Title-giaiTri").GetComponent<UISprite>().enabled = false;
			GameObject.Find("Title-sanThat").GetComponent<UISprite>().enabled = true;
		}
		else
		{
			GameObject.Find("playerCoin").GetComponent<UILabel>().text = MainMenu.coinDemo.ToString();
			GameObject.Find("playerName").GetComponent<UILabel>().text = PlayerPrefs.GetString("username");
			GameObject.Find("Title-sanThat").GetComponent<UISprite>().enabled = false;
			GameObject.Find("Title-giaiTri").GetComponent<UISprite>().enabled = true;
		}

		// The menu stays hidden and refreshes stay blocked until FixedUpdate sees a connection,
		// fades the loading screen and clears the flag.
		Menu_Selectroom.SetActive(false);
		isChangingPass = true;
		isloading = false;

		if (MainMenu.logined)
		{
			// Starts the 60-second timer for logged-in players only.
			StartCoroutine (autoLogout ());
		}
	}

	IEnumerator autoLogout()
	{
		// Sixty seconds after Start, a logged-in player is logged out and sent to the main menu
		// through onClickBack, whatever they are doing on this screen.
		yield return new WaitForSeconds (60.0f);
		StartCoroutine (onClickBack());
	}
	
	IEnumerator showBtnChangePass()
	{
		yield return new WaitForSeconds(1.0f);
		btnChangePass.SetActive(true);
	}
	
	/// <summary>
	/// Pauses the room-list refresh.
	/// </summary>
	void onShowChangePass()
	{
		isChangingPass = true;
	}
	
	/// <summary>
	/// Resumes the room-list refresh.
	/// </summary>
	void onCloseChangePass()
	{
		isChangingPass = false;
	}

	/// <summary>
	/// Runs every physics step. Until Photon reports a connection, it only logs the connection
	/// state and returns, so no UI is refreshed.
	/// </summary>
	void FixedUpdate () 
	{
		// wait for connection
		if (!PhotonNetwork.connected)
		{
			if (PhotonNetwork.connecting)
			{
				UnityEngine.Debug.Log("Connecting to: " + PhotonNetwork.ServerAddress);
			}
			else
			{
				UnityEngine.Debug.Log("Not connected. Check console output. Detailed connection state: " + PhotonNetwork.connectionStateDetailed +
				      " Server: " + PhotonNetwork.ServerAddress);
			}
		
			if (connectFailed)
			{
				UnityEngine.Debug.Log("Connection failed. Check setup and use Setup Wizard to fix configuration.");
				UnityEngine.Debug.Log(string.Format("Server: {0}", PhotonNetwork.ServerAddress));
				UnityEngine.Debug.Log("AppId: " + PhotonNetwork.PhotonServerSettings.AppID);
			}
		
			return;
		}

		// Runs once after Start: fades the loading object to alpha 0 over one second, shows the
		// menu and opens the refresh gate.
		if (!isloading)
		{
			iTween.FadeTo(GameObject.Find("UI Root (2D)/Background/Loading"),iTween.Hash("alpha",0,"time",1.0f));
			Menu_Selectroom.SetActive(true);
			isChangingPass = false;
			isloading = true;
		}

		// Each panel maps to 15 rooms: 1–15, 16–30, 31–45 and 46–60.
		if (Coopmart.activeInHierarchy)
		{
			firstRoom = 1; lastRoom=15;
		}
		
		if (BigC.activeInHierarchy)
		{
			firstRoom = 16; lastRoom=30;
		}
		
		if (Metro.activeInHierarchy)
		{
			firstRoom = 31; lastRoom=45;
		}
		
		if (Lottemart.activeInHierarchy)
		{
			firstRoom = 46; lastRoom=60;
		}
		
		// The gate needs both a closed password flow and an elapsed half-second. Wait_05s starts
		// here, so refreshes run at most about twice a second.
		if (!isChangingPass && wait05s)
		{
			wait05s = false;
			StartCoroutine(Wait_05s());
			// With no rooms listed, every visible room shows its P0 sprite and P1–P4 are hidden.
			if (PhotonNetwork.GetRoomList().Length == 0)
			{
				for (int i = firstRoom; i <= lastRoom; i++)
				{
					for(int j=1;j<5;j++)
					{
						GameObject.Find("R"+i.ToString()+"_P"+j.ToString()+"_pic").GetComponent<UISprite>().enabled = false;
					}
					GameObject.Find("R"+i.ToString()+"_P0_pic").GetComponent<UISprite>().enabled = true;
				}
			}
			else
			{
				for (int i = firstRoom; i <= lastRoom; i++)
				{
					// Reset first so that a room missing from the list counts as empty.
					// createOrJoinRoom then creates it instead of joining.
					playerRoomList[i] = 0;
					foreach (RoomInfo room in PhotonNetwork.GetRoomList())
					{
						// Names must match exactly: while logged in, room 17 matches only
						// "RealROOM17".
						if (room.name == roomNamePrefix + i.ToString())
						{
							playerRoomList[i] = room.playerCount; //find the playerCount on this room
						}
						// Runs once per listed room, so the sprites are reset and redrawn
						// repeatedly. The last pass shows the count found for room i.
						for (int j=0;j<5;j++)
						{
							GameObject.Find("R"+i.ToString()+"_P"+j.ToString()+"_pic").GetComponent<UISprite>().enabled = false;
						}
						// Picks the sprite named after the count: room 17 with 3 players shows
						// "R17_P3_pic" and hides R17_P0 to P4 otherwise.
						GameObject.Find("R"+i.ToString()+"_P"+playerRoomList[i].ToString()+"_pic").GetComponent<UISprite>().enabled = true;
					}
					
				}
			}
		}
		
	}
	
	/// <summary>
	/// Reopens the refresh gate half a second after FixedUpdate closed it.
	/// </summary>
	IEnumerator Wait_05s()
	{
		yield return new WaitForSeconds(0.5f);
		wait05s = true;
	}

	public virtual void OnConnectedToMaster()
	{
		// Logs the region count, the first region and the current cloud region, but only when the
		// region list has been received.
		if (PhotonNetwork.networkingPeer.AvailableRegions != null)
		{
			UnityEngine.Debug.LogWarning("List of available regions counts " + PhotonNetwork.networkingPeer.AvailableRegions.Count + ". First: " + PhotonNetwork.networkingPeer.AvailableRegions[0] + " \t Current Region: " + PhotonNetwork.networkingPeer.CloudRegion);
		}

		UnityEngine.Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room. Calling: PhotonNetwork.JoinRandomRoom();");
		PhotonNetwork.JoinLobby();
	}

	void OnReceivedRoomListUpdate()
	{
	}

	public void OnJoinedLobby()
	{
		UnityEngine.Debug.Log("OnJoinedLobby(). Use a GUI to show existing rooms available in PhotonNetwork.GetRoomList().");
	}
	//end connection
	
	void  onClick_Coopmart1()
	{
		// Each button handler starts the coroutine for its own room number. The handlers for rooms
		// 1 to 60 all follow this pattern.
		StartCoroutine(room1());
	}
	void  onClick_Coopmart2()
	{
		StartCoroutine(room2());
	}
	void  onClick_Coopmart3()
	{
		StartCoroutine(room3());
	}
	void  onClick_Coopmart4()
	{
		StartCoroutine(room4());
	}
	void  onClick_Coopmart5()
	{
		StartCoroutine(room5());
	}
	void  onClick_Coopmart6()
	{
		StartCoroutine(room6());
	}
	void  onClick_Coopmart7()
	{
		StartCoroutine(room7());
	}
	void  onClick_Coopmart8()
	{
		StartCoroutine(room8());
	}
	void onClick_Coopmart9()
	{
		StartCoroutine(room9());
	}
	void onClick_Coopmart10()
	{
		StartCoroutine(room10());
	}
	void onClick_Coopmart11()
	{
		StartCoroutine(room11());
	}
	void onClick_Coopmart12()
	{
		StartCoroutine(room12());
	}
	void onClick_Coopmart13()
	{
		StartCoroutine(room13());
	}
	void onClick_Coopmart14()
	{
		StartCoroutine(room14());
	}
	void onClick_Coopmart15()
	{
		StartCoroutine(room15());
	}
	
	
	//=====================================================
	void  onClick_BigC16()
	{
		StartCoroutine(room16());
	}
	void  onClick_BigC17()
	{
		StartCoroutine(room17());
	}
	void  onClick_BigC18()
	{
		StartCoroutine(room18());
	}
	void  onClick_BigC19()
	{
		StartCoroutine(room19());
	}
	void  onClick_BigC20()
	{
		StartCoroutine(room20());
	}
	void  onClick_BigC21()
	{
		StartCoroutine(room21());
	}
	void  onClick_BigC22()
	{
		StartCoroutine(room22());
	}
	void  onClick_BigC23()
	{
		StartCoroutine(room23());
	}
	void  onClick_BigC24()
	{
		StartCoroutine(room24());
	}
	void onClick_BigC25()
	{
		StartCoroutine(room25());
	}
	void onClick_BigC26()
	{
		StartCoroutine(room26());
	}
	void onClick_BigC27()
	{
		StartCoroutine(room27());
	}
	void onClick_BigC28()
	{
		StartCoroutine(room28());
	}
	void onClick_BigC29()
	{
		StartCoroutine(room29());
	}
	void onClick_BigC30()
	{
		StartCoroutine(room30());
	}
	
	//=====================================================
	void  onClick_Metro31()
	{
		StartCoroutine(room31());
	}
	void  onClick_Metro32()
	{
		StartCoroutine(room32());
	}
	void  onClick_Metro33()
	{
		StartCoroutine(room33());
	}
	void  onClick_Metro34()
	{
		StartCoroutine(room34());
	}
	void  onClick_Metro35()
	{
		StartCoroutine(room35());
	}
	void  onClick_Metro36()
	{
		StartCoroutine(room36());
	}
	void  onClick_Metro37()
	{
		StartCoroutine(room37());
	}
	void  onClick_Metro38()
	{
		StartCoroutine(room38());
	}
	void  onClick_Metro39()
	{
		StartCoroutine(room39());
	}
	void onClick_Metro40()
	{
		StartCoroutine(room40());
	}
	void onClick_Metro41()
	{
		StartCoroutine(room41());
	}
	void onClick_Metro42()
	{
		StartCoroutine(room42());
	}
	void onClick_Metro43()
	{
		StartCoroutine(room43());
	}
	void onClick_Metro44()
	{
		StartCoroutine(room44());
	}
	void onClick_Metro45()
	{
		StartCoroutine(room45());
	}
	
	//=====================================================
	void  onClick_Lottemart46()
	{
		StartCoroutine(room46());
	}
	void  onClick_Lottemart47()
	{
		StartCoroutine(room47());
	}
	void  onClick_Lottemart48()
	{
		StartCoroutine(room48());
	}
	void  onClick_Lottemart49()
	{
		StartCoroutine(room49());
	}
	void  onClick_Lottemart50()
	{
		StartCoroutine(room50());
	}
	void  onClick_Lottemart51()
	{
		StartCoroutine(room51());
	}
	void  onClick_Lottemart52()
	{
		StartCoroutine(room52());
	}
	void  onClick_Lottemart53()
	{
		StartCoroutine(room53());
	}
	void  onClick_Lottemart54()
	{
		StartCoroutine(room54());
	}
	void onClick_Lottemart55()
	{
		StartCoroutine(room55());
	}
	void onClick_Lottemart56()
	{
		StartCoroutine(room56());
	}
	void onClick_Lottemart57()
	{
		StartCoroutine(room57());
	}
	void onClick_Lottemart58()
	{
		StartCoroutine(room58());
	}
	void onClick_Lottemart59()
	{
		StartCoroutine(room59());
	}
	void onClick_Lottemart60()
	{
		StartCoroutine(room60());
	}
	
	/// <summary>
	/// Decides from the cached count for room i. A count of 0 creates or joins with a 4-player cap
	/// and loads "InGame" at once; 1 to 3 calls JoinRoom; 4 or more shows the full popup. Example:
	/// room 20 cached at 4 opens popup_fullroom and hides the menu.
	/// </summary>
	void createOrJoinRoom(int i)
	{
		// Blocks the list refresh while a join is underway, so the cached count is not rewritten
		// mid-request.
		isChangingPass = true;
		if (playerRoomList[i] == 0) //case room is empty or not created yet
		{
			PhotonNetwork.JoinOrCreateRoom(roomNamePrefix+i.ToString(), new RoomOptions() { maxPlayers = 4 }, null);
			// The scene load starts straight after the request, without waiting for a joined-room
			// callback.
			Application.LoadLevel("InGame");
		}
		else
		{
			if (playerRoomList[i] < 4)
			{
				PhotonNetwork.JoinRoom(roomNamePrefix+i.ToString());
				isChangingPass = false; //to open button if can't join in
			}
			else
			{
				// The refresh flag stays true in this branch, so the list stays paused until a
				// handler clears it.
				popup_fullroom.SetActive(true);
				Menu_Selectroom.SetActive(false);
			}	
		}
	}
	
	void onOkPopupChangePass()
	{
		isChangingPass = false;
	}
	
	/// <summary>
	/// Started alongside each room coroutine. With the coin value at 0 after an int cast, it sends
	/// players back to the main menu; logged-in players first get a logout request, and the scene
	/// loads once it completes.
	/// </summary>
	IEnumerator Checkcoin()
	{
		if (MainMenu.logined)
		{
			if ((int) MainMenu.PlayerCoin == 0)
			{
				WWW logout = new WWW(MainMenu.webServerLink + "/logout/" + MainMenu.loginedName);
				yield return logout;
		
				Application.LoadLevel("MainMenu_new");
			}
		}
		else 
		{
			if ((int) MainMenu.coinDemo == 0)
			{
				Application.LoadLevel("MainMenu_new");
			}
		}
	}

	IEnumerator room1()
	{
		// The check runs as its own coroutine while this one waits one second before joining. A
		// zero-coin demo player's scene load is therefore requested before the join. A logged-in
		// player's load waits on the logout reply, which may come after the join.
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		// Every roomN coroutine from 1 to 60 repeats this pattern with its own room number.
		createOrJoinRoom(1);
	}


	IEnumerator room2()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(2);
	}


	IEnumerator room3()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(3);
	}

	IEnumerator room4()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(4);
	}

	IEnumerator room5()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(5);
	}

	IEnumerator room6()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(6);
	}
	
	IEnumerator room7()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(7);
	}
	
	IEnumerator room8()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(8);
	}
	
	IEnumerator room9()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(9);
	}

	IEnumerator room10()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(10);
	}

	IEnumerator room11()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(11);
	}

	IEnumerator room12()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(12);
	}

	IEnumerator room13()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(13);
	}
	
	IEnumerator room14()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(14);
	}
	
	IEnumerator room15()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(15);
	}
	
	
	//===============================================
	IEnumerator room16()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(16);
	}
	
	
	IEnumerator room17()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(17);
	}
	
	IEnumerator room18()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(18);
	}
	
	IEnumerator room19()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(19);
	}
	
	IEnumerator room20()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(20);
	}
	
	IEnumerator room21()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(21);
	}
	
	IEnumerator room22()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(22);
	}
	
	IEnumerator room23()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(23);
	}
	
	IEnumerator room24()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(24);
	}
	
	IEnumerator room25()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(25);
	}
	
	IEnumerator room26()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(26);
	}
	
	IEnumerator room27()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(27);
	}
	
	IEnumerator room28()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(28);
	}
	
	IEnumerator room29()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(29);
	}
	
	IEnumerator room30()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(30);
	}
	
	//===========================================================
	IEnumerator room31()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(31);
	}
	
	
	IEnumerator room32()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(32);
	}
	
	IEnumerator room33()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(33);
	}
	
	IEnumerator room34()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(34);
	}
	
	IEnumerator room35()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(35);
	}
	
	IEnumerator room36()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(36);
	}
	
	IEnumerator room37()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(37);
	}
	
	IEnumerator room38()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(38);
	}
	
	IEnumerator room39()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(39);
	}
	
	IEnumerator room40()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(40);
	}
	
	IEnumerator room41()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(41);
	}
	
	IEnumerator room42()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(42);
	}
	
	IEnumerator room43()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(43);
	}

	IEnumerator room44()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(44);
	}
	
	IEnumerator room45()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(45);
	}
	
	//===========================================================
	IEnumerator room46()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(46);
	}
	
	
	IEnumerator room47()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(47);
	}
	
	IEnumerator room48()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(48);
	}
	
	IEnumerator room49()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(49);
	}
	
	IEnumerator room50()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(50);
	}
	
	IEnumerator room51()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(51);
	}
	
	IEnumerator room52()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(52);
	}
	
	IEnumerator room53()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(53);
	}
	
	IEnumerator room54()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(54);
	}
	
	IEnumerator room55()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(55);
	}
	
	IEnumerator room56()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(56);
	}
	
	IEnumerator room57()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(57);
	}
	
	IEnumerator room58()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(58);
	}
	
	IEnumerator room59()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(59);
	}
	
	IEnumerator room60()
	{
		StartCoroutine(Checkcoin());
		yield return new WaitForSeconds (1.0f);
		createOrJoinRoom(60);
	}
	
	
	/// <summary>
	/// Reads the old, new and confirm fields. If new and confirm differ, it writes an error to the
	/// popup label and sends nothing. Otherwise it sends a GET to /changepass/name/old/new. A reply
	/// of exactly "ok" shows the success text; any other reply, including an empty or failed one,
	/// shows the old-password message.
	/// </summary>
	IEnumerator onOkChangePass()
	{
		string oldPass = GameObject.Find("MK-Cu").GetComponent<UIInput>().value;
		string newPass = GameObject.Find("MK-Moi").GetComponent<UIInput>().value;
		string newPassConfirm = GameObject.Find("MK-XacNhan").GetComponent<UIInput>().value;
		
		if (newPass != newPassConfirm)
		{
			textPopopChangePass.GetComponent<UILabel>().text = "Mật khẩu mới chưa chính xác";
		}
		else
		{
			// EscapeDataString encodes each path segment, so a password containing "/" is sent as
			// "%2F" and cannot split the URL: "a/b" becomes "a%2Fb".
			WWW changePass = new WWW (MainMenu.webServerLink + "/changepass/" + System.Uri.EscapeDataString(MainMenu.loginedName) + "/" + System.Uri.EscapeDataString(oldPass) + "/" + System.Uri.EscapeDataString(newPass));
			yield return changePass;
			
			if (changePass.text == "ok")
			{
				GameObject.Find("ChangePassInfo").GetComponent<UILabel>().text = "đã thay đổi thành công";
			}
			else
			{
				GameObject.Find("ChangePassInfo").GetComponent<UILabel>().text = "mật khẩu cũ không đúng";
			}		}
		
		yield return 1;
	}
	
	/// <summary>
	/// Logged-in players first send a logout request and wait for it. The flag is then cleared and
	/// the main menu loaded in both cases.
	/// </summary>
	IEnumerator onClickBack()
	{
		if (MainMenu.logined)
		{
			WWW logout = new WWW(MainMenu.webServerLink + "/logout/" + MainMenu.loginedName);
			yield return logout;
		}
		MainMenu.logined = false;
		
		Application.LoadLevel("MainMenu_new");
	}
	
}

/*
 * Runs a networked fish-shooting scene: the master client keeps spawning fish up to a cap that
 * grows with the player count. Every client moves each spawned fish along a named spline path when
 * the createFish RPC arrives. Fish are created off-screen at (-100, -100) as scene objects and
 * start moving only once that RPC sets their path, direction and scale. A sorted-wave coroutine
 * can pause regular spawning for 20 seconds while it releases groups of one fish type on fixed
 * paths. Meanwhile a save loop keeps writing the score to the web server when logged in, or to
 * PlayerPrefs otherwise, and logs a logged-in player out if no changed score is sent within a 30
 * second window; leaving through pause, the menu or that logout tells other players who left and
 * saves the score.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class GameController : Photon.MonoBehaviour
{

	public Camera camera;

	public GameObject[] wayPointsToInstant;
	/// <summary>
	/// Count of objects tagged "fish", refreshed from the scene after each regular spawn. It is
	/// static, so it outlives scene loads, which is why Start zeroes it.
	/// </summary>
	public static int totalFish;
	/// <summary>
	/// Static, so Start sets it back to true whenever the scene starts rather than keeping a value
	/// from an earlier session.
	/// </summary>
	public static bool canFire = true;
	public GameObject[] fishs;
	public GameObject[] wayPoints;

	/// <summary>
	/// Upper limit for regular spawning; Start sets 40 and checkMaxFish changes it by player count
	/// on the master client.
	/// </summary>
	public static int maxFish;
	/// <summary>
	/// True while a regular spawn waits on resetSpawnedFish, so FixedUpdate starts at most one
	/// spawn per delay.
	/// </summary>
	bool spawnedFish;

	/// <summary>
	/// Indexes into fishs for the common pool; autoInstantFishs draws from here 10 times in 11.
	/// </summary>
	int[] lowerFish = new int[] { 
		0,
		1,
		2,
		3,
		4,
		6,
		7,
		8,
		9,
		10,
		11,
		12,
		14,
		15,
		16 };

	/// <summary>
	/// Indexes into fishs for the rare pool; index 18 is handled as the boss and limited by isBoss.
	/// </summary>
	int[] upperFish = new int[] { 
		5,
		13,
		17,
		18 };
	/// <summary>
	/// Indexes into fishs used only by createSortedFish, each type with its own wave layout.
	/// </summary>
	int[] sortedFish = new int[] { 
		19, 
		20,
		21,
		22, 
		23 
	};


	/// <summary>
	/// True during normalOrSorted's 20 second window; while set, FixedUpdate starts no regular
	/// spawns.
	/// </summary>
	bool normalOrSortedFish;

	/// <summary>
	/// Silences all six music sources before Start picks one, so only one track is enabled.
	/// </summary>
	void Awake() {
		FalseActiveMusic();
	}
	void Start () {
		maxFish = 40;
		RandomMusic();
		canFire = true;
		isPausedOrChangeGun = false;
		// Filled from tagged scene objects each time the scene starts.
		wayPointsToInstant = GameObject.FindGameObjectsWithTag("waypointtoinstant");
		totalFish = 0;
		wayPoints = GameObject.FindGameObjectsWithTag("waypoint");
		// Runs for the life of this object; only the master client changes the cap inside it.
		StartCoroutine(checkMaxFish());


	}

	/// <summary>
	/// Every 10 seconds the master maps 1, 2, 3 or 4 players to a cap of 40, 50, 60 or 65; any
	/// other count keeps the last cap. Other clients keep the value Start set.
	/// </summary>
	IEnumerator checkMaxFish() {
		while(true) {
			yield return new WaitForSeconds(10f);
			if(PhotonNetwork.isMasterClient) {
				if(PhotonNetwork.playerList.Length == 1) {
					maxFish = 40;
				}
				if(PhotonNetwork.playerList.Length == 2) {
					maxFish = 50;
				}
				if(PhotonNetwork.playerList.Length == 3) {
					maxFish = 60;
				}
				if(PhotonNetwork.playerList.Length == 4) {
					maxFish = 65;
				}
			}
		}
		
	}

	/// <summary>
	/// Waits one second, then checks whether every tagged fish is still at x = -100, the spawn
	/// position, meaning none has been set moving. If so this client makes itself master, waits
	/// another second, and if it now is master destroys all those fish over the network.
	/// </summary>
	IEnumerator autoMasterClient() {
		yield return new WaitForSeconds(1f);
		totalFish = GameObject.FindGameObjectsWithTag("fish").Length;
		if(totalFish < 0) {
			PhotonNetwork.SetMasterClient(PhotonNetwork.player);
		}else {
			bool isMasterDie = true;
			GameObject[] allFish = GameObject.FindGameObjectsWithTag("fish");
			for(int i = 0; i < allFish.Length; i++) {
				if(allFish[i].transform.position.x != -100f) {
					isMasterDie = false;
					break;
				}
			}
			if(isMasterDie) {
				PhotonNetwork.SetMasterClient(PhotonNetwork.player);
				yield return new WaitForSeconds(1f);
				if(PhotonNetwork.isMasterClient) {
					for(int i = 0; i < allFish.Length; i++) {
						PhotonNetwork.Destroy(allFish[i]);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Static pause flag set by onPauseClick and cleared by onClickResume after a short delay;
	/// Start clears it for each new scene.
	/// </summary>
	public static bool isPausedOrChangeGun;
	int musicIndex;
	/// <summary>
	/// Three independent jobs each physics step: regular spawning on the master, the save loop
	/// gated by canSave, and a key check.
	/// </summary>
	void FixedUpdate () {
		// Spawns one fish, then blocks further spawns until resetSpawnedFish clears the flag; a
		// running sorted wave suspends this entirely.
		if(PhotonNetwork.isMasterClient && !normalOrSortedFish && !spawnedFish) {
			autoInstantFishs();
			spawnedFish = true;
			StartCoroutine(resetSpawnedFish());
		}
		

		// canSave is cleared here and set again only at the end of the chosen save coroutine, so
		// one save runs at a time; a logged-in player saves about every 15 seconds plus request
		// time.
		if(canSave) {
			canSave = false;
			if(MainMenu.logined) {
				StartCoroutine(sendScoreToServer());

				// Only one activity check runs at a time; canCheckActive turns back on when it
				// finishes.
				if(canCheckActive) {
					canCheckActive = false;
					StartCoroutine(checkActive());
				}
			}else {
				StartCoroutine(saveDataToPre());
			}
		}

		if(Input.GetKeyDown(KeyCode.Escape)) {
		}
	}

	void OnApplicationPause(bool paused) {
		if(paused) {
        	// StartCoroutine runs beforeLogout up to its first yield at once, so the usernameLeft
        	// RPC and, when logged in, the score request are issued before the room is left and
        	// the connection closed.
        	StartCoroutine(beforeLogout());
			PhotonNetwork.LeaveRoom();
			PhotonNetwork.Disconnect();

			Application.LoadLevel("MainMenu_new");
		}
	}

	/// <summary>
	/// Starts createSortedFish and holds off regular spawning for 20 seconds. Types 19 and 23
	/// release their last group at 18 seconds, type 22 at 27 seconds, so that type's last group
	/// arrives after regular spawning resumes.
	/// </summary>
	public IEnumerator normalOrSorted() {
		normalOrSortedFish = true;
		StartCoroutine(createSortedFish());
		yield return new WaitForSeconds(20f);
		normalOrSortedFish = false;
	}

	bool canSave = true;
	/// <summary>
	/// Set only by sendScoreToServer when a changed score is sent; checkActive reads and clears it.
	/// </summary>
	bool isActive;
	/// <summary>
	/// Last score written by either save path; a save is skipped while the score still matches it.
	/// </summary>
	int prevScore;
	/// <summary>
	/// After 30 seconds, if no changed score reached the server in that window, the player is
	/// logged out: others are told, the login flag drops, the room is left, the server logout
	/// request completes, and the main menu loads. Otherwise isActive is cleared for the next
	/// window.
	/// </summary>
	private IEnumerator checkActive() {
		yield return new WaitForSeconds(30f);
		if(!isActive) {
			StartCoroutine(beforeLogout());
			MainMenu.logined = false;
			PhotonNetwork.LeaveRoom();
			WWW logout = new WWW(MainMenu.webServerLink + "/logout/" + MainMenu.loginedName);
			yield return logout;
			Application.LoadLevel("MainMenu_new");
		}
		isActive = false;
		canCheckActive = true;
	}

	/// <summary>
	/// Offline save: after 10 seconds, if the score changed, stores Base64 of its UTF-8 decimal
	/// text (a score of 150 encodes the text "150") plus the current year, month and day, then
	/// reopens canSave.
	/// </summary>
	IEnumerator saveDataToPre() {
		yield return new WaitForSeconds(10f);
		MainMenu.coinDemo = fireBullet.myScore;
		if((int)MainMenu.coinDemo != prevScore) {
			byte[] bytesToEncode = Encoding.UTF8.GetBytes(fireBullet.myScore.ToString());
			string encodedText = System.Convert.ToBase64String(bytesToEncode);
			PlayerPrefs.SetString("coinDemo", encodedText);
			PlayerPrefs.SetInt("year", System.DateTime.Now.Year);
			PlayerPrefs.SetInt("month", System.DateTime.Now.Month);
			PlayerPrefs.SetInt("day", System.DateTime.Now.Day);

			prevScore = (int)fireBullet.myScore;
		}
		
		canSave = true;
	}
	/// <summary>
	/// Online save: after 15 seconds, if the score changed, requests /savescore/{PlayerID}/{coin}
	/// and waits for it, then records the score and marks the player active; canSave reopens either
	/// way.
	/// </summary>
	IEnumerator sendScoreToServer() {
	    yield return new WaitForSeconds(15f);
	    MainMenu.PlayerCoin = fireBullet.myScore;
	    if((int)MainMenu.PlayerCoin != prevScore) {
		    WWW sendScore = new WWW(MainMenu.webServerLink + "/savescore/" + MainMenu.PlayerID + "/" + MainMenu.PlayerCoin.ToString());
		    yield return sendScore;
		    prevScore = (int)MainMenu.PlayerCoin;
		    isActive = true;
	    }

	    canSave = true;
	}

	/// <summary>
	/// Does nothing at or above maxFish. Otherwise Random.Range(0, 11) gives 0–10, so 0–9 pick from
	/// lowerFish and only 10 picks from upperFish.
	/// </summary>
	void autoInstantFishs() {
		if(totalFish < maxFish) {
				int randomNPC = Random.Range (0, 11);
				int fishIndex;
				if(randomNPC < 10) {
					fishIndex = lowerFish[Random.Range(0, lowerFish.Length)];
				}else {
					fishIndex = upperFish[Random.Range(0, upperFish.Length)];
				}

				float fishScale = 1f;

				// Both pools hold only indexes below 20, so every regular fish gets a scale from
				// 0.7 to 1, which createFish applies on every client.
				if(fishIndex < 20) {
					fishScale = Random.Range(0.7f, 1f);
				}

				GameObject enemy;
				// Index 18 spawns only when isBoss is clear. Each draw of 18 sets the flag and
				// starts another 30–59 second timer, so an earlier timer can clear the flag before
				// the latest one ends.
				if(fishIndex == 18) {
					if(!isBoss) {
						// Created as a scene object at (-100, -100), where it stays until
						// createFish gives it a path.
						enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishIndex].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);

						// Random.Range(1, 20) yields 1–19, giving "way1" to "way19"; the loop
						// redraws until the name differs from the previous regular spawn's path.
						string path = "way" + Random.Range(1, 20).ToString();
						while(path == lastPath) {
							path = "way" + Random.Range(1, 20).ToString();
						}
						lastPath = path;

						// Random.Range(0, 2) returns 0 or 1; 1 sends the fish along its path in
						// reverse.
						int i = Random.Range(0, 2);
						bool randomStart = false;
						if(i == 1) {
							randomStart = true;
						}
						// Sent to all clients, this one included, so every copy of the fish, found
						// by view ID, gets the same path, direction and scale.
						photonView.RPC("createFish", PhotonTargets.All, path, randomStart, enemy.GetPhotonView().viewID, fishScale);
					}
					isBoss = true;
					StartCoroutine(resetIsBoss());
				}else {
					enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishIndex].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
					
					string path = "way" + Random.Range(1, 20).ToString();
					while(path == lastPath) {
						path = "way" + Random.Range(1, 20).ToString();
					}
					lastPath = path;

					int i = Random.Range(0, 2);
					bool randomStart = false;
					if(i == 1) {
						randomStart = true;
					}
					photonView.RPC("createFish", PhotonTargets.All, path, randomStart, enemy.GetPhotonView().viewID, fishScale);
				}
			// Recounts from the scene rather than incrementing, so fish removed elsewhere count
			// toward the next cap check.
			totalFish = GameObject.FindGameObjectsWithTag("fish").Length;
		}
	}

	public void OnDisconnectedFromPhoton() {
		Application.LoadLevel("MainMenu_new");
	}
	/// <summary>
	/// Runs on each client: finds the fish by view ID, takes splineMove from it or a parent, sets
	/// the named path from WaypointManager.Paths and the reverse flag, then resets to the path
	/// start and starts moving; the path must be set before the reset. A fishScale of -1, as sent
	/// by sorted waves, leaves the fish's scale field untouched.
	/// </summary>
	[PunRPC]
	public void createFish(string path, bool isreverse, int photonViewId, float fishScale) {
		PhotonView.Find(photonViewId).GetComponentInParent<SWS.splineMove>().SetPath(SWS.WaypointManager.Paths[path]);
		PhotonView.Find(photonViewId).GetComponentInParent<SWS.splineMove>().reverse = isreverse;
		PhotonView.Find(photonViewId).GetComponentInParent<SWS.splineMove>().ResetToStart();
		PhotonView.Find(photonViewId).GetComponentInParent<SWS.splineMove>().StartMove();

		if(fishScale != -1f) {
			PhotonView.Find(photonViewId).GetComponentInParent<fish>().fishScale = fishScale;
		}
	}
	bool isBoss;
	IEnumerator resetIsBoss() {
		yield return new WaitForSeconds(Random.Range(30, 60));
		isBoss = false;
	}
	/// <summary>
	/// Below half the cap it waits 0–1 second, otherwise 2–6 whole seconds; with a cap of 65,
	/// integer division makes the threshold 32 fish.
	/// </summary>
	IEnumerator resetSpawnedFish() {
		if(totalFish < maxFish / 2) {
			yield return new WaitForSeconds(Random.Range(0f, 1f));
		}else {
			yield return new WaitForSeconds(Random.Range(2, 7));
		}
		spawnedFish = false;
	}

	/// <summary>
	/// For seat 1–4 from NetworkManager.myPlayer, reads that player's name label and sends
	/// usernameLeft to the others; other seat values or a missing player object skip this. Then it
	/// saves the score, to the server when logged in, else to PlayerPrefs in the same encoded form
	/// as saveDataToPre.
	/// </summary>
	IEnumerator beforeLogout() {	
        switch (NetworkManager.myPlayer)
        {
            case 1:
                if(GameObject.Find("Player1"))
                {
                    string name = GameObject.Find("Player1/name/nameText").GetComponent<UILabel>().text;
                    GameObject.Find("Player1").GetComponent<PhotonView>().RPC("usernameLeft", PhotonTargets.Others, name);
                }
                break;
            case 2:
                if(GameObject.Find("Player2"))
                {
                    string name = GameObject.Find("Player2/name/nameText").GetComponent<UILabel>().text;
                    GameObject.Find("Player2").GetComponent<PhotonView>().RPC("usernameLeft", PhotonTargets.Others, name);
                }
                break;
            case 3:
                if(GameObject.Find("Player3"))
                {
                    string name = GameObject.Find("Player3/name/nameText").GetComponent<UILabel>().text;
                    GameObject.Find("Player3").GetComponent<PhotonView>().RPC("usernameLeft", PhotonTargets.Others, name);
                }
                break;
            case 4:
                if(GameObject.Find("Player4"))
                {
                    string name = GameObject.Find("Player4/name/nameText").GetComponent<UILabel>().text;
                    GameObject.Find("Player4").GetComponent<PhotonView>().RPC("usernameLeft", PhotonTargets.Others, name);
                }
                break;
        }
		if(MainMenu.logined) {
			MainMenu.PlayerCoin = fireBullet.myScore;
			WWW sendScore = new WWW(MainMenu.webServerLink + "/savescore/" + MainMenu.PlayerID + "/" + MainMenu.PlayerCoin.ToString());
			yield return sendScore;
		}else {
			MainMenu.coinDemo = fireBullet.myScore;
			byte[] bytesToEncode = Encoding.UTF8.GetBytes(fireBullet.myScore.ToString());
			string encodedText = System.Convert.ToBase64String(bytesToEncode);
			PlayerPrefs.SetString("coinDemo", encodedText);
			PlayerPrefs.SetInt("year", System.DateTime.Now.Year);
			PlayerPrefs.SetInt("month", System.DateTime.Now.Month);
			PlayerPrefs.SetInt("day", System.DateTime.Now.Day);
		}
	}
	/// <summary>
	/// The usernameLeft RPC goes out as soon as beforeLogout starts; the room is left 0.2 seconds
	/// later and room selection loads.
	/// </summary>
	IEnumerator onClickMenu() {
		StartCoroutine(beforeLogout());
        yield return new WaitForSeconds(0.2f);
        PhotonNetwork.LeaveRoom();

        Application.LoadLevel("SelectRoom");
	}
	void onPauseClick() {
		isPausedOrChangeGun = true;
	}
	/// <summary>
	/// Clears the pause flag only after 0.1 seconds.
	/// </summary>
	IEnumerator onClickResume() {
		yield return new WaitForSeconds(0.1f);
		isPausedOrChangeGun = false;
	}

	/// <summary>
	/// AudioListener.volume is global, so this and Button_Sound_Off restore or mute every source,
	/// music included.
	/// </summary>
	void Button_Sound_On() {
		AudioListener.volume = 1;
	}
	
	void Button_Sound_Off() {
		AudioListener.volume = 0;
	}
	
	void Button_Music_On() {
		RandomMusic();
	}
	
	void Button_Music_Off() {
		FalseActiveMusic();
	}

	/// <summary>
	/// Disables all tracks, then Random.Range(0, 6) picks 0–5: 0 enables "Music" and any other n
	/// enables "Music" followed by n.
	/// </summary>
	public void RandomMusic()
	{
		FalseActiveMusic();
		musicIndex = Random.Range(0, 6);
		if(musicIndex == 0)
		{
			GameObject.Find("Music").GetComponent<AudioSource>().enabled = true;
		}
		if(musicIndex == 1)
		{
			GameObject.Find("Music1").GetComponent<AudioSource>().enabled = true;
		}
		if(musicIndex == 2)
		{
			GameObject.Find("Music2").GetComponent<AudioSource>().enabled = true;
		}
		if(musicIndex == 3)
		{
			GameObject.Find("Music3").GetComponent<AudioSource>().enabled = true;
		}
		if(musicIndex == 4)
		{
			GameObject.Find("Music4").GetComponent<AudioSource>().enabled = true;
		}
		if(musicIndex == 5)
		{
			GameObject.Find("Music5").GetComponent<AudioSource>().enabled = true;
		}
	}
	
	/// <summary>
	/// Each of the six music objects must exist in the scene, since the result of GameObject.Find
	/// is used directly.
	/// </summary>
	void FalseActiveMusic()
	{
		GameObject.Find("Music").GetComponent<AudioSource>().enabled = false;
		GameObject.Find("Music1").GetComponent<AudioSource>().enabled = false;
		GameObject.Find("Music2").GetComponent<AudioSource>().enabled = false;
		GameObject.Find("Music3").GetComponent<AudioSource>().enabled = false;
		GameObject.Find("Music4").GetComponent<AudioSource>().enabled = false;
		GameObject.Find("Music5").GetComponent<AudioSource>().enabled = false;

	}

	float _shootingAngle = 90f;


	/// <summary>
	/// Starts true so the first logged-in save also starts an activity check.
	/// </summary>
	bool canCheckActive = true;

	/// <summary>
	/// Previous regular-spawn path name; it starts null, so the first draw always passes the repeat
	/// check.
	/// </summary>
	string lastPath;
	/// <summary>
	/// Picks one type from sortedFish and releases pairs going both ways: 19 sends a pair on way21
	/// three times 9 seconds apart; 20 sends one pair on way21 and 21 one pair on way25; 22 sends
	/// pairs on way21–way24; 23 sends pairs on way21 and way22.
	/// </summary>
	public IEnumerator createSortedFish() {
		int fishtypetemp = sortedFish[Random.Range(0, sortedFish.Length)];
		if(fishtypetemp == 19) {
			GameObject enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy1 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			photonView.RPC("createFish", PhotonTargets.All, "way21", true, enemy.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way21", false, enemy1.GetPhotonView().viewID, -1f);
			yield return new WaitForSeconds(9f);
			enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			enemy1 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			photonView.RPC("createFish", PhotonTargets.All, "way21", true, enemy.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way21", false, enemy1.GetPhotonView().viewID, -1f);
			yield return new WaitForSeconds(9f);
			enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			enemy1 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			photonView.RPC("createFish", PhotonTargets.All, "way21", true, enemy.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way21", false, enemy1.GetPhotonView().viewID, -1f);
		}
		if(fishtypetemp == 20) {
			GameObject enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy1 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			photonView.RPC("createFish", PhotonTargets.All, "way21", true, enemy.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way21", false, enemy1.GetPhotonView().viewID, -1f);
		}
		if(fishtypetemp == 21) {
			GameObject enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy1 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			photonView.RPC("createFish", PhotonTargets.All, "way25", true, enemy.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way25", false, enemy1.GetPhotonView().viewID, -1f);
		}
		if(fishtypetemp == 22) {
			GameObject enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy1 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy2 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy3 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy4 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy5 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy6 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy7 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			photonView.RPC("createFish", PhotonTargets.All, "way21", true, enemy.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way21", false, enemy1.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way22", true, enemy2.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way22", false, enemy3.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way23", true, enemy4.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way23", false, enemy5.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way24", true, enemy6.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way24", false, enemy7.GetPhotonView().viewID, -1f);
			// Three more groups after the first, 9 seconds apart, so 32 fish in all.
			for(int i = 0; i < 3; i++) {
				yield return new WaitForSeconds(9f);
				enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy1 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy2 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy3 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy4 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy5 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy6 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy7 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				photonView.RPC("createFish", PhotonTargets.All, "way21", true, enemy.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way21", false, enemy1.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way22", true, enemy2.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way22", false, enemy3.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way23", true, enemy4.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way23", false, enemy5.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way24", true, enemy6.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way24", false, enemy7.GetPhotonView().viewID, -1f);
			}
		}
		if(fishtypetemp == 23) {
			GameObject enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy1 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy2 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			GameObject enemy3 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
			photonView.RPC("createFish", PhotonTargets.All, "way21", true, enemy.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way21", false, enemy1.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way22", true, enemy2.GetPhotonView().viewID, -1f);
			photonView.RPC("createFish", PhotonTargets.All, "way22", false, enemy3.GetPhotonView().viewID, -1f);
			// Three more groups after the first, 6 seconds apart, so 16 fish in all.
			for(int i = 0; i < 3; i++) {
				yield return new WaitForSeconds(6f);
				enemy = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy1 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy2 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				enemy3 = PhotonNetwork.InstantiateSceneObject (fishs[fishtypetemp].name, new Vector3(-100f, -100f, 0f), Quaternion.identity, 0, null);
				photonView.RPC("createFish", PhotonTargets.All, "way21", true, enemy.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way21", false, enemy1.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way22", true, enemy2.GetPhotonView().viewID, -1f);
				photonView.RPC("createFish", PhotonTargets.All, "way22", false, enemy3.GetPhotonView().viewID, -1f);
			}
		}
	}
}

/*
 * Drives one player's cannon in a networked fish-shooting room, and the room HUD, through Photon
 * RPCs. Update turns a held Fire1 press into a clamped aim angle and rotates gun1. After a short
 * delay, checkAndFireBullet charges the gun's price from myScore, spawns the local bullet and
 * sends createBulletRPC so the other clients spawn the same bullet at that player's muzzle. Score,
 * name and gun changes reach every client through changeScore, usernameChange and changeGun, which
 * write to tagged or named scene objects. On the master client a one-second coroutine counts the
 * round down and broadcasts it; when the count goes negative it picks a new background and
 * destroys all fish.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class fireBullet : Photon.MonoBehaviour
{
	/// <summary>
	/// Index 0–5 of the gun selected by the local player. It picks both the price in gunValue and
	/// the bullet prefab, and onClickTangSung and onClickGiamSung cycle it with wrap-around.
	/// </summary>
	public static int gunType = 0;
	/// <summary>
	/// Last gun index received through changeGun for player slots 1 to 4, one field per slot.
	/// </summary>
	public static int P1GunType;
	public static int P2GunType;
	public static int P3GunType;
	public static int P4GunType;
	/// <summary>
	/// Coin cost per shot, indexed by gunType. Start fills it with 5, 10, 20, 30, 50 and 80, in the
	/// same order as bullet5 through bullet80 and the P#sung##xu objects.
	/// </summary>
	public static int[] gunValue;
	/// <summary>
	/// Scene paths of the gun holder and its muzzle-flash sprite, shared by showGunFire,
	/// createBulletRPC and hideGunFire. hideGunFire reads fireEffectPath when its wait ends, so it
	/// acts on whichever path was written last.
	/// </summary>
	private string gunPosPath = string.Empty;
	private string fireEffectPath = string.Empty;
	/// <summary>
	/// Last computed aim angle in degrees, kept between shootingMinAngle and 180 minus that value.
	/// </summary>
	private float _shootingAngle = 90f;
	
	public AudioClip BulletSound;
	public AudioClip tickSound;
	public AudioClip bgChangeSound;
	public AudioClip bgChangeSound1;
	public GameObject MousedownEffect;
	public bool joinroom_ef = false;
	/// <summary>
	/// Local coin balance, stored as ObscuredInt and cast to int for every comparison, subtraction
	/// and RPC.
	/// </summary>
	public static ObscuredInt myScore;
	public static int myOwnerID;

	/// <summary>
	/// Background number 1–4 chosen by the master at the end of each round; the matching scene
	/// object is named "BG" plus this number.
	/// </summary>
	public static int bgType = 1;
	/// <summary>
	/// Round length in timer ticks; the remaining time is this value minus gameTimer.
	/// </summary>
	public int gameTimerMax;
	/// <summary>
	/// Ticks elapsed in the current round; the master advances it and other clients rebuild it from
	/// increaseGameTime.
	/// </summary>
	public static int gameTimer;
	public static int gameTimerLeft;
	
	/// <summary>
	/// Only shootingMinAngle is read here, as a margin at both ends of the 0–180 degree aiming arc.
	/// </summary>
	public static float shootingMinAngle = 5f, shootingMaxAngle = 175f;
	
	public GameObject bullet5, bullet10, bullet20, bullet30, bullet50, bullet80;
	public GameObject Popup_Joinroom, Het_dan, bgChange, ChangeGun_Flash, gun1;
	/// <summary>
	/// canStartTimer lets only one MatchGameTimer coroutine run at a time. canTween stops recoil
	/// tweens from stacking until hideGunFire clears it.
	/// </summary>
	private bool canStartTimer = true, canTween = true, canAniJoin = true;
	/// <summary>
	/// camPos is cached once in Start and used as the position for one-shot sounds. bulletOutPos is
	/// read from the muzzle before each local shot.
	/// </summary>
	private Vector3 camPos, bulletOutPos;
	
	public GameObject timerText;

	/// <summary>
	/// Loads the price table and starting balance and caches scene objects. It then asks every
	/// client to publish its state and tells the others who joined.
	/// </summary>
	void Start ()
	{
		//set thong so gun
		gunType = 0;
		myOwnerID = photonView.ownerId;
		// gunValue is static, so every Start rebuilds the same table shared by all instances.
		gunValue = new int[6];
		gunValue [0] = 5;
		gunValue [1] = 10;
		gunValue [2] = 20;
		gunValue [3] = 30;
		gunValue [4] = 50;
		gunValue [5] = 80;
		
		
		// Logged-in players start from their account coins, others from the demo amount held by
		// MainMenu.
		if (MainMenu.logined)
		{
			myScore = MainMenu.PlayerCoin;
		}
		else
		{
			myScore = MainMenu.coinDemo;
		}
		
		camPos = GameObject.Find("Main Camera").transform.position;
		timerText = GameObject.Find ("textTimer");
		
		// updateData runs on every client including this one, and each client rebroadcasts its own
		// score, name and gun, so the HUD slots fill in for a newcomer.
		photonView.RPC ("updateData", PhotonTargets.All);
		photonView.RPC ("JoinRoomNew", PhotonTargets.Others, MainMenu.PlayerUsername);
	}
	/// <summary>
	/// Puts the joiner's name in the tagged label, slides the popup 2.2 units along x, and moves it
	/// back to its old x after four seconds. The animation only starts if the popup's x, formatted
	/// with the invariant culture, equals one of two exact strings; at any other position the call
	/// changes nothing.
	/// </summary>
	[PunRPC]
	public void JoinRoomNew (string newNameJoin){
		GameObject Popup_JoinRoom = GameObject.Find("Popup - JoinRoom");
		float posX = Popup_JoinRoom.transform.position.x;
		if(Popup_JoinRoom.transform.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture) == "5.5" ||Popup_JoinRoom.transform.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture) == "-5.56378"){
			GameObject.FindGameObjectWithTag ("labelNameJoinRoom").GetComponent<UILabel>().text = newNameJoin + " vừa vào phòng";
			iTween.MoveBy(Popup_JoinRoom,  iTween.Hash("x", 2.2f, "time", 1f ,"looptype", iTween.LoopType.none));
			iTween.MoveTo(Popup_JoinRoom,  iTween.Hash("x", posX, "time", 1f, "delay", 4f, "looptype", iTween.LoopType.none));
		}
		
	}

	
	
	/// <summary>
	/// Sends this client's local player number with its coin balance, username and gun index to all
	/// clients, where they land in changeScore, usernameChange and changeGun.
	/// </summary>
	[PunRPC]
	public void updateData ()
	{
		photonView.RPC ("changeScore", PhotonTargets.All, NetworkManager.myPlayer, (int)myScore);
		photonView.RPC ("usernameChange", PhotonTargets.All, NetworkManager.myPlayer, MainMenu.PlayerUsername);


		photonView.RPC ("changeGun", PhotonTargets.All, NetworkManager.myPlayer, gunType);
	}
	
	/// <summary>
	/// Each frame, a held Fire1 aims and starts a shot when firing is allowed; the master-client
	/// round timer is then kept running.
	/// </summary>
	void Update ()
	{
		if (Input.GetButton ("Fire1") && !GameController.isPausedOrChangeGun)
		{
			// The z of 4.5 sets how far in front of the camera the pointer is projected. The
			// resulting world point is used for both aiming and the click effect.
			Vector3 pointerPos = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 4.5f));
			Vector3 gunPosition = this.transform.position;
			// Players 1 and 2 fire toward larger y than their gun and players 3 and 4 toward
			// smaller y, so each branch accepts only pointer positions on its own side.
			if (NetworkManager.myPlayer == 1 || NetworkManager.myPlayer == 2)
			{
				// canFire is cleared at once and resetCanFire sets it back after 0.22 s, so
				// holding the button starts at most one shot per cooldown.
				if (pointerPos.y >= gunPosition.y && GameController.canFire)
				{
					GameController.canFire = false;
					StartCoroutine (resetCanFire ());
					
					// Atan2 gives the angle from gun to pointer: a pointer 1 right and 1 up gives
					// 45°. The clamp turns 0° into 5° and 180° into 175°. Subtracting 90 makes
					// straight up a zero rotation, so 45° becomes -45° on z.
					_shootingAngle = Mathf.Rad2Deg * Mathf.Atan2 (pointerPos.y - gunPosition.y, pointerPos.x - gunPosition.x);
					_shootingAngle = Mathf.Clamp (_shootingAngle, 0 + shootingMinAngle, 180 - shootingMinAngle);
					
					gun1.transform.rotation = Quaternion.Euler (0, 0, _shootingAngle - 90);
					
					// The charge and spawn happen in checkAndFireBullet after its own delay; the
					// click effect below appears whether or not the shot is affordable.
					StartCoroutine (checkAndFireBullet ());
					
					GameObject tempMousedownEffect = (GameObject)Instantiate (MousedownEffect, pointerPos, MousedownEffect.transform.rotation);
					Destroy (tempMousedownEffect, 1f);
				}
			}
			else
			{
				if (pointerPos.y <= gunPosition.y && GameController.canFire)
				{
					GameController.canFire = false;
					StartCoroutine (resetCanFire ());
					
					// Both differences are negated so a pointer below the gun also maps into the
					// 0–180 arc. Straight down gives 90°, and adding 90 yields a z rotation of
					// 180°.
					_shootingAngle = Mathf.Rad2Deg * Mathf.Atan2 (-pointerPos.y + gunPosition.y, -pointerPos.x + gunPosition.x);
					_shootingAngle = Mathf.Clamp (_shootingAngle, 0 + shootingMinAngle, 180 - shootingMinAngle);
					
					gun1.transform.rotation = Quaternion.Euler (0, 0, _shootingAngle + 90);
					
					StartCoroutine (checkAndFireBullet ());
					
					GameObject tempMousedownEffect = (GameObject)Instantiate (MousedownEffect, pointerPos, MousedownEffect.transform.rotation);
					Destroy (tempMousedownEffect, 1f);
				}
			}
			
		}
		
		// ActivateGameTimer is called every frame but starts a new tick only after the previous
		// MatchGameTimer has finished.
		ActivateGameTimer ();
	}
	
	/// <summary>
	/// Only the master client runs the round timer. canStartTimer is cleared before the coroutine
	/// starts so later frames do not start a second one.
	/// </summary>
	public void ActivateGameTimer ()
	{
		if (PhotonNetwork.isMasterClient && canStartTimer == true)
		{
			canStartTimer = false;
			StartCoroutine (MatchGameTimer ());
		}
	}
	
	/// <summary>
	/// One tick of the round clock: wait one second, advance gameTimer, broadcast the remaining
	/// time, then re-arm canStartTimer so Update starts the next tick.
	/// </summary>
	IEnumerator MatchGameTimer ()//masterClient
	{
		yield return new WaitForSeconds (1f);
		
		gameTimer++;
		// With gameTimerMax 60, the first tick broadcasts 59 and the 61st broadcasts -1, which
		// ends the round. increaseGameTime then resets gameTimer to 0, so the next tick broadcasts
		// 59 again.
		gameTimerLeft = gameTimerMax - gameTimer;
		photonView.RPC ("increaseGameTime", PhotonTargets.All, gameTimerLeft);
		canStartTimer = true;
		
		if (gameTimerLeft < 0)
		{
			// The integer overload of Random.Range excludes its upper bound, so bgType is 1 to 4,
			// matching BG1 to BG4.
			bgType = UnityEngine.Random.Range (1, 5);
			photonView.RPC ("changeBackground", PhotonTargets.All, bgType);
			// Every object tagged fish is removed through PhotonNetwork.Destroy so the removal
			// reaches all clients, and the fish count is zeroed.
			GameObject[] allFish = GameObject.FindGameObjectsWithTag ("fish");
			for (int i = 0; i < allFish.Length; i++)
			{
				PhotonNetwork.Destroy (allFish [i]);
			}
			GameController.totalFish = 0;
		}
	}
	
	/// <summary>
	/// Plays the background-change effect on every client, then after one second shows only the
	/// chosen background. On a reversed view the effect clone is moved to (0, 5, 0) and turned 90°
	/// about x. The yield splits the work: the first sound and clone play now, and the second sound
	/// and the background switch come a second later.
	/// </summary>
	[PunRPC]
	IEnumerator changeBackground (int type)//all client
	{
		GameObject clone = (GameObject)Instantiate (bgChange, bgChange.transform.position, bgChange.transform.rotation);
		if (NetworkManager.isReverse)
		{
			clone.transform.position = new Vector3 (0, 5, 0);
			clone.transform.rotation = Quaternion.AngleAxis (90, Vector3.right);
		}
		Destroy (clone, 4);
		AudioSource.PlayClipAtPoint (bgChangeSound1, camPos);
		yield return new WaitForSeconds (1f);
		AudioSource.PlayClipAtPoint (bgChangeSound, GameObject.Find ("Main Camera").transform.position);
		// All four are hidden first so exactly one stays visible; type must be 1–4, since any
		// other name finds no object to enable.
		GameObject.Find ("BG1").GetComponent<SpriteRenderer> ().enabled = false;
		GameObject.Find ("BG2").GetComponent<SpriteRenderer> ().enabled = false;
		GameObject.Find ("BG3").GetComponent<SpriteRenderer> ().enabled = false;
		GameObject.Find ("BG4").GetComponent<SpriteRenderer> ().enabled = false;
		GameObject.Find ("BG" + type).GetComponent<SpriteRenderer> ().enabled = true;
		GameObject.Find ("UI Root").GetComponent<GameController> ().RandomMusic ();
		
		// Only the master starts normalOrSorted on GameController, so it runs once per background
		// change rather than once per client.
		if (PhotonNetwork.isMasterClient)
		{
			StartCoroutine (GameObject.Find ("UI Root").GetComponent<GameController> ().normalOrSorted ());
		}
	}
	
	/// <summary>
	/// Receives the remaining time on every client. Non-master clients copy it and derive gameTimer
	/// from gameTimerMax so their static values match the master's. Values below 9 play the tick
	/// sound, negative ones included. A negative value resets gameTimer to 0 and leaves the label
	/// at its last number; any other value is shown.
	/// </summary>
	[PunRPC]
	public void increaseGameTime (int timeleft)//allclient
	{
		if (!PhotonNetwork.isMasterClient)
		{
			gameTimerLeft = timeleft;
			gameTimer = gameTimerMax - gameTimerLeft;
		}
		if (timeleft < 9)
		{
			AudioSource.PlayClipAtPoint (tickSound, camPos);
		}
		if (timeleft < 0)
		{
			gameTimer = 0;
		}
		else
		{
			// The label reference is looked up again if it is missing.
			if (timerText == null)
			{
				timerText = GameObject.Find ("textTimer");
			}
			timerText.GetComponent<UILabel>().text = timeleft.ToString ();
		}
	}
	
	
	/// <summary>
	/// Firing cooldown: 0.22 s after a shot starts, canFire is set back to true.
	/// </summary>
	IEnumerator resetCanFire ()
	{
		yield return new WaitForSeconds (0.22f);
		GameController.canFire = true;
	}
	
	/// <summary>
	/// Waits 0.1 s, then reads the price of the gun selected at that moment. If myScore covers it
	/// and no pause or gun change is in progress, the price is deducted, the bullet spawned and the
	/// new balance broadcast. Otherwise nothing is charged and a short-lived notice is shown.
	/// Example: a balance of 25 with gunType 2 leaves 5; the next shot with that gun shows the
	/// notice.
	/// </summary>
	IEnumerator checkAndFireBullet ()
	{
		yield return new WaitForSeconds (0.1f);
		//su dung thanh cong
		if ((int)myScore >= gunValue [gunType])
		{
			// The flag is checked after the wait because a gun change during those 0.1 s sets it.
			if (!GameController.isPausedOrChangeGun)
			{
				myScore = (ObscuredInt)((int)myScore - gunValue [gunType]);
				createBullet ();
				
				// The balance is broadcast so every client's label for this slot shows the new
				// value.
				photonView.RPC ("changeScore", PhotonTargets.All, NetworkManager.myPlayer, (int)myScore);
			}
		}
		//het tien
		else
		{
			//hien thi dong chu het tien
			GameObject Clone_Het_dan = (GameObject)Instantiate (Het_dan, new Vector3 (0f, 0f, 0f), Het_dan.transform.rotation);
			// The notice pulses, rises 1.5 units and fades over 1.5 s, but it is destroyed after
			// 1.4 s.
			iTween.PunchScale (Clone_Het_dan, iTween.Hash ("x", 1.3f, "y", 1.3f, "z", 1.3f, "time", 1.5f, "delay", .05f, "looptype", iTween.LoopType.none));
			iTween.MoveBy (Clone_Het_dan, iTween.Hash ("y", 1.5, "time", 1.5f, "delay", .05f, "looptype", iTween.LoopType.none));
			iTween.FadeTo (Clone_Het_dan, iTween.Hash ("alpha", 0, "time", 1.5f));
			
			// On a reversed view the notice is turned 180° about z to match that view.
			if (NetworkManager.isReverse)
			{
				Clone_Het_dan.transform.rotation = (Quaternion.AngleAxis (180, Vector3.forward));
			}
			Destroy (Clone_Het_dan, 1.4f);
		}
	}
	
	/// <summary>
	/// Spawns the local bullet at this object's gunPos/bulletout child with gun1's rotation and
	/// tags it with the local player number. It then plays the flash and recoil and tells the other
	/// clients to spawn the same bullet. The six cases differ only in prefab, in the same order as
	/// gunValue.
	/// </summary>
	private void createBullet ()
	{
		bulletOutPos = transform.FindChild ("gunPos/bulletout").position;
		switch (gunType)
		{
		case 0:
			GameObject tempCre5 = (GameObject)Instantiate (bullet5, bulletOutPos, gun1.transform.rotation);
			tempCre5.GetComponent<bullet> ().ownerPlayer = NetworkManager.myPlayer;
			showGunFire ();
			break;
		case 1:
			GameObject tempCre10 = (GameObject)Instantiate (bullet10, bulletOutPos, gun1.transform.rotation);
			tempCre10.GetComponent<bullet> ().ownerPlayer = NetworkManager.myPlayer;
			showGunFire ();
			break;
		case 2:
			GameObject tempCre20 = (GameObject)Instantiate (bullet20, bulletOutPos, gun1.transform.rotation);
			tempCre20.GetComponent<bullet> ().ownerPlayer = NetworkManager.myPlayer;
			showGunFire ();
			break;
		case 3:
			GameObject tempCre30 = (GameObject)Instantiate (bullet30, bulletOutPos, gun1.transform.rotation);
			tempCre30.GetComponent<bullet> ().ownerPlayer = NetworkManager.myPlayer;
			showGunFire ();
			break;
		case 4:
			GameObject tempCre50 = (GameObject)Instantiate (bullet50, bulletOutPos, gun1.transform.rotation);
			tempCre50.GetComponent<bullet> ().ownerPlayer = NetworkManager.myPlayer;
			showGunFire ();
			break;
		case 5:
			GameObject tempCre80 = (GameObject)Instantiate (bullet80, bulletOutPos, gun1.transform.rotation);
			tempCre80.GetComponent<bullet> ().ownerPlayer = NetworkManager.myPlayer;
			showGunFire ();
			break;
		}
		// Only gun1's z angle is sent; createBulletRPC rebuilds the rotation around the forward
		// axis from it.
		photonView.RPC ("createBulletRPC", PhotonTargets.Others, NetworkManager.myPlayer, gunType, gun1.transform.eulerAngles.z);
	}
	
	/// <summary>
	/// Runs on the other clients when a player fires. It picks that player's muzzle and flash paths
	/// by player number, shows the flash for 0.08 s, and spawns the prefab for gunType with
	/// ownerPlayer set to the shooter. For a player number outside 1–4 the position stays at the
	/// origin; a gunType outside 0–5 creates no bullet.
	/// </summary>
	[PunRPC]
	public void createBulletRPC (int player, int gunType, float gunRotationZ)
	{
		Vector3 tempPos;
		tempPos = new Vector3 ();
		Quaternion tempRot = Quaternion.AngleAxis (gunRotationZ, Vector3.forward);
		if (player == 1)
		{
			tempPos = GameObject.Find ("Player1/gunPos/bulletout").transform.position;
			gunPosPath = "Player1/gunPos";
			fireEffectPath = "Player1/gunPos/Fire";
		}
		if (player == 2)
		{
			tempPos = GameObject.Find ("Player2/gunPos/bulletout").transform.position;
			gunPosPath = "Player2/gunPos";  
			fireEffectPath = "Player2/gunPos/Fire";
		}
		if (player == 3)
		{
			tempPos = GameObject.Find ("Player3/gunPos/bulletout").transform.position;
			gunPosPath = "Player3/gunPos";
			fireEffectPath = "Player3/gunPos/Fire";
		}
		if (player == 4)
		{
			tempPos = GameObject.Find ("Player4/gunPos/bulletout").transform.position;
			gunPosPath = "Player4/gunPos";	
			fireEffectPath = "Player4/gunPos/Fire";
		}
		
		GameObject gunPos = GameObject.Find (gunPosPath);
		Vector3 gunStartPos = gunPos.transform.position;
		// Remote clients see only the flash; the recoil tween runs only in showGunFire on the
		// shooter's own client.
		GameObject.Find (fireEffectPath).GetComponent<UISprite> ().enabled = true;
		StartCoroutine (hideGunFire ());
		
		switch (gunType)
		{
		case 0:
			GameObject tempOther5 = (GameObject)Instantiate (bullet5, tempPos, tempRot);
			tempOther5.GetComponent<bullet> ().ownerPlayer = player;
			break;
		case 1:
			GameObject tempOther10 = (GameObject)Instantiate (bullet10, tempPos, tempRot);
			tempOther10.GetComponent<bullet> ().ownerPlayer = player;
			break;
		case 2:
			GameObject tempOther20 = (GameObject)Instantiate (bullet20, tempPos, tempRot);
			tempOther20.GetComponent<bullet> ().ownerPlayer = player;
			break;
		case 3:
			GameObject tempOther30 = (GameObject)Instantiate (bullet30, tempPos, tempRot);
			tempOther30.GetComponent<bullet> ().ownerPlayer = player;
			break;
		case 4:
			GameObject tempOther50 = (GameObject)Instantiate (bullet50, tempPos, tempRot);
			tempOther50.GetComponent<bullet> ().ownerPlayer = player;
			break;
		case 5:
			GameObject tempOther80 = (GameObject)Instantiate (bullet80, tempPos, tempRot);
			tempOther80.GetComponent<bullet> ().ownerPlayer = player;
			break;
		}
	}
	
	
	/// <summary>
	/// Selects the holder and flash paths for the local player number, plays a recoil, shows the
	/// flash and schedules hideGunFire to hide it.
	/// </summary>
	private void showGunFire ()
	{
		if (NetworkManager.myPlayer == 1)
		{
			gunPosPath = "Player1/gunPos";
			fireEffectPath = "Player1/gunPos/Fire";
		}
		if (NetworkManager.myPlayer == 2)
		{
			gunPosPath = "Player2/gunPos";  
			fireEffectPath = "Player2/gunPos/Fire";
		}
		if (NetworkManager.myPlayer == 3)
		{
			gunPosPath = "Player3/gunPos";
			fireEffectPath = "Player3/gunPos/Fire";
		}
		if (NetworkManager.myPlayer == 4)
		{
			gunPosPath = "Player4/gunPos";	
			fireEffectPath = "Player4/gunPos/Fire";
		}
		
		GameObject gunPos = GameObject.Find (gunPosPath);
		Vector3 gunStartPos = gunPos.transform.position;
		if (canTween)
		{
			canTween = false;
			// The recoil moves the holder -0.1 on y in 0.05 s, then after 0.05 s returns it over
			// 0.1 s to the position captured before the move. canTween stays false until
			// hideGunFire clears it 0.08 s later, so a new recoil cannot capture a displaced start
			// position.
			iTween.MoveBy (gunPos, iTween.Hash ("y", -0.1f, "time", 0.05f, "looptype", iTween.LoopType.none));
			iTween.MoveTo (gunPos, iTween.Hash ("x", gunStartPos.x, "y", gunStartPos.y, "z", gunStartPos.z, 
				                                            "time", 0.1f, "delay", 0.05f, "looptype", iTween.LoopType.none));
			
		}
		GameObject.Find (fireEffectPath).GetComponent<UISprite> ().enabled = true;
		// canFire is cleared again here; the resetCanFire started when the shot was aimed restores
		// it.
		GameController.canFire = false;
		StartCoroutine (hideGunFire ());
	}
	
	/// <summary>
	/// After 0.08 s, allows the next recoil tween and hides the flash sprite named by
	/// fireEffectPath, if that object exists.
	/// </summary>
	IEnumerator hideGunFire ()
	{
		yield return new WaitForSeconds (0.08f);
		canTween = true;
		if (GameObject.Find (fireEffectPath))
		{
			GameObject.Find (fireEffectPath).GetComponent<UISprite> ().enabled = false;
		}
	}
	
	
	/// <summary>
	/// Steps to the next gun, wrapping 5 back to 0, and broadcasts the new index.
	/// isPausedOrChangeGun blocks aiming and charging for the next 0.15 s.
	/// </summary>
	void onClickTangSung ()
	{
		GameController.isPausedOrChangeGun = true;
		StartCoroutine (setCanFireToTrue ());
		if (gunType < 5)
		{
			gunType = gunType + 1;
		}
		else
		{
			gunType = 0;
		}
		photonView.RPC ("changeGun", PhotonTargets.All, NetworkManager.myPlayer, gunType);
		
	}
	/// <summary>
	/// Steps to the previous gun, wrapping 0 round to 5, with the same 0.15 s block and broadcast
	/// as onClickTangSung.
	/// </summary>
	void onClickGiamSung ()
	{
		GameController.isPausedOrChangeGun = true;
		StartCoroutine (setCanFireToTrue ());
		if (gunType > 0)
		{
			gunType = gunType - 1;
		}
		else
		{
			gunType = 5;
		}
		photonView.RPC ("changeGun", PhotonTargets.All, NetworkManager.myPlayer, gunType);
	}
	/// <summary>
	/// Clears isPausedOrChangeGun 0.15 s after a gun change, which lets Update fire again.
	/// </summary>
	IEnumerator setCanFireToTrue ()
	{
		yield return new WaitForSeconds (0.15f);
		GameController.isPausedOrChangeGun = false;
	}
	
	/// <summary>
	/// Same popup animation and position check as JoinRoomNew, but with a leaving message.
	/// </summary>
	[PunRPC]
	public void usernameLeft (string nameLeft)
	{
		GameObject Popup_JoinRoom = GameObject.Find ("Popup - JoinRoom");
		float posX = Popup_JoinRoom.transform.position.x;
		if (Popup_JoinRoom.transform.position.x.ToString (System.Globalization.CultureInfo.InvariantCulture) == "5.5" ||Popup_JoinRoom.transform.position.x.ToString (System.Globalization.CultureInfo.InvariantCulture) == "-5.56378")
		{
			GameObject.FindGameObjectWithTag ("labelNameJoinRoom").GetComponent<UILabel> ().text = nameLeft + " vừa thoát khỏi phòng";
			iTween.MoveBy (Popup_JoinRoom, iTween.Hash ("x", 2.2f, "time", 1f, "looptype", iTween.LoopType.none));
			iTween.MoveTo (Popup_JoinRoom, iTween.Hash ("x", posX, "time", 1f, "delay", 4f, "looptype", iTween.LoopType.none));
		}
	}
	
	
	/// <summary>
	/// Writes a player's name into the label tagged nameP1 to nameP4; numbers outside 1–4 are
	/// ignored.
	/// </summary>
	[PunRPC]
	public void usernameChange (int myplayer, string usernameToChange)
	{
		switch (myplayer)
		{
		case 1:
			GameObject.FindGameObjectWithTag ("nameP1").GetComponent<UILabel> ().text = usernameToChange;
			break;
		case 2:
			GameObject.FindGameObjectWithTag ("nameP2").GetComponent<UILabel> ().text = usernameToChange;
			break;
		case 3:
			GameObject.FindGameObjectWithTag ("nameP3").GetComponent<UILabel> ().text = usernameToChange;
			break;
		case 4:
			GameObject.FindGameObjectWithTag ("nameP4").GetComponent<UILabel> ().text = usernameToChange;
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Sets canAniJoin back to true five seconds after it starts.
	/// </summary>
	IEnumerator PopupJoinroom ()
	{
		yield return new WaitForSeconds (5);
		canAniJoin = true;
	}
	
	
	/// <summary>
	/// Writes a player's coin total into the label tagged scoreP1 to scoreP4; numbers outside 1–4
	/// are ignored.
	/// </summary>
	[PunRPC]
	public void changeScore (int myplayer, int scoreChange)
	{
		switch (myplayer)
		{
		case 1:
			GameObject.FindGameObjectWithTag ("scoreP1").GetComponent<UILabel> ().text = scoreChange.ToString ();
			break;
		case 2:
			GameObject.FindGameObjectWithTag ("scoreP2").GetComponent<UILabel> ().text = scoreChange.ToString ();
			break;
		case 3:
			GameObject.FindGameObjectWithTag ("scoreP3").GetComponent<UILabel> ().text = scoreChange.ToString ();
			break;
		case 4:
			GameObject.FindGameObjectWithTag ("scoreP4").GetComponent<UILabel> ().text = scoreChange.ToString ();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Records the gun index for the given slot and hides all six gun sprites and price labels for
	/// it. It then shows only the one for gunTypeChange, with a punch-scale and a flash particle
	/// removed after 0.5 s. Indexes map to names in price order, 0 to sung5xu up to 5 to sung80xu;
	/// an index outside 0–5 leaves all six hidden.
	/// </summary>
	[PunRPC]
	public void changeGun (int myplayer, int gunTypeChange)
	{
		switch (myplayer)
		{
		case 1:
			P1GunType = gunTypeChange;
			setAllPlayerGunToFalse (1);
			if (gunTypeChange == 0)
			{
				GameObject sung5xu = GameObject.Find ("P1sung5xu");
				sung5xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P1sung5xu/5").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung5xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung5xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 1)
			{
				GameObject sung10xu = GameObject.Find ("P1sung10xu");
				sung10xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P1sung10xu/10").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung10xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung10xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 2)
			{
				GameObject sung20xu = GameObject.Find ("P1sung20xu");
				sung20xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P1sung20xu/20").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung20xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung20xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 3)
			{
				GameObject sung30xu = GameObject.Find ("P1sung30xu");
				sung30xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P1sung30xu/30").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung30xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung30xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 4)
			{
				GameObject sung50xu = GameObject.Find ("P1sung50xu");
				sung50xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P1sung50xu/50").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung50xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung50xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 5)
			{
				GameObject sung80xu = GameObject.Find ("P1sung80xu");
				sung80xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P1sung80xu/80").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung80xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung80xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			
			break;
		// Slot 2 repeats the slot 1 steps with the P2 prefix, as do slots 3 and 4 below.
		case 2:
			P2GunType = gunTypeChange;
			setAllPlayerGunToFalse (2);
			if (gunTypeChange == 0)
			{
				GameObject sung5xu = GameObject.Find ("P2sung5xu");
				sung5xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P2sung5xu/5").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung5xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung5xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 1)
			{
				GameObject sung10xu = GameObject.Find ("P2sung10xu");
				sung10xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P2sung10xu/10").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung10xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung10xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 2)
			{
				GameObject sung20xu = GameObject.Find ("P2sung20xu");
				sung20xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P2sung20xu/20").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung20xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung20xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 3)
			{
				GameObject sung30xu = GameObject.Find ("P2sung30xu");
				sung30xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P2sung30xu/30").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung30xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung30xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 4)
			{
				GameObject sung50xu = GameObject.Find ("P2sung50xu");
				sung50xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P2sung50xu/50").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung50xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung50xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 5)
			{
				GameObject sung80xu = GameObject.Find ("P2sung80xu");
				sung80xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P2sung80xu/80").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung80xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung80xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			break;
		case 3:
			P3GunType = gunTypeChange;
			setAllPlayerGunToFalse (3);
			if (gunTypeChange == 0)
			{
				GameObject sung5xu = GameObject.Find ("P3sung5xu");
				sung5xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P3sung5xu/5").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung5xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung5xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 1)
			{
				GameObject sung10xu = GameObject.Find ("P3sung10xu");
				sung10xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P3sung10xu/10").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung10xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung10xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 2)
			{
				GameObject sung20xu = GameObject.Find ("P3sung20xu");
				sung20xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P3sung20xu/20").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung20xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung20xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 3)
			{
				GameObject sung30xu = GameObject.Find ("P3sung30xu");
				sung30xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P3sung30xu/30").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung30xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung30xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 4)
			{
				GameObject sung50xu = GameObject.Find ("P3sung50xu");
				sung50xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P3sung50xu/50").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung50xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung50xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 5)
			{
				GameObject sung80xu = GameObject.Find ("P3sung80xu");
				sung80xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P3sung80xu/80").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung80xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung80xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			break;
		case 4:
			P4GunType = gunTypeChange;
			setAllPlayerGunToFalse (4);
			if (gunTypeChange == 0)
			{
				GameObject sung5xu = GameObject.Find ("P4sung5xu");
				sung5xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P4sung5xu/5").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung5xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung5xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 1)
			{
				GameObject sung10xu = GameObject.Find ("P4sung10xu");
				sung10xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P4sung10xu/10").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung10xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung10xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 2)
			{
				GameObject sung20xu = GameObject.Find ("P4sung20xu");
				sung20xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P4sung20xu/20").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung20xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung20xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 3)
			{
				GameObject sung30xu = GameObject.Find ("P4sung30xu");
				sung30xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P4sung30xu/30").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung30xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung30xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 4)
			{
				GameObject sung50xu = GameObject.Find ("P4sung50xu");
				sung50xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P4sung50xu/50").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung50xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung50xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			if (gunTypeChange == 5)
			{
				GameObject sung80xu = GameObject.Find ("P4sung80xu");
				sung80xu.GetComponent<UISprite> ().enabled = true;
				GameObject.Find ("P4sung80xu/80").GetComponent<UILabel> ().enabled = true;
				iTween.PunchScale (sung80xu, iTween.Hash ("x", 0.012f, "y", 0.012f, "z", 1.3f, "time", 0.4f, "delay", .05f, "looptype", iTween.LoopType.none));
				
				GameObject tempParticales = (GameObject)Instantiate (ChangeGun_Flash, sung80xu.transform.position, ChangeGun_Flash.transform.rotation);
				Destroy (tempParticales, 0.5f);
			}
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Hides the sprite and price label of all six guns for one slot, building names such as
	/// "P2sung30xu" and "P2sung30xu/30". All twelve objects must exist, since each Find result is
	/// used without a check.
	/// </summary>
	private void setAllPlayerGunToFalse (int playerIndex)
	{
		GameObject.Find ("P" + playerIndex + "sung5xu").GetComponent<UISprite> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung10xu").GetComponent<UISprite> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung20xu").GetComponent<UISprite> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung30xu").GetComponent<UISprite> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung50xu").GetComponent<UISprite> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung80xu").GetComponent<UISprite> ().enabled = false;
		
		GameObject.Find ("P" + playerIndex + "sung5xu/5").GetComponent<UILabel> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung10xu/10").GetComponent<UILabel> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung20xu/20").GetComponent<UILabel> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung30xu/30").GetComponent<UILabel> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung50xu/50").GetComponent<UILabel> ().enabled = false;
		GameObject.Find ("P" + playerIndex + "sung80xu/80").GetComponent<UILabel> ().enabled = false;
	}
	
	
}

/*
 * Controls one networked fish. On start it reads its stats from MainMenu's tables by type,
 * randomises its health and payout value, and sets its spline speed. Hits arrive as the
 * damageToFish RPC, which only the master client applies. When health runs out, the master
 * broadcasts killedFish, plus killedGoldFish for type 19, to every client. Each client shows the
 * kill effects, but only the killer's client adds the payout and broadcasts changeScore or
 * changeScorePlus. Those update the score label and fly the fish toward it, and changeScore also
 * has the master destroy the fish over the network.
 */
using UnityEngine;
using System.Collections;

public class fish : Photon.MonoBehaviour {
	public int fishType;
	/// <summary>
	/// Hits left before death. Each damageToFish call removes one, whatever its damage argument.
	/// </summary>
	private int fishHealth;
	private int fishValue;
	private string scoreTag = string.Empty;
	/// <summary>
	/// Set when the kill is processed, so a later hit on a fish already at zero pays nothing more.
	/// </summary>
	public bool dead;
	public GameObject net1;
	public GameObject net2;
	public GameObject net3;
	public GameObject net4;
	public GameObject net5;
	public GameObject net6;
	public GameObject bubble;
	public GameObject popup_cavang;
	public GameObject firework;
	public GameObject white_Out;
	public GameObject explo;
	public AudioClip Cavang_sound;
	public AudioClip Firework_sound;

	public TextFx.TextFxNative my_text_effect;
	public AudioClip Shotfish;
	public float fishMoveSpeed;
	public float fishRotateSpeed;
	public float fishScale = 1f;
	/// <summary>
	/// Set from outside to ask Update for the hit flash, and cleared by resetIsTweenColor.
	/// </summary>
	public bool isTweenColor;
	/// <summary>
	/// Health after randomisation. Fish that start at 1 are exempt from the payout override in
	/// damageToFish.
	/// </summary>
	private int startHealth;
	private bool isResettingTween;
	/// <summary>
	/// Running sum of the damage argument of every hit the master applied. It is compared with the
	/// payout on death.
	/// </summary>
	private int damageTaken;

	void Start () 
	{
		getDataToThisFish ();
	}

	void Update()
	{
		// isResettingTween stops a new flash from starting every frame while one runs. Both flags
		// clear 0.45 s later.
		if(isTweenColor && !isResettingTween ){
			isResettingTween = true;
			// Tints toward a dark red, then returns to white after a 0.3 s delay.
			iTween.ColorTo( transform.GetComponentInChildren<SpriteRenderer>().gameObject , iTween.Hash("r",0.5f , "g", 0.3f, "b", 0.3f,"time",0.2f) );
			iTween.ColorTo( transform.GetComponentInChildren<SpriteRenderer>().gameObject , iTween.Hash("r",1,"g",1,"b",1,"delay",0.3f,"time",0.2f) );
			StartCoroutine(resetIsTweenColor());
		}


	}
	public IEnumerator resetIsTweenColor(){
		yield return new WaitForSeconds(0.45f);
		isTweenColor = false;
		isResettingTween = false;
	}

	/// <summary>
	/// Loads and randomises this fish's stats. It runs on Start and again on a master switch, so it
	/// overwrites the current health and value each time.
	/// </summary>
	void getDataToThisFish()
	{
		transform.localScale = new Vector3(fishScale, fishScale, 1);

		// check xem stt fish trong mang & fishType co giong nhau ko.
		if (MainMenu._fishName [fishType - 1] == "fish" + fishType.ToString ("00")) {
			fishHealth = int.Parse (MainMenu._fishHealth [fishType - 1]);
			fishValue = int.Parse (MainMenu._fishValue [fishType - 1]);
			fishMoveSpeed = float.Parse (MainMenu._fishMoveSpeed [fishType - 1], System.Globalization.CultureInfo.InvariantCulture);
			GetComponentInParent<SWS.splineMove> ().ChangeSpeed (fishMoveSpeed);
			fishRotateSpeed = float.Parse (MainMenu._fishRotateSpeed [fishType - 1], System.Globalization.CultureInfo.InvariantCulture);
		} else { // neu ko giong nhau thi lay dung thu tu
			// Fallback scan. The values kept are those read on the final pass, from the last entry
			// whose name matches, or from entry 0 if none matches.
			int fishIndex = 0;
			for (int i = 0; i < MainMenu._fishValue.Length; i++) {
				// if cai nao giong thi luu gia tri
				if (MainMenu._fishName [i] == "fish" + fishType.ToString ("00")) {
					fishIndex = i;
				}
				fishHealth = int.Parse (MainMenu._fishHealth [fishIndex]);
				fishValue = int.Parse (MainMenu._fishValue [fishIndex]);
				fishMoveSpeed = float.Parse (MainMenu._fishMoveSpeed [fishIndex], System.Globalization.CultureInfo.InvariantCulture);
				GetComponentInParent<SWS.splineMove> ().ChangeSpeed (fishMoveSpeed);
				fishRotateSpeed = float.Parse (MainMenu._fishRotateSpeed [fishIndex], System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		// Integer Random.Range excludes its upper bound. A base health of 5 becomes 3 to 7, and a
		// base of 20 or more gains -7 to +94.
		if (fishHealth < 8) {
			fishHealth += Random.Range (-2, 3);
		} else if (fishHealth < 13) {
			fishHealth += Random.Range (-4, 5);
		} else if (fishHealth < 20) {
			fishHealth += Random.Range (-6, 7);
		} else {
			fishHealth += Random.Range (-7, 95);
		}
		// A base of 1 minus 2 gives -1, which is raised to 1, so at least one hit is needed.
		if (fishHealth < 1) {
			fishHealth = 1;
		}
		// generate value for fish
		// create rand boolean for fish value to more than heath or less
		bool valueMoreThanHealth;
		// Draws 0 to 9 and compares it with the truncated percentProfitOfUser. A setting of 3
		// gives a 30% chance that the value exceeds health; 0 never does, and 10 or more always
		// does.
		int randgetValueResult = Random.Range(0,10);

		if (randgetValueResult < (int)MainMenu.percentProfitOfUser) {
			valueMoreThanHealth = true;
		} else {
			valueMoreThanHealth = false;
		}

		// Value above health: for example, health 10 gives a value of 11 to 13.
		if (valueMoreThanHealth) {
			if (fishHealth < 8) {
				fishValue = fishHealth + Random.Range (1, 3);
			} else if (fishHealth < 13) {
				fishValue = fishHealth + Random.Range (1, 4);
			} else if (fishHealth < 20) {
				fishValue = fishHealth + Random.Range (1, 6);
			} else {
				fishValue = fishHealth + Random.Range (1, 20);
			}
		} else {
			// Otherwise one fish in three pays exactly its health, and the rest pay less. For
			// example, health 6 gives 3 to 5.
			if (Random.Range (0, 3) == 0) {
				fishValue = fishHealth;
			} else if (fishHealth < 8) {
				fishValue = fishHealth + Random.Range (-3, 0);
			} else if (fishHealth < 13) {
				fishValue = fishHealth + Random.Range (-4, 0);
			} else if (fishHealth < 20) {
				fishValue = fishHealth + Random.Range (-6, 0);
			} else {
				fishValue = fishHealth + Random.Range (-8, 0);
			}
		}
		// value in this game must be at least 2
		if (fishValue < 2) {
			fishValue = 2;
		}

		// Recorded after the clamp, so it is the rolled health the fish really starts with.
		startHealth = fishHealth;
	}

	/// <summary>
	/// Photon callback that runs on every client. Only the new master recounts the fish and rerolls
	/// this fish's stats, because only the master tracks health.
	/// </summary>
	void OnMasterClientSwitched(){
		// master leave the room -> new master = another player.
		// if master change, new master will be count fish total.
		if (PhotonNetwork.isMasterClient) {
			GameController.totalFish = GameObject.FindGameObjectsWithTag ("fish").Length;
			getDataToThisFish ();
		}

	}

	[PunRPC]
	public void damageToFish(int ownerId , int damage)
	{

		if (PhotonNetwork.isMasterClient) {
			damageTaken = damageTaken + damage;

			fishHealth = fishHealth - 1;
			if (fishHealth < 1 && !dead) {
				dead = true;

				// tinh tien
				int valueGive = calculateValueKilledFish(ownerId);
				// If the accumulated damage is under 60% of the payout, the damage is paid
				// instead. For example, gun value 10 × fish value 5 = 50 with 20 damage gives a
				// ratio of 0.4, so 20 is paid. The nonzero check skips a zero payout.
				if (valueGive != 0 && (float)damageTaken / valueGive < 0.6f && startHealth > 1) {
					valueGive = damageTaken;
				}

				// Sent to all clients, the master included, so every screen shows the kill.
				photonView.RPC("killedFish",PhotonTargets.All,ownerId,valueGive,transform.position.x,transform.position.y);
				// Type 19 also pays a flat bonus from plusValue. The killer's name is read from
				// the label tagged "nameP" plus the owner number.
				if (fishType == 19) {//Ca vang
					int plus = plusValue (ownerId);
					// cong diem con ca vang cho nguoi ban chet no
					photonView.RPC ("killedGoldFish", PhotonTargets.All, GameObject.FindGameObjectWithTag ("nameP" + ownerId).GetComponent<UILabel>().text, ownerId, plus, transform.position.x, transform.position.y);
				}
				//sau khi chet roi tinnh lai so ca trong tank.
				GameController.totalFish = GameObject.FindGameObjectsWithTag ("fish").Length;
			}
		}

	}
	/// <summary>
	/// Maps players 1 to 4 to the bonus for their current gun type; any other number gives 0.
	/// </summary>
	int plusValue(int player){
		int plusForGoldFish=0;

		if (player == 1) {
			plusForGoldFish = plusGunType (fireBullet.P1GunType);
		}
		if (player == 2) {
			plusForGoldFish = plusGunType (fireBullet.P2GunType);
		}
		if (player == 3) {
			plusForGoldFish = plusGunType (fireBullet.P3GunType);
		}
		if (player == 4) {
			plusForGoldFish = plusGunType (fireBullet.P4GunType);
		}

		return plusForGoldFish;
	}

	/// <summary>
	/// Flat gold fish bonus for gun types 0 to 5, rising from 200 to 1500; any other type gives 0.
	/// </summary>
	int plusGunType(int gunType){
		int gunValue=0;

		if (gunType == 0) {
			gunValue = 200;
		}
		if (gunType == 1) {
			gunValue = 400;
		}
		if (gunType == 2) {
			gunValue = 600;
		}
		if (gunType == 3) {
			gunValue = 800;
		}
		if (gunType == 4) {
			gunValue = 1000;
		}
		if (gunType == 5) {
			gunValue = 1500;
		}

		return gunValue;
	}

	[PunRPC]
	public IEnumerator killedGoldFish(string name, int owner, int plus, float posX, float posY)
	{
		GameObject Firework_Clone = (GameObject)Instantiate (firework, new Vector3 (0.0f, -1f, 0.0f), firework.transform.rotation);
		GameObject WhiteOut = (GameObject)Instantiate(white_Out, new Vector3(posX, posY, 0.0f), white_Out.transform.rotation);
		GameObject goldfishPopup = GameObject.Find ("Popup - Goldfish");
		GetComponentInParent<SWS.splineMove> ().Pause (0.0f);
		// When NetworkManager.isReverse is set, the popup and the fireworks are turned 180 degrees
		// about the z axis.
		if (NetworkManager.isReverse) {
			goldfishPopup.transform.rotation = Quaternion.AngleAxis (180, Vector3.forward);
			Firework_Clone.transform.rotation = Quaternion.AngleAxis (180, Vector3.forward);
		}
		Destroy(Firework_Clone,2f);
		AudioSource.PlayClipAtPoint(Cavang_sound,GameObject.Find("Main Camera").transform.position);
		AudioSource.PlayClipAtPoint(Firework_sound,GameObject.Find("Main Camera").transform.position);
		yield return new WaitForSeconds (1.5f);
		
		goldfishPopup.transform.position = new Vector3 (0, 0, 0);
		
		GameObject.Find("UI Root/Popup - Goldfish/Animation/Label").GetComponent<UILabel>().text = name;
		GameObject.Find("UI Root/Popup - Goldfish/Animation/Label1").GetComponent<UILabel>().text = "+"+plus.ToString();
		iTween.PunchScale (goldfishPopup, iTween.Hash (
			"x", 1.3f,
			"y", 1.3f,
			"z", 1.3f,
			"time", 1.4f,
			"delay", 0.1f,
			"onupdate", "myUpdateFunction",
			"looptype", iTween.LoopType.none));
		iTween.MoveBy (goldfishPopup, iTween.Hash(
			"y", 5f,
			"time", 0.2f,
			"delay", 3f,
			"onupdate","myUpdateFunction",
			"looptype",iTween.LoopType.none));
		// Only the owner's client adds the bonus, then it broadcasts its new total so every
		// client's label matches.
		if (NetworkManager.myPlayer == owner) {
			fireBullet.myScore = fireBullet.myScore + plus;

			photonView.RPC ("changeScorePlus", PhotonTargets.All, NetworkManager.myPlayer, (int)fireBullet.myScore);
		}


	}
	/// <summary>
	/// Payout is the gun value of the owner's current gun times fishValue. An owner outside 1 to 4
	/// gets 0.
	/// </summary>
	int calculateValueKilledFish(int owner){

		int giveValue = 0;
		switch (owner) {
		case 1:
			giveValue = fireBullet.gunValue [fireBullet.P1GunType]*fishValue;
			break;
		case 2:
			giveValue = fireBullet.gunValue [fireBullet.P2GunType] * fishValue;
			break;
		case 3:
			giveValue = fireBullet.gunValue [fireBullet.P3GunType] * fishValue;
			break;
		case 4:
			giveValue = fireBullet.gunValue [fireBullet.P4GunType] * fishValue;
			break;
		}
		return giveValue;
	}

	/// <summary>
	/// Spawns the net effect for the shooter's current gun. An owner outside 1 to 4 falls back to
	/// gun type 0.
	/// </summary>
	public void Showparticle(Vector3 particlePos, int ownerPlayer){
		int pGunType = 0;
		if (ownerPlayer == 1) {
			pGunType = fireBullet.P1GunType;
		}

		if (ownerPlayer == 2) {
			pGunType = fireBullet.P2GunType;
		}

		if (ownerPlayer == 3) {
			pGunType = fireBullet.P3GunType;
		}

		if (ownerPlayer == 4) {
			pGunType = fireBullet.P4GunType;
		}

		// Takes the midpoint in x and y and keeps the hit's z. A hit at (2, 4) on a fish at (0, 0)
		// spawns the net at (1, 2).
		particlePos = new Vector3 ((particlePos.x + transform.position.x) / 2f, (particlePos.y + transform.position.y) / 2f, particlePos.z);

		switch (pGunType) {
			case 0:
				GameObject bullEff1 = (GameObject)(Instantiate (net1, particlePos, net1.transform.rotation));
				// The fade runs from 0.3 s to 0.7 s, so destroying the net at 0.7 s removes it as
				// the fade ends.
				iTween.FadeTo (bullEff1, iTween.Hash ("alpha", 0, "time", 0.4f, "Delay", 0.3f));
				Destroy (bullEff1, 0.7f);
				break;
			case 1:
				GameObject bullEff2 = (GameObject)(Instantiate (net2, particlePos, net2.transform.rotation));
				iTween.FadeTo (bullEff2, iTween.Hash ("alpha", 0, "time", 0.4f, "Delay", 0.3f));
				Destroy (bullEff2, 0.7f);
				break;
			case 2:
				GameObject bullEff3 = (GameObject)(Instantiate (net3, particlePos, net3.transform.rotation));
				iTween.FadeTo (bullEff3, iTween.Hash ("alpha", 0, "time", 0.4f, "Delay", 0.3f));
				Destroy (bullEff3, 0.7f);
				break;
			case 3:
				GameObject bullEff4 = (GameObject)(Instantiate (net4, particlePos, net4.transform.rotation));
				iTween.FadeTo (bullEff4, iTween.Hash ("alpha", 0, "time", 0.4f, "Delay", 0.3f));
				Destroy (bullEff4, 0.7f);
				break;
			case 4:
				GameObject bullEff5 = (GameObject)(Instantiate (net5, particlePos, net5.transform.rotation));
				iTween.FadeTo (bullEff5, iTween.Hash ("alpha", 0, "time", 0.4f, "Delay", 0.3f));
				Destroy (bullEff5, 0.7f);
				break;
			case 5:
				GameObject bullEff6 = (GameObject)(Instantiate (net6, particlePos, net6.transform.rotation));
				iTween.FadeTo (bullEff6, iTween.Hash ("alpha", 0, "time", 0.4f, "Delay", 0.3f));
				Destroy (bullEff6, 0.7f);
				break;
		}
	}

	[PunRPC]
	public void killedFish(int killerOwnerID,int fishValue,float posX,float posY)
	{
		// fish bi ban, an het
		TextFx.TextFxNative iScore = (TextFx.TextFxNative)(Instantiate(my_text_effect, 
			new Vector3( posX, posY, -0.2f ), my_text_effect.transform.rotation ));
		GameObject Explosion = (GameObject)Instantiate(explo,
			new Vector3(posX , posY, 0.0f), explo.transform.rotation);
		GetComponentInParent<SWS.splineMove> ().Pause (0.0f);
		iScore.SetText("+" + fishValue.ToString());
		if (NetworkManager.isReverse) {
			iScore.transform.rotation = Quaternion.AngleAxis (180, Vector3.forward);
		}

		Destroy(iScore.gameObject,2f);
		bubble.SetActive(true);
		// Disabling the collider stops further hits on a fish that is already dying.
		gameObject.GetComponent<BoxCollider2D>().enabled = false;

		// cong tien cho player ban chet ca
		if (NetworkManager.myPlayer == killerOwnerID) {
			fireBullet.myScore = fireBullet.myScore + fishValue;
			photonView.RPC ("changeScore", PhotonTargets.All, NetworkManager.myPlayer, (int)fireBullet.myScore);

		}

	}

	/// <summary>
	/// Runs only on the master. It waits 2.5 s so the fly-to-score animation can play, then
	/// destroys the parent PhotonView's object over the network, except for objects named
	/// sortedfish.
	/// </summary>
	IEnumerator destroyFish(){

		yield return new WaitForSeconds (2.5f);
		// Destroy ca da bi bat
		if (gameObject.name != "sortedfish"  ) {
			PhotonNetwork.Destroy (gameObject.GetComponentInParent<PhotonView> ());
		} 
	}

	/// <summary>
	/// Pulses the bubble, then after 0.7 s flies the fish over 3 s to the label found by scoreTag
	/// while shrinking it to zero. scoreTag must be set first, as both score RPCs do.
	/// </summary>
	void iTweenEffect(){
		iTween.PunchScale (bubble, iTween.Hash(
			"x", 1.3f,
			"y", 1.3f,
			"z", 1.3f,
			"time", 1.4f,
			"delay", 0.1f,
			"onupdate", "myUpdateFunction",
			"looptype", iTween.LoopType.none));

		GameObject scoreLabel = GameObject.FindGameObjectWithTag(scoreTag);
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", scoreLabel.transform.position.x,
			"y", scoreLabel.transform.position.y,
			"z", scoreLabel.transform.position.z,
			"time", 3f,
			"delay", 0.7f,
			"onupdate","myUpdateFunction",
			"looptype",iTween.LoopType.none));
		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", 0,
			"y", 0,
			"z", 0,
			"time", 3f,
			"delay", 0.8f,
			"onupdate","myUpdateFunction",
			"looptype",iTween.LoopType.none));
	}

	[PunRPC]
	public void changeScorePlus(int myplayer, int scoreChange)
	{

		switch(myplayer){
			case 1:
				GameObject.FindGameObjectWithTag("scoreP1").GetComponent<UILabel>().text = scoreChange.ToString();
				scoreTag = "scoreP1";

				iTweenEffect ();

				break;
			case 2:
				GameObject.FindGameObjectWithTag("scoreP2").GetComponent<UILabel>().text = scoreChange.ToString();
				scoreTag = "scoreP2";
				iTweenEffect ();
				break;
			case 3:
				GameObject.FindGameObjectWithTag("scoreP3").GetComponent<UILabel>().text = scoreChange.ToString();
				scoreTag = "scoreP3";
				iTweenEffect ();
				break;
			case 4:
				GameObject.FindGameObjectWithTag("scoreP4").GetComponent<UILabel>().text = scoreChange.ToString();
				scoreTag = "scoreP4";
				iTweenEffect ();
				break;
		}


	}

	[PunRPC]
	public void changeScore(int myplayer, int scoreChange)
	{

		switch(myplayer){
			case 1:
				GameObject.FindGameObjectWithTag("scoreP1").GetComponent<UILabel>().text = scoreChange.ToString();
				scoreTag = "scoreP1";

				iTweenEffect ();

				break;
			case 2:
				GameObject.FindGameObjectWithTag("scoreP2").GetComponent<UILabel>().text = scoreChange.ToString();
				scoreTag = "scoreP2";
				iTweenEffect ();
				break;
			case 3:
				GameObject.FindGameObjectWithTag("scoreP3").GetComponent<UILabel>().text = scoreChange.ToString();
				scoreTag = "scoreP3";
				iTweenEffect ();
				break;
			case 4:
				GameObject.FindGameObjectWithTag("scoreP4").GetComponent<UILabel>().text = scoreChange.ToString();
				scoreTag = "scoreP4";
				iTweenEffect ();
				break;
		}

		// bien dam bao chi master destroy
		if (PhotonNetwork.isMasterClient) {
			StartCoroutine (destroyFish ());
		}
	}

}

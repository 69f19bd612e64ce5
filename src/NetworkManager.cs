using ExitGames.Client.Photon;
using System.Collections.Generic;
using UnityEngine;

public class NetworkManager : Photon.MonoBehaviour {

	public static int myPlayer;
	public static bool isReverse;

	void Awake() {
		myPlayer = 0;
	}

	void Start() {
		if(PhotonNetwork.inRoom) {
			OnJoinedRoom();
		}
	}

	// this player's seat is the lowest that no other player in the room holds, told to them as a player property; seats 3 and 4 sit at the top.
	void OnJoinedRoom() {
		if(myPlayer != 0) {
			return;
		}
		List<object> taken = new List<object>();
		foreach(PhotonPlayer other in PhotonNetwork.otherPlayers) {
			taken.Add(other.customProperties["seat"]);
		}
		myPlayer = 1;
		while(taken.Contains(myPlayer)) {
			myPlayer++;
		}
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "seat", myPlayer } });
		isReverse = myPlayer > 2;
		GameObject.Find("Player" + myPlayer).GetComponent<fireBullet>().enabled = true;
	}
}

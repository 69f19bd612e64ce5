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

	// this player's seat is the room's player count when it is in the room; seats 3 and 4 sit at the top.
	void OnJoinedRoom() {
		if(myPlayer != 0) {
			return;
		}
		myPlayer = PhotonNetwork.playerList.Length;
		isReverse = myPlayer > 2;
		GameObject.Find("Player" + myPlayer).GetComponent<fireBullet>().enabled = true;
	}
}

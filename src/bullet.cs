/*
 * Moves a bullet forward along its facing at speed units a second and removes it past x ±10 or y
 * ±6. On touching a live fish it shows the hit, and only on its owner's client sends the master
 * client a damage RPC with the current gun's value.
 */
using UnityEngine;

public class bullet : MonoBehaviour {

	public int ownerPlayer;
	public float speed = 8f;

	void Update() {
		transform.position = transform.position + transform.rotation * Vector3.up * (speed * Time.deltaTime);
		if(Mathf.Abs(transform.position.x) > 10f || Mathf.Abs(transform.position.y) > 6f) {
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		fish target = other.GetComponent<fish>();
		if(target == null || target.dead) {
			return;
		}
		target.isTweenColor = true;
		target.Showparticle(transform.position, ownerPlayer);
		// only the shooter's client counts the damage, on the master client
		if(NetworkManager.myPlayer == ownerPlayer) {
			target.photonView.RPC("damageToFish", PhotonTargets.MasterClient, ownerPlayer, fireBullet.gunValue[fireBullet.gunType]);
		}
		Destroy(gameObject);
	}
}

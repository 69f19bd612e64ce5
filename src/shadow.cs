/*
 * Each frame, places this object at its parent's position, raised 0.3 units on y.
 */
using UnityEngine;

public class shadow : MonoBehaviour {

	void Update () {
		this.transform.position = new Vector3 (this.transform.parent.gameObject.transform.position.x,
		                                      this.transform.parent.gameObject.transform.position.y + 0.3f,
		                                      this.transform.parent.gameObject.transform.position.z);
	}
}

/*
 * Holds a waypoint's wait time and exit speed, set per object.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {
	
	public float waitSeconds;
	public float speedOut;
	
}

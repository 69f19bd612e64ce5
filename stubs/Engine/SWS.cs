// Stand-in for SWS (Simple Waypoint System): paths of waypoints registered by name, and splineMove, which moves
// its object along a path at its speed, in straight lines from waypoint to waypoint, starting over at the end.
using System.Collections.Generic;
using UnityEngine;

namespace SWS {
	public static class WaypointManager {
		public static readonly Dictionary<string, PathManager> Paths = new Dictionary<string, PathManager>();
	}

	public class PathManager : MonoBehaviour {
		public Transform[] waypoints;

		void Awake() {
			WaypointManager.Paths[name] = this;
		}
	}

	public class splineMove : MonoBehaviour {
		public PathManager pathContainer;
		public float speed = 1f;
		public bool reverse;
		int next;
		bool moving;
		float pausedUntil;

		public void SetPath(PathManager newPath) {
			pathContainer = newPath;
		}

		public void ResetToStart() {
			transform.position = Point(0);
			next = 1;
		}

		public void StartMove() {
			ResetToStart();
			moving = true;
			pausedUntil = 0f;
		}

		public void ChangeSpeed(float value) {
			speed = value;
		}

		// Paused for that many seconds; for ever when none.
		public void Pause(float seconds) {
			pausedUntil = seconds > 0f ? Time.time + seconds : float.MaxValue;
		}

		Vector3 Point(int i) {
			Transform[] points = pathContainer.waypoints;
			return points[reverse ? points.Length - 1 - i : i].position;
		}

		void Update() {
			if (!moving || Time.time < pausedUntil) return;
			float step = speed * Time.deltaTime;
			while (step > 0f) {
				Vector3 way = Point(next) - transform.position;
				float distance = way.magnitude;
				if (distance > step) {
					transform.position = transform.position + way * (step / distance);
					return;
				}
				transform.position = Point(next);
				step -= distance;
				if (++next == pathContainer.waypoints.Length) {
					ResetToStart();
					return;
				}
			}
		}
	}
}

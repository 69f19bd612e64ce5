// Stand-in for iTween, the tweening library: each tween is a component on its object that, after its delay,
// takes the object's position, scale, alpha or colour to the end value in its time (in straight steps;
// a punch returns to where it began). "pingPong" goes back and forth for ever.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeOutBack }

	public enum LoopType { none, pingPong }

	string kind;
	Hashtable args;
	float begin, time;
	bool running;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, "move", args);
	}

	public static void MoveBy(GameObject target, Hashtable args) {
		Launch(target, "moveby", args);
	}

	public static void MoveFrom(GameObject target, Hashtable args) {
		iTween tween = Launch(target, "move", args);
		tween.to = target.transform.position;
		tween.from = tween.Values(tween.to);
		target.transform.position = tween.from;
		tween.running = true;
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, "scale", args);
	}

	public static void PunchScale(GameObject target, Hashtable args) {
		// A punch leaves the scale as it was, since its end value is its start, while iTween
		// shakes the scale by the amount and then returns it.
		Launch(target, "punch", args);
	}

	public static void FadeTo(GameObject target, Hashtable args) {
		Launch(target, "fade", args);
	}

	public static void ColorTo(GameObject target, Hashtable args) {
		Launch(target, "color", args);
	}

	static iTween Launch(GameObject target, string kind, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.begin = Time.time + Number("delay", 0f, args);
		tween.time = Number("time", 1f, args);
		return tween;
	}

	static float Number(string key, float otherwise, Hashtable args) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	// The given x, y, z (or r, g, b) over those of start.
	Vector3 Values(Vector3 start, string keys = "xyz") {
		return new Vector3(Number(keys.Substring(0, 1), start.x, args), Number(keys.Substring(1, 1), start.y, args), Number(keys.Substring(2, 1), start.z, args));
	}

	void Update() {
		if (Time.time < begin) return;
		if (!running) {
			running = true;
			from = Current();
			to = kind == "moveby" ? from + Values(Vector3.zero) : kind == "punch" ? from : kind == "fade" ? new Vector3(Number("alpha", 0f, args), 0f, 0f) : Values(from, kind == "color" ? "rgb" : "xyz");
		}
		float part = time > 0f ? (Time.time - begin) / time : 1f;
		bool pingPong = args.ContainsKey("looptype") && (LoopType)args["looptype"] == LoopType.pingPong;
		if (pingPong) {
			part %= 2f;
			if (part > 1f) part = 2f - part;
		}
		Apply(from + (to - from) * Math.Min(part, 1f));
		// When the tween ends the component is just removed; no oncomplete message named in the
		// arguments is sent, unlike iTween.
		if (part >= 1f && !pingPong) Destroy(this);
	}

	Vector3 Current() {
		if (kind == "scale" || kind == "punch") return transform.localScale;
		if (kind == "fade" || kind == "color") {
			SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();
			UIWidget widget = GetComponentInChildren<UIWidget>();
			if (kind == "fade") return new Vector3(sprite != null ? sprite.color.a : widget != null ? widget.alpha : 1f, 0f, 0f);
			return sprite != null ? new Vector3(sprite.color.r, sprite.color.g, sprite.color.b) : Vector3.one;
		}
		return transform.position;
	}

	void Apply(Vector3 value) {
		if (kind == "scale" || kind == "punch") {
			transform.localScale = value;
		} else if (kind == "fade" || kind == "color") {
			foreach (GameObject g in Engine.Tree(gameObject, false)) {
				SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
				UIWidget widget = g.GetComponent<UIWidget>();
				if (sprite != null) sprite.color = kind == "fade" ? new Color(sprite.color.r, sprite.color.g, sprite.color.b, value.x) : new Color(value.x, value.y, value.z, sprite.color.a);
				if (widget != null && kind == "fade") widget.alpha = value.x;
			}
		} else {
			transform.position = value;
		}
	}
}

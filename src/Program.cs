/*
 * Sets the game's web service and Photon relay from environment variables, loads the Intro scene,
 * then runs frames paced to real time. A background thread queues lines of standard input, and the
 * loop runs at most one of them a frame through Command. Command finds objects by path through
 * Find, sends them messages, sets widget values, fires or waits, and Look prints what is visible,
 * using Shown to describe each object. The loop ends on the quit command, or once input is closed
 * and the queue is empty.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

// The start: points the game at this machine's web service and Photon relay, loads the Intro scene and runs
// the frames in real time, taking typed commands from standard input in place of the touch screen.
public static class Program {

	public static void Main() {
		// An unset variable falls back to a local default; the Photon value must be host:port,
		// because Start splits it on the colon and parses the second part as the port.
		Start(Environment.GetEnvironmentVariable("FISHGAME_WEB") ?? "http://127.0.0.1:8080/fishsinfos",
			Environment.GetEnvironmentVariable("FISHGAME_PHOTON") ?? "127.0.0.1:5055");
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while((line = Console.ReadLine()) != null) {
				lines.Add(line);
			}
			// Marks input as finished, so IsCompleted turns true once the queue has also emptied,
			// and the loop below stops.
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		Stopwatch watch = Stopwatch.StartNew();
		double next = 0, wake = 0;
		while(!Engine.quit) {
			// one command a frame; "wait" holds the next one back for that much game time
			if(Time.time >= wake) {
				if(lines.TryTake(out string line)) {
					wake = Time.time + Command(line);
				}else if(lines.IsCompleted) {
					break;
				}
			}
			Engine.Frame();
			// The target clock moves forward by each frame's game step but never trails the wall
			// clock by more than 0.25 s, so after a stall the loop catches up for at most a
			// quarter second; e.g. with next at 1.0, a step of 0.02 and the wall clock at 3.0,
			// next becomes 2.75.
			next = Math.Max(next + Time.deltaTime, watch.Elapsed.TotalSeconds - 0.25);
			double ahead = next - watch.Elapsed.TotalSeconds;
			if(ahead > 0) {
				Thread.Sleep(TimeSpan.FromSeconds(ahead));
			}
		}
	}

	public static void Start(string webServerLink, string photonServer) {
		MainMenu.webServerLink = webServerLink;
		string[] server = photonServer.Split(':');
		PhotonNetwork.PhotonServerSettings.ServerAddress = server[0];
		PhotonNetwork.PhotonServerSettings.ServerPort = int.Parse(server[1]);
		Scenes.Register();
		Application.LoadLevel("Intro");
	}

	// Runs one typed command; returns the game time it asks to wait.
	public static float Command(string line) {
		string[] words = line.Trim().Split(' ');
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try {
			switch(words[0]) {
			case "click":
				// The path is everything before the last space and the message is the last word,
				// so paths may hold spaces; with no space, cut is -1, Substring throws, and the
				// catch reports it.
				int cut = rest.LastIndexOf(' ');
				Find(rest.Substring(0, cut)).SendMessage(rest.Substring(cut + 1));
				break;
			case "set":
				int equals = rest.IndexOf('=');
				GameObject target = Find(rest.Substring(0, equals));
				string value = rest.Substring(equals + 1);
				// An input field takes the text and a slider the number; anything else is taken as
				// a popup list, and an object with none of these three gives a null reference,
				// which is reported below.
				if(target.GetComponent<UIInput>() != null) {
					target.GetComponent<UIInput>().value = value;
				}else if(target.GetComponent<UISlider>() != null) {
					target.GetComponent<UISlider>().value = float.Parse(value, CultureInfo.InvariantCulture);
				}else {
					target.GetComponent<UIPopupList>().value = value;
				}
				break;
			case "show":
			case "hide":
				Find(rest).SetActive(words[0] == "show");
				break;
			case "fire":
				Engine.Fire(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "wait":
				return float.Parse(rest, CultureInfo.InvariantCulture);
			case "pause":
				Engine.Broadcast("OnApplicationPause", true);
				break;
			case "look":
				Look();
				break;
			case "quit":
				Engine.quit = true;
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
			}
		}catch(Exception e) when (e is NullReferenceException || e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
			Console.WriteLine("can't do '" + line.Trim() + "': " + e.Message);
		}
		return 0f;
	}

	static GameObject Find(string path) {
		GameObject found = Engine.FindAny(path);
		if(found == null) {
			throw new ArgumentException("no object " + path);
		}
		return found;
	}

	// The scene's name, then each active object that shows something, with its position.
	static void Look() {
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach(GameObject g in Engine.Objects()) {
			string shown = Shown(g);
			if(shown == null) {
				continue;
			}
			string path = g.name;
			// Walks up the parents so the printed path runs from the root, e.g. "UI Root/Popup -
			// JoinRoom/Label".
			for(Transform t = g.transform.parent; t != null; t = t.parent) {
				path = t.gameObject.name + "/" + path;
			}
			Console.WriteLine(path + " " + shown + " at " + g.transform.position);
		}
	}

	static string Shown(GameObject g) {
		UILabel label = g.GetComponent<UILabel>();
		UIInput input = g.GetComponent<UIInput>();
		TextFx.TextFxNative effect = g.GetComponent<TextFx.TextFxNative>();
		UISprite sprite = g.GetComponent<UISprite>();
		SpriteRenderer art = g.GetComponent<SpriteRenderer>();
		// A visible label takes precedence over an input, text effect or sprite on the same
		// object, and an input is printed even when it is empty.
		if(label != null && label.enabled && label.alpha > 0f) {
			return "\"" + label.text + "\"";
		}
		if(input != null) {
			return "[" + input.value + "]";
		}
		if(effect != null) {
			return "\"" + effect.text + "\"";
		}
		// && binds before ||, so either a visible UI sprite or a visible sprite renderer counts.
		if(sprite != null && sprite.enabled && sprite.alpha > 0f || art != null && art.enabled && art.color.a > 0f) {
			return "sprite";
		}
		return null;
	}
}

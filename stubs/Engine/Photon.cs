// Stand-in for Photon PUN (Photon Unity Networking), the game's multiplayer client: only the members that the
// scripts call. It talks to the Photon relay stand-in (stubs/Server) over TCP, one JSON message a line, and
// handles what comes back once a frame on the main thread, sending PUN's callbacks to the scene's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

namespace ExitGames.Client.Photon {
	// Photon's Hashtable: a missing key reads as null.
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get { object value; TryGetValue(key, out value); return value; }
			set { base[key] = value; }
		}
	}
}

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView {
			get { return GetComponent<PhotonView>(); }
		}
	}
}

public class PunRPC : Attribute {
}

public enum PhotonTargets { All, Others, MasterClient }

public enum PeerState { PeerCreated, Connecting, ConnectedToMaster, JoinedLobby, Joining, Joined }

public class RoomOptions {
	public byte maxPlayers;
}

public class RoomInfo {
	public string name;
	public int playerCount;
}

public class PhotonPlayer {
	public int ID;
	public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

	// Kept here and carried by the relay to the room's other players, those who join later included.
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet) {
		JsonObject props = new JsonObject();
		foreach (KeyValuePair<object, object> prop in propertiesToSet) {
			customProperties[prop.Key] = prop.Value;
			props[prop.Key.ToString()] = PhotonNetwork.Encode(prop.Value);
		}
		PhotonNetwork.Send(new JsonObject { ["op"] = "props", ["actor"] = ID, ["props"] = props });
	}
}

public class ServerSettings {
	public string AppID = "";
	public string ServerAddress = "127.0.0.1";
	public int ServerPort = 5055;
}

public class NetworkingPeer {
	public List<string> AvailableRegions;
	public string CloudRegion = "";
}

public class PhotonView : Photon.MonoBehaviour {
	public int viewID;
	public int ownerId;

	public static PhotonView Find(int viewID) {
		foreach (GameObject g in Engine.Objects(true)) {
			PhotonView view = g.GetComponent<PhotonView>();
			if (view != null && view.viewID == viewID) return view;
		}
		return null;
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}
}

public static class GameObjectExtensions {
	public static PhotonView GetPhotonView(this GameObject go) {
		return go.GetComponent<PhotonView>();
	}
}

public static class PhotonNetwork {
	public static bool automaticallySyncScene;
	public static bool autoJoinLobby = true;
	public static string playerName = "";
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static NetworkingPeer networkingPeer = new NetworkingPeer();
	public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();
	public static PeerState connectionStateDetailed = PeerState.PeerCreated;
	public static PhotonPlayer player = new PhotonPlayer { ID = -1 };
	public static PhotonPlayer[] playerList = new PhotonPlayer[0];
	static RoomInfo[] rooms = new RoomInfo[0];
	static int masterId, lastViewId;
	static Connection client;
	static StreamWriter writer;

	// One connection to the relay, with the replies it still owes to requests.
	sealed class Connection {
		public readonly TcpClient tcp = new TcpClient();
		public int awaiting;
	}

	public static PhotonPlayer[] otherPlayers {
		get { return Array.FindAll(playerList, p => p != player); }
	}

	public static bool connected {
		get { return connectionStateDetailed >= PeerState.ConnectedToMaster; }
	}

	public static bool connecting {
		get { return connectionStateDetailed == PeerState.Connecting; }
	}

	public static bool inRoom {
		get { return connectionStateDetailed == PeerState.Joined; }
	}

	public static bool isMasterClient {
		get { return inRoom && masterId == player.ID; }
	}

	public static string ServerAddress {
		get { return PhotonServerSettings.ServerAddress + ":" + PhotonServerSettings.ServerPort; }
	}

	public static bool ConnectUsingSettings(string gameVersion) {
		Connection connection = client = new Connection();
		connectionStateDetailed = PeerState.Connecting;
		Engine.BeginIO();
		new Thread(() => Listen(connection, PhotonServerSettings.ServerAddress, PhotonServerSettings.ServerPort)) { IsBackground = true }.Start();
		return true;
	}

	public static void Disconnect() {
		if (client == null) return;
		client.tcp.Close();
		client = null;
		writer = null;
		Leave(PeerState.PeerCreated);
		Engine.Post(() => Engine.Broadcast("OnDisconnectedFromPhoton"));
	}

	public static bool JoinLobby() {
		return Request(new JsonObject { ["op"] = "lobby" });
	}

	public static RoomInfo[] GetRoomList() {
		return rooms;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, object typedLobby) {
		return Request(new JsonObject { ["op"] = "join", ["room"] = roomName, ["create"] = true, ["max"] = roomOptions.maxPlayers });
	}

	public static bool JoinRoom(string roomName) {
		return Request(new JsonObject { ["op"] = "join", ["room"] = roomName, ["create"] = false, ["max"] = 0 });
	}

	public static bool LeaveRoom() {
		if (!inRoom) return false;
		Send(new JsonObject { ["op"] = "leave" });
		// No OnLeftRoom callback is broadcast in this stub, unlike PUN, which calls it after
		// leaving.
		Leave(PeerState.ConnectedToMaster);
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer) {
		return inRoom && Send(new JsonObject { ["op"] = "master", ["actor"] = masterClientPlayer.ID });
	}

	// Instantiated on every client in the room, and on those who join later.
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data) {
		// This stub lets any client instantiate a scene object, and an uncached prefab name
		// throws; PUN refuses, with an error and null, when the caller is not the master client or
		// the prefab cannot be loaded.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(PrefabCache[prefabName], position, rotation);
		JsonArray ids = new JsonArray();
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true)) {
			view.viewID = player.ID * 100000 + ++lastViewId;
			ids.Add(view.viewID);
		}
		Send(new JsonObject { ["op"] = "inst", ["prefab"] = prefabName, ["ids"] = ids, ["pos"] = new JsonArray(position.x, position.y, position.z), ["rot"] = new JsonArray(rotation.x, rotation.y, rotation.z, rotation.w) });
		return go;
	}

	public static void Destroy(PhotonView targetView) {
		Destroy(targetView.gameObject);
	}

	public static void Destroy(GameObject targetGo) {
		if (!targetGo) return;
		PhotonView view = targetGo.GetPhotonView();
		// The destroy goes out for any view here, whereas PUN lets only the owner or the master
		// client remove a networked object and logs an error otherwise.
		if (view != null) Send(new JsonObject { ["op"] = "destroy", ["id"] = view.viewID });
		UnityEngine.Object.Destroy(targetGo);
	}

	internal static void RPC(PhotonView view, string method, PhotonTargets target, object[] args) {
		if (!inRoom) {
			Debug.LogWarning("RPC " + method + " was not sent: not in a room");
			return;
		}
		if (target != PhotonTargets.MasterClient || !isMasterClient) {
			JsonArray encoded = new JsonArray();
			foreach (object arg in args) {
				encoded.Add(Encode(arg));
			}
			Send(new JsonObject { ["op"] = "rpc", ["to"] = target == PhotonTargets.MasterClient ? "master" : "others", ["view"] = view.viewID, ["method"] = method, ["args"] = encoded });
		}
		if (target == PhotonTargets.All || isMasterClient && target == PhotonTargets.MasterClient) Engine.Send(view.gameObject, method, args);
	}

	internal static string Encode(object arg) {
		char type = arg is int ? 'i' : arg is float ? 'f' : arg is bool ? 'b' : 's';
		return type + ":" + Convert.ToString(arg, CultureInfo.InvariantCulture);
	}

	static object Decode(string arg) {
		string value = arg.Substring(2);
		switch (arg[0]) {
		case 'i': return int.Parse(value, CultureInfo.InvariantCulture);
		case 'f': return float.Parse(value, CultureInfo.InvariantCulture);
		case 'b': return bool.Parse(value);
		default: return value;
		}
	}

	static void Leave(PeerState state) {
		connectionStateDetailed = state;
		playerList = new PhotonPlayer[0];
		masterId = 0;
	}

	static bool Request(JsonObject message) {
		if (writer == null) return false;
		Interlocked.Increment(ref client.awaiting);
		Engine.BeginIO();
		Send(message);
		if ((string)message["op"] == "join") connectionStateDetailed = PeerState.Joining;
		return true;
	}

	internal static bool Send(JsonObject message) {
		if (writer == null) return false;
		try {
			writer.WriteLine(message.ToJsonString());
		} catch (IOException) {
			return false;
		}
		return true;
	}

	static void Listen(Connection connection, string host, int port) {
		TcpClient tcp = connection.tcp;
		try {
			tcp.Connect(host, port);
		} catch (SocketException) {
			Engine.Post(() => { if (client == connection) Leave(PeerState.PeerCreated); });
			Engine.EndIO();
			return;
		}
		Engine.Post(() => Connected(connection));
		Engine.EndIO();
		try {
			StreamReader reader = new StreamReader(tcp.GetStream());
			string line;
			while ((line = reader.ReadLine()) != null) {
				JsonNode message = JsonNode.Parse(line);
				Engine.Post(() => { if (client == connection) Receive(message); });
				if (message["reply"] != null && Interlocked.Decrement(ref connection.awaiting) >= 0) Engine.EndIO();
			}
		} catch (IOException) {
		} catch (ObjectDisposedException) {
		} catch (InvalidOperationException) {
		}
		for (int left = Interlocked.Exchange(ref connection.awaiting, 0); left > 0; left--) {
			Engine.EndIO();
		}
		Engine.Post(() => {
			if (client != connection) return;
			client = null;
			writer = null;
			Leave(PeerState.PeerCreated);
			Engine.Broadcast("OnDisconnectedFromPhoton");
		});
	}

	static void Connected(Connection connection) {
		if (client != connection) return;
		writer = new StreamWriter(connection.tcp.GetStream()) { AutoFlush = true };
		connectionStateDetailed = PeerState.ConnectedToMaster;
		Engine.Broadcast("OnConnectedToMaster");
	}

	static void Receive(JsonNode m) {
		switch ((string)m["op"]) {
		case "rooms":
			List<RoomInfo> list = new List<RoomInfo>();
			foreach (JsonNode room in m["rooms"].AsArray()) {
				list.Add(new RoomInfo { name = (string)room["name"], playerCount = (int)room["count"] });
			}
			rooms = list.ToArray();
			if (connectionStateDetailed == PeerState.ConnectedToMaster) {
				connectionStateDetailed = PeerState.JoinedLobby;
				Engine.Broadcast("OnJoinedLobby");
			}
			Engine.Broadcast("OnReceivedRoomListUpdate");
			break;
		case "joined":
			connectionStateDetailed = PeerState.Joined;
			player.ID = (int)m["actor"];
			masterId = (int)m["master"];
			playerList = new PhotonPlayer[0];
			foreach (JsonNode actor in m["actors"].AsArray()) {
				Received(Entered((int)actor["actor"]), actor["props"]);
			}
			string scene = (string)m["scene"];
			if (automaticallySyncScene && !isMasterClient && scene != null && scene != Application.loadedLevelName) Engine.Load(scene);
			if (isMasterClient) Send(new JsonObject { ["op"] = "scene", ["name"] = Application.loadedLevelName });
			foreach (JsonNode inst in m["objects"].AsArray()) {
				Receive(inst);
			}
			Engine.Broadcast("OnJoinedRoom");
			break;
		case "joinfail":
			// A failed join broadcasts nothing here, unlike PUN, which calls
			// OnPhotonJoinRoomFailed.
			connectionStateDetailed = PeerState.JoinedLobby;
			break;
		case "entered":
			// No OnPhotonPlayerConnected is broadcast here, unlike PUN.
			Entered((int)m["actor"]);
			break;
		case "props":
			PhotonPlayer owner = Array.Find(playerList, p => p.ID == (int)m["actor"]);
			// No OnPhotonPlayerPropertiesChanged is broadcast here, unlike PUN.
			if (owner != null) Received(owner, m["props"]);
			break;
		case "left":
			// No OnPhotonPlayerDisconnected is broadcast here, unlike PUN.
			playerList = Array.FindAll(playerList, p => p.ID != (int)m["actor"]);
			break;
		case "master":
			masterId = (int)m["actor"];
			Engine.Broadcast("OnMasterClientSwitched", Array.Find(playerList, p => p.ID == masterId));
			break;
		case "inst":
			JsonArray pos = m["pos"].AsArray(), rot = m["rot"].AsArray();
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(PrefabCache[(string)m["prefab"]], new Vector3((float)pos[0], (float)pos[1], (float)pos[2]), new Quaternion((float)rot[0], (float)rot[1], (float)rot[2], (float)rot[3]));
			PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
			for (int i = 0; i < views.Length; i++) {
				views[i].viewID = (int)m["ids"][i];
			}
			break;
		case "destroy":
			PhotonView gone = PhotonView.Find((int)m["id"]);
			if (gone != null) UnityEngine.Object.Destroy(gone.gameObject);
			break;
		case "rpc":
			PhotonView view = PhotonView.Find((int)m["view"]);
			List<object> args = new List<object>();
			foreach (JsonNode arg in m["args"].AsArray()) {
				args.Add(Decode((string)arg));
			}
			if (view != null) Engine.Send(view.gameObject, (string)m["method"], args.ToArray());
			break;
		}
	}

	static PhotonPlayer Entered(int actor) {
		List<PhotonPlayer> players = new List<PhotonPlayer>(playerList);
		players.Add(actor == player.ID ? player : new PhotonPlayer { ID = actor });
		playerList = players.ToArray();
		return players[players.Count - 1];
	}

	static void Received(PhotonPlayer owner, JsonNode props) {
		foreach (KeyValuePair<string, JsonNode> prop in props.AsObject()) {
			owner.customProperties[prop.Key] = Decode((string)prop.Value);
		}
	}
}

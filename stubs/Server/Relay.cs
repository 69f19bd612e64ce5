// Stand-in for the Photon cloud, on 127.0.0.1: a relay that keeps the lobby's room list, rooms of at most
// maxPlayers with their master client, scene and players' properties, and the scene objects instantiated in them
// (for players who join later), and passes RPCs on. One JSON message a line over TCP, as stubs/Engine/Photon.cs speaks it.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Each client connection is served on its own thread, but every message is handled under one lock,
/// so rooms, seats and the lobby list change one message at a time. A room's capacity is the max
/// sent by whoever creates it, checked as peers.Count &gt;= max. A room made with max 0 therefore
/// takes its creator and then refuses everyone, unlike Photon, where MaxPlayers 0 means no limit.
/// </summary>
public class Relay {
	class Peer {
		public StreamWriter writer;
		public Room room;
		public int actor;
		public bool inLobby;
		public JsonObject props;

		public void Send(JsonNode message) {
			try {
				writer.WriteLine(message.ToJsonString());
			} catch (IOException) {
			}
		}
	}

	class Room {
		public string name, scene;
		public int max, master, lastActor;
		public List<Peer> peers = new List<Peer>();
		public List<JsonNode> objects = new List<JsonNode>();
	}

	readonly TcpListener listener;
	readonly object gate = new object();
	readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	readonly List<Peer> peers = new List<Peer>();

	public Relay(int port) {
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(Accept) { IsBackground = true }.Start();
	}

	public int Port {
		get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
	}

	void Accept() {
		while (true) {
			TcpClient tcp = listener.AcceptTcpClient();
			new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
		}
	}

	void Serve(TcpClient tcp) {
		Peer peer = new Peer { writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
		lock (gate) peers.Add(peer);
		try {
			StreamReader reader = new StreamReader(tcp.GetStream());
			string line;
			while ((line = reader.ReadLine()) != null) {
				lock (gate) Handle(peer, JsonNode.Parse(line));
			}
		} catch (IOException) {
		}
		lock (gate) {
			Leave(peer);
			peers.Remove(peer);
		}
		tcp.Close();
	}

	void Handle(Peer peer, JsonNode m) {
		Room room = peer.room;
		switch ((string)m["op"]) {
		case "lobby":
			peer.inLobby = true;
			JsonNode list = RoomList();
			list["reply"] = true;
			peer.Send(list);
			break;
		case "join":
			Join(peer, (string)m["room"], (bool)m["create"], (int)m["max"]);
			break;
		case "leave":
			Leave(peer);
			break;
		case "master":
			if (room == null) break;
			room.master = (int)m["actor"];
			Tell(room, null, new JsonObject { ["op"] = "master", ["actor"] = room.master });
			break;
		case "props":
			Peer owner = room == null ? null : room.peers.Find(p => p.actor == (int)m["actor"]);
			if (owner == null) break;
			foreach (KeyValuePair<string, JsonNode> prop in m["props"].AsObject()) {
				owner.props[prop.Key] = prop.Value.DeepClone();
			}
			Tell(room, peer, m);
			break;
		case "scene":
			if (room != null) room.scene = (string)m["name"];
			break;
		case "inst":
			if (room == null) break;
			room.objects.Add(m);
			Tell(room, peer, m);
			break;
		case "destroy":
			if (room == null) break;
			room.objects.RemoveAll(o => (int)o["ids"][0] == (int)m["id"]);
			Tell(room, peer, m);
			break;
		case "rpc":
			if (room == null) break;
			bool toMaster = (string)m["to"] == "master";
			foreach (Peer other in room.peers) {
				if (other != peer && (!toMaster || other.actor == room.master)) other.Send(m);
			}
			break;
		}
	}

	void Join(Peer peer, string name, bool create, int max) {
		rooms.TryGetValue(name, out Room room);
		if (peer.room != null || room == null && !create || room != null && room.peers.Count >= room.max) {
			peer.Send(new JsonObject { ["op"] = "joinfail", ["reply"] = true });
			return;
		}
		if (room == null) rooms[name] = room = new Room { name = name, max = max };
		peer.room = room;
		peer.actor = ++room.lastActor;
		peer.inLobby = false;
		peer.props = new JsonObject();
		room.peers.Add(peer);
		if (room.peers.Count == 1) room.master = peer.actor;
		JsonArray actors = new JsonArray(), objects = new JsonArray();
		room.peers.ForEach(p => actors.Add(new JsonObject { ["actor"] = p.actor, ["props"] = p.props.DeepClone() }));
		room.objects.ForEach(o => objects.Add(o.DeepClone()));
		peer.Send(new JsonObject { ["op"] = "joined", ["reply"] = true, ["actor"] = peer.actor, ["master"] = room.master, ["actors"] = actors, ["scene"] = room.scene, ["objects"] = objects });
		Tell(room, peer, new JsonObject { ["op"] = "entered", ["actor"] = peer.actor });
		Lobby();
	}

	// A room that empties is dropped with its objects; when the master leaves, the next player takes over.
	void Leave(Peer peer) {
		Room room = peer.room;
		if (room == null) return;
		room.peers.Remove(peer);
		peer.room = null;
		if (room.peers.Count == 0) {
			rooms.Remove(room.name);
		} else {
			Tell(room, null, new JsonObject { ["op"] = "left", ["actor"] = peer.actor });
			if (room.master == peer.actor) {
				room.master = room.peers[0].actor;
				Tell(room, null, new JsonObject { ["op"] = "master", ["actor"] = room.master });
			}
		}
		Lobby();
	}

	void Tell(Room room, Peer except, JsonNode message) {
		foreach (Peer p in room.peers) {
			if (p != except) p.Send(message);
		}
	}

	void Lobby() {
		foreach (Peer p in peers) {
			if (p.inLobby) p.Send(RoomList());
		}
	}

	JsonNode RoomList() {
		JsonArray list = new JsonArray();
		foreach (Room room in rooms.Values) {
			list.Add(new JsonObject { ["name"] = room.name, ["count"] = room.peers.Count });
		}
		return new JsonObject { ["op"] = "rooms", ["rooms"] = list };
	}
}

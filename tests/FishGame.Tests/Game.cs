using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The server stand-ins, started once on free ports of 127.0.0.1, and the game driven as the program drives it.
static class Game {
	public static readonly string Web;
	public static readonly Relay Relay = new Relay(0);

	static Game() {
		int port = FreePort();
		new WebService(port, AppContext.BaseDirectory);
		Web = "http://127.0.0.1:" + port + "/fishsinfos";
	}

	public static int FreePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	// The program's start, with nothing in PlayerPrefs; no game time has passed yet.
	public static void Start(string web = null) {
		PhotonNetwork.Disconnect();
		PlayerPrefs.DeleteAll();
		Engine.quit = false;
		Program.Start(web ?? Web, "127.0.0.1:" + Relay.Port);
	}

	// At the main menu, once its data came.
	public static void Menu() {
		Start();
		Engine.Step(1f);
	}

	// On the room screen as a play-for-fun player holding these coins.
	public static void RoomScreen(int coins) {
		Start();
		PlayerPrefs.SetString("coinDemo", Convert.ToBase64String(Encoding.UTF8.GetBytes(coins.ToString())));
		Engine.Step(1f);
		Do("click UI Root (3D) onClickPlay", 1.5f);
	}

	// In a room of the play-for-fun player "An", or of the logged-in user.
	public static void Room(string room, string user = null, string pass = null) {
		Menu();
		Do("set Label - Name=An");
		if (user == null) Do("click UI Root (3D) onClickPlay"); else Login(user, pass);
		Engine.Step(1.5f);
		Do("click UI Root (2D) onClick_" + room, 3f);
	}

	public static void Login(string user, string pass) {
		Do("show Popup - Login");
		Do("set TK=" + user);
		Do("set MK=" + pass);
		Do("click UI Root (3D) OnClickOKLogin", 0.2f);
	}

	public static void Do(string command, float seconds = 0.05f) {
		Program.Command(command);
		Engine.Step(seconds);
	}

	public static GameObject Find(string path) {
		return Engine.FindAny(path);
	}

	public static string Text(string path) {
		return Find(path).GetComponent<UILabel>().text;
	}

	public static bool Shown(string path) {
		return Find(path).GetComponent<UISprite>().enabled;
	}
}

// A second player, talking to the relay as the game's Photon client does.
sealed class Peer : IDisposable {
	readonly TcpClient tcp = new TcpClient("127.0.0.1", Game.Relay.Port);
	readonly StreamReader reader;
	readonly StreamWriter writer;

	public Peer() {
		tcp.ReceiveTimeout = 5000;
		reader = new StreamReader(tcp.GetStream());
		writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
	}

	// Joins or creates the room and sits on that seat, once the relay has it (its lobby reply comes after); the first
	// one in holds the InGame scene for those who follow.
	public JsonNode Join(string room, int seat = 1) {
		Send("{\"op\":\"join\",\"room\":\"" + room + "\",\"create\":true,\"max\":4}");
		JsonNode joined = Next(m => (string)m["op"] == "joined");
		Send("{\"op\":\"scene\",\"name\":\"InGame\"}");
		Send("{\"op\":\"props\",\"actor\":" + joined["actor"] + ",\"props\":{\"seat\":\"i:" + seat + "\"}}");
		Send("{\"op\":\"lobby\"}");
		Next(m => m["reply"] != null);
		return joined;
	}

	public void Send(string json) {
		writer.WriteLine(json);
	}

	public JsonNode Next(Func<JsonNode, bool> wanted) {
		while (true) {
			JsonNode m = JsonNode.Parse(reader.ReadLine());
			if (wanted(m)) return m;
		}
	}

	public void Dispose() {
		tcp.Close();
	}
}

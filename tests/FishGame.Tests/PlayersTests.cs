/*
 * Multiplayer tests with a second client (Peer) in the same relay room. The Peer joins first, so
 * it becomes master and takes seat 1, and the game joins as player 2 unless that seat was freed.
 * Next reads messages from the relay and skips any it does not want, and RPC arguments carry a
 * type prefix such as "i:", "s:" or "f:".
 */
using System.Threading;
using UnityEngine;
using Xunit;

public class PlayersTests {
	// An RPC from the other player's client, on the Player1 view; it comes through the relay in real time.
	static void Call(Peer other, string method, params string[] args) {
		// Arguments are pasted between quotes into the JSON, so they must not contain a quote
		// themselves. The relay delivers on its own thread, so the 200 ms of real time lets the
		// message arrive before the game step reads it.
		other.Send("{\"op\":\"rpc\",\"to\":\"others\",\"view\":2,\"method\":\"" + method + "\",\"args\":[\"" + string.Join("\",\"", args) + "\"]}");
		Thread.Sleep(200);
		Engine.Step(0.2f);
	}

	[Fact]
	public void EveryPlayersNameAndCoinsShowOnEveryScreenWithTheirComingsAndGoings() {
		using (Peer other = new Peer()) {
			other.Join("DemoROOM7");
			Game.Room("Coopmart7");
			// Seat 1 belongs to the peer, so the game plays as player 2 and announces its coins,
			// name and arrival to the peer.
			Assert.Equal(2, NetworkManager.myPlayer);
			Assert.Equal("i:3000", (string)other.Next(m => (string)m["method"] == "changeScore")["args"][1]);
			Assert.Equal("s:An", (string)other.Next(m => (string)m["method"] == "usernameChange")["args"][1]);
			Assert.Equal("s:An", (string)other.Next(m => (string)m["method"] == "JoinRoomNew")["args"][0]);
			Call(other, "changeScore", "i:1", "i:777");
			Call(other, "usernameChange", "i:1", "s:Binh");
			Assert.Equal("777", Game.Text("Player1/score"));
			Assert.Equal("Binh", Game.Text("Player1/name/nameText"));
			Call(other, "JoinRoomNew", "s:Chi");
			Assert.Equal("Chi vừa vào phòng", Game.Text("Popup - JoinRoom/Label"));
			// Five seconds pass between the join popup and the leave RPC, whose message must then
			// replace it.
			Engine.Step(5f);
			Call(other, "usernameLeft", "s:Binh");
			Assert.Equal("Binh vừa thoát khỏi phòng", Game.Text("Popup - JoinRoom/Label"));
		}
	}

	[Fact]
	public void AJoinerTakesTheSeatThatAPlayerWhoLeftHeld() {
		using (Peer second = new Peer()) {
			using (Peer first = new Peer()) {
				first.Join("DemoROOM9");
				second.Join("DemoROOM9", 2);
			}
			// Waiting for the relay's "left" message makes sure the first peer is gone before the
			// game joins, so seat 1 is free.
			second.Next(m => (string)m["op"] == "left");
			Game.Room("Coopmart9");
			Assert.Equal(1, NetworkManager.myPlayer);
			// The game claims the free seat by setting its seat property to "i:1", which the relay
			// passes on to the other peer.
			Assert.Equal("i:1", (string)second.Next(m => (string)m["op"] == "props")["props"]["seat"]);
			Assert.Equal("s:An", (string)second.Next(m => (string)m["method"] == "usernameChange" && (string)m["args"][0] == "i:1")["args"][1]);
		}
	}

	[Fact]
	public void TheOtherSeatsShotsAndGunsShowAndWhenTheMasterLeavesThisClientTakesOver() {
		using (Peer other = new Peer()) {
			other.Join("DemoROOM8");
			Game.Room("Coopmart8");
			Call(other, "createBulletRPC", "i:1", "i:2", "f:0");
			Assert.Single(Engine.Objects(), g => g.GetComponent<bullet>() != null && g.GetComponent<bullet>().ownerPlayer == 1);
			Call(other, "changeGun", "i:1", "i:2");
			Assert.True(Game.Shown("P1sung20xu"));
			Assert.False(PhotonNetwork.isMasterClient);
			Assert.Empty(GameObject.FindGameObjectsWithTag("fish"));
		}
		// Once the peer disconnects, the relay hands master to the only player left. The loop
		// waits up to 200 rounds of 10 ms of real time for that switch to reach the game.
		for (int i = 0; i < 200 && !PhotonNetwork.isMasterClient; i++) {
			Thread.Sleep(10);
			Engine.Step(0.02f);
		}
		Engine.Step(3f);
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("fish"));
		string left = Game.Text("textTimer");
		Engine.Step(2f);
		// A changing timer shows this client now runs the round clock too.
		Assert.NotEqual(left, Game.Text("textTimer"));
	}
}

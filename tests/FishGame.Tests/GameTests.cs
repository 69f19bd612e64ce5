/*
 * Each test restarts the program through Game and enters its own room in the fishing scene as the
 * room's first player, so this client is the master client that spawns the fish. Time passes only
 * through Engine.Step or Game.Do, so every wait is game time, not real time. Checks read static
 * game state (fireBullet, MainMenu) and labels found by object path. Coin checks count from the
 * 3000 play-for-fun coins that Game.Room starts with, less 5 for each shot with the starting gun.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class GameTests {
	/// <summary>
	/// Tagged objects without a fish component are skipped, so the result holds only real fish.
	/// </summary>
	static fish[] Fishes() {
		return GameObject.FindGameObjectsWithTag("fish").Select(g => g.GetComponent<fish>()).Where(f => f != null).ToArray();
	}

	/// <summary>
	/// This reads seat 1's label, so it only gives this client's coins while the client sits on
	/// seat 1, as the first player in a room does.
	/// </summary>
	static int Coins() {
		return int.Parse(Game.Text("Player1/score"));
	}

	// A still fish of that kind just in front of seat 1's gun, shot at until it dies.
	static fish Catch(string kind, out int shots) {
		fish target = PhotonNetwork.InstantiateSceneObject(kind, new Vector3(-4f, -3.2f, 0f), Quaternion.identity, 0, null).GetComponent<fish>();
		// At most 200 shots, each followed by a quarter second so the bullet can reach the fish;
		// shots ends as the number actually fired, which callers use to work out what was spent.
		for (shots = 0; shots < 200 && !target.dead; shots++) {
			Game.Do("fire 352 400", 0.25f);
		}
		return target;
	}

	[Fact]
	public void MasterSpawnsFishThatSwimTheirPathsAtTheTablesSpeed() {
		Game.Room("Coopmart11");
		// Three seconds give the master client time to spawn a first batch of fish.
		Engine.Step(3f);
		fish[] fishes = Fishes();
		Engine.Step(0.1f); // a fish spawned in the last frame starts, and takes its speed, in the next
		Assert.InRange(fishes.Length, 5, GameController.maxFish);
		foreach (fish f in fishes) {
			SWS.splineMove move = f.GetComponentInParent<SWS.splineMove>();
			Assert.NotNull(move.pathContainer);
			// Formation fish named sortedfish are left out of the speed check. fishType is
			// 1-based, so a fishType 19 fish must move at _fishMoveSpeed[18], which MenuTests
			// shows as "0.6".
			if (f.name != "sortedfish") Assert.Equal(float.Parse(MainMenu._fishMoveSpeed[f.fishType - 1]), move.speed);
		}
		Vector3 before = fishes[0].transform.position;
		Engine.Step(0.5f);
		Assert.NotEqual(before, fishes[0].transform.position);
	}

	[Fact]
	public void ShootingTurnsTheGunPaysTheShotAndFiresABullet() {
		Game.Room("Coopmart12");
		Game.Do("fire 640 600", 0.15f);
		// One shot with the starting gun costs 5, so 3000 becomes 2995 both on the label and in
		// fireBullet.myScore.
		Assert.Equal(2995, Coins());
		Assert.Equal(2995, (int)fireBullet.myScore);
		Assert.NotEqual(0f, Game.Find("Player1/gunPos/gun1").transform.rotation.z);
		Assert.Single(Engine.Objects(), g => g.GetComponent<bullet>() != null);
	}

	[Fact]
	public void WithoutCoinsAShotShowsTheOutOfCoinsPopup() {
		// Five coins pay for exactly one shot: the first shot takes the count to 0 and the second
		// is refused, leaving 0 and bringing up the out-of-coins popup.
		Game.RoomScreen(5);
		Game.Do("click UI Root (2D) onClick_Coopmart13", 3f);
		Game.Do("fire 640 600", 0.3f);
		Assert.Equal(0, Coins());
		Game.Do("fire 640 600", 0.15f);
		Assert.Equal(0, Coins());
		Assert.Equal("Hết tiền", Game.Text("Het_dan(Clone)"));
	}

	[Fact]
	public void ACaughtFishPaysItsKillerAndGoes() {
		Game.Room("Coopmart14");
		fish caught = Catch("fish01", out int shots);
		string won = Engine.Objects().Select(g => g.GetComponent<TextFx.TextFxNative>()).First(t => t != null).text;
		// Worked example: if the fish died after 4 shots and the floating score text read "10",
		// the label must show 3000 - 20 + 10 = 2990.
		Assert.Equal(3000 - 5 * shots + int.Parse(won), Coins());
		Assert.True(caught.bubble.activeSelf);
		Engine.Step(3f);
		// A destroyed Unity object tests as false, so this checks the fish has gone after three
		// seconds.
		Assert.False(caught);
		Assert.DoesNotContain(Engine.Objects(), g => g.name == "score effect(Clone)");
	}

	[Fact]
	public void TheGoldFishShowsItsKillersNameAndBonus() {
		Game.Room("Coopmart15");
		Catch("fish19", out int shots);
		Engine.Step(1.7f);
		Assert.Equal("An", Game.Text("UI Root/Popup - Goldfish/Animation/Label"));
		Assert.Equal("+200", Game.Text("UI Root/Popup - Goldfish/Animation/Label1"));
	}

	[Fact]
	public void GunsGoRoundUpAndDown() {
		Game.Room("BigC16");
		// Starting from the 5-coin gun, each raise steps 10, 20, 30, 50, 80 and then wraps round
		// to 5, which is gun type 0; lowering from there wraps back to 80, gun type 5.
		int[] values = { 10, 20, 30, 50, 80, 5 };
		foreach (int value in values) {
			Game.Do("click Player1 onClickTangSung", 0.2f);
			Assert.True(Game.Shown("P1sung" + value + "xu"));
		}
		Assert.Equal(0, fireBullet.P1GunType);
		Game.Do("click Player1 onClickGiamSung", 0.2f);
		Assert.True(Game.Shown("P1sung80xu"));
		Assert.False(Game.Shown("P1sung5xu"));
		Assert.Equal(5, fireBullet.P1GunType);
	}

	[Fact]
	public void RoundEndsWithANewBackgroundNoFishAndAFormationWave() {
		Game.Room("BigC17");
		int left = int.Parse(Game.Text("textTimer"));
		Engine.Step(2f);
		Assert.Equal((left - 2).ToString(), Game.Text("textTimer"));
		Engine.Step(left - 2);
		Assert.NotEmpty(Fishes());
		// Steps of a hundredth of a second stop just after the timer goes negative, so the checks
		// see the moment the round ends, before the next wave arrives.
		while (fireBullet.gameTimerLeft >= 0) {
			Engine.Step(0.01f);
		}
		Assert.Empty(Fishes());
		Engine.Step(1.5f);
		// Exactly one of the four backgrounds must be enabled, and it must be the one
		// fireBullet.bgType names.
		Assert.Equal(new[] { "BG" + fireBullet.bgType }, new[] { "BG1", "BG2", "BG3", "BG4" }.Where(bg => Game.Find(bg).GetComponent<SpriteRenderer>().enabled));
		Assert.Contains(Fishes(), f => f.name == "sortedfish" && f.GetComponentInParent<SWS.splineMove>().pathContainer != null);
	}

	[Fact]
	public void PlayForFunCoinsAreSavedEveryTenSeconds() {
		Game.Room("BigC18");
		// One shot and then ten seconds of game time, so the periodic save has run after the coins
		// dropped to 2995.
		Game.Do("fire 640 600", 10f);
		Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("2995")), PlayerPrefs.GetString("coinDemo"));
	}

	[Fact]
	public void LoggedInCoinsAreSavedToTheServiceAndAnIdlePlayerIsLoggedOut() {
		Game.Room("BigC19", "tuan", "tuan99");
		// Sixteen seconds after one shot the coins have been sent to the service, while the player
		// is still in the game.
		Game.Do("fire 640 600", 16f);
		Assert.Equal("InGame", Application.loadedLevelName);
		// Fifty more idle seconds log the player out and send them back to the main menu; logging
		// in again shows the saved 9995.
		Engine.Step(50f);
		Assert.Equal("MainMenu_new", Application.loadedLevelName);
		Game.Login("tuan", "tuan99");
		Assert.Equal(9995, (int)MainMenu.PlayerCoin);
		Engine.Step(1.5f);
		Game.Do("click UI Root (2D) onClick_BigC19", 3f);
		// One more 5-coin shot before leaving through the menu must reach the service too, so the
		// next login reads 9990.
		Game.Do("fire 640 600", 0.3f);
		Game.Do("click UI Root onClickMenu", 0.3f);
		Game.Do("click UI Root (2D) onClickBack", 0.2f);
		Game.Login("tuan", "tuan99");
		Assert.Equal(9990, (int)MainMenu.PlayerCoin);
	}

	[Fact]
	public void MenuButtonTellsTheOthersSavesTheCoinsAndLeavesTheRoom() {
		using (Peer other = new Peer()) {
			// The peer is already in DemoROOM20, the room the BigC20 button joins, so it receives
			// the usernameLeft RPC that the menu button sends.
			other.Join("DemoROOM20");
			Game.Room("BigC20");
			Game.Do("fire 640 600", 0.3f);
			Game.Do("click UI Root onClickMenu", 0.3f);
			Assert.Equal("s:An", (string)other.Next(m => (string)m["method"] == "usernameLeft")["args"][0]);
			Assert.Equal("SelectRoom", Application.loadedLevelName);
			Assert.Equal("2995", Game.Text("playerCoin"));
			Assert.False(PhotonNetwork.inRoom);
			Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("2995")), PlayerPrefs.GetString("coinDemo"));
		}
	}

	[Fact]
	public void PauseStopsFiringAndTheSoundAndMusicButtonsSwitch() {
		Game.Room("BigC21");
		Game.Do("click UI Root onPauseClick");
		// While paused, a click costs nothing and the coins stay at 3000.
		Game.Do("fire 640 600", 0.3f);
		Assert.Equal(3000, Coins());
		Game.Do("click UI Root onClickResume", 0.2f);
		Game.Do("fire 640 600", 0.3f);
		Assert.Equal(2995, Coins());
		Game.Do("click UI Root Button_Sound_Off");
		Assert.Equal(0f, AudioListener.volume);
		Game.Do("click UI Root Button_Sound_On");
		Assert.Equal(1f, AudioListener.volume);
		string[] music = { "Music", "Music1", "Music2", "Music3", "Music4", "Music5" };
		Game.Do("click UI Root Button_Music_Off");
		Assert.DoesNotContain(music, m => Game.Find(m).GetComponent<AudioSource>().enabled);
		Game.Do("click UI Root Button_Music_On");
		// Turning music back on enables exactly one of the six tracks.
		Assert.Single(music, m => Game.Find(m).GetComponent<AudioSource>().enabled);
	}

	[Fact]
	public void PausingTheAppOrLosingTheConnectionGoesBackToTheMenu() {
		Game.Room("BigC22");
		Game.Do("pause", 0.1f);
		Assert.Equal("MainMenu_new", Application.loadedLevelName);
		// The pause command takes the client off the network, leaving the peer merely created.
		Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);
		Game.Room("BigC23");
		PhotonNetwork.Disconnect();
		Engine.Step(0.1f);
		Assert.Equal("MainMenu_new", Application.loadedLevelName);
	}

	[Fact]
	public void ShadowFollowsItsFishAFewTenthsAbove() {
		Game.Room("BigC24");
		Engine.Step(1f);
		GameObject fishObject = Fishes()[0].gameObject;
		// The comparison is to 3 decimal places.
		Assert.Equal(fishObject.transform.position.y + 0.3f, fishObject.transform.FindChild("shadow").position.y, 3);
	}
}

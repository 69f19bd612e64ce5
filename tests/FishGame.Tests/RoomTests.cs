/*
 * Room-screen tests. Relay rooms filled by Peer clients stand in for other players, and each test
 * picks its own room so the counts don't carry over. A button named with a number joins relay room
 * DemoROOM plus that number; PlayersTests bears this out, since the game lands as player 2 in a
 * room a peer already holds.
 */
using System;
using UnityEngine;
using Xunit;

public class RoomTests {
	[Fact]
	public void RoomScreenConnectsAndShowsCoinsNameModeAndEachRoomsPlayerCount() {
		using (Peer other = new Peer()) {
			other.Join("DemoROOM2");
			Game.Menu();
			Game.Do("set Label - Name=An");
			Game.Do("click UI Root (3D) onClickPlay", 1.5f);
			Assert.True(PhotonNetwork.connected);
			Assert.Equal("3000", Game.Text("playerCoin"));
			Assert.Equal("An", Game.Text("playerName"));
			Assert.True(Game.Shown("Title-giaiTri"));
			Assert.False(Game.Shown("Title-sanThat"));
			Assert.True(Game.Find("Menu_Selectroom").activeSelf);
			// Room 2 holds the one peer, so its one-player picture shows, while room 1 is empty
			// and shows the zero-player picture.
			Assert.True(Game.Shown("R2_P1_pic"));
			Assert.False(Game.Shown("R2_P0_pic"));
			Assert.True(Game.Shown("R1_P0_pic"));
		}
	}

	[Fact]
	public void PickingAnEmptyRoomCreatesItAndLoadsTheGame() {
		Game.Room("Coopmart3");
		Assert.Equal("InGame", Application.loadedLevelName);
		Assert.True(PhotonNetwork.inRoom);
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Equal(1, NetworkManager.myPlayer);
	}

	[Fact]
	public void PickingARoomJoinsItWhilePlacesAreLeftAndShowsTheFullRoomPopupOtherwise() {
		// One peer in DemoROOM4 and four in DemoROOM5, the relay's max of 4, so room 5 is full and
		// room 4 still has places.
		Peer[] others = { new Peer(), new Peer(), new Peer(), new Peer(), new Peer() };
		try {
			others[0].Join("DemoROOM4");
			foreach (Peer other in others[1..]) {
				other.Join("DemoROOM5");
			}
			Game.Room("Coopmart5");
			Assert.Equal("SelectRoom", Application.loadedLevelName);
			Assert.True(Game.Find("Popup - FullRoom").activeSelf);
			Assert.False(Game.Find("Menu_Selectroom").activeSelf);
			Game.Do("hide Popup - FullRoom");
			Game.Do("show Menu_Selectroom");
			Game.Do("click UI Root (2D) onClick_Coopmart4", 1.5f);
			Assert.Equal("InGame", Application.loadedLevelName);
			Assert.Equal(2, NetworkManager.myPlayer);
		} finally {
			Array.ForEach(others, other => other.Dispose());
		}
	}

	[Fact]
	public void PickingARoomWithoutCoinsGoesBackToTheMenuAndLogsOut() {
		Game.RoomScreen(0);
		// With 0 coins, picking a room sends the player back to the main menu.
		Game.Do("click UI Root (2D) onClick_Coopmart6", 1.5f);
		Assert.Equal("MainMenu_new", Application.loadedLevelName);
		// The logged-in account is sent back too. A second login then answers ok rather than
		// "playing", which shows the player was logged out at the service.
		Game.Room("Coopmart6", "binh", "binh88");
		Assert.Equal("MainMenu_new", Application.loadedLevelName);
		Game.Login("binh", "binh88");
		Assert.Equal("SelectRoom", Application.loadedLevelName);
	}

	[Fact]
	public void ChangingThePasswordChecksTheNewOneTwiceAndShowsTheServicesAnswer() {
		Game.Menu();
		Game.Login("minh", "abc123");
		Engine.Step(1.5f);
		Assert.True(Game.Find("btnChangePass").activeSelf);
		Game.Do("show Popup - ChangePass");
		Game.Do("set MK-Cu=abc123");
		// The new password holds a slash. The service splits the path before unescaping each part,
		// so the password only reaches it as one part if the client escapes the slash; the final
		// login with new/1 shows it did.
		Game.Do("set MK-Moi=new/1");
		// A confirmation that differs is caught on the client, before any request, with the
		// popup's own message.
		Game.Do("set MK-XacNhan=new2");
		Game.Do("click UI Root (2D) onOkChangePass");
		Assert.Equal("Mật khẩu mới chưa chính xác", Game.Text("Popup - ChangePass/Label"));
		// A wrong old password is refused by the service, and its answer is shown in
		// ChangePassInfo.
		Game.Do("set MK-Cu=wrong");
		Game.Do("set MK-XacNhan=new/1");
		Game.Do("click UI Root (2D) onOkChangePass", 0.2f);
		Assert.Equal("mật khẩu cũ không đúng", Game.Text("ChangePassInfo"));
		Game.Do("set MK-Cu=abc123");
		Game.Do("click UI Root (2D) onOkChangePass", 0.2f);
		Assert.Equal("đã thay đổi thành công", Game.Text("ChangePassInfo"));
		Game.Do("click UI Root (2D) onClickBack", 0.2f);
		Game.Login("minh", "new/1");
		Assert.Equal("SelectRoom", Application.loadedLevelName);
	}

	[Fact]
	public void BackLogsOutAndSoDoesAMinuteOnTheRoomScreen() {
		Game.Menu();
		Game.Login("hoa", "hoa2024");
		Game.Do("click UI Root (2D) onClickBack", 0.2f);
		Assert.Equal("MainMenu_new", Application.loadedLevelName);
		Assert.False(MainMenu.logined);
		Game.Login("hoa", "hoa2024");
		Assert.Equal("SelectRoom", Application.loadedLevelName);
		// At 59 s the player is still on the room screen; by 60.5 s they have been logged out to
		// the menu, and the next login succeeds, so the service was told.
		Engine.Step(59f);
		Assert.Equal("SelectRoom", Application.loadedLevelName);
		Engine.Step(1.5f);
		Assert.Equal("MainMenu_new", Application.loadedLevelName);
		Game.Login("hoa", "hoa2024");
		Assert.Equal("SelectRoom", Application.loadedLevelName);
	}
}

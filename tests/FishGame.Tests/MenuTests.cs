/*
 * Main-menu tests. Each test starts with Game.Start, which clears PlayerPrefs; the first
 * Engine.Step then lets the menu load. Prefs set between the two are therefore what the menu reads
 * on load. To run with no web service, a test points the program at a port from Game.FreePort,
 * whose listener is already stopped. The service itself is started once and keeps its accounts in
 * memory across tests, so a login that was never logged out stays "playing".
 */
using System;
using System.Text;
using UnityEngine;
using Xunit;

public class MenuTests {
	[Fact]
	public void IntroLoadsTheMainMenuAfterATenthOfASecond() {
		Game.Start();
		// Still on the intro after 0.05 s, but on the main menu by 0.15 s.
		Engine.Step(0.05f);
		Assert.Equal("Intro", Application.loadedLevelName);
		Engine.Step(0.1f);
		Assert.Equal("MainMenu_new", Application.loadedLevelName);
	}

	[Fact]
	public void MenuReadsTheGameDataAndTopsUpTheCoinsOnANewDay() {
		Game.Start();
		PlayerPrefs.SetString("username", "An");
		PlayerPrefs.SetString("coinDemo", Convert.ToBase64String(Encoding.UTF8.GetBytes("120")));
		// A stored year before this one counts as a new day. The 120 coins are topped up to 3000
		// and the first-login popup shows.
		PlayerPrefs.SetInt("year", DateTime.Now.Year - 1);
		Engine.Step(1f);
		// Index 18 is the nineteenth row of the fish table, which is fish19.
		Assert.Equal("fish19", MainMenu._fishName[18]);
		Assert.Equal("30", MainMenu._fishHealth[18]);
		Assert.Equal("0.6", MainMenu._fishMoveSpeed[18]);
		Assert.Equal(4, (int)MainMenu.percentProfitOfUser);
		Assert.StartsWith("Guest_", Game.Text("Label - ID"));
		Assert.Equal("An", Game.Find("Label - Name").GetComponent<UIInput>().value);
		Assert.Equal("3000", Game.Text("Label - Coin"));
		Assert.True(Game.Find("Popup - First Login").activeSelf);
		Assert.Equal("MzAwMA==", PlayerPrefs.GetString("coinDemo"));
	}

	[Fact]
	public void CoinsAreNotToppedUpTwiceADay() {
		Game.Start();
		PlayerPrefs.SetString("username", "An");
		PlayerPrefs.SetString("coinDemo", Convert.ToBase64String(Encoding.UTF8.GetBytes("120")));
		// Today's date is already stored, so the coins stay at 120 and no first-login popup
		// appears.
		PlayerPrefs.SetInt("year", DateTime.Now.Year);
		PlayerPrefs.SetInt("month", DateTime.Now.Month);
		PlayerPrefs.SetInt("day", DateTime.Now.Day);
		Engine.Step(1f);
		Assert.Equal("120", Game.Text("Label - Coin"));
		Assert.False(Game.Find("Popup - First Login").activeSelf);
	}

	[Fact]
	public void WithoutTheServiceTheInternetPopupShowsAfterFiveSecondsAndItsButtonQuits() {
		Game.Start("http://127.0.0.1:" + Game.FreePort() + "/fishsinfos");
		// With nothing answering, the internet popup has not shown after 5 s but has by 5.3 s.
		Engine.Step(5f);
		Assert.False(Game.Find("Popup - Internet").activeSelf);
		Engine.Step(0.3f);
		Assert.True(Game.Find("Popup - Internet").activeSelf);
		Game.Do("click UI Root (3D) Internet_OK_Button");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void FirstNameIsSavedWithDemoCoinsAndTheSpecialPrefixGivesMore() {
		Game.Menu();
		Assert.True(Game.Find("Popup - Name").activeSelf);
		Game.Do("set NameInput=An");
		Game.Do("click UI Root (3D) onClick_name_OK");
		Assert.Equal("An", PlayerPrefs.GetString("username"));
		Assert.Equal("3000", Game.Text("Label - Coin"));
		Game.Do("show Popup - Name");
		// A name starting with "vip " gives 20000 coins instead of the 3000 a plain first name
		// gets.
		Game.Do("set NameInput=vip Lan");
		Game.Do("click UI Root (3D) onClick_name_OK");
		Assert.Equal("20000", Game.Text("Label - Coin"));
		Assert.Equal("MjAwMDA=", PlayerPrefs.GetString("coinDemo"));
	}

	[Fact]
	public void PlayForFunOpensTheRoomScreenOnlyOnceTheDataCame() {
		Game.Start("http://127.0.0.1:" + Game.FreePort() + "/fishsinfos");
		Engine.Step(1f);
		// Without the fish data the play button leaves the program on the main menu.
		Game.Do("click UI Root (3D) onClickPlay");
		Assert.Equal("MainMenu_new", Application.loadedLevelName);
		Game.Menu();
		Game.Do("set Label - Name=An");
		Game.Do("click UI Root (3D) onClickPlay");
		Assert.Equal("SelectRoom", Application.loadedLevelName);
		Assert.Equal("An", PlayerPrefs.GetString("username"));
		Assert.Equal("An", MainMenu.PlayerUsername);
	}

	[Fact]
	public void LogInAnswersOkFailPlayingAndClosed() {
		Game.Menu();
		Game.Login("lan", "wrong");
		Assert.True(Game.Find("Label - SaiID").activeSelf);
		// The wrong-password label hides itself again within 1.5 s.
		Engine.Step(1.5f);
		Assert.False(Game.Find("Label - SaiID").activeSelf);
		// An account marked closed in accounts.txt is turned away with the disabled-account
		// message, and the login popup closes.
		Game.Login("hung", "hung77");
		Assert.Equal("Tài khoản đã bị vô hiệu", Game.Text("Popup - DoubleLogin/Label"));
		Assert.False(Game.Find("Popup - Login").activeSelf);
		Game.Login("lan", "123456");
		Assert.Equal("SelectRoom", Application.loadedLevelName);
		Assert.True(MainMenu.logined);
		Assert.Equal("1001", MainMenu.PlayerID);
		Assert.Equal(50000, (int)MainMenu.PlayerCoin);
		Assert.Equal("lan", MainMenu.loginedName);
		// Game.Menu restarts the program, but the service still holds lan as playing because there
		// was no log out, so this login is refused as already in use.
		Game.Menu();
		Game.Login("lan", "123456");
		Assert.Equal("Tài khoản đang được sử dụng", Game.Text("Popup - DoubleLogin/Label"));
	}

	[Fact]
	public void OptionsSetTheVolumeAndQualityAndTheMusicTurnsOffAndOn() {
		Game.Menu();
		Game.Do("show Popup - Option");
		Game.Do("set SliderSound=0.3");
		// The sound slider takes effect as soon as the option button is clicked; onOptionDone then
		// applies the later slider value and the Fast quality entry, which is level 1.
		Game.Do("click UI Root (3D) onClickOption");
		Assert.Equal(0.3f, AudioListener.volume);
		Game.Do("set SliderSound=0.6");
		Game.Do("set ListQuality=Fast");
		Game.Do("click UI Root (3D) onOptionDone");
		Assert.Equal(0.6f, AudioListener.volume);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Game.Do("click UI Root (3D) onClick_MusicOn");
		Assert.False(Game.Find("Music").activeSelf);
		Game.Do("click UI Root (3D) onClick_MusicOff");
		Assert.True(Game.Find("Music").activeSelf);
	}

	[Fact]
	public void ExitSavesTheNameAndEndsTheProgram() {
		Game.Menu();
		Game.Do("set Label - Name=An");
		// Exit writes the typed name to PlayerPrefs before ending the program.
		Game.Do("click UI Root (3D) onClickExit");
		Assert.Equal("An", PlayerPrefs.GetString("username"));
		Assert.True(Engine.quit);
	}
}

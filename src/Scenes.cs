/*
 * Builds each scene's objects in code when the engine loads that scene, with the names, parents,
 * tags and starting active states that the game scripts search for. Register stores one builder
 * per scene name. Each builder lays out a hierarchy with small helpers that create positioned
 * objects, labels, sprites, inputs, hidden popups and plain art. It then assigns those objects to
 * the fields of the scene's controlling script. Objects that scripts clone at run time sit under
 * an inactive Prefabs holder, and fish prefabs are also filed in PhotonNetwork.PrefabCache by
 * name. The four seat objects start with their shooting script off; NetworkManager turns on the
 * one for this client's seat.
 */
using UnityEngine;

// The scenes and prefabs that the Unity editor held, built in C#: each object under the name, path and tag that
// the scripts look up, in the state its scene starts in. Art is a blank sprite, sound a missing clip.
public static class Scenes {

	public static void Register() {
		// Program.Start loads "Intro" by this name, so each key must match the name a script
		// passes when it loads a scene.
		Engine.Scenes["Intro"] = Intro;
		Engine.Scenes["MainMenu_new"] = MainMenu_new;
		Engine.Scenes["SelectRoom"] = SelectRoom;
		Engine.Scenes["InGame"] = InGame;
	}

	static void Intro() {
		Make("IntroClip", null, 0f, 0f).AddComponent<IntroClip>();
	}

	static void MainMenu_new() {
		MainCamera("Camera");
		GameObject root = Make("UI Root (3D)", null, 0f, 0f);
		GameObject panel = Make("Panel - Main", root, 0f, 0f);
		Sprite("GameNameLogo", panel, 0f, 2.5f, true);
		Label("Label - ID", panel, -6f, 4.5f, "");
		Label("Label - Coin", panel, 0f, 4.5f, "");
		TextInput("Label - Name", panel, 6f, 4.5f, "");
		GameObject buttons = Make("Buttons", panel, 0f, -1f);
		string[] names = { "Chơi thử", "Đăng nhập", "Tùy chọn", "Thoát" };
		for(int i = 0; i < names.Length; i++) {
			// Four buttons stacked one unit apart under "Buttons": Button1 at y 0 down to Button4
			// at y -3.
			Label("Button" + (i + 1), buttons, 0f, -i, names[i]);
		}
		// Popup returns the popup already hidden, with a child named "Label" holding its text; the
		// name input is added beside that label.
		GameObject name1st = Popup("Popup - Name", panel, "Nhập tên của bạn");
		TextInput("NameInput", name1st, 0f, -1f, "");
		GameObject dailycoin = Popup("Popup - First Login", panel, "Quà tặng xu hằng ngày");
		Sprite("phanthuong", Make("Animation", dailycoin, 0f, 0f), 0f, -1f, true);
		GameObject login = Popup("Popup - Login", panel, "Đăng nhập");
		TextInput("TK", login, 0f, -1f, "");
		TextInput("MK", login, 0f, -2f, "");
		GameObject option = Popup("Popup - Option", panel, "Tùy chọn");
		Make("SliderSound", option, 0f, -1f).AddComponent<UISlider>();
		Make("ListQuality", option, 0f, -2f).AddComponent<UIPopupList>().value = "Good";
		GameObject saiID = Label("Label - SaiID", panel, 0f, -4f, "Sai tên đăng nhập hoặc mật khẩu");
		// The wrong-login message starts hidden.
		saiID.SetActive(false);
		GameObject music = Make("Music", root, 0f, 0f);
		music.AddComponent<AudioSource>();

		MainMenu menu = root.AddComponent<MainMenu>();
		menu.Music = music;
		menu.name_1st = name1st;
		// The button group is what the menu gets as name_1st_off.
		menu.name_1st_off = buttons;
		menu.internet_popup = Popup("Popup - Internet", panel, "Không có kết nối Internet");
		menu.double_login = Popup("Popup - DoubleLogin", panel, "");
		menu.login_popup = login;
		menu.dailycoin = dailycoin;
		menu.saiID = saiID;
	}

	static void SelectRoom() {
		GameObject root = Make("UI Root (2D)", null, 0f, 0f);
		Sprite("Loading", Make("Background", root, 0f, 0f), 0f, 0f, true);
		Label("playerCoin", root, -6f, 4.5f, "");
		Label("playerName", root, 6f, 4.5f, "");
		Sprite("Title-giaiTri", root, 0f, 4.5f, true);
		Sprite("Title-sanThat", root, 0f, 4.5f, true);
		GameObject changePass = Popup("Popup - ChangePass", root, "");
		TextInput("MK-Cu", changePass, 0f, -1f, "");
		TextInput("MK-Moi", changePass, 0f, -2f, "");
		TextInput("MK-XacNhan", changePass, 0f, -3f, "");
		Label("ChangePassInfo", changePass, 0f, 1f, "");
		GameObject menu = Make("Menu_Selectroom", root, 0f, 0f);
		string[] areas = { "Coopmart", "BigC", "Metro", "Lottemart" };
		GameObject[] panels = new GameObject[areas.Length];
		for(int a = 0; a < areas.Length; a++) {
			panels[a] = Make(areas[a], menu, 0f, 0f);
			// Only the first area's panel is active at start.
			panels[a].SetActive(a == 0);
			for(int i = 1; i <= 15; i++) {
				int n = a * 15 + i;
				// Fifteen rooms per area, numbered on across areas (n = a*15 + i, so 1 to 60), in
				// a 5 by 3 grid; e.g. i = 7 in BigC gives room 22 at x -6 + 1*3 = -3 and y 2 - 1*2
				// = 0.
				GameObject room = Label("Room" + n, panels[a], -6f + (i - 1) % 5 * 3f, 2f - (i - 1) / 5 * 2f, "Phòng " + n);
				for(int k = 0; k <= 4; k++) {
					// Five player-count pictures per room, R{n}_P0_pic to R{n}_P4_pic, stacked at
					// one spot; only the P0 one starts shown.
					Sprite("R" + n + "_P" + k + "_pic", room, 0f, -0.5f, k == 0);
				}
			}
		}
		GameObject prefabs = Prefabs();

		RoomSelect select = root.AddComponent<RoomSelect>();
		select.Coopmart = panels[0];
		select.BigC = panels[1];
		select.Metro = panels[2];
		select.Lottemart = panels[3];
		select.btnChangePass = Sprite("btnChangePass", root, 6f, -4.5f, true);
		select.btnChangePass.SetActive(false);
		// Finds the "Label" child that Popup created, so the change-password message is written
		// into the popup's own label.
		select.textPopopChangePass = changePass.transform.FindChild("Label").gameObject;
		select.Menu_Selectroom = menu;
		select.popup_fullroom = Popup("Popup - FullRoom", root, "Phòng đã đầy");
		select.obj1 = Make("firework1", prefabs, 0f, 0f);
		select.obj2 = Make("firework2", prefabs, 0f, 0f);
		select.obj3 = Make("firework3", prefabs, 0f, 0f);
		select.obj4 = Make("firework4", prefabs, 0f, 0f);
	}

	static void InGame() {
		MainCamera("Main Camera");
		for(int i = 1; i <= 4; i++) {
			// Four backgrounds stacked at the origin; only BG1 draws at start.
			Art("BG" + i, null, 0f, 0f).GetComponent<SpriteRenderer>().enabled = i == 1;
		}
		for(int i = 0; i <= 5; i++) {
			// Six audio sources: "Music", then "Music1" to "Music5".
			Make(i == 0 ? "Music" : "Music" + i, null, 0f, 0f).AddComponent<AudioSource>();
		}
		for(int i = 1; i <= 25; i++) {
			// fish swim across the play area, from x -10 to 10 (or back), bending at the middle
			float y1 = i * 37 % 9 - 4f, y2 = i * 53 % 9 - 4f;
			GameObject way = Make("way" + i, null, 0f, 0f);
			way.AddComponent<SWS.PathManager>().waypoints = new Transform[] {
				Make("Waypoint 0", way, -10f, y1).transform,
				Make("Waypoint 1", way, 0f, (y1 + y2) / 2f + (i % 2 == 0 ? 1.5f : -1.5f)).transform,
				Make("Waypoint 2", way, 10f, y2).transform };
		}
		Make("NetworkManager", null, 0f, 0f).AddComponent<NetworkManager>();
		GameObject root = Make("UI Root", null, 0f, 0f);
		// View ID 1 is the UI root's; the seat objects take 2 to 5 below, so none of these fixed
		// IDs collide.
		root.AddComponent<PhotonView>().viewID = 1;
		Label("textTimer", root, 0f, 4.6f, "");
		// The label's tag is how scripts find it, not its name, which several labels share.
		Label("Label", Make("Popup - JoinRoom", root, 5.5f, 3.5f), 0f, 0f, "").tag = "labelNameJoinRoom";
		GameObject goldfish = Make("Animation", Make("Popup - Goldfish", root, 0f, 5f), 0f, 0f);
		Label("Label", goldfish, 0f, 0.5f, "");
		Label("Label1", goldfish, 0f, -0.5f, "");

		GameObject prefabs = Prefabs();
		GameObject[] nets = new GameObject[6];
		for(int i = 0; i < nets.Length; i++) {
			nets[i] = Art("net" + (i + 1), prefabs, 0f, 0f);
			// Nets grow with gun level, scaled 1.0, 1.2 and so on up to 2.0.
			nets[i].transform.localScale = Vector3.one * (1f + i * 0.2f);
		}
		GameObject firework = Make("firework", prefabs, 0f, 0f), whiteOut = Make("white_Out", prefabs, 0f, 0f), explo = Make("explo", prefabs, 0f, 0f);
		TextFx.TextFxNative score = Make("score effect", prefabs, 0f, 0f).AddComponent<TextFx.TextFxNative>();
		GameObject[] fishs = new GameObject[24];
		for(int i = 0; i < fishs.Length; i++) {
			if(i < 19) {
				// fish01 to fish19 get types 1 to 19.
				fishs[i] = Fish("fish" + (i + 1).ToString("00"), prefabs, 0f, i + 1);
			}else {
				// a formation: a row of fish of one kind that swims one path
				fishs[i] = Make("sorted" + (i - 18), prefabs, 0f, 0f);
				fishs[i].tag = "fish";
				fishs[i].AddComponent<PhotonView>();
				for(int k = -1; k <= 1; k++) {
					// Formations sorted1 to sorted5 each hold three fish 1.5 apart, of types 20 to
					// 23; the fifth is capped at 23 like the fourth.
					Fish("sortedfish", fishs[i], k * 1.5f, System.Math.Min(i + 1, 23));
				}
			}
			fishs[i].AddComponent<SWS.splineMove>();
			// Keyed by object name, which is the name network instantiation uses to look up the
			// prefab.
			PhotonNetwork.PrefabCache[fishs[i].name] = fishs[i];
			// Every fish script this lookup returns gets the same shared nets, hit effects and
			// score text.
			foreach(fish f in fishs[i].GetComponentsInChildren<fish>()) {
				f.net1 = nets[0];
				f.net2 = nets[1];
				f.net3 = nets[2];
				f.net4 = nets[3];
				f.net5 = nets[4];
				f.net6 = nets[5];
				f.firework = firework;
				f.white_Out = whiteOut;
				f.explo = explo;
				f.my_text_effect = score;
			}
		}
		GameObject[] bullets = new GameObject[6];
		for(int i = 0; i < bullets.Length; i++) {
			bullets[i] = Art("bullet" + (i + 1), prefabs, 0f, 0f);
			// A small 0.2 by 0.4 collider, so a bullet triggers on fish colliders.
			bullets[i].AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.4f);
			bullets[i].AddComponent<bullet>();
		}
		GameObject outOfCoins = Label("Het_dan", prefabs, 0f, 0f, "Hết tiền");
		GameObject mousedown = Make("MousedownEffect", prefabs, 0f, 0f), bgChange = Make("bgChange", prefabs, 0f, 0f), flash = Make("ChangeGun_Flash", prefabs, 0f, 0f);
		GameController controller = root.AddComponent<GameController>();
		controller.fishs = fishs;

		// seats 1 and 2 at the bottom, 3 and 4 at the top
		float[] x = { -4f, 4f, 4f, -4f }, y = { -4.4f, -4.4f, 4.4f, 4.4f };
		int[] gunValues = { 5, 10, 20, 30, 50, 80 };
		for(int p = 1; p <= 4; p++) {
			// Points toward the centre: the muzzle and flash sit 0.6 above bottom seats and 0.6
			// below top seats, and the score label sits on the opposite side.
			float inward = p > 2 ? -0.6f : 0.6f;
			GameObject player = Make("Player" + p, null, x[p - 1], y[p - 1]);
			player.AddComponent<PhotonView>().viewID = 1 + p;
			GameObject gunPos = Make("gunPos", player, 0f, 0f);
			Make("bulletout", gunPos, 0f, inward);
			Sprite("Fire", gunPos, 0f, inward, false);
			GameObject gun = Art("gun1", gunPos, 0f, 0f);
			Label("nameText", Make("name", player, -1.5f, 0f), 0f, 0f, "").tag = "nameP" + p;
			Label("score", player, -1.5f, -inward, "").tag = "scoreP" + p;
			foreach(int v in gunValues) {
				// One hidden sprite per gun value, e.g. P3sung50xu, each holding a disabled label
				// with its value.
				GameObject sprite = Sprite("P" + p + "sung" + v + "xu", player, 1.5f, 0f, false);
				Label(v.ToString(), sprite, 0f, 0f, v.ToString()).GetComponent<UILabel>().enabled = false;
			}
			fireBullet shooter = player.AddComponent<fireBullet>();
			// Starts off on every seat; NetworkManager enables only the one on "Player" plus this
			// client's seat number.
			shooter.enabled = false;
			shooter.gun1 = gun;
			shooter.gameTimerMax = 180;
			shooter.bullet5 = bullets[0];
			shooter.bullet10 = bullets[1];
			shooter.bullet20 = bullets[2];
			shooter.bullet30 = bullets[3];
			shooter.bullet50 = bullets[4];
			shooter.bullet80 = bullets[5];
			shooter.Het_dan = outOfCoins;
			shooter.MousedownEffect = mousedown;
			shooter.bgChange = bgChange;
			shooter.ChangeGun_Flash = flash;
		}
	}

	static GameObject Fish(string name, GameObject parent, float x, int type) {
		GameObject go = Make(name, parent, x, 0f);
		go.tag = "fish";
		go.AddComponent<PhotonView>();
		Art("body", go, 0f, 0f);
		GameObject bubble = Art("bubble", go, 0f, 0f);
		// The bubble starts hidden and is handed to the fish script.
		bubble.SetActive(false);
		Art("shadow", go, 0f, 0.3f).AddComponent<shadow>();
		// The hit box grows with type: type 1 gives 0.58 by 0.34, type 19 gives 2.02 by 1.06.
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f + type * 0.08f, 0.3f + type * 0.04f);
		fish f = go.AddComponent<fish>();
		f.fishType = type;
		f.bubble = bubble;
		return go;
	}

	// Prefabs lie under an inactive object, as assets do: nothing finds them and their scripts don't run.
	static GameObject Prefabs() {
		GameObject prefabs = Make("Prefabs", null, 0f, 0f);
		prefabs.SetActive(false);
		return prefabs;
	}

	static GameObject Make(string name, GameObject parent, float x, float y) {
		GameObject go = new GameObject(name);
		if(parent != null) {
			go.transform.parent = parent.transform;
		}
		// Local position, so a child's x and y are offsets from its parent.
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static void MainCamera(string name) {
		GameObject camera = Make(name, null, 0f, 0f);
		camera.tag = "MainCamera";
		// Set back to z -10, so the scene's objects at z 0 lie in front of the camera.
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
	}

	static GameObject Popup(string name, GameObject parent, string text) {
		GameObject go = Make(name, parent, 0f, 0f);
		Label("Label", go, 0f, 0f, text);
		go.SetActive(false);
		return go;
	}

	static GameObject Label(string name, GameObject parent, float x, float y, string text) {
		GameObject go = Make(name, parent, x, y);
		go.AddComponent<UILabel>().text = text;
		return go;
	}

	static GameObject Sprite(string name, GameObject parent, float x, float y, bool shown) {
		GameObject go = Make(name, parent, x, y);
		// A sprite made with shown false is disabled, and Program.Shown then leaves it out of the
		// printed view.
		go.AddComponent<UISprite>().enabled = shown;
		return go;
	}

	static GameObject TextInput(string name, GameObject parent, float x, float y, string value) {
		GameObject go = Make(name, parent, x, y);
		go.AddComponent<UIInput>().value = value;
		return go;
	}

	static GameObject Art(string name, GameObject parent, float x, float y) {
		GameObject go = Make(name, parent, x, y);
		go.AddComponent<SpriteRenderer>();
		return go;
	}
}

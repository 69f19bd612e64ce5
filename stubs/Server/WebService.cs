// Stand-in for the game's web service (MainMenu.webServerLink), on 127.0.0.1: the fish table of fishsinfos.xml,
// and log in, log out, saving coins and changing the password on the accounts of accounts.txt, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

/// <summary>
/// Requests are served one at a time on one background thread. Answer keys each path under
/// fishsinfos by its second part and the count of parts after it, so /fishsinfos/login/user/pass
/// becomes "login/2"; any other path gets 404.
/// </summary>
public class WebService {
	class Account {
		public string id, name, password, coin;
		public bool closed, playing;
	}

	readonly HttpListener listener = new HttpListener();
	readonly List<Account> accounts = new List<Account>();
	readonly string fishs;

	public WebService(int port, string folder) {
		fishs = File.ReadAllText(Path.Combine(folder, "fishsinfos.xml"));
		foreach (string line in File.ReadAllLines(Path.Combine(folder, "accounts.txt"))) {
			string[] f = line.Split('|');
			if (line.StartsWith("#") || f.Length < 5) continue;
			accounts.Add(new Account { id = f[0], name = f[1], password = f[2], coin = f[3], closed = f[4] == "closed" });
		}
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve() {
		while (true) {
			HttpListenerContext context = listener.GetContext();
			string[] parts = context.Request.Url.AbsolutePath.Substring(1).Split('/');
			for (int i = 0; i < parts.Length; i++) {
				parts[i] = Uri.UnescapeDataString(parts[i]);
			}
			string answer;
			lock (accounts) {
				answer = parts[0] == "fishsinfos" ? Answer(parts) : null;
			}
			context.Response.StatusCode = answer == null ? 404 : 200;
			byte[] body = Encoding.UTF8.GetBytes(answer ?? "not found");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	string Answer(string[] parts) {
		string route = parts.Length > 1 ? parts[1] + "/" + (parts.Length - 2) : "";
		Account account = parts.Length > 2 ? accounts.Find(a => (route == "savescore/2" ? a.id : a.name) == parts[2]) : null;
		switch (route) {
		case "":
			return fishs;
		case "login/2":
			string logined = account == null || account.password != parts[3] ? "fail" : account.closed ? "closed" : account.playing ? "playing" : "ok";
			if (logined != "ok") return "<login><logined>" + logined + "</logined></login>";
			account.playing = true;
			return "<login><logined>ok</logined><id>" + account.id + "</id><coin>" + account.coin + "</coin><username>" + account.name + "</username></login>";
		case "logout/1":
			if (account != null) account.playing = false;
			return "ok";
		case "savescore/2":
			if (account == null || !int.TryParse(parts[3], out int coin)) return "fail";
			account.coin = coin.ToString();
			return "ok";
		case "changepass/3":
			if (account == null || account.password != parts[3]) return "fail";
			account.password = parts[4];
			return "ok";
		}
		return null;
	}
}

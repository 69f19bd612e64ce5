// Stand-in for the servers that the game calls and that can't be had here: the game's web service and the
// Photon cloud (a relay), both on 127.0.0.1. Ports: FISHGAME_WEB_PORT (8080) and FISHGAME_PHOTON_PORT (5055).
using System;
using System.Threading;

public static class ServerProgram {
	public static void Main() {
		int web = int.Parse(Environment.GetEnvironmentVariable("FISHGAME_WEB_PORT") ?? "8080");
		int photon = int.Parse(Environment.GetEnvironmentVariable("FISHGAME_PHOTON_PORT") ?? "5055");
		new WebService(web, AppContext.BaseDirectory);
		new Relay(photon);
		Console.WriteLine("web service on http://127.0.0.1:" + web + "/fishsinfos, Photon relay on 127.0.0.1:" + photon);
		Thread.Sleep(Timeout.Infinite);
	}
}

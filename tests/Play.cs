using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the game for one test: the host's scenes, an empty save folder, the log kept,
/// and the commands a player types.
/// </summary>
public class Play : IDisposable {
	public readonly List<string> log = new List<string>();
	public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	static Server.GameServer server;

	public Play(string scene = "menu") {
		Engine.Reset();
		Restart();
		Application.persistentDataPath = data;
		Engine.log = s => { lock (log) log.Add(s); };
		Soomla.Store.SoomlaStore.PayForTest(false);
		Zero(typeof(Payment.PaymentBase), "interstitialCount");
		Zero(typeof(ButtonPause));
		Zero(typeof(BelriDor.Gui));
		Host.Register();
		Host.Start(scene);
	}

	/// <summary>The game's saved state is read again from disk, as after the program is started again.</summary>
	public static void Restart() {
		Zero(typeof(ZentaNia));
		typeof(ZentaNia).GetField("initFlag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
		ZentaNia.Heart = 5;
	}

	static void Zero(Type t, params string[] names) {
		foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
			if (!f.IsLiteral && !f.IsInitOnly && (names.Length == 0 || names.Contains(f.Name))) {
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
		}
	}

	/// <summary>Starts the server stand-in on a free port of this machine and points GrWww at it.</summary>
	public static Server.GameServer Server() {
		if (server == null) {
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/game/";
			l.Stop();
			server = new Server.GameServer();
			server.Start(url);
			Environment.SetEnvironmentVariable("GAME_URL_BASE", url);
		}
		return server;
	}

	public void Do(params string[] commands) {
		foreach (string c in commands) {
			Host.Command(c);
		}
	}

	/// <summary>What the screen shows now, one line per text or texture.</summary>
	public string Screen() {
		int n = log.Count;
		Host.Command("screen");
		return string.Join("\n", log.Skip(n));
	}

	public bool Logged(string s) {
		lock (log) return log.Any(l => l.Contains(s));
	}

	public static T Get<T>(string path) where T : Component {
		return GameObject.Find(path).GetComponent<T>();
	}

	public void Dispose() {
		Engine.Reset();
		Engine.log = Console.WriteLine;
		if (Directory.Exists(data)) {
			Directory.Delete(data, true);
		}
	}
}

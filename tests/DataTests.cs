/*
 * Drives the game through Play scripts and checks what it stores and sends: settings and best
 * scores that must survive Play.Restart in unreadable files, records reaching the GameServer from
 * Play.Server(), a run going on when the server cannot be reached, MsgPack packing and request
 * encryption read back by the server, the 12-hour ranking cache, and default rules. The server's
 * records and purchases lists are read under a lock on the server object. The one test that
 * changes the process-wide GAME_URL_BASE puts it back in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

public class DataTests {
	// The game's own MsgPack types (the server project compiles a copy of them too).
	static readonly dynamic packer = Activator.CreateInstance(typeof(UnityEngine.Engine).Assembly.GetType("MsgPack.ObjectPacker"));
	/// <summary>
	/// The unpacker comes from the assembly holding GrWww and the packer from the one holding
	/// UnityEngine.Engine; both are created by reflection and bound at run time through dynamic.
	/// </summary>
	static readonly dynamic unpacker = Activator.CreateInstance(typeof(GrWww).Assembly.GetType("MsgPack.BoxingPacker"));

	/// <summary>
	/// Returns the newest entry whose ui equals this player's public id, or null if there is none;
	/// an entry without a ui key throws KeyNotFoundException instead.
	/// </summary>
	static Dictionary<string, object> Sent(List<Dictionary<string, object>> l) {
		lock (Play.Server()) return l.LastOrDefault(d => (string)d["ui"] == ZentaNia.GetOriginIdForPublic());
	}

	/// <summary>
	/// The run is started and left untouched for 14 s in two waits, and the test expects GAME OVER
	/// by then.
	/// </summary>
	static void RunToDeath(Play p) {
		p.Do("tap /Message/button0", "wait 13", "wait 1");
		Assert.Contains("GAME OVER", p.Screen());
	}

	[Fact]
	public void PlayerSettingsAndBestSurviveRestartEncrypted() {
		using (Play p = new Play("menu")) {
			p.Do("tap /ButtonUsername", "type Arthur", "tap 396 525", "tap 612 960");
			p.Do("tap /MainMenu/Stage", "wait 1", "tap 540 255", "wait 2");
			p.Do("tap /Message/button0", "tap /GUI/control", "tap /GUI/weapon", "wait 13", "wait 1");
			int best = ZentaNia.GetRecordScore(1);
			Assert.True(best > 0);
			// The checks below read the settings and best score back after the restart and reload,
			// so they pass only if those values were saved.
			Play.Restart();
			UnityEngine.Engine.Load("menu");
			p.Do("wait 1", "tap /MainMenu/Record", "wait 1");
			Assert.Contains("Stage 1  Best " + best, p.Screen());
			p.Do("tap /MenuRecord/ButtonPrevious", "wait 1", "tap /ButtonUsername");
			string s = p.Screen();
			Assert.Contains("TextField \"Arthur\"", s);
			Assert.Contains("Button \"OFF\"", s);
			Assert.Equal(1, ZentaNia.ControlSwitch());
			Assert.Equal(BelriDor.WEAPON_TYPE.AX, ZentaNia.GetWeapon());
			// Each of the three saved files is read as UTF-8 text and must hold none of the name,
			// key names or other listed strings in readable form.
			string[] files = Directory.GetFiles(Path.Combine(p.data, "org"));
			Assert.Equal(3, files.Length);
			foreach (string f in files) {
				string text = Encoding.UTF8.GetString(File.ReadAllBytes(f));
				foreach (string plain in new[] { "Arthur", "PLAYER_NAME", "CONTROL_SWITCH", "Ranking", "System." }) {
					Assert.DoesNotContain(plain, text);
				}
			}
		}
	}

	[Fact]
	public void RecordReachesTheServer() {
		Server.GameServer server = Play.Server();
		using (Play p = new Play("trans")) {
			RunToDeath(p);
			// If no record was sent, r is null and the index below throws, which fails the test.
			Dictionary<string, object> r = Sent(server.records);
			Assert.Equal(1, Convert.ToInt32(r["st"]));
			Assert.Equal(ZentaNia.GetRecordScore(1), Convert.ToInt32(r["sc"]));
			// No name was entered in this run, so the record carries an empty name.
			Assert.Equal("", r["un"]);
			// The upload time must lie within 60 of GrUtil.NowTimestamp() in either direction.
			Assert.True(Math.Abs(GrUtil.NowTimestamp() - Convert.ToInt64(r["up"])) < 60);
		}
	}

	[Fact]
	public void UnreachableServerFailsAndTheGameGoesOn() {
		Server.GameServer server = Play.Server();
		string url = Environment.GetEnvironmentVariable("GAME_URL_BASE");
		// Port 0 lets the system pick a free port; stopping the listener right away leaves nothing
		// listening there, so requests to that URL fail.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		try {
			using (Play p = new Play("trans")) {
				// Set after the Play is created and before the run, so only the record sent at
				// death goes to the closed port.
				Environment.SetEnvironmentVariable("GAME_URL_BASE", "http://127.0.0.1:" + port + "/game/");
				RunToDeath(p);
				Assert.Null(Sent(server.records));
				Assert.False(p.Logged("Exception"));
				// Restored before the purchase, so that request reaches the test server again.
				Environment.SetEnvironmentVariable("GAME_URL_BASE", url);
				p.Do("tap /Message/button2", "wait 1", "tap /MainMenu/Shop", "wait 1");
				Soomla.Store.SoomlaStore.PayForTest(true);
				p.Do("tap /ButtonNoAds/ShopButton", "wait 1");
				// Single() throws unless there is exactly one payment id.
				Assert.Equal(Payment.PaymentAssets.GetIds().Single(), Sent(server.purchases)["id"]);
			}
		} finally {
			// Also runs when an assertion fails, so later tests see the original address.
			Environment.SetEnvironmentVariable("GAME_URL_BASE", url);
		}
	}

	[Fact]
	public void RequestBodyUnpacksAndDecryptsToTheSameValues() {
		// Lengths 31 and 32 fall on either side of MsgPack's 31-byte fixstr limit, 300 needs a
		// two-byte length, and the last text is not ASCII.
		string[] texts = { "", "a", new string('x', 31), new string('y', 32), new string('z', 300), "Arthur\u30a2\u30fc\u30b5\u30fc" };
		// Pairs such as 127/128, 255/256, 65535/65536, -32/-33, -128/-129 and -32768/-32769
		// straddle the MsgPack encoding size boundaries.
		long[] numbers = { 0, 1, 127, 128, 255, 256, 65535, 65536, int.MaxValue, -1, -32, -33, -128, -129, -32768, -32769, int.MinValue };
		object[] sent = texts.Select(t => (object)new object[] { "un", t })
			.Concat(numbers.Select((n, i) => (object)new object[] { "n" + i, (int)n })).ToArray();
		byte[] packed = packer.Pack(sent);
		object[] back = unpacker.Unpack(packed);
		Assert.Equal(sent.Length, back.Length);
		for (int i = 0; i < sent.Length; i++) {
			object[] a = (object[])sent[i], b = (object[])back[i];
			// Strings come back as raw byte arrays and are decoded as UTF-8 before comparing.
			Assert.Equal((string)a[0], Encoding.UTF8.GetString((byte[])b[0]));
			if (a[1] is string) {
				Assert.Equal((string)a[1], Encoding.UTF8.GetString((byte[])b[1]));
			} else {
				// The unpacked number may be of any integer type, so it is widened to long and
				// compared with the sent int.
				Assert.Equal((int)a[1], Convert.ToInt64(b[1]));
			}
		}

		object record = new object[] {
			new object[] { "ui", "0123456789abcdef" }, new object[] { "un", texts[5] },
			new object[] { "st", 20 }, new object[] { "sc", 65536 }, new object[] { "up", 1700000000 },
		};
		// The packed record is encrypted, so the user id must not appear readable in the body.
		byte[] body = GrSerializer.EncryptPublic(packer.Pack(record));
		Assert.DoesNotContain("0123456789abcdef", Encoding.UTF8.GetString(body));
		// A fresh server is used, so its records list holds only the record handled here and
		// Single() succeeds.
		Server.GameServer server = new Server.GameServer();
		Assert.NotNull(server.Handle("record/score/stageRecord.msgpack", GrSerializer.HexIV, body));
		Dictionary<string, object> d = server.records.Single();
		Assert.Equal("0123456789abcdef", d["ui"]);
		Assert.Equal(texts[5], d["un"]);
		Assert.Equal(20, Convert.ToInt32(d["st"]));
		Assert.Equal(65536, Convert.ToInt32(d["sc"]));
		Assert.Equal(1700000000, Convert.ToInt32(d["up"]));
	}

	[Fact]
	public void RankingCachedUnder12HoursIsUsedWithoutARequest() {
		Play.Server();
		using (Play p = new Play("menu")) {
			p.Do("wait 1");
			// The cache file is named by the request's md5str inside the save folder's www
			// directory.
			string cache = Path.Combine(p.data, "www", new GrWwwRequest(null, "ranking/weekly.msgpack", null, null).md5str);
			Assert.True(File.Exists(cache));
			// An 11-hour-old file must keep its write time after a menu reload, so no request
			// rewrote it; at 13 hours the reload must rewrite it within the last minute.
			DateTime young = DateTime.UtcNow.AddHours(-11);
			File.SetLastWriteTimeUtc(cache, young);
			UnityEngine.Engine.Load("menu");
			p.Do("wait 1");
			Assert.Equal(young, File.GetLastWriteTimeUtc(cache));
			File.SetLastWriteTimeUtc(cache, DateTime.UtcNow.AddHours(-13));
			UnityEngine.Engine.Load("menu");
			p.Do("wait 1");
			Assert.True(File.GetLastWriteTimeUtc(cache) > DateTime.UtcNow.AddMinutes(-1));
		}
	}

	[Fact]
	public void RulesDefaultsBestStarsAndMissingFile() {
		using (Play p = new Play("trans")) {
			Assert.Equal(1, ZentaNia.SoundSwitch());
			Assert.Equal(0, ZentaNia.ControlSwitch());
			Assert.Equal(1, ZentaNia.CameraAngle());
			Assert.Equal(BelriDor.WEAPON_TYPE.KEN, ZentaNia.GetWeapon());

			// SetRecordStagePoint gives true for a first 5, false for a lower 4 with the best kept
			// at 5, and true for an equal 5 and a higher 6.
			Assert.True(ZentaNia.SetRecordStagePoint(5));
			Assert.False(ZentaNia.SetRecordStagePoint(4));
			Assert.Equal(5, ZentaNia.GetRecordScore(1));
			Assert.True(ZentaNia.SetRecordStagePoint(5));
			Assert.True(ZentaNia.SetRecordStagePoint(6));
			Assert.Equal(6, ZentaNia.GetRecordScore(1));

			// Starting from 3 stars, each UseStar returns the count left, 2, 1 and 0, then -1 once
			// none are left, and the count stays 0.
			Assert.Equal(new[] { 2, 1, 0, -1 }, Enumerable.Range(0, 4).Select(i => ZentaNia.UseStar()));
			Assert.Equal(0, ZentaNia.GetStar());

			// Loading a file that does not exist gives null whichever folder and third argument
			// are used.
			Assert.Null(GrSerializer.Load<Hashtable>("none", "org/", true));
			Assert.Null(GrSerializer.Load<Hashtable>("none", "nowhere/", false));
		}
	}
}

// Stand-in for the game's server: keeps records and purchase logs, answers the weekly ranking.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MsgPack;

namespace Server
{
	public class GameServer
	{
		const string PUBLIC_KEY = "Hs4Ny7Bd2Kq9Uv5Ew1Mc8Tf3Lg6Pz0Ra";
		public readonly List<Dictionary<string, object>> records = new List<Dictionary<string, object>>();
		public readonly List<Dictionary<string, object>> purchases = new List<Dictionary<string, object>>();
		HttpListener listener;

		public static void Main(string[] args)
		{
			new GameServer().Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8080/game/");
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(string prefix)
		{
			string basePath = new Uri(prefix).AbsolutePath;
			listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Console.WriteLine("server listening on " + prefix);
			new Thread(() =>
			{
				while (true)
				{
					HttpListenerContext c;
					try { c = listener.GetContext(); } catch (Exception) { return; }
					try
					{
						MemoryStream body = new MemoryStream();
						c.Request.InputStream.CopyTo(body);
						byte[] answer = Handle(c.Request.Url.AbsolutePath.Substring(basePath.Length), c.Request.Headers["Authorization"], body.ToArray());
						if (answer == null)
						{
							c.Response.StatusCode = 404;
						}
						else
						{
							c.Response.ContentType = "application/x-msgpack";
							c.Response.OutputStream.Write(answer, 0, answer.Length);
						}
					}
					catch (Exception e)
					{
						Console.WriteLine("server error " + e.Message);
						c.Response.StatusCode = 500;
					}
					c.Response.Close();
				}
			}) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		// path is relative to the prefix; authorization is the IV in hex. Null answers 404.
		public byte[] Handle(string path, string authorization, byte[] body)
		{
			lock (this)
			{
				if (path == "ranking/weekly.msgpack")
				{
					return Weekly();
				}
				if (path == "record/score/stageRecord.msgpack")
				{
					Dictionary<string, object> d = Decrypt(authorization, body);
					records.Add(d);
					Console.WriteLine("record stage " + d["st"] + " score " + d["sc"] + " by " + d["un"]);
					return new byte[0];
				}
				if (path == "store/log/purchased.msgpack")
				{
					Dictionary<string, object> d = Decrypt(authorization, body);
					purchases.Add(d);
					Console.WriteLine("purchased " + d["id"] + " by " + d["ui"]);
					return new byte[0];
				}
				return null;
			}
		}

		public static Dictionary<string, object> Decrypt(string authorization, byte[] body)
		{
			byte[] plain;
			using (Aes aes = Aes.Create())
			{
				plain = aes.CreateDecryptor(Encoding.ASCII.GetBytes(PUBLIC_KEY), Convert.FromHexString(authorization)).TransformFinalBlock(body, 0, body.Length);
			}
			Dictionary<string, object> d = new Dictionary<string, object>();
			foreach (object[] pair in (object[])new BoxingPacker().Unpack(plain))
			{
				d[Encoding.UTF8.GetString((byte[])pair[0])] = pair[1] is byte[] text ? Encoding.UTF8.GetString(text) : pair[1];
			}
			return d;
		}

		byte[] Weekly()
		{
			long since = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 7 * 24 * 3600;
			List<object> stages = new List<object>();
			foreach (var stage in records.Where(r => Convert.ToInt64(r["up"]) >= since).GroupBy(r => Convert.ToInt32(r["st"])).OrderBy(g => g.Key))
			{
				var best = stage.GroupBy(r => r["ui"]).Select(u => u.OrderByDescending(r => Convert.ToInt32(r["sc"])).First())
					.OrderByDescending(r => Convert.ToInt32(r["sc"])).Take(30).ToList();
				object[] rows = new object[31];
				rows[0] = new object[] { 0, stage.Key, "Stage " + stage.Key };
				for (int i = 0; i < 30; i++)
				{
					var r = i < best.Count ? best[i] : null;
					rows[i + 1] = r == null ? new object[] { 1, i + 1, 0, "", "", "", 0 }
						: new object[] { 1, i + 1, Convert.ToInt32(r["sc"]), r["ui"], r["un"], "", Convert.ToInt32(r["up"]) };
				}
				stages.Add(new object[] { stage.Key, rows });
			}
			Console.WriteLine("ranking weekly for " + stages.Count + " stages");
			return new ObjectPacker().Pack(stages.ToArray());
		}
	}
}

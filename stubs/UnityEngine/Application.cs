// Stand-in for the Unity engine's Application, Resources, Debug and WWW (real HTTP); not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public enum SystemLanguage { English, Japanese, Unknown }

	public static class Application {
		static string dataPath;
		/// <summary>
		/// Unlike Unity, where this is read-only and set by the platform, it can be assigned here;
		/// otherwise it comes from GAME_DATA or a save folder in the working directory, which is
		/// created on every read.
		/// </summary>
		public static string persistentDataPath {
			get {
				if (dataPath == null) dataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value.TrimEnd('/'); }
		}
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void CaptureScreenshot(string filename) {
			// Writes the same fixed image bytes on every call, unlike Unity, which captures the
			// screen.
			File.WriteAllBytes(persistentDataPath + "/" + filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
		}
		public static SystemLanguage systemLanguage {
			// Only Japanese or English comes back, unlike Unity, which reports many more
			// languages.
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
	}

	public static class Resources {
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type) {
			Object o;
			if (Engine.resources.TryGetValue(path, out o) && o && type.IsInstanceOfType(o)) return o;
			string name = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				foreach (string ext in new[] { ".txt", ".bytes" }) {
					string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(f)) return new TextAsset { data = File.ReadAllBytes(f), name = name };
				}
			}
			// A path with no registered resource and no file still yields a new empty object here,
			// where Unity's Resources.Load returns null.
			if (type == typeof(Object)) type = typeof(Texture2D);
			o = type == typeof(GameObject) ? Engine.Prefab(new GameObject(name)) : (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}

	public static class Debug {
		public static void Log(object message) { Engine.log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
	}

	public class UnityException : Exception {
		public UnityException(string message) : base(message) { }
	}

	public class WWW : IDisposable {
		static readonly HttpClient http = new HttpClient();
		internal Task task;
		volatile bool done;
		public string url;
		public string error;
		public byte[] bytes = new byte[0];
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			task = Run(postData, headers);
		}
		async Task Run(byte[] postData, Dictionary<string, string> headers) {
			try {
				bool post = postData != null && postData.Length > 0;
				HttpRequestMessage req = new HttpRequestMessage(post ? HttpMethod.Post : HttpMethod.Get, url);
				if (post) req.Content = new ByteArrayContent(postData);
				if (headers != null) {
					foreach (KeyValuePair<string, string> h in headers) {
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) {
							if (req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						} else {
							req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using (HttpResponseMessage res = await http.SendAsync(req).ConfigureAwait(false)) {
					bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> d = new Dictionary<string, string>();
					foreach (var h in res.Headers) d[h.Key] = string.Join(", ", h.Value);
					foreach (var h in res.Content.Headers) d[h.Key] = string.Join(", ", h.Value);
					responseHeaders = d;
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
			done = true;
		}
		public bool isDone { get { return done; } }
		public string text { get { return Encoding.UTF8.GetString(bytes ?? new byte[0]); } }
		public void Dispose() { }
	}
}

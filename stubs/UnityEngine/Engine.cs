// Stand-in for the Unity engine's player loop: the host's handle to scenes, resources, frames and input; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static float frameTime = 1f / 30f;
		public static List<Touch> touches = new List<Touch>();
		public static string typed;
		public static List<string> drawn = new List<string>();
		public static Action<string> log = Console.WriteLine;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static List<Inv> invokes = new List<Inv>();
		internal static List<Co> coroutines = new List<Co>();
		internal static string pendingLevel;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static int loading;
		static bool inFrame, inEof;

		internal class Inv { public MonoBehaviour mb; public string name; public float due; public bool gone; }
		internal class Co { public MonoBehaviour owner; public string name; public IEnumerator e; public object wait; public int frame; public float until; public bool eof, done; }

		public static void Scene(string name, Action build) { scenes[name] = build; }
		public static void Resource(string path, Object obj) {
			resources[path] = obj;
			if (obj is GameObject) Prefab((GameObject)obj);
		}
		public static GameObject Prefab(GameObject go) {
			if (go.trans.parentT != null) go.trans.SetParentRaw(null);
			MarkAsset(go);
			return go;
		}
		static void MarkAsset(GameObject g) {
			g.asset = true;
			objects.Remove(g);
			foreach (Transform c in g.trans.children) MarkAsset(c.gameObject);
		}

		public static void Reset() {
			foreach (GameObject g in objects) Kill(g);
			objects.Clear();
			pending.Clear(); destroys.Clear(); invokes.Clear(); coroutines.Clear(); pairs.Clear();
			touches.Clear(); drawn.Clear(); typed = null; pendingLevel = null;
			Input.Clear();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
		}

		public static void Load(string name) {
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject g in objects.ToArray()) if (g && g.trans.parentT == null && !g.keep) DestroyTree(g);
			objects.RemoveAll(g => g.destroyed);
			Application.loadedLevelName = name;
			loading++;
			try { scenes[name](); } finally { loading--; }
			Flush();
		}

		public static void Run(float seconds) {
			int n = Math.Max(1, (int)Math.Round(seconds / frameTime));
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Frame() {
			Flush();
			inFrame = true;
			try {
				Time.frameCount++;
				Time.realtimeSinceStartup += frameTime;
				// Each frame advances by the fixed frameTime, so time is simulated rather than
				// measured, unlike Unity, where deltaTime is the real length of the last frame.
				Time.deltaTime = frameTime * Time.timeScale;
				Time.time += Time.deltaTime;
				Input.Set(touches);
				foreach (MonoBehaviour mb in Live()) {
					if (!mb.started && mb.enabled && mb && mb.gameObject.activeInHierarchy) { mb.started = true; Call(mb, "Start", null, false); }
				}
				foreach (MonoBehaviour mb in Live()) {
					if (mb.started && mb.enabled && mb && mb.gameObject.activeInHierarchy) Call(mb, "Update", null, false);
				}
				// Trigger messages are sent here, after Update, unlike Unity, which sends them in
				// the physics step before Update; this loop also never calls FixedUpdate or
				// LateUpdate.
				Triggers();
				if (Time.timeScale > 0) {
					foreach (Inv i in invokes.ToArray()) {
						if (i.gone || Time.time < i.due) continue;
						i.gone = true;
						if (i.mb) Call(i.mb, i.name, null, false);
					}
				}
				invokes.RemoveAll(i => i.gone || !i.mb);
				WaitWww();
				Coroutines();
				drawn.Clear();
				foreach (MonoBehaviour mb in Live()) {
					if (mb.started && mb.enabled && mb && mb.gameObject.activeInHierarchy) Call(mb, "OnGUI", null, false);
				}
				inEof = true;
				Coroutines();
				inEof = false;
				Destroys();
				if (pendingLevel != null) {
					string n = pendingLevel;
					pendingLevel = null;
					Load(n);
				}
			} finally {
				inFrame = inEof = false;
				touches.Clear();
			}
		}

		static List<MonoBehaviour> Live() {
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray()) {
				if (!g || !g.activeInHierarchy) continue;
				foreach (Component c in g.components) if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed) l.Add((MonoBehaviour)c);
			}
			return l;
		}

		internal static IEnumerable<Collider> Colliders() {
			foreach (GameObject g in objects.ToArray()) {
				if (!g || !g.activeInHierarchy) continue;
				foreach (Component c in g.components) if (c is Collider && ((Collider)c).enabled && !c.destroyed) yield return (Collider)c;
			}
		}

		// Awake

		internal static void Added(Component c) {
			if (!(c is MonoBehaviour)) return;
			pending.Add((MonoBehaviour)c);
			if (inFrame && loading == 0) Flush();
		}
		internal static void Activated(GameObject g) {
			foreach (MonoBehaviour mb in g.GetComponentsInChildren<MonoBehaviour>()) {
				if (loading > 0) pending.Add(mb);
				else Awake(mb);
			}
		}
		static void Flush() {
			while (pending.Count > 0) {
				MonoBehaviour mb = pending[0];
				pending.RemoveAt(0);
				Awake(mb);
			}
		}
		static void Awake(MonoBehaviour mb) {
			if (mb.awoken || mb.destroyed || mb.go.asset || !mb.go.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake", null, false);
		}

		// Messages

		internal static MethodInfo Method(Type type, string name) {
			Dictionary<string, MethodInfo> d;
			if (!methods.TryGetValue(type, out d)) methods[type] = d = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (d.TryGetValue(name, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
				}
			}
			return d[name] = found;
		}
		internal static bool Call(Component c, string name, object arg, bool hasArg) {
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) args = new object[] { hasArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try {
				object r = m.Invoke(c, args);
				if (r is IEnumerator) StartCo((MonoBehaviour)c, (IEnumerator)r, null);
			} catch (TargetInvocationException e) {
				log(e.InnerException.ToString());
			} catch (ArgumentException e) {
				log(e.ToString());
			}
			return true;
		}
		internal static void Send(GameObject g, string name, object arg, bool hasArg, bool require) {
			bool any = false;
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour && !c.destroyed && Call(c, name, arg, hasArg)) any = true;
			if (!any && require) log("SendMessage " + name + " has no receiver!");
		}

		// Coroutines

		internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator e, string name) {
			Co co = new Co { owner = owner, e = e, name = name };
			coroutines.Add(co);
			Step(co);
			return new Coroutine { co = co };
		}
		static void Step(Co co) {
			try {
				if (!co.e.MoveNext()) { co.done = true; return; }
			} catch (Exception ex) {
				log(ex.ToString());
				co.done = true;
				return;
			}
			co.wait = co.e.Current;
			co.frame = Time.frameCount;
			co.eof = inEof;
			if (co.wait is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)co.wait).seconds;
		}
		static bool Ready(Co co) {
			if (co.wait is WaitForEndOfFrame) return inEof && (co.frame < Time.frameCount || !co.eof);
			if (inEof || co.frame >= Time.frameCount) return false;
			if (co.wait is WaitForSeconds) return Time.time >= co.until;
			if (co.wait is WWW) return ((WWW)co.wait).isDone;
			if (co.wait is Coroutine) return ((Coroutine)co.wait).co.done;
			return true;
		}
		static void Coroutines() {
			foreach (Co co in coroutines.ToArray()) {
				if (!co.done && (!co.owner || !co.owner.gameObject.activeInHierarchy)) co.done = true;
				if (!co.done && Ready(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
		/// <summary>
		/// Blocks the frame on unfinished WWW requests for up to frameTime of real time in total,
		/// so a request often finishes within the frame that waits on it; Unity never waits for
		/// them.
		/// </summary>
		static void WaitWww() {
			Stopwatch sw = Stopwatch.StartNew();
			foreach (Co co in coroutines) {
				WWW w = co.wait as WWW;
				int left = (int)(frameTime * 1000) - (int)sw.ElapsedMilliseconds;
				if (w != null && !co.done && !w.isDone && left > 0) w.task.Wait(left);
			}
		}

		// Physics

		static void Triggers() {
			List<Collider> cs = new List<Collider>(Colliders());
			int n = cs.Count;
			Vector3[] min = new Vector3[n], max = new Vector3[n];
			for (int i = 0; i < n; i++) cs[i].Box(out min[i], out max[i]);
			int[] order = new int[n];
			for (int i = 0; i < n; i++) order[i] = i;
			Array.Sort(order, (a, b) => min[a].z.CompareTo(min[b].z));
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int oi = 0; oi < n; oi++) {
				int i = order[oi];
				for (int oj = oi + 1; oj < n && min[order[oj]].z <= max[i].z; oj++) {
					int j = order[oj];
					Collider a = cs[i], b = cs[j];
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
					if (max[i].x < min[j].x || max[j].x < min[i].x || max[i].y < min[j].y || max[j].y < min[i].y || max[i].z < min[j].z) continue;
					if (a.id > b.id) { Collider t = a; a = b; b = t; }
					now[(long)a.id << 32 | (uint)b.id] = new Collider[] { a, b };
				}
			}
			foreach (KeyValuePair<long, Collider[]> p in now) Pair(p.Value, pairs.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (KeyValuePair<long, Collider[]> p in pairs) if (!now.ContainsKey(p.Key)) Pair(p.Value, "OnTriggerExit");
			pairs = now;
		}
		static void Pair(Collider[] p, string msg) {
			if (!p[0] || !p[1]) return;
			Send(p[0].gameObject, msg, p[1], true, false);
			if (p[0] && p[1]) Send(p[1].gameObject, msg, p[0], true, false);
		}

		// Destroy and Instantiate

		static void Destroys() {
			foreach (KeyValuePair<Object, float> d in destroys.ToArray()) {
				if (d.Value > Time.time) continue;
				destroys.Remove(d);
				if (d.Key is GameObject) DestroyTree((GameObject)d.Key);
				else if (d.Key is Component && !(d.Key is Transform)) {
					((Component)d.Key).gameObject.components.Remove((Component)d.Key);
					d.Key.destroyed = true;
				} else d.Key.destroyed = true;
			}
			destroys.RemoveAll(d => !d.Key);
			objects.RemoveAll(g => g.destroyed);
		}
		static void DestroyTree(GameObject g) {
			if (g.trans.parentT != null) g.trans.SetParentRaw(null);
			Kill(g);
		}
		static void Kill(GameObject g) {
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.trans.children) Kill(t.gameObject);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) return original.CloneAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			loading++;
			GameObject root;
			try {
				root = CloneTree(src, null, map);
				foreach (KeyValuePair<object, object> p in map) if (p.Key is Component) CopyFields(p.Key, p.Value, map);
				root.name = src.name + "(Clone)";
				if (position.HasValue) root.trans.localPosition = position.Value;
				if (rotation.HasValue) root.trans.localRotation = rotation.Value;
			} finally { loading--; }
			if (loading == 0) Flush();
			return original is Component ? (Object)map[original] : root;
		}
		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<object, object> map) {
			GameObject n = new GameObject(g.name, false);
			n.tag = g.tag;
			n.layer = g.layer;
			n.SetActive(g.activeSelf);
			map[g] = n;
			foreach (Component c in g.components) {
				if (c.destroyed) continue;
				Component k = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(k);
				map[c] = k;
				Added(k);
			}
			n.trans.SetParentRaw(parent);
			foreach (Transform t in g.trans.children) CloneTree(t.gameObject, n.trans, map);
			return n;
		}
		/// <summary>
		/// Copies every instance field, private ones included, unless marked NoClone, and remaps
		/// references to cloned objects; Unity's Instantiate copies only serialized fields and
		/// leaves the rest at their defaults.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NoCloneAttribute), false)) continue;
					object v = f.GetValue(from), m;
					if (v != null && map.TryGetValue(v, out m)) v = m;
					else if (v is Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType())) {
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) {
							object e = a.GetValue(i);
							if (e != null && map.TryGetValue(e, out m)) a.SetValue(m, i);
						}
						v = a;
					}
					f.SetValue(to, v);
				}
			}
		}
	}
}

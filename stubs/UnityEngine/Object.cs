// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour); not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	internal class NoCloneAttribute : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {
		static int nextId;
		[NoClone] internal int id = ++nextId;
		[NoClone] internal bool destroyed;
		[NoClone] string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		internal Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; o.name = name + "(Clone)"; return o; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go) go.transform.root.gameObject.keep = true;
		}
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> l = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (!go || !go.activeInHierarchy) continue;
				// Only components are matched, so asking for GameObject returns an empty array
				// here, unlike Unity and unlike FindObjectOfType below, which checks the
				// GameObject first.
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && c) l.Add(c);
			}
			return l.ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (!go || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && c) return c;
			}
			return null;
		}
	}

	public sealed class GameObject : Object {
		[NoClone] internal List<Component> components = new List<Component>();
		[NoClone] internal Transform trans;
		[NoClone] internal bool asset, keep;
		bool active = true;
		/// <summary>
		/// A plain field that takes any string, while Unity throws when a tag is set that is not
		/// defined in its tag manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool withTransform) {
			this.name = name;
			Engine.objects.Add(this);
			if (withTransform) AddComponent<Transform>();
		}
		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (trans.parentT == null || trans.parentT.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) {
			// Deactivating only clears the flag and makes no Engine call, while Unity runs
			// OnDisable on the object's enabled scripts at once.
			if (active == value) return;
			active = value;
			if (value && activeInHierarchy) Engine.Activated(this);
		}
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Added(c);
			return c;
		}
		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
			if (c is Transform && trans == null) trans = (Transform)c;
		}
		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) {
			foreach (Component c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			List<T> l = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>() {
			T[] a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> l = new List<T>();
			Collect(this, l, includeInactive);
			return l.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> l, bool inactive) {
			if (!inactive && !g.activeInHierarchy) return;
			l.AddRange(g.GetComponents<T>());
			foreach (Transform t in g.trans.children) Collect(t.gameObject, l, inactive);
		}
		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, true); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, true); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options == SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options == SendMessageOptions.RequireReceiver); }

		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				Transform t = Transform.FindPath(null, name.StartsWith("/") ? name : "/" + name);
				return t && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			foreach (GameObject g in Engine.objects) if (g && g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in Engine.objects) if (g && g.tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}

		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Component : Object {
		[NoClone] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.trans; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public GUITexture guiTexture { get { return go.guiTexture; } }
		public GUIText guiText { get { return go.guiText; } }
		public Camera camera { get { return go.camera; } }
		public Renderer renderer { get { return go.renderer; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
		public AudioSource audio { get { return go.audio; } }
		public Collider collider { get { return go.collider; } }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field here, so setting it calls nothing, whereas Unity's enabled property runs
		/// OnEnable or OnDisable on change.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		[NoClone] internal bool awoken, started;
		public static void print(object message) { Debug.Log(message); }
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Inv { mb = this, name = methodName, due = Time.time + time }); }
		public void CancelInvoke() { foreach (Engine.Inv i in Engine.invokes) if (i.mb == this) i.gone = true; }
		public void CancelInvoke(string methodName) { foreach (Engine.Inv i in Engine.invokes) if (i.mb == this && i.name == methodName) i.gone = true; }
		public bool IsInvoking() { return Engine.invokes.Exists(i => i.mb == this && !i.gone); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.mb == this && i.name == methodName && !i.gone); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCo(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			System.Reflection.MethodInfo m = Engine.Method(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return Engine.StartCo(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { foreach (Engine.Co c in Engine.coroutines) if (c.owner == this && c.name == methodName) c.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Engine.Co c in Engine.coroutines) if (c.owner == this && c.e == routine) c.done = true; }
		public void StopAllCoroutines() { foreach (Engine.Co c in Engine.coroutines) if (c.owner == this) c.done = true; }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal Engine.Co co; }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}

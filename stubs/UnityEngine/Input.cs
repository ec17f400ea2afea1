// Stand-in for the Unity engine's input, screen and time (simulated by Engine); not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		internal static List<Touch> current = new List<Touch>();
		static Vector3 mouse;
		internal static void Set(List<Touch> touches) {
			current = new List<Touch>(touches);
			if (current.Count > 0) mouse = current[0].position;
		}
		internal static void Clear() { current = new List<Touch>(); mouse = Vector3.zero; }
		public static int touchCount { get { return current.Count; } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 can give true here, and only when a simulated touch has Ended; Unity reads
		/// the real mouse buttons.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return button == 0 && current.Exists(t => t.phase == TouchPhase.Ended); }
	}

	public static class Screen {
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}
}

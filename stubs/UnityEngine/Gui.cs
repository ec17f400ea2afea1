// Stand-in for the Unity engine's GUI (immediate GUI, GUIText, GUITexture), drawn as text lines; not Unity's code.
using System;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState {
		public Color textColor = Color.black;
	}

	public class GUIStyle {
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) {
			fontSize = other.fontSize;
			alignment = other.alignment;
			normal = new GUIStyleState { textColor = other.normal.textColor };
		}
	}

	public class GUISkin : Object {
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle { alignment = TextAnchor.MiddleCenter };
		public GUIStyle textField = new GUIStyle();
		public GUIStyle box = new GUIStyle { alignment = TextAnchor.UpperCenter };
	}

	public static class GUI {
		public static GUISkin skin = new GUISkin();
		static void Draw(string kind, Rect r, string text) {
			Engine.drawn.Add(string.Format("{0} \"{1}\" at {2} {3}", kind, text, (int)Math.Round(r.x + r.width / 2), (int)Math.Round(Screen.height - (r.y + r.height / 2))));
		}
		public static void Label(Rect position, string text) { Draw("Label", position, text); }
		/// <summary>
		/// The style argument is ignored here, and the other style overloads of Label, Box, Button
		/// and TextField ignore it too, whereas Unity draws with the given style.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text); }
		public static void Box(Rect position, string text) { Draw("Box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { Draw("Box", position, text); }
		public static bool Button(Rect position, string text) {
			Draw("Button", position, text);
			foreach (Touch t in Input.current) if (t.phase == TouchPhase.Ended && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y))) return true;
			return false;
		}
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
		public static string TextField(Rect position, string text) { return TextField(position, text, int.MaxValue); }
		/// <summary>
		/// Unlike Unity, which edits the text from keyboard events, this stub appends any pending
		/// Engine.typed text, clears it, and only logs the result.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength) {
			text = (text ?? "") + (Engine.typed ?? "");
			Engine.typed = null;
			if (text.Length > maxLength) text = text.Substring(0, maxLength);
			Draw("TextField", position, text);
			return text;
		}
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return TextField(position, text, maxLength); }
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement {
		public string text = "";
		public int fontSize;
		public Vector2 pixelOffset;
		public Color color = Color.white;
	}

	public class GUITexture : GUIElement {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		// The object's viewport position times the screen size, plus pixelInset.
		public Rect GetScreenRect() {
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}
		public bool HitTest(Vector3 screenPosition) {
			return GetScreenRect().Contains(screenPosition);
		}
	}
}

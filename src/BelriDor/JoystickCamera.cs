using UnityEngine;

namespace BelriDor {
	/// <summary>
	/// While a touch that began on this GUITexture moves, sends /GUI/camera its offset from the
	/// centre, each axis from -1 to 1.
	/// </summary>
	public class JoystickCamera : MonoBehaviour {
		private Transform buttonCamera;
		private bool held;

		private void Awake () {
			buttonCamera = transform.Find("/GUI/camera");
		}

		private void Update () {
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began) {
					held = guiTexture.HitTest(touch.position);
				} else if (touch.phase == TouchPhase.Ended) {
					held = false;
				} else if (held && touch.phase == TouchPhase.Moved) {
					Rect r = guiTexture.GetScreenRect();
					float x = touch.position.x - r.center.x;
					float y = touch.position.y - r.center.y;
					buttonCamera.SendMessage("JoystickCameraEventHandler", new Vector3(Mathf.Clamp(x * 2 / r.width, -1, 1), Mathf.Clamp(y * 2 / r.height, -1, 1), 0));
				}
			}
		}
	}
}

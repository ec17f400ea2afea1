// Stand-in for the Unity engine's rendering, animation and sound components (art is blank, sounds are logged); not Unity's code.
using System.Text;

namespace UnityEngine {
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Material : Object { }
	public class TextAsset : Object {
		internal byte[] data = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public class Camera : Behaviour {
		public int cullingMask = -1;
		public float farClipPlane = 1000f;
		public static Camera main {
			get {
				foreach (GameObject g in Engine.objects) {
					if (!g || g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if (c && c.enabled) return c;
				}
				return null;
			}
		}
	}
	public class Skybox : Behaviour {
		public Material material;
	}
	public class Halo : Behaviour { }
	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}
	public class ParticleSystem : Component {
		public void Play() { }
	}
	public class Animator : Behaviour {
		public void SetTrigger(string name) { }
		public void SetBool(string name, bool value) { }
		public void SetFloat(string name, float value) { }
	}

	public class AudioClip : Object {
		public AudioClip() { }
	}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute;
		public float volume = 1f;
		/// <summary>
		/// Nothing is played: Play and PlayOneShot only log the clip name unless muted, and
		/// volumeScale is ignored; Unity plays the sound.
		/// </summary>
		static void Log(bool mute, AudioClip c) { if (!mute && c != null) Engine.log("Sound " + c.name); }
		public void Play() { Log(mute, clip); }
		public void Stop() { }
		public void Pause() { }
		public void PlayOneShot(AudioClip c) { Log(mute, c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { Log(mute, c); }
	}
}

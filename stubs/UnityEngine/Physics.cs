// Stand-in for the Unity engine's physics (axis-aligned box colliders, triggers, CharacterController); not Unity's code.
namespace UnityEngine {
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		internal virtual void Box(out Vector3 min, out Vector3 max) { Box(transform.position, Vector3.zero, Vector3.one, out min, out max); }
		internal void Box(Vector3 pos, Vector3 center, Vector3 size, out Vector3 min, out Vector3 max) {
			Vector3 s = transform.lossyScale;
			Vector3 c = pos + Vector3.Scale(center, s);
			Vector3 h = Vector3.Scale(size, s) * 0.5f;
			h = new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z));
			min = c - h;
			max = c + h;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override void Box(out Vector3 min, out Vector3 max) { Box(transform.position, center, size, out min, out max); }
	}

	public class ControllerColliderHit {
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class CharacterController : Collider {
		public float height = 2f;
		public float radius = 0.5f;
		public Vector3 center;
		public bool isGrounded;
		Vector3 Size { get { return new Vector3(radius * 2, height, radius * 2); } }
		internal override void Box(out Vector3 min, out Vector3 max) { Box(transform.position, center, Size, out min, out max); }
		/// <summary>
		/// Only downward motion is checked, against the tops of axis-aligned boxes, and only Below
		/// or None is returned; Unity sweeps the capsule in every direction, also stops sideways
		/// and upward moves and can report Sides and Above.
		/// </summary>
		public CollisionFlags Move(Vector3 motion) {
			Vector3 from = transform.position, to = from + motion, omin, omax, nmin, nmax, cmin, cmax;
			Collider hit = null;
			float top = 0;
			if (motion.y < 0) {
				Box(from, center, Size, out omin, out omax);
				Box(to, center, Size, out nmin, out nmax);
				foreach (Collider c in Engine.Colliders()) {
					if (c.isTrigger || c.transform.IsChildOf(transform)) continue;
					c.Box(out cmin, out cmax);
					if (nmax.x <= cmin.x || nmin.x >= cmax.x || nmax.z <= cmin.z || nmin.z >= cmax.z) continue;
					if (omin.y >= cmax.y - 1e-3f && nmin.y < cmax.y && (hit == null || cmax.y > top)) {
						hit = c;
						top = cmax.y;
					}
				}
				if (hit != null) to.y += top - nmin.y;
			}
			isGrounded = hit != null;
			transform.position = to;
			if (hit != null) {
				Engine.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = hit, point = new Vector3(to.x, top, to.z), normal = Vector3.up }, true, false);
				return CollisionFlags.Below;
			}
			return CollisionFlags.None;
		}
	}
}

// Stand-in for the Unity engine's Transform (hierarchy, positions, rotations, paths); not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[NoClone] internal Transform parentT;
		[NoClone] internal List<Transform> children = new List<Transform>();

		internal void SetParentRaw(Transform p) {
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}
		public Transform parent {
			get { return parentT; }
			// The world position and rotation are kept, but localScale is left as it is; Unity's
			// parent setter also adjusts localScale so the world scale stays.
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
			}
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public bool IsChildOf(Transform p) { return this == p || (parentT != null && parentT.IsChildOf(p)); }

		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public void Translate(Vector3 t) { position += rotation * t; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Vector3 target) { if (target != position) rotation = Quaternion.LookRotation(target - position); }
		public void LookAt(Transform target) { LookAt(target.position); }

		public Transform Find(string name) { return FindPath(this, name); }
		public Transform FindChild(string name) { return FindPath(this, name); }
		internal static Transform FindPath(Transform from, string path) {
			Transform cur = from;
			bool first = true;
			foreach (string part in path.Split('/')) {
				if (part.Length == 0) {
					if (first) cur = null;
					first = false;
					continue;
				}
				first = false;
				Transform next = null;
				if (cur == null) {
					foreach (GameObject g in Engine.objects) if (g && g.trans.parentT == null && g.name == part) { next = g.trans; break; }
				} else {
					foreach (Transform c in cur.children) if (c && c.name == part) { next = c; break; }
				}
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
	}
}

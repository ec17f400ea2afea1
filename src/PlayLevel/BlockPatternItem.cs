/*
 * A mutable pair of a prefab name and a position.
 */
using UnityEngine;

namespace PlayLevel{
public class BlockPatternItem
{
	private string		prefabName;
	private Vector3		position;
	public BlockPatternItem(string name, Vector3 pos)
	{
		prefabName = name;
		position = pos;
	}

	public string PrefabName {
		get {
			return this.prefabName;
		}
		set {
			prefabName = value;
		}
	}
	
	public Vector3 Position {
		get {
			return this.position;
		}
		set {
			position = value;
		}
	}
}
}

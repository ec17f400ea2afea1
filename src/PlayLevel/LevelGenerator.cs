using UnityEngine;
using System.Collections.Generic;

namespace PlayLevel {
/// <summary>
/// Builds the course along +z from the pattern data: block i spans z = i*10 .. i*10+10.
/// </summary>
public class LevelGenerator : MonoBehaviour {

	const string	PATTERN_DATA	= "level/pattern";
	const string	BLOCK			= "block/Block";
	const string	GOAL			= "block/Goal";
	const float		BLOCK_LENGTH	= 10;
	// Indexed by PATTERN; a gap has no prefab.
	static readonly string[] PREFABS = {
		null, BLOCK, "block/BlockDown", "block/BlockSide", null,
		"item/Coin", "item/Heart", "item/Clock", "item/Weapon",
		"enemy/Simple", "enemy/Halloween", "enemy/Shinigami",
	};

	void GenerateBlocksAll(int count)
	{
		TextAsset text = Resources.Load(PATTERN_DATA) as TextAsset;
		int stage = ZentaNia.Get<int>(ZentaNia.STAGE_CURRENT);
		List<int> taken = new List<int>();
		foreach (string line in text.text.Split('\n')) {
			PatternData data = new PatternData(line.TrimEnd('\r'));
			if (data.level != stage) continue;
			if (data.type >= PATTERN.Block && data.type <= PATTERN.Gap) taken.Add(data.start);
			foreach (BlockPatternItem item in Items(data)) Create(item);
		}
		for (int i = 0; i < count; i++) {
			if (!taken.Contains(i)) Create(new BlockPatternItem(BLOCK, Position(i, 0, 0)));
		}
		Create(new BlockPatternItem(GOAL, Position(count, 0, 0)));
	}

	public static List<BlockPatternItem> Items(PatternData data)
	{
		List<BlockPatternItem> items = new List<BlockPatternItem>();
		// An unknown type (a malformed line) gives nothing.
		string prefab = (uint)data.type < PREFABS.Length ? PREFABS[(int)data.type] : null;
		if (prefab == null) return items;
		// Items float 1 above the ground; blocks and enemies stand on it.
		float y = (data.type >= PATTERN.Coin && data.type <= PATTERN.Weapon) ? 1 : 0;
		foreach (int x in data.parameters) {
			items.Add(new BlockPatternItem(prefab, Position(data.start, x, y)));
		}
		return items;
	}

	static Vector3 Position(int index, float x, float y)
	{
		return new Vector3(x, y, index * BLOCK_LENGTH + BLOCK_LENGTH / 2);
	}

	void Create(BlockPatternItem item)
	{
		GameObject prefab = Resources.Load(item.PrefabName) as GameObject;
		Instantiate(prefab, item.Position, prefab.transform.rotation);
	}
}
}

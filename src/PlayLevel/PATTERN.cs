/*
 * Numbers each kind of course piece; LevelGenerator indexes its PREFABS table by these values, so
 * their order must match that table.
 */
namespace PlayLevel {
public enum PATTERN
{
	None = 0,
	Block,
	BlockDown,
	BlockSide,
	Gap,
	Coin,
	Heart,
	Clock,
	Weapon,
	Simple,
	Halloween,
	Shinigami,
}
}

/*
 * Four weapon kinds; the run's weapon pickup is set to AX.
 */
namespace BelriDor {
	public enum WEAPON_TYPE {
		KEN,
		AX,
		HAMMER,
		SPEAR,
	}
}

/*
 * Five enemy power levels, LOW to ULTIMATE; the Shinigami template uses HIGH.
 */
namespace Enemy {
	public enum POWER_TYPE {
		LOW,
		NORMAL,
		HIGH,
		SUPER,
		ULTIMATE,
	}
}

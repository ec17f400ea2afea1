/*
 * Six enemy movement kinds, NORMAL through RANDOM, numbered 0 to 5.
 */
namespace Enemy {
	public enum MOVE_TYPE {
		NORMAL,
		TATE,
		UPDOWN,
		TOPLAYER,
		PERFECT,
		RANDOM,
	}
}

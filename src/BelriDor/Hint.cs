/*
 * Two hint kinds, BUTTON_CAMERA and BUTTON_WEAPON, numbered 0 and 1.
 */
namespace BelriDor {
	public enum Hint {
		BUTTON_CAMERA,
		BUTTON_WEAPON,
	}
}

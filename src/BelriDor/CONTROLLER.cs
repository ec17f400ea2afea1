/*
 * Two control modes, PLAY and CAMERA, numbered 0 and 1.
 */
namespace BelriDor {
	public enum CONTROLLER {
		PLAY,
		CAMERA,
	}
}

/*
 * Sets the GUIText font size from the chosen FONTSIZE through GrUtil's scaled sizes, which Awake
 * sets up before Start reads them.
 */
using UnityEngine;
using Soomla.Store;

public class MenuTitle: MonoBehaviour {
	public enum FONTSIZE{
		F16,F20,F24,F32,F40,F60
	}
	public FONTSIZE f = FONTSIZE.F24;
	void Awake(){
		GrUtil.Init();
	}
	void Start () {
		switch(f){
		case FONTSIZE.F16:
			guiText.fontSize = GrUtil.font16;
			break;
		case FONTSIZE.F20:
			guiText.fontSize = GrUtil.font20;
			break;
		case FONTSIZE.F24:
			guiText.fontSize = GrUtil.font24;
			break;
		case FONTSIZE.F32:
			guiText.fontSize = GrUtil.font32;
			break;
		case FONTSIZE.F40:
			guiText.fontSize = GrUtil.font40;
			break;
		case FONTSIZE.F60:
			guiText.fontSize = GrUtil.font60;
			break;
		// Any value outside the enum falls back to the F24 size.
		default:
			guiText.fontSize = GrUtil.font24;
			break;
		}
	}
}

/*
 * Builds one scrollable button per stage, up to STAGE_MAX, and numbers them from 1. It opens the
 * list scrolled toward the highest stage the player has reached.
 */
using UnityEngine;

namespace Menu{
public class MenuStage : MenuScroll {
	public Transform btnStageBase;
	Transform[] buttons;

	void Start () {
		btnCount = ZentaNia.STAGE_MAX;
		btnHeight = 0.2f;
		btnMargin = 0.05f;
		scrollHeight = 3.3f;
		btnZ = 2f;
		GenerateButtons();
		SetButtonSize();
		previosShow = "ShowMain";
	}
	void GenerateButtons () {
		buttons = new Transform[btnCount];
		for(int i=0;i<btnCount;i++){
			buttons[i] = Instantiate(btnStageBase, new Vector3(0.75f,i*0.2f+0.1f,btnZ), Quaternion.identity) as Transform;
			buttons[i].parent = scroll;
			buttons[i].position = new Vector3(0.75f,i*0.2f+0.1f,btnZ);
			buttons[i].GetComponent<ButtonStage>().SetNumber(i+1);
		}
		// Scrolls so the reached stage shows near the top, e.g. STAGE_MAX_ID 10 gives s 6 and
		// InitScroll(-1.1); a value below 4 is clamped to 0.
		int s = ZentaNia.Get<int>(ZentaNia.STAGE_MAX_ID)-4;
		if(s<0) s=0;
		InitScroll(0.1f-0.2f*s);
	}
}
}

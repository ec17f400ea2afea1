/*
 * Button that cycles through three control layouts. Each touch on its texture moves the saved
 * layout 0→1→2→0, stores it through ZentaNia, and moves the left, right, jump and down buttons to
 * that layout's horizontal positions.
 */
using UnityEngine;

public class ButtonControl : MonoBehaviour {
	public Texture c0;
	public Texture c1;
	public Texture c2;

	private int stat;
	private Transform player;
	private Transform btnUp;
	private Transform btnDown;
	private Transform btnLeft;
	private Transform btnRight;
	
	private void Awake () {
		GrUtil.Init();
		
		player = transform.Find("/Player");
		
		btnLeft = transform.Find("/GUI/left");
		btnRight = transform.Find("/GUI/right");
		btnUp = transform.Find("/GUI/jump");
		btnDown = transform.Find("/GUI/down");
	}

	private void Start () {
		float s;
		float offset;
		
		// The button is a square 10% of screen width, centred on its position; width 800 gives an
		// 80-pixel square at offset -40.
		s = Screen.width * 0.1f;
		offset = s * -0.5f;
		guiTexture.pixelInset = new Rect(offset, offset, s, s);
		
		stat = ZentaNia.ControlSwitch();
		
		SetTexture();
	}

	/// <summary>
	/// X values are viewport fractions. Layout 0 puts left and right at the edges with jump and
	/// down in the middle, layout 1 puts left and right on the right side, and layout 2 swaps the
	/// sides. Any other stat changes nothing.
	/// </summary>
	void SetTexture() {
		switch(stat) {
			case 0:
				guiTexture.texture = c0;
		
				btnLeft.position = new Vector3(0.15f, btnLeft.position.y, btnLeft.position.z);
				btnRight.position = new Vector3(0.85f, btnRight.position.y, btnRight.position.z);
				btnUp.position = new Vector3(0.5f, btnUp.position.y, btnUp.position.z);
				btnDown.position = new Vector3(0.5f, btnDown.position.y, btnDown.position.z);

				break;
			case 1:
				guiTexture.texture = c1;

				btnLeft.position = new Vector3(0.65f, btnLeft.position.y, btnLeft.position.z);
				btnRight.position = new Vector3(0.85f, btnRight.position.y, btnRight.position.z);
				btnUp.position = new Vector3(0.3f, btnUp.position.y, btnUp.position.z);
				btnDown.position = new Vector3(0.3f, btnDown.position.y, btnDown.position.z);

				break;
			case 2:
				guiTexture.texture = c2;
				
				btnLeft.position = new Vector3(0.15f, btnLeft.position.y, btnLeft.position.z);
				btnRight.position = new Vector3(0.35f, btnRight.position.y, btnRight.position.z);
				btnUp.position = new Vector3(0.7f, btnUp.position.y, btnUp.position.z);
				btnDown.position = new Vector3(0.7f, btnDown.position.y, btnDown.position.z);

				break;
		}
	}
	
	void Change() {
		switch(stat) {
			case 0:
				stat = 1;
				break;
			case 1:
				stat = 2;
				break;
			case 2:
				stat = 0;
				break;
		}
		
		ZentaNia.ControlChange(stat);
		SetTexture();
	}
	
	private void Update () {
		int i = 0;

		// Every touch that begins inside the texture advances once, so two fingers landing in the
		// same frame move two layouts ahead.
		for(i = 0 ; i < Input.touchCount ; i++) {
			if ( Input.GetTouch(i).phase == TouchPhase.Began ) {

				if( guiTexture.HitTest(Input.GetTouch(i).position) ) {
					Change();
				}
			}
		}
	}
}

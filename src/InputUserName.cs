/*
 * Draws an immediate-mode form for editing the player name and switching sound, shown only while
 * doing is true. Start copies the stored name and sound state into fields, and OnGUI edits them
 * each frame. The Close button hides the form, saves the name, then sends CloseInputUsername to
 * the MenuBase object. Sound changes are stored at once and announced to MenuBase with CheckSound.
 */
using UnityEngine;

public class InputUserName : MonoBehaviour
{
	Transform menuBase;
	Transform back;

	/// <summary>
	/// These rectangles are computed from the screen size once, when the component is created, so a
	/// later resolution change does not move them.
	/// </summary>
	private Rect rectPlayer = new Rect(Screen.width  * 0.5f, Screen.height  * 0.3f, Screen.width  * 0.3f, Screen.height  * 0.1f);
	private Rect rectBox    = new Rect(Screen.width  * 0.5f, Screen.height  * 0.34f, Screen.width  * 0.28f, Screen.height  * 0.1f);
	private Rect rectButton = new Rect(Screen.width  * 0.8f, Screen.height  * 0.34f, Screen.width  * 0.1f, Screen.height  * 0.1f);
	private Rect rectSound  = new Rect(Screen.width  * 0.5f, Screen.height  * 0.5f, Screen.width  * 0.2f, Screen.height  * 0.1f);
	private Rect rectSoundButton = new Rect(Screen.width  * 0.5f, Screen.height  * 0.54f, Screen.width  * 0.1f, Screen.height  * 0.1f);
	private Rect rectCloseButton = new Rect(Screen.width  * 0.8f, Screen.height  * 0.2f, Screen.width  * 0.1f, Screen.height  * 0.1f);
	
	private GUIStyle textBoxStyle;
	private GUIStyle textStyle;
	private string userName;
	private bool doing = false;

	private bool sound = true;
	private string soundText = "ON";

	/******************************************************************************/
	private void Awake(){
		back = transform.FindChild ("back");
		menuBase = transform.FindChild("/MenuBase");
	}
	/******************************************************************************/
	private void Start () {
		userName = ZentaNia.PlayerName;
		if (ZentaNia.SoundSwitch () == 1) {
			sound = true;
			soundText = "ON";
		} else {
			sound = false;
			soundText = "OFF";
		}
		back.guiTexture.color = new Color (0.1f, 0.1f, 0.1f, 0.1f);
		back.guiTexture.pixelInset = new Rect (-0.5f * Screen.width, -0.5f * Screen.height, Screen.width, Screen.height);
	}
	/******************************************************************************/
	private void LoadForm(){
		doing = true;
	}
	/******************************************************************************/
	void OnGUI() {
		// The styles are built inside OnGUI because GUI.skin can only be read during a GUI call;
		// the null check limits this to the first pass.
		if (textBoxStyle == null) {
			textBoxStyle = new GUIStyle(GUI.skin.textField);
			textBoxStyle.fontSize= GrUtil.font32;
			textBoxStyle.alignment = TextAnchor.MiddleLeft;
			
			textStyle= new GUIStyle(GUI.skin.label);
			textStyle.fontSize = GrUtil.font24;
		}
		if (doing) {
			if(userName != null){
				// The field allows 12 characters, and all whitespace, line breaks included, is
				// stripped after each edit, so "a b" becomes "ab".
				userName = System.Text.RegularExpressions.Regex.Replace(GUI.TextField(rectBox,userName, 12,textBoxStyle),@"[\r\n\s]",string.Empty);
			}
			
			GUI.Label(rectPlayer,"Player Name",textStyle);
			GUI.Label(rectSound,"Sound",textStyle);
			// sound and soundText flip together; ZentaNia gets 1 for on and 0 for off, the same
			// values SoundSwitch reports in Start.
			if(GUI.Button(rectSoundButton,soundText)){
				if(sound){
					soundText = "OFF";
					sound = false;
					ZentaNia.SoundChange (0);
				} else {
					soundText = "ON";
					sound = true;
					ZentaNia.SoundChange (1);
				}
				menuBase.SendMessage("CheckSound");
			}
			if(GUI.Button(rectCloseButton,"Close")){
				CloseInputUsername();
			}
		}
	}
	/******************************************************************************/
	private void CloseInputUsername(){
		doing = false;
		Save ();
		menuBase.SendMessage ("CloseInputUsername");
	}
	/******************************************************************************/
	private void Save(){
		// Names shorter than 3 characters are dropped without notice, and an unchanged name skips
		// the SavePlayer write.
		if(userName.Length >= 3){
			if(userName != ZentaNia.PlayerName){
				ZentaNia.PlayerName = userName;
				ZentaNia.SavePlayer();
			}
		}
	}
}

using UnityEngine;

namespace Menu {
	/// <summary>
	/// Menu scene controller: shows one screen at a time, opens the name form and plays the menu's
	/// sounds. Each screen is a set of root objects shown and hidden together.
	/// </summary>
	public class MenuBase : MonoBehaviour
	{
		public Transform[] mainScreen;
		public Transform[] stageScreen;
		public Transform[] recordScreen;
		public Transform[] rankingScreen;
		public Transform[] shopScreen;
		public AudioClip lockedClip;
		private Transform[] shown;
		private Transform buttonUsername;
		private Transform inputUserName;
		private Transform menuShop;

		/******************************************************************************/
		private void Awake(){
			buttonUsername = transform.Find("/ButtonUsername");
			inputUserName = transform.Find("/InputUserName");
			menuShop = transform.Find("/MenuShop");
			GrUtil.Init ();
			ZentaNia.Init ();
			// A run left for the menu is paused; the menu's scrolling and Invoke run on scaled time.
			Time.timeScale = 1.0f;
		}
		/******************************************************************************/
		private void Start () {
			CheckSound ();
		}
		/******************************************************************************/
		private void Update () {
			// The other screens are hidden in the first Update, after every screen's Start has
			// run, so each is ready when it is shown again.
			if (shown == null) {
				SetScreen (stageScreen, false);
				SetScreen (recordScreen, false);
				SetScreen (rankingScreen, false);
				SetScreen (shopScreen, false);
				ShowScreen (mainScreen);
			}
		}
		/******************************************************************************/
		private void SetScreen(Transform[] screen, bool active){
			foreach (Transform t in screen) {
				t.gameObject.SetActive (active);
			}
		}
		/******************************************************************************/
		private void ShowScreen(Transform[] screen){
			shown = screen;
			SetScreen (screen, true);
		}
		/******************************************************************************/
		private void OutAndShow(string show){
			if (shown == shopScreen) {
				menuShop.SendMessage ("OnPreviousEvent");
			}
			SetScreen (shown, false);
			SendMessage (show);
		}
		/******************************************************************************/
		private void ShowMain(){
			ShowScreen (mainScreen);
		}
		/******************************************************************************/
		private void ShowStage(){
			ShowScreen (stageScreen);
		}
		/******************************************************************************/
		private void ShowRecord(){
			ShowScreen (recordScreen);
		}
		/******************************************************************************/
		private void ShowRanking(){
			ShowScreen (rankingScreen);
		}
		/******************************************************************************/
		private void ShowShop(){
			ShowScreen (shopScreen);
			menuShop.SendMessage ("OnShowEvent");
		}
		/******************************************************************************/
		private void ShowInputUsername(){
			buttonUsername.SendMessage ("Hide");
			inputUserName.SendMessage ("LoadForm");
		}
		/******************************************************************************/
		private void CloseInputUsername(){
			buttonUsername.SendMessage ("Show");
		}
		/******************************************************************************/
		private void CheckSound(){
			GetComponent<AudioSource> ().mute = ZentaNia.SoundSwitch () != 1;
		}
		/******************************************************************************/
		private void SoundLocked(float volume){
			// A muted source plays nothing, so the sound follows the setting.
			GetComponent<AudioSource> ().PlayOneShot (lockedClip, volume);
		}
		/******************************************************************************/
		private void UpdateShop(string msg){
			// PaymentBase keeps the ads hidden once No Ads is owned.
			transform.Find ("/PaymentBase").SendMessage ("ShowAds");
		}
	}
} // end of namespace

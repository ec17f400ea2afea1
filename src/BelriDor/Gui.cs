/*
 * Runs the in-game HUD and the message screen for one run. Awake finds HUD objects by absolute
 * scene path, and Start sizes them from the screen width and fills in the coin and star counters.
 * Each frame, Update rebuilds the score, refreshes the clock, ends the one-second menu-tap lockout
 * and hides hints after three seconds. The start, end and clear screens fill messageTypes, so
 * TapButton(i) turns button slot i into an action: starting play, opening the leaderboard, sharing
 * a screenshot or loading another scene. Which HUD layer is visible is switched by setting bits in
 * the main camera's culling mask.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BelriDor {
	public class Gui : MonoBehaviour {
		/// <summary>
		/// Values are layer indices starting at 8, so GUI_Base is 9, GUI_Message 10 and Loading 14;
		/// ShowLoading, ShowLayerBase and ShowLayerMessage use them as bit positions in
		/// Camera.main.cullingMask.
		/// </summary>
		enum LAYER_ID{
			GUI = 8,
			GUI_Base,
			GUI_Message,
			
			MENU_Base,
			MENU_Play,
			MENU_Stage,

			Loading,
		}
		enum MESSAGE_TYPE {
			NONE,
			MENU,
			START,
			END,
			CLEAR,
			LEADERBORAD,
			SHARE,
		}
		private const string PERFECT_ENEMY_PREFAB = "enemy/e_shinigami_perfect_ultimate";
	
		private Transform paymentBase;
		
		public Transform[] hearts;	
		private Transform guiTime;
		private Transform guiScore;
		public Transform guiScoreBase;
		private Transform guiStarIcon;
		private Transform guiStarText;
		private Transform guiCoin;
		private Transform guiHintBox;
		private Transform guiHintText;

		/// <summary>
		/// Stays zero until the START button is tapped; SetTime takes zero to mean play has not
		/// begun and shows 00:00.
		/// </summary>
		private float startTime;
		private float exTime;
		
		public Transform messageTextBox;
		public Transform messageText;
		public Transform[] buttons;
		public Transform joystickCamera;
		public Transform buttonPause;
		private Transform buttonStar;
		public Transform[] menuButtons;

		private bool goal;
		private float limitTime = 180f;
		
		/// <summary>
		/// Indexed by the button slot that TapButton receives. The start screen sets only slots 0
		/// and 1, so slots 2 and 3 keep whatever they held before (NONE at first).
		/// </summary>
		private MESSAGE_TYPE[] messageTypes = new MESSAGE_TYPE[4];
		
		public static bool social = false;
		
		/// <summary>
		/// The order of each label set matches the messageTypes filled beside it: retry, ranking,
		/// menu and share pair with END, LEADERBORAD, MENU and SHARE.
		/// </summary>
		private string[] btnStartSet = new string[]{"play", "ranking"};
		private string[] btnClearSet = new string[]{"MENU", "NEXT"};
		private string[] btnEndSet = new string[]{"retry", "ranking", "menu", "share"};
		private bool enableMenuButton = true;

		public static bool enablePlayerButton = false;

		private float hintStart = 0f;
		private float disabledTime = 0f;

		private bool timeoutFlag = false;

		/// <summary>
		/// Stays zero while the run is going; SetDie or Goal set it, and from then on SetTime stops
		/// updating the clock.
		/// </summary>
		private float scoredTime = 0f;
		/// <summary>
		/// The best score reached this run; SetGuiScore only ever raises it.
		/// </summary>
		private int scoredPoint = 0;
		private int lastPoint = 0;
		/// <summary>
		/// Subtracted from the score, and grows by 125 each time SetInvicible(true) is received.
		/// </summary>
		private int inviciblePoint = 0;
		private int goalTime = 0;
		private bool scored = false;

		private void Awake () {
			ZentaNia.Init();
			GooglePlayGames.PlayGamesPlatform.Activate();

			buttonPause = transform.Find("/GUI/pause");
			buttonStar = transform.Find("/GUI/star");

			paymentBase = transform.Find("/PaymentBase");
			
			guiTime = transform.Find("/GUI/Time");
			guiScore = transform.Find("/GUI/Score");
			guiCoin = transform.Find("/GUI/Coin");
			
			guiStarIcon = transform.Find("/GUI/StarIcon");
			guiStarText = transform.Find("/GUI/StarText");
			guiHintBox = transform.Find("/GUI/HintBox");
			guiHintText = transform.Find("/GUI/HintText");
		}

		private void Start () {
			float s;
			float offset;
			
			// The star icon size is 3% of screen width. For example, width 1000 gives s=30 and
			// offset=-0.45, so the inset is (-0.45, -15.45, 30, 30), centred vertically on the
			// icon's position.
			s = Screen.width * 0.03f;
			offset = s * -0.015f;
			
			for(int i = 0 ; i < 5 ; i++) {
				hearts[i].guiTexture.enabled = false;
			}
			
			guiTime.guiText.fontSize = GrUtil.font20;
			guiScore.guiText.fontSize = GrUtil.font20;
			guiCoin.guiText.fontSize = GrUtil.font20;
			guiStarText.guiText.fontSize = GrUtil.font20;
			
			guiStarIcon.guiTexture.pixelInset = new Rect(offset, offset - s/2, s, s);
			
			// The score bar spans the screen width less 2 pixels on each side, is font32 tall and
			// is centred vertically on its anchor.
			guiScoreBase.guiTexture.pixelInset = new Rect(2, GrUtil.font32 * -0.5f, Screen.width -4, GrUtil.font32);

			Start2Play();
		}
		
		private void Start2Play() {
			SetGuiCoin(ZentaNia.GetCoin());
			SetGuiStar();
		}
		
		/// <summary>
		/// Shows the hearts whose index is below heart: 0 hides them all, and any value of
		/// hearts.Length or more shows them all.
		/// </summary>
		private void SetGuiHeart(int heart) {
			for(int i = 0 ; i < hearts.Length ; i++) {
				hearts[i].guiTexture.enabled = i < heart;
			}
		}

		/// <summary>
		/// A Hint value with no case here keeps the previous text but still shows the box;
		/// hintStart starts the three-second timer that Update checks.
		/// </summary>
		private void ShowHint(Hint hint) {
			switch(hint) {
				case Hint.BUTTON_CAMERA:
					guiHintText.guiText.text = "Drag to turn the camera";
					break;
				case Hint.BUTTON_WEAPON:
					guiHintText.guiText.text = "Weapon changed";
					break;
			}
			guiHintBox.guiTexture.enabled = true;
			guiHintText.guiText.enabled = true;
			hintStart = Time.realtimeSinceStartup;
		}
		
		private void ShowStartMessage() {
			
			// Pausing comes first, then slots 0 and 1 are bound to match the "play" and "ranking"
			// labels.
			buttonPause.SendMessage("Pause");
			
			messageTypes[0] = MESSAGE_TYPE.START;
			messageTypes[1] = MESSAGE_TYPE.LEADERBORAD;
			
			messageTextBox.SendMessage("SetButton", btnStartSet);
			
			ShowMessage("<color=#ddddddff><size=" + GrUtil.font40 + ">Long Run Knight</size>" + Environment.NewLine + Environment.NewLine +
			"<size=" + GrUtil.font32 + ">Welcome to Long Run Knight." + Environment.NewLine + "Let's Run Away !" +
			Environment.NewLine + "Tap to Start !</size></color>");
		}
		
		private void ShowClearMessage() {
			ShowMessageDetail(MESSAGE_TYPE.CLEAR);
		}
		
		private void Interstitial(bool check) {
			if (Payment.PaymentBase.CheckInterstitialCount(check)) {
				paymentBase.SendMessage("ShowInterstitial", false);
			}
		}
		
		/// <summary>
		/// Runs only when signed in. It reports just the one achievement for the highest band
		/// passed, each bound strictly exceeded: 2500 reports the band above 2000, and 10 or less
		/// reports none. The score is always submitted.
		/// </summary>
		private void ReportSocial() {
			if(social) {
				if (scoredPoint > 10000) {
					Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_5", 5.0, (success) => {});
				} else if (scoredPoint > 4000) {
					Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_4", 5.0, (success) => {});
				} else if (scoredPoint > 2000) {
					Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_3", 5.0, (success) => {});
				} else if (scoredPoint > 1000) {
					Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_2", 5.0, (success) => {});
				} else if (scoredPoint > 10) {
					Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_1", 5.0, (success) => {});
				}
				Social.ReportScore(scoredPoint, "LEADERBOARD_ID_PLACEHOLDER", (success) => {});
			}
		}
		
		private void ShowMessageDetail(MESSAGE_TYPE m) {
			buttonPause.SendMessage("Pause");
			
			// The previous best is read before SetResultScore stores this run, so the comparison
			// below is against the old record.
			int recordPoint = ZentaNia.GetRecordScore(1);
			ZentaNia.SetResultScore(scoredPoint);
			
			messageTypes[0] = MESSAGE_TYPE.END;
			messageTypes[1] = MESSAGE_TYPE.LEADERBORAD;
			messageTypes[2] = MESSAGE_TYPE.MENU;
			messageTypes[3] = MESSAGE_TYPE.SHARE;

			// Both clear and game over go through this path, so a cleared stage is recorded
			// through ZentaNia.Lose as well.
			ZentaNia.Lose();
			
			messageTextBox.SendMessage("SetButton", btnEndSet);
			// Example: record 1500 and scoredPoint 1800 give "Best 1800 New !"; a score equal to
			// the record shows the old best without the tag.
			string p = "Best " + recordPoint + Environment.NewLine;
			if(recordPoint < scoredPoint) {
				p = "Best " + scoredPoint + " <color=#ff7777ff>New !</color>" + Environment.NewLine;
			}

			ReportSocial();

			switch(m){
				case MESSAGE_TYPE.CLEAR :
					ShowMessage("<color=#ddddddff><size=" + GrUtil.font40 + ">Long Run Knight" + Environment.NewLine + "You Win</size>" + Environment.NewLine + Environment.NewLine+ "<size=" + GrUtil.font32 + ">Score " + scoredPoint + " " + Environment.NewLine + p + "Time " + (int)scoredTime + " sec." + Environment.NewLine + Environment.NewLine + "</size><size=" + GrUtil.font20 + ">version 1.0. " + Environment.NewLine + "Let's try to get a new record ! and wait a next version.</size></color>");
					break;
				default :
					ShowMessage("<color=#ddddddff><size=" + GrUtil.font40 + ">Long Run Knight" + Environment.NewLine + "GAME OVER</size>" + Environment.NewLine + Environment.NewLine+ "<size=" + GrUtil.font32 + ">Score " + scoredPoint + " " + Environment.NewLine + p + "Time " + (int)scoredTime + " sec." + Environment.NewLine + "</size></color>");
					break;
			}
			Interstitial(true);
		}
		
		
		private void ShowEndMessage() {
			ShowMessageDetail(MESSAGE_TYPE.END);
		}

		private void CheckMenuButton() {
			// The lockout ends only once more than one real-time second has passed since
			// UseMenuButton.
			if(enableMenuButton == false && Time.realtimeSinceStartup - disabledTime > 1f){
				enableMenuButton = true;
			}
		}

		private void UseMenuButton() {
			enableMenuButton = false;
			disabledTime = Time.realtimeSinceStartup;
		}
		
		/// <summary>
		/// Taps are ignored during the lockout. Every action except START first calls
		/// ZentaNia.StartStage(1, 1).
		/// </summary>
		private void TapButton(int i) {
			if(enableMenuButton == false){
				return;
			}

			ZentaNia.RESULT_TYPE result = ZentaNia.GetResult();

			if(messageTypes[i] != MESSAGE_TYPE.START) {
				ZentaNia.StartStage(1, 1);
			}

			switch(messageTypes[i]) {
				case MESSAGE_TYPE.START:
					// The clock and SetDie both measure from this tap; SetTime is also run once
					// 0.2 seconds later.
					startTime = Time.time;
					Invoke("SetTime", 0.2f);

					ShowButtons();
					buttonPause.SendMessage("Play");
					Camera.main.SendMessage("Playing", true);
					paymentBase.SendMessage("HideAds");
					break;

				case MESSAGE_TYPE.LEADERBORAD:
					UseMenuButton();
					// When already signed in, Social.Active is cast to the Play Games platform to
					// open this specific leaderboard. Otherwise it signs in first.
					if(social) {
						((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
					} else {
						// social follows the sign-in result, and the leaderboard opens only after a
						// successful sign-in.
						Social.localUser.Authenticate((success) => {
							social = success;
							if(success) {
								Social.ShowLeaderboardUI();
							}
						});
					}
					break;

				case MESSAGE_TYPE.SHARE:
					UseMenuButton();
					paymentBase.SendMessage("HideAds");
					StartCoroutine(Share());
					break;
				case MESSAGE_TYPE.MENU:
					// The loading layer is switched on before the scene load so the previous GUI
					// layers are hidden.
					ShowLoading();
					Application.LoadLevel("menu");
					break;
				
				case MESSAGE_TYPE.END:
					ShowLoading();
					Application.LoadLevel("trans");
					break;

				case MESSAGE_TYPE.CLEAR:
					ShowLoading();
					
					Application.LoadLevel("trans");
					break;
			}
		}

		protected void ShowLoading() {
			// Turns Loading on and both GUI layers off; for example, Loading=14 sets bit value
			// 16384 in the mask.
			Camera.main.cullingMask |= (1 << (int)(LAYER_ID.Loading));
			Camera.main.cullingMask &= ~(1 << (int)(LAYER_ID.GUI_Base));
			Camera.main.cullingMask &= ~(1 << (int)(LAYER_ID.GUI_Message));
		}
		/// <summary>
		/// The base and message layers are shown one at a time: each call clears the other one and
		/// Loading.
		/// </summary>
		protected void ShowLayerBase() {
			ShowMessageButtons(false);
			Camera.main.cullingMask |= (1 << (int)(LAYER_ID.GUI_Base));
			Camera.main.cullingMask &= ~(1 << (int)(LAYER_ID.GUI_Message));

			Camera.main.cullingMask &= ~(1 << (int)(LAYER_ID.Loading));
		}
		protected void ShowLayerMessage() {
			Camera.main.cullingMask |= (1 << (int)(LAYER_ID.GUI_Message));
			Camera.main.cullingMask &= ~(1 << (int)(LAYER_ID.GUI_Base));

			Camera.main.cullingMask &= ~(1 << (int)(LAYER_ID.Loading));

			ShowMessageButtons(true);
		}

		private void ShowMessageButtons(bool show) {
			messageTextBox.SendMessage("ShowMessageButtons", show);
		}

		/// <summary>
		/// Shows ads and switches to the message layer, which turns off player input. It then sends
		/// Pause with 0f to this object's components before showing the text.
		/// </summary>
		private void ShowMessage(string message) {
			paymentBase.SendMessage("ShowAds");
			HideButtons();
			SendMessage("Pause", 0f);

			messageTextBox.guiTexture.enabled = true;
			messageText.guiText.enabled = true;
			messageText.guiText.text = message;
		}
		
		/// <summary>
		/// Undoes ShowMessage: hides the box, returns to the base layer and sends Pause with 1f.
		/// </summary>
		private void HideMessage() {
			messageTextBox.guiTexture.enabled = false;
			messageText.guiText.enabled = false;
			ShowButtons();
			SendMessage("Pause", 1f);
		}
		
		private void HideButtons() {
			enablePlayerButton = false;
			ShowLayerMessage();
		}
		
		private void ShowButtons() {
			enablePlayerButton = true;
			ShowLayerBase();
		}
		
		/// <summary>
		/// Formats mm:ss with zero padding. For example, 125.7 gives minute 2 and second 5, so
		/// "Time 02:05". A time of 100 minutes or more prints three minute digits.
		/// </summary>
		private void PrintTime(float tmpTime) {
			int minute = (int)(tmpTime/60);
			int second = (int)(tmpTime%60);
			
			string timeText;
			
			timeText = "Time ";
			
			if(minute < 10) {
				timeText += "0";
			}
			timeText += minute.ToString();
			timeText += ":";
			if(second < 10) {
				timeText += "0";
			}
			timeText += second.ToString();
			
			guiTime.guiText.text = timeText;
		}

		private void SetGuiStar() {
			// The three leading spaces leave room for the star icon, and the count is
			// right-aligned to three characters.
			guiStarText.guiText.text = "   " + ZentaNia.GetStar().ToString().PadLeft(3);
			buttonStar.SendMessage("UpdateStar");
		}

		private void SetGuiCoin(int c) {
			guiCoin.guiText.text = "Coin " + c.ToString().PadLeft(5);
		}

		private void SetDie(float x) {
			// Only x == 0 fixes the finishing time; any other value is ignored.
			if(x == 0f) {
				scoredTime = Time.time - startTime;
				PrintTime(scoredTime);
			}
		}

		private void SetTime() {
			// Called every Update, but only changes the text until scoredTime has been fixed.
			if(scoredTime == 0f) {
				// The clock reads 00:00 until play sets startTime.
				PrintTime(startTime == 0f ? 0f : Time.time - startTime);
			}
		}
		
		private void GeneratePerfectEnemy() {
		}


		private void SetInvicible(bool start) {
			// Only start=true changes anything: it adds 125 to the score penalty.
			if (start) {
				inviciblePoint += 125;
				
			}
		}
		
		/// <summary>
		/// A positive point becomes the new lastPoint base; zero or a negative point (Update passes
		/// 0) reuses lastPoint. For example, lastPoint 300, z 2050 and inviciblePoint 125 give
		/// 300+205-125=380, which replaces scoredPoint only if it is higher.
		/// </summary>
		private void SetGuiScore(int point) {
			if(point > 0) {
				lastPoint = point;
				point += (int)(transform.position.z / 10) - inviciblePoint;
				if(scoredPoint < point) {
					scoredPoint = point;
				}
			} else {
				point = lastPoint + (int)(transform.position.z / 10) - inviciblePoint;
				if(scoredPoint < point) {
					scoredPoint = point;
				}
			}
			guiScore.guiText.text = "Score " + scoredPoint.ToString().PadLeft(8);
		}
		
		private void ResetCameraAngle() {
			buttons[2].SendMessage("ChangeCameraAngle", 1);
		}
		
		/// <summary>
		/// Stops player input and freezes the clock at the elapsed time.
		/// </summary>
		private void Goal() {
			enablePlayerButton = false;
			scoredTime = Time.time - startTime;
			
			PrintTime(scoredTime);
			goal = true;
		}
		
		private void Update () {
			SetGuiScore(0);
			SetTime();
			CheckMenuButton();
			// Real time, so a hint shown while paused is hidden too.
			if(Time.realtimeSinceStartup - hintStart > 3f) {
				guiHintBox.guiTexture.enabled = false;
				guiHintText.guiText.enabled = false;
			}
		}

		private void GetClock(int point) {
			// Adds to exTime and sends SoundGetClock to this object.
			exTime += point;
			SendMessage("SoundGetClock");
		}


		IEnumerator Share() {
			// The frame wait comes between the capture and the share, which reads the file from
			// persistentDataPath.
			Application.CaptureScreenshot("screenShot.png");
			
			yield return new WaitForEndOfFrame();

			string text = "Long Run Knight #LongRunKnight ";
			string url = "https://play.google.com/store/apps/details?id=com.garrivo.runknight";

			string textureUrl = Application.persistentDataPath + "/screenShot.png";
			
			SocialConnector.Share(text, url, textureUrl);
		}
	}
}

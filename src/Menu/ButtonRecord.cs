/*
 * Shows one stage's record in its Text child and opens that stage's ranking on tap. SetNumber must
 * come first, since SetRankingData appends to the line it stored.
 */
using UnityEngine;

namespace Menu {
	/// <summary>
	/// Record list entry: the stage's personal best and weekly top score; a tap opens the stage's
	/// ranking once it has arrived.
	/// </summary>
	public class ButtonRecord : ButtonScroll {
		private Transform txt;
		private Transform menuBase;
		private string record;
		private Ranking.Ranking ranking;

		/******************************************************************************/
		private void Awake(){
			menuBase = transform.Find("/MenuBase");
			txt = transform.FindChild("Text");
			GrUtil.Init ();
		}
		/******************************************************************************/
		private void Start () {
			float width = Screen.width * 0.30f;
			float height = Screen.height * 0.2f;
			guiTexture.pixelInset = new Rect(-0.5f * width, -0.5f * height, width, height);
			txt.guiText.fontSize = GrUtil.font32;
		}
		/******************************************************************************/
		public void SetNumber (int stage, int score){
			// SetNumber(3, 120) shows "Stage 3  Best 120" and keeps it for the ranking line.
			record = "Stage " + stage + "  Best " + score;
			txt.guiText.text = record;
		}
		/******************************************************************************/
		public void SetRankingData (Ranking.Ranking ranking){
			this.ranking = ranking;
			// score[0] is shown as the weekly top, on a new line under the record.
			txt.guiText.text = record + System.Environment.NewLine + "Weekly Top " + ranking.score[0];
		}
		/******************************************************************************/
		protected override void DoTouch () {
			// Taps before any ranking arrives do nothing. MenuBase switches screens first, and
			// then the ranking screen gets the data.
			if (ranking != null) {
				menuBase.SendMessage("OutAndShow", "ShowRanking");
				transform.Find("/MenuRecordRanking").SendMessage("UpdateRecords", ranking);
			}
		}
	}
} // end of namespace

/*
 * Fills one ranking row's Text child and sizes its texture and font from the screen. It tints the
 * row whose id matches the player's public id.
 */
using UnityEngine;

namespace Menu {
	/// <summary>
	/// One ranking row: rank, player name and score; the player's own row is coloured.
	/// </summary>
	public class ButtonRecordRanking : MonoBehaviour
	{
		private Transform txt;

		/******************************************************************************/
		private void Awake(){
			txt = transform.FindChild("Text");
			GrUtil.Init ();
		}
		/******************************************************************************/
		private void Start () {
			float width = Screen.width * 0.40f;
			float height = Screen.height * 0.16f;
			guiTexture.pixelInset = new Rect(-0.5f * width, -0.5f * height, width, height);
			txt.guiText.fontSize = GrUtil.font24;
		}
		/******************************************************************************/
		public void SetRanking (int rank, int score, string userName, string userId){
			// Rank 2, score 80 and name "K" give "2. K  80". A matching id wraps the row in a
			// colour tag that PrintScreen would strip.
			string row = rank + ". " + userName + "  " + score;
			if (userId == ZentaNia.GetOriginIdForPublic ()) {
				row = "<color=#4444aaff>" + row + "</color>";
			}
			txt.guiText.text = row;
		}
	}
} // end of namespace

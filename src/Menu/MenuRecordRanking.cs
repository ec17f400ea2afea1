using UnityEngine;

namespace Menu {
	/// <summary>
	/// List of 30 ranking rows, opened from the record screen and returning to it.
	/// </summary>
	public class MenuRecordRanking : MenuScroll {
		public Transform btnRankingBase;
		private Transform[] buttons;
		/******************************************************************************/
		private void Start () {
			previosShow = "ShowRecord";
			btnCount = 30;
			btnHeight = 0.16f;
			btnMargin = 0.02f;
			// 30 rows of 0.16 plus 0.02 margin give a height of 5.4.
			scrollHeight = (btnHeight + btnMargin) * btnCount ;
			btnZ = 2.0f;
			GenerateButtons();
			// The rows stand (btnHeight + btnMargin) apart; MenuScroll stops the list after btnCount
			// rows of btnHeight, so btnHeight counts the margin from here on.
			btnHeight += btnMargin;
			SetButtonSize();
		}
		/******************************************************************************/
		private void GenerateButtons() {
			buttons = new Transform[btnCount];
			for(int i = 0; i < btnCount ; i++){
				buttons[i] = Instantiate( btnRankingBase , new Vector3(0.75f , i * (btnHeight + btnMargin),btnZ), Quaternion.identity) as Transform;
				buttons[i].parent = scroll;
				buttons[i].position = new Vector3(0.75f ,i * (btnHeight + btnMargin) ,btnZ);
			}
			InitScroll (0.1f);
		}
		/******************************************************************************/
		private void UpdateRecords(Ranking.Ranking r) {
			for(int i = 0; i < btnCount ; i++){
				// Row i (counted from the bottom) shows entry btnCount - 1 - i, so rank 1 is on top.
				buttons[i].GetComponent<ButtonRecordRanking>().SetRanking(btnCount - i,r.score[btnCount-1-i] , r.userName[btnCount-1-i],r.userId[btnCount-1-i]);
			}
		}
	}
} // end of namespace

/*
 * Builds the scrolling list of per-stage record buttons and fills it with local best scores and a
 * weekly ranking. Start sets the MenuScroll layout, creates one button per stage and scrolls
 * towards the highest stage reached. UpdateRecords pushes each local score. RequestRanking shows
 * any cached ranking at once and fetches a new one when the cache is stale. ResponseRanking
 * decodes the MessagePack body into Ranking objects keyed by stage and sends each one to its
 * button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Menu {
	public class MenuRecord : MenuScroll {
		public Transform btnRecordBase;
		private Transform[] buttons;
		private  Dictionary<int, Ranking.Ranking> rankingData = new  Dictionary<int, Ranking.Ranking>() ;
		/******************************************************************************/
		private void Start () {
			btnCount = ZentaNia.STAGE_MAX;
			btnHeight = 0.2f;
			btnMargin = 0.05f;
			scrollHeight = 3.3f ;//20ボタン
			btnZ = 2.0f;
			GenerateButtons();
			SetButtonSize();
			RequestRanking();
		}
		/******************************************************************************/
		private void GenerateButtons() {
			buttons = new Transform[btnCount];
			for(int i = 0; i < btnCount ; i++){
				// Button i sits at y = 0.2 i + 0.1, so stage 1 is at 0.1 and stage 20 at 3.9; the
				// position is set again after parenting.
				buttons[i] = Instantiate( btnRecordBase , new Vector3(0.75f , i * 0.2f + 0.1f ,btnZ), Quaternion.identity) as Transform;
				buttons[i].parent = scroll;
				buttons[i].position = new Vector3(0.75f , i * 0.2f + 0.1f,btnZ);
			}
			// Example: highest stage 10 gives chstage 6 and InitScroll(-1.1), which DoScroll
			// spends as one step, moving the list down 1.1 in a single frame. chstage 0 gives a
			// gradual 0.1 upward move.
			int chstage = ZentaNia.Get<int> (ZentaNia.STAGE_MAX_ID) - 4;
			if (chstage < 0) {
				chstage = 0;
			}
			InitScroll (0.1f - 0.2f * chstage);

			UpdateRecords();
		}
		/******************************************************************************/
		private void UpdateRecords () {
			for(int i = 0; i < btnCount ; i++){
				int score = ZentaNia.GetRecordScore(i+1);
				buttons[i].GetComponent<ButtonRecord>().SetNumber(i+1 ,score);
			}
			RequestRanking();
		}
		/******************************************************************************/
		private Ranking.Ranking Object2Ranking (System.Object stage) {
			int stageNum = 0;
			// Expects a list of rows whose first item is a kind. Kind 0 rows carry the stage
			// number and title. Kind 1 rows carry one entry's rank, score, user id, user name,
			// thumbs and updated value, with the text fields as UTF-8 bytes. Input that is not
			// enumerable gives null.
			System.Collections.IEnumerable obj = stage as System.Collections.IEnumerable;
			if (obj != null) {
				Ranking.Ranking ranking = new Ranking.Ranking();
				foreach (System.Object row in obj) {
					System.Collections.IEnumerable items= row as System.Collections.IEnumerable;
					if (items != null) {
						int i = 0;
						int kind = 0;
						foreach (System.Object item in items) {
							if (i == 0) {
								kind = (int)item;
							} else {
								switch(kind){
								case 0:
									switch(i){
									case 1:
										ranking.stage = System.Convert.ToInt32 (item);
										break;
									case 2:
										ranking.title = item.ToString ();
										break;
									}
									break;
								case 1:
									switch(i){
									case 1:
										ranking.rank.Add (System.Convert.ToInt32 (item));
										break;
									case 2:
										ranking.score.Add (System.Convert.ToInt32 (item));
										break;
									case 3:
										ranking.userId.Add (System.Text.Encoding.UTF8.GetString ((byte[])item));
										break;
									case 4:
										ranking.userName.Add (System.Text.Encoding.UTF8.GetString ((byte[])item));
										break;
									case 5:
										ranking.thumbs.Add (System.Text.Encoding.UTF8.GetString ((byte[])item));
										break;
									case 6:
										ranking.updated.Add (System.Convert.ToInt32 (item));
										break;
									}
									break;
								}
							}
							i++;
						}
					}
					stageNum++;
				}
				return ranking;
			}
			return null;
		}
		/******************************************************************************/
		private void ResponseRanking (GrWwwResponse response) {
			MsgPack.BoxingPacker packer = new MsgPack.BoxingPacker ();
			System.Object result = packer.Unpack (response.body);
			int count = 0;
			// The top level is a list of stages, and only the second element of each stage is read
			// as its ranking. A later entry for the same stage number replaces an earlier one.
			System.Collections.IEnumerable stageList = result as System.Collections.IEnumerable;
			if (stageList != null) {
				foreach (System.Object stage in stageList) {
					int i = 0;
					System.Collections.IEnumerable items = stage as System.Collections.IEnumerable;
					foreach (System.Object item in items) {
						if (i == 1) {
							Ranking.Ranking ranking = Object2Ranking (item);
							if (ranking != null) {
								rankingData [ranking.stage] = ranking;
								count++;
							}
						}
						i++;
					}
				}
			} 
			// Button i belongs to stage i + 1; stages without ranking data leave their button
			// untouched.
			for(int i = 0; i < btnCount ; i++){
				if(rankingData.ContainsKey(i + 1)){
					buttons[i].SendMessage("SetRankingData",rankingData[i + 1]);
				}
			}
		}
		/******************************************************************************/
		private void RequestRanking() {
			GrWwwRequest req = new GrWwwRequest (transform ,"ranking/weekly.msgpack", null,"ResponseRanking");
			// The cache check gets a 12-hour span (43200 s). Any response GetResponse already
			// holds is shown right away. Only when checkCache returns false is the request passed
			// to the GrWww object, with ResponseRanking named as the reply method.
			bool cached = req.checkCache (12f * 3600f);
			GrWwwResponse resp = req.GetResponse ();
			if (resp != null) {
				ResponseRanking (resp);
			}
			if (!cached) {
				Transform grWww = transform.Find ("/GrWww");
				grWww.SendMessage ("CallRequest", req);
			}
		}
	}
} // end of namespace

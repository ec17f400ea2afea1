/*
 * Holds one stage's ranking: its stage number and title, plus lists of ranks, scores, user ids,
 * user names, thumbs and updated values.
 */
using System.Collections.Generic;

namespace Ranking {
	public class Ranking {
		public int stage;
		public string title;
		public List<int> rank = new List<int>();
		public List<int> score = new List<int>();
		public List<string> userId = new List<string>();
		public List<string> userName = new List<string>();
		public List<string> thumbs = new List<string>();
		public List<int> updated = new List<int>();
	}
}

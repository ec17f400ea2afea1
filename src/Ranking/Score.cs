/*
 * Pairs a point total with a long Updated value, marked Serializable.
 */
using System;

namespace Ranking {
	[Serializable]
	public class Score {
		public int Point;
		public long Updated;

		public Score(int point, long updated){
			Point = point;
			Updated = updated;
		}
	}
}

// Stand-in for the Google Play Games plugin: sign-in succeeds, reports stay in memory, boards print.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		private static PlayGamesPlatform instance;
		private LocalUser user = new LocalUser();
		private Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();
		private Dictionary<string, double> achievements = new Dictionary<string, double>();

		public static PlayGamesPlatform Instance {
			get {
				if (instance == null) {
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser {
			get { return user; }
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			achievements[achievementID] = progress;
			Debug.Log("Achievement " + achievementID + " " + progress);
			callback(true);
		}

		/// <summary>
		/// Every reported score is kept, so one board can list a player many times, and the
		/// callback runs at once; Play Games keeps each player's best score per board and answers
		/// asynchronously.
		/// </summary>
		public void ReportScore(long score, string board, Action<bool> callback) {
			if (!boards.ContainsKey(board)) {
				boards[board] = new List<long>();
			}
			boards[board].Add(score);
			Debug.Log("Score " + score + " reported to " + board);
			callback(true);
		}

		public void ShowLeaderboardUI() {
			Debug.Log("Leaderboards");
			foreach (string board in boards.Keys) {
				ShowLeaderboardUI(board);
			}
		}

		public void ShowLeaderboardUI(string board) {
			Debug.Log("Leaderboard " + board);
			List<long> scores = boards.ContainsKey(board) ? new List<long>(boards[board]) : new List<long>();
			scores.Sort((a, b) => b.CompareTo(a));
			for (int i = 0; i < scores.Count; i++) {
				Debug.Log("  " + (i + 1) + ". " + scores[i]);
			}
		}

		private class LocalUser : ILocalUser {
			public void Authenticate(Action<bool> callback) {
				callback(true);
			}
		}
	}
}

// Stands in for the sign-in and achievements service: sign-in succeeds; achievements and scores are kept in memory by id.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi {
	public class Achievement {
		public int CurrentSteps;
		public bool IsUnlocked;
	}
}

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		public static PlayGamesPlatform Instance;

		Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement> ();
		Dictionary<string, long> scores = new Dictionary<string, long> ();
		LocalUser user = new LocalUser ();

		// Each activation starts a fresh service, with nothing kept.
		public static void Activate () {
			Social.Active = Instance = new PlayGamesPlatform ();
		}

		public ILocalUser localUser {
			get { return user; }
		}

		public Achievement GetAchievement (string id) {
			if (!achievements.ContainsKey (id)) {
				achievements [id] = new Achievement ();
			}
			return achievements [id];
		}

		public void IncrementAchievement (string id, int steps, Action<bool> callback) {
			GetAchievement (id).CurrentSteps += steps;
			callback (true);
		}

		public void ReportProgress (string id, double progress, Action<bool> callback) {
			if (progress >= 100) {
				GetAchievement (id).IsUnlocked = true;
			}
			callback (true);
		}

		public void ReportScore (long score, string board, Action<bool> callback) {
			scores [board] = score;
			callback (true);
		}

		/// <summary>
		/// Prints each achievement's steps and unlock state to the console, where the real call
		/// opens the achievements screen.
		/// </summary>
		public void ShowAchievementsUI () {
			foreach (var a in achievements) {
				Console.WriteLine ("achievement " + a.Key + ": " + a.Value.CurrentSteps + " steps" + (a.Value.IsUnlocked ? ", unlocked" : ""));
			}
		}

		public void ShowLeaderboardUI (string board) {
			Console.WriteLine ("leaderboard " + board + ": " + (scores.ContainsKey (board) ? scores [board] : 0));
		}

		class LocalUser : ILocalUser {
			public bool authenticated { get; set; }

			/// <summary>
			/// Signs in at once and never fails, unlike the real sign-in.
			/// </summary>
			public void Authenticate (Action<bool> callback) {
				authenticated = true;
				callback (true);
			}
		}
	}
}

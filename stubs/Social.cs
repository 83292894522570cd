// Stands in for the engine's social interface (UnityEngine.Social and UnityEngine.SocialPlatforms): every call goes to Social.Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void ReportScore (long score, string board, Action<bool> callback);
		void ShowAchievementsUI ();
	}

	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface IAchievement {
	}
}

namespace UnityEngine {
	public static class Social {
		/// <summary>
		/// Null until set, so each call below throws before then; Unity's Social.Active falls back
		/// to a default platform.
		/// </summary>
		public static ISocialPlatform Active;

		public static ILocalUser localUser {
			get { return Active.localUser; }
		}

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			Active.ReportProgress (achievementID, progress, callback);
		}

		public static void ReportScore (long score, string board, Action<bool> callback) {
			Active.ReportScore (score, board, callback);
		}

		public static void ShowAchievementsUI () {
			Active.ShowAchievementsUI ();
		}
	}
}

// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms), answered by
// the active platform, here the Play Games stand-in.
using System;
using GooglePlayGames;

namespace UnityEngine
{
	public static class Social
	{
		public static SocialPlatforms.ILocalUser localUser {
			get { return PlayGamesPlatform.Instance; }
		}

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			PlayGamesPlatform.Instance.ReportProgress (achievementID, progress, callback);
		}

		public static void LoadAchievements (Action<SocialPlatforms.IAchievement[]> callback)
		{
			PlayGamesPlatform.Instance.LoadAchievements (callback);
		}

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			PlayGamesPlatform.Instance.ReportScore (score, board, callback);
		}

		public static SocialPlatforms.ILeaderboard CreateLeaderboard ()
		{
			return new PlayGamesLeaderboard ();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Only part of Unity's interface, which also has userName, id and friends.
	/// </summary>
	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate (Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; }

		bool completed { get; }
	}

	public interface IScore
	{
		long value { get; }

		string formattedValue { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }

		IScore localUserScore { get; }

		void LoadScores (Action<bool> callback);
	}
}

// Stand-in for the Google Play Games plug-in (GooglePlayGames and GooglePlayGames.BasicApi), the
// sign-in service with its achievements, leaderboard and events. Sign-in always succeeds, every
// callback arrives on a later frame, and the records last for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ILocalUser
	{
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform ();

		readonly Dictionary<string, double> achievements = new Dictionary<string, double> ();
		internal long best;

		public bool authenticated { get; private set; }

		public PlayGamesEvents Events { get; } = new PlayGamesEvents ();

		internal static void Reset ()
		{
			Instance = new PlayGamesPlatform ();
		}

		public static void InitializeInstance (BasicApi.PlayGamesClientConfiguration configuration)
		{
		}

		/// <summary>
		/// Empty here; the real plug-in's Activate makes Play Games the platform behind
		/// Social.Active.
		/// </summary>
		public static void Activate ()
		{
		}

		public void Authenticate (Action<bool> callback)
		{
			Engine.Later (() => {
				authenticated = true;
				Debug.Log ("[Play Games] signed in");
				callback (true);
			});
		}

		public void SignOut ()
		{
			authenticated = false;
		}

		/// <summary>
		/// Only logs the best score, where the real call opens the leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI (string leaderboardId)
		{
			Debug.Log ("[Play Games] leaderboard " + leaderboardId + ": your best " + best);
		}

		/// <summary>
		/// Records the achievement's progress, completed at 100; an empty id fails.
		/// </summary>
		internal void ReportProgress (string id, double progress, Action<bool> callback)
		{
			bool ok = !string.IsNullOrEmpty (id);
			if (ok) {
				achievements [id] = Math.Max (progress, achievements.TryGetValue (id, out double old) ? old : 0);
				Debug.Log ("[Play Games] achievement " + id + ": " + achievements [id]);
			}
			Engine.Later (() => callback (ok));
		}

		internal void LoadAchievements (Action<IAchievement[]> callback)
		{
			IAchievement[] loaded = achievements.Select (a => (IAchievement)new PlayGamesAchievement (a.Key, a.Value >= 100)).ToArray ();
			Engine.Later (() => callback (loaded));
		}

		internal void ReportScore (long score, string board, Action<bool> callback)
		{
			best = Math.Max (best, score);
			Debug.Log ("[Play Games] score " + score + " posted to " + board);
			Engine.Later (() => callback (true));
		}
	}

	/// <summary>
	/// Counts each event id.
	/// </summary>
	public class PlayGamesEvents
	{
		readonly Dictionary<string, uint> counts = new Dictionary<string, uint> ();

		public void IncrementEvent (string eventId, uint stepsToIncrement)
		{
			counts [eventId] = (counts.TryGetValue (eventId, out uint n) ? n : 0) + stepsToIncrement;
			Debug.Log ("[Play Games] event " + eventId + ": " + counts [eventId]);
		}
	}

	public class PlayGamesAchievement : IAchievement
	{
		public PlayGamesAchievement (string id, bool completed)
		{
			this.id = id;
			this.completed = completed;
		}

		public string id { get; }

		public bool completed { get; }
	}

	/// <summary>
	/// The board holds the player's best score, 0 when none.
	/// </summary>
	public class PlayGamesLeaderboard : ILeaderboard, IScore
	{
		public string id { get; set; }

		public IScore localUserScore {
			get { return this; }
		}

		public long value { get; private set; }

		public string formattedValue {
			get { return value.ToString (); }
		}

		public void LoadScores (Action<bool> callback)
		{
			Engine.Later (() => {
				// Takes the platform's single best whatever id is set, unlike the real board,
				// which loads the scores for its own id.
				value = PlayGamesPlatform.Instance.best;
				callback (true);
			});
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames ()
			{
				return this;
			}

			public Builder RequireGooglePlus ()
			{
				return this;
			}

			/// <summary>
			/// Returns an empty configuration; the real builder keeps the settings chosen above.
			/// </summary>
			public PlayGamesClientConfiguration Build ()
			{
				return new PlayGamesClientConfiguration ();
			}
		}
	}
}

// Stand-in for the Play Games plugin and Unity's Social API (sign-in service): sign-in, leaderboards,
// achievements and saved games, kept in memory by StandIns.PlayGamesService. Answers come on a later
// frame, as the real service's do. Sign-in succeeds unless a test sets PlayGamesService.SignInFails.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using StandIns;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; }
		bool completed { get; }
		double percentCompleted { get; }
	}

	public interface IScore
	{
		long value { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get { return PlayGamesService.user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			PlayGamesService.Answer(callback, () =>
			{
				PlayGamesService.Scores.TryGetValue(board, out long best);
				PlayGamesService.Scores[board] = Math.Max(best, score);
			});
		}

		public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			PlayGamesService.Answer(callback, () => PlayGamesService.Find(achievementId).percent = Math.Max(PlayGamesService.Find(achievementId).percent, progress));
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] all = PlayGamesService.Achievements.Values.ToArray();
			Engine.Later(() => callback(all));
		}

		/// <summary>
		/// These only record which UI was asked for; the real calls open the Play Games overlay.
		/// </summary>
		public static void ShowLeaderboardUI() { PlayGamesService.ShownUI = "leaderboards"; }
		public static void ShowAchievementsUI() { PlayGamesService.ShownUI = "achievements"; }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public bool savedGames;

		public class Builder
		{
			readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
			public Builder EnableSavedGames() { config.savedGames = true; return this; }
			public PlayGamesClientConfiguration Build() { return config; }
		}
	}

	public enum LeaderboardStart { PlayerCentered }
	public enum LeaderboardCollection { Public }
	public enum LeaderboardTimeSpan { AllTime }

	public class LeaderboardScoreData
	{
		public IScore PlayerScore;
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public class SavedGameClient
	{
		/// <summary>
		/// Data is kept by file name and answered with a bool, whereas the plugin commits to an
		/// opened saved game's metadata and answers with a request status.
		/// </summary>
		public void CommitUpdate(string fileName, byte[] data, Action<bool> callback)
		{
			PlayGamesService.Answer(callback, () => PlayGamesService.SavedGames[fileName] = data);
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		public static PlayGamesClientConfiguration configuration;
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
		public readonly SavedGameClient SavedGame = new SavedGameClient();

		public static void InitializeInstance(PlayGamesClientConfiguration config) { configuration = config; }
		/// <summary>
		/// Activate only returns the instance here; the real call also makes Play Games the active
		/// Social platform.
		/// </summary>
		public static PlayGamesPlatform Activate() { return Instance; }

		/// <summary>The player's own score on the board; 0 when he has none there.</summary>
		public void LoadScores(string board, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			// The start, row count, collection and time span are ignored and only the player's own
			// score comes back, whereas the real plugin returns rows around the player.
			PlayGamesService.Scores.TryGetValue(board, out long score);
			Engine.Later(() => callback(new LeaderboardScoreData { PlayerScore = new PlayGamesService.Score { value = score } }));
		}

		/// <summary>Adds steps toward the total seeded for the achievement; an unknown one fails.</summary>
		public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
		{
			PlayGamesService.Achievement known;
			if (!PlayGamesService.Achievements.TryGetValue(achievementId, out known) || known.totalSteps == 0)
			{
				Engine.Later(() => callback(false));
				return;
			}
			PlayGamesService.Answer(callback, () => known.steps = Math.Min(known.totalSteps, known.steps + steps));
		}
	}
}

namespace StandIns
{
	/// <summary>The Play Games service's memory, which tests seed and read.</summary>
	public static class PlayGamesService
	{
		public static bool SignInFails;
		public static string ShownUI;
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public static readonly Dictionary<string, Achievement> Achievements = new Dictionary<string, Achievement>();
		public static readonly Dictionary<string, byte[]> SavedGames = new Dictionary<string, byte[]>();
		internal static readonly LocalUser user = new LocalUser();

		/// <summary>Seeds an incremental achievement with the steps it takes.</summary>
		public static void SetTotalSteps(string achievementId, int totalSteps) { Find(achievementId).totalSteps = totalSteps; }

		public static Achievement Find(string achievementId)
		{
			if (!Achievements.ContainsKey(achievementId))
				Achievements[achievementId] = new Achievement { id = achievementId };
			return Achievements[achievementId];
		}

		/// <summary>Does the work for a signed-in player and answers on the next frame; a signed-out one gets false.</summary>
		internal static void Answer(Action<bool> callback, Action work)
		{
			bool done = user.authenticated;
			if (done)
				work();
			if (callback != null)
				Engine.Later(() => callback(done));
		}

		public class Achievement : IAchievement
		{
			public string id { get; set; }
			public int steps, totalSteps;
			public double percent;
			public double percentCompleted { get { return totalSteps > 0 ? 100.0 * steps / totalSteps : percent; } }
			public bool completed { get { return percentCompleted >= 100.0; } }
		}

		public class Score : IScore
		{
			public long value { get; set; }
		}

		internal class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				Engine.Later(() => callback(authenticated = !SignInFails));
			}
		}
	}
}

// Stand-in for the online game service the platform builds sign in to (global GameService): one player signs in, scores are kept per board with ranks, achievements with their completion; answers arrive on later frames.
using System;
using System.Collections.Generic;

public class GameServiceScore
{
	public string leaderboardId;
	public string playerId;
	public string alias;
	public long value;
	public int rank;
	public DateTime date;
}

public static class GameService
{
	public const string StandInPlayerId = "stand-in-player";
	public const string StandInAlias = "Player";

	private static string playerId = string.Empty;
	// Each board's entries, one a player.
	private static readonly Dictionary<string, List<GameServiceScore>> boards = new Dictionary<string, List<GameServiceScore>>();
	// The signed-in player's achievements and their completion in percent.
	private static readonly Dictionary<string, float> achievements = new Dictionary<string, float>();

	// Raised with the player's id when a player signs in.
	public static event Action<string> authenticationChangedEvent;

	// Next frame: the stand-in player is signed in and authenticationChangedEvent is raised (nothing if already signed in).
	public static void authenticate()
	{
		UnityStandIn.Engine.Post(() =>
		{
			if (playerId == StandInPlayerId) return;
			playerId = StandInPlayerId;
			Action<string> handler = authenticationChangedEvent;
			if (handler != null) handler(playerId);
		});
	}

	public static bool isAuthenticated()
	{
		return playerId != string.Empty;
	}

	// Empty while no player is signed in.
	public static string playerIdentifier()
	{
		return playerId;
	}

	// The board keeps the signed-in player's best score; nothing is kept while no one is signed in.
	public static void reportScore(string leaderboardId, long score)
	{
		if (isAuthenticated())
		{
			AddScore(leaderboardId, playerId, StandInAlias, score);
		}
	}

	// Next frame: the board's entries, best first, each with its rank (equal scores share a rank).
	public static void loadScores(string leaderboardId, Action<List<GameServiceScore>> loaded)
	{
		UnityStandIn.Engine.Post(() =>
		{
			List<GameServiceScore> scores = new List<GameServiceScore>();
			if (boards.ContainsKey(leaderboardId))
			{
				foreach (GameServiceScore entry in boards[leaderboardId])
				{
					scores.Add(Ranked(entry));
				}
			}
			scores.Sort((a, b) => a.rank.CompareTo(b.rank));
			loaded(scores);
		});
	}

	// Next frame: the signed-in player's entry, with its rank, on every board they have a score on.
	public static void loadPlayerScores(Action<List<GameServiceScore>> loaded)
	{
		UnityStandIn.Engine.Post(() =>
		{
			List<GameServiceScore> scores = new List<GameServiceScore>();
			foreach (List<GameServiceScore> board in boards.Values)
			{
				GameServiceScore entry = board.Find(s => s.playerId == playerId);
				if (entry != null)
				{
					scores.Add(Ranked(entry));
				}
			}
			loaded(scores);
		});
	}

	// The service's own board screen (all boards for an empty id): nothing is drawn.
	public static void showLeaderboard(string leaderboardId)
	{
	}

	// The achievement keeps the highest completion reported while a player is signed in (the service's banner is not drawn).
	public static void reportAchievement(string achievementId, float percentComplete, bool showsCompletionBanner)
	{
		if (isAuthenticated() && (!achievements.ContainsKey(achievementId) || achievements[achievementId] < percentComplete))
		{
			achievements[achievementId] = percentComplete;
		}
	}

	// Next frame: the signed-in player's achievements and their completion in percent.
	public static void loadAchievements(Action<Dictionary<string, float>> loaded)
	{
		UnityStandIn.Engine.Post(() => loaded(isAuthenticated() ? new Dictionary<string, float>(achievements) : new Dictionary<string, float>()));
	}

	public static void resetAchievements()
	{
		achievements.Clear();
	}

	// The service's own achievement screen: nothing is drawn.
	public static void showAchievements()
	{
	}

	// Test hook: another player's score on a board.
	public static void AddScoreForTest(string leaderboardId, string otherPlayerId, long score)
	{
		AddScore(leaderboardId, otherPlayerId, otherPlayerId, score);
	}

	private static void AddScore(string leaderboardId, string player, string alias, long score)
	{
		if (!boards.ContainsKey(leaderboardId))
		{
			boards[leaderboardId] = new List<GameServiceScore>();
		}
		GameServiceScore entry = boards[leaderboardId].Find(s => s.playerId == player);
		if (entry == null)
		{
			boards[leaderboardId].Add(new GameServiceScore { leaderboardId = leaderboardId, playerId = player, alias = alias, value = score, date = DateTime.Now });
		}
		else if (score > entry.value)
		{
			entry.value = score;
			entry.date = DateTime.Now;
		}
	}

	private static GameServiceScore Ranked(GameServiceScore entry)
	{
		int rank = 1 + boards[entry.leaderboardId].FindAll(s => s.value > entry.value).Count;
		return new GameServiceScore { leaderboardId = entry.leaderboardId, playerId = entry.playerId, alias = entry.alias, value = entry.value, rank = rank, date = entry.date };
	}
}

using System;
using System.IO;
using System.Linq;
using System.Threading;
using StandIns;
using Survival.Incendent;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (singletons, PlayerPrefs), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
	/// <summary>Points saves and PlayerPrefs at an empty folder, empties the services and starts a new game on an empty scene.</summary>
	public static MyPlayer Fresh()
	{
		// Each test gets a new folder, so no earlier save is loaded.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "survival-tests", Guid.NewGuid().ToString("N"));
		MyPlayer.instance.NewGame();
		MyPlayer.instance.Clear();
		AtomicActionChecker.Log.Clear();
		PlayGamesService.Scores.Clear();
		PlayGamesService.Achievements.Clear();
		PlayGamesService.SignInFails = false;
		return MyPlayer.instance;
	}

	public static void SignIn()
	{
		GPGSLogin.Login();
		Settle();
	}

	/// <summary>Runs frames until no callback waits any more.</summary>
	public static void Settle()
	{
		// At least one frame runs, even when nothing is pending.
		do
			Engine.RunFrame();
		while (Engine.Pending);
	}

	public static void RunFramesUntil(Func<bool> done)
	{
		// The test fails after 10 seconds instead of hanging.
		DateTime until = DateTime.UtcNow.AddSeconds(10);
		while (!done())
		{
			Assert.True(DateTime.UtcNow < until, "timed out waiting for frames");
			Engine.RunFrame();
			Thread.Sleep(5);
		}
	}

	public static int Count(this MyPlayer player, string itemName)
	{
		// Sums over every stack of that name.
		return player.items.GetItemsWithName(itemName).Sum(i => i.itemCount);
	}

	public static PlayerItemsTemplate Item(this MyPlayer player, string itemName)
	{
		return player.items.GetItemWithName(itemName);
	}

	public static double Progress(string achievementId)
	{
		PlayGamesService.Achievement achievement;
		// An achievement never reported reads 0.
		return PlayGamesService.Achievements.TryGetValue(achievementId, out achievement) ? achievement.percentCompleted : 0;
	}
}

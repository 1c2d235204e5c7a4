using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (singletons, PlayerPrefs), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
	/// <summary>Points saves and PlayerPrefs at an empty folder.</summary>
	public static void Fresh()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "survival-tests", Guid.NewGuid().ToString("N"));
	}

	public static void RunFramesUntil(Func<bool> done)
	{
		DateTime until = DateTime.UtcNow.AddSeconds(10);
		while (!done())
		{
			Assert.True(DateTime.UtcNow < until, "timed out waiting for frames");
			Engine.RunFrame();
			Thread.Sleep(5);
		}
	}
}

/*
 * Tests GPGSLogin against the PlayGamesService double, which the tests seed with scores, total
 * steps and achievement steps. Each test begins with World.Fresh. It then signs in through
 * World.SignIn, or by adding the component and letting World.Settle run frames. It sets stats or
 * calls achievement methods, then reads back the service's scores and steps and World.Progress.
 * Several checks call again after a first round to show what is sent only once.
 */
using System.Collections.Generic;
using StandIns;
using UnityEngine;
using Xunit;

public class GPGSLoginTests
{
	[Fact]
	public void FirstSignInRestoresFromTheServiceAndCountsTheLaunch()
	{
		World.Fresh();
		// The service is seeded before the component exists, so the first sign-in has something to
		// restore.
		PlayGamesService.Scores["CgkI3Lj26q8UEAIQAg"] = 7;
		PlayGamesService.Find("CgkI3Lj26q8UEAIQCA").percent = 100;
		PlayGamesService.SetTotalSteps("CgkI3Lj26q8UEAIQCg", 5);
		PlayGamesService.Achievements["CgkI3Lj26q8UEAIQCg"].steps = 3;
		bool? signedIn = null;
		SystemEvents.OnGPGSLogin += result => signedIn = result;
		new GameObject("GPGSLogin").AddComponent<GPGSLogin>();
		World.Settle();
		Assert.True(signedIn);
		Assert.Equal(7, GPGSLogin.Deads);
		Assert.Equal(2, GPGSLogin.LaunchGame);
		Assert.Equal(3, GPGSLogin.TameAnimals);
		// Restoring TameAnimals from the service's 3 steps must not send steps back, so the
		// service still holds 3.
		Assert.Equal(3, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQCg"].steps);
		Assert.Equal(100, World.Progress("CgkI3Lj26q8UEAIQBw"));

		// The service now holds 9, yet Deads stays 7, while LaunchGame goes from 2 to 3: a sign-in
		// after the first counts the launch but restores nothing.
		PlayGamesService.Scores["CgkI3Lj26q8UEAIQAg"] = 9;
		World.SignIn();
		Assert.Equal(7, GPGSLogin.Deads);
		Assert.Equal(3, GPGSLogin.LaunchGame);
	}

	[Fact]
	public void FailedSignInCountsNothing()
	{
		World.Fresh();
		PlayGamesService.SignInFails = true;
		World.SignIn();
		Assert.False(GPGSLogin.authenticated);
		Assert.Equal(0, GPGSLogin.LaunchGame);
		// Without a sign-in, setting a stat reports no score to the service.
		GPGSLogin.Kills = 4;
		Assert.Empty(PlayGamesService.Scores);
	}

	[Fact]
	public void StatSettersSaveAndReportScores()
	{
		World.Fresh();
		World.SignIn();
		GPGSLogin.Kills = 4;
		// 5000000000 exceeds int's 2147483647, so both the stat and the reported score must keep
		// the full long.
		GPGSLogin.TimeM = 5000000000L;
		Assert.Equal(4, PlayGamesService.Scores["CgkI3Lj26q8UEAIQAw"]);
		Assert.Equal(5000000000L, GPGSLogin.TimeM);
		Assert.Equal(5000000000L, PlayGamesService.Scores["CgkI3Lj26q8UEAIQBQ"]);
	}

	[Fact]
	public void IncrementSendsOnlyTheDeltaAndPaysTheRewardOnce()
	{
		World.Fresh();
		World.SignIn();
		PlayGamesService.SetTotalSteps("CgkI3Lj26q8UEAIQIQ", 5);
		GPGSLogin.UpdateAchivmentResourcesTypeCount(9, 3);
		World.Settle();
		Assert.Equal(3, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQIQ"].steps);
		// The service's steps are reset to 0 for this achievement. The next call, going from 3 to
		// 7, leaves it at 2, not at the 4 of the difference or the full 7, while the 50-step
		// achievement gets all 7.
		PlayGamesService.Achievements["CgkI3Lj26q8UEAIQIQ"].steps = 0;
		PlayGamesService.SetTotalSteps("CgkI3Lj26q8UEAIQJA", 50);
		GPGSLogin.UpdateAchivmentResourcesTypeCount(9, 7);
		World.Settle();
		Assert.Equal(7, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQJA"].steps);
		Assert.Equal(2, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQIQ"].steps);
		Assert.Equal(2, Balance.Get(Currency.CRYSTAL_EGG));
		// Repeating the count and calling for type 4 pays no second reward and leaves the other
		// achievement at 0.
		GPGSLogin.UpdateAchivmentResourcesTypeCount(9, 9);
		GPGSLogin.UpdateAchivmentResourcesTypeCount(4, 50);
		World.Settle();
		Assert.Equal(2, Balance.Get(Currency.CRYSTAL_EGG));
		Assert.Equal(0, World.Progress("CgkI3Lj26q8UEAIQIg"));
	}

	[Fact]
	public void UnlockAchievementsAreSentUntilConfirmed()
	{
		World.Fresh();
		World.SignIn();
		GPGSLogin.UpdateAchivmentKillsThisBow();
		GPGSLogin.UpdateAchivmentSetSavePoint();
		GPGSLogin.UpdateAchivmentGetDamage();
		World.Settle();
		Assert.Equal(100, World.Progress("CgkI3Lj26q8UEAIQDw"));
		Assert.Equal(100, World.Progress("CgkI3Lj26q8UEAIQEw"));
		Assert.Equal(100, World.Progress("CgkI3Lj26q8UEAIQEQ"));
		// With the service's record wiped, a confirmed unlock is not sent again, so progress reads
		// 0.
		PlayGamesService.Achievements.Clear();
		GPGSLogin.UpdateAchivmentKillsThisBow();
		Assert.Equal(0, World.Progress("CgkI3Lj26q8UEAIQDw"));
	}

	[Fact]
	public void CountersFeedTheirAchievements()
	{
		MyPlayer player = World.Fresh();
		World.SignIn();
		// A total of 100 steps per achievement keeps these increments from completing any of them.
		foreach (string id in new[] { "CgkI3Lj26q8UEAIQCg", "CgkI3Lj26q8UEAIQCw", "CgkI3Lj26q8UEAIQHw", "CgkI3Lj26q8UEAIQFQ", "CgkI3Lj26q8UEAIQFg", "CgkI3Lj26q8UEAIQGw", "CgkI3Lj26q8UEAIQGg", "CgkI3Lj26q8UEAIQDQ" })
			PlayGamesService.SetTotalSteps(id, 100);
		GPGSLogin.NewTameAnimals(5);
		World.Settle();
		GPGSLogin.NewTameAnimals(5);
		GPGSLogin.ShootCount = 3;
		GPGSLogin.Kills++;
		GPGSLogin.Kills++;
		GPGSLogin.Day = 5;
		player.AddItem("Leaf", 50);
		World.Settle();
		player.AddItem("Berries", 10);
		World.Settle();
		Assert.Equal(100, World.Progress("CgkI3Lj26q8UEAIQCQ"));
		Assert.Equal(2, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQCg"].steps);
		Assert.Equal(1, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQCw"].steps);
		Assert.Equal(3, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQHw"].steps);
		Assert.Equal(2, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQDQ"].steps);
		Assert.Equal(5, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQFg"].steps);
		Assert.Equal(5, PlayGamesService.Scores["CgkI3Lj26q8UEAIQAQ"]);
		Assert.Equal(40, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQGw"].steps);
		Assert.Equal(10, PlayGamesService.Achievements["CgkI3Lj26q8UEAIQGg"].steps);
	}

	[Fact]
	public void BuilderNeedsBaseVariantAndFinalBlock()
	{
		MyPlayer player = World.Fresh();
		World.SignIn();
		Vector3 pos = new Vector3(50, 0, 50);
		player.AddItem("WoodFloor", 1);
		player.AddItem("WoodRoof", 1);
		player.BuildingSpawn(2000100, 1, pos, 0);
		player.BuildingSpawn(2000108, 2, pos, 0);
		// The check runs before the third block is placed and gives no progress. Only the second
		// check, after that block exists, completes the achievement.
		GPGSLogin.UpdateAchivmentBuilder(pos);
		player.AddItem("WoodWall", 1);
		player.BuildingSpawn(2000105, 3, pos, 0);
		World.Settle();
		Assert.Equal(0, World.Progress("CgkI3Lj26q8UEAIQIA"));
		GPGSLogin.UpdateAchivmentBuilder(pos);
		World.Settle();
		Assert.Equal(100, World.Progress("CgkI3Lj26q8UEAIQIA"));
	}

	[Fact]
	public void ShowingTheBoardsNeedsSignIn()
	{
		World.Fresh();
		PlayGamesService.SignInFails = true;
		World.SignIn();
		// The UI record is cleared after the failed sign-in, so only later calls show up. Sign-in
		// is then allowed to succeed.
		PlayGamesService.ShownUI = null;
		PlayGamesService.SignInFails = false;
		// While signed out, this shows nothing at once; after frames run, the player is signed in.
		GPGSLogin.ShowLeaderboardUI();
		Assert.Null(PlayGamesService.ShownUI);
		World.Settle();
		Assert.True(GPGSLogin.authenticated);
		new GPGSLogin().BtnShowLeaderboardUI();
		Assert.Equal("leaderboards", PlayGamesService.ShownUI);
		new GPGSLogin().BtnShowAchivmentUI();
		Assert.Equal("achievements", PlayGamesService.ShownUI);
	}
}

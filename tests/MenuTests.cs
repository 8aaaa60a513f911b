/*
 * Checks the menu scene through Play. Start overwrites the prefs file with the given "key type
 * value" lines and boots the game. Each Run feeds text commands such as send, wait, key and show,
 * and returns what the game printed. The assertions read that text, the saved prefs, object
 * positions and active flags, so each test begins with Start. LANG is process-wide, so the
 * Japanese test puts it back afterwards; the assembly turns off parallel tests, so no other test
 * runs while it is changed.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
	[Fact]
	public void MenuShowsStagesLocksCompletionAndHidesIconAds()
	{
		// Stages 1 and 2 are cleared but only stage 1 has its item. Stage 1's score reads
		// Complete! and stage 2's stays empty.
		var started = Start("StageClear1 int 1", "Item1 int 1", "StageClear2 int 1");
		var shown = Run("wait 2", "show");
		Assert.Contains("EasyWebview.HideIconAd(GameOvericonBanner1)", started);
		Assert.Contains("Stage1Label: Stage 1\nStage1Score: Complete!\nStage2Label: Stage 2\nStage2Score: \n", shown);
		Assert.Contains("Stage16Label: Stage 16", shown);
		// Locks 2 and 3 are hidden because the stage before each is cleared. Lock4 stays, since
		// StageClear3 was never set.
		Assert.False(Find("Lock2").activeSelf);
		Assert.False(Find("Lock3").activeSelf);
		Assert.True(Find("Lock4").activeSelf);
		Assert.True(BGM.musicAudio.volume <= 0);
	}

	[Fact]
	public void MenuTextsAreJapaneseUnderJapaneseLanguage()
	{
		var language = Environment.GetEnvironmentVariable("LANG");
		Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
		try
		{
			Start();
			var shown = Run("show");
			Assert.Contains("Stage1Label: ステージ 1", shown);
			Assert.Contains("PlayLabel: ステージセレクト", shown);
			Assert.Contains("RecommendLabel: おすすめアプリ", shown);
		}
		finally
		{
			// A null saved value removes the variable again.
			Environment.SetEnvironmentVariable("LANG", language);
		}
	}

	[Fact]
	public void StageSelectionAndGotoMenuSlideTheButtonGroups()
	{
		Start();
		Run("send Menu StageSelection", "wait 1");
		// After a second of sliding, the main buttons sit at x -1.5 and the stage buttons at 0.
		// GotoMenu moves them back to 0 and 1.5.
		Assert.Equal(-1.5f, At("MainMenuButtons").x, 3);
		Assert.Equal(0, At("StageButtons").x, 3);
		Run("send Menu GotoMenu", "wait 1");
		Assert.Equal(0, At("MainMenuButtons").x, 3);
		Assert.Equal(1.5f, At("StageButtons").x, 3);
	}

	[Fact]
	public void GotoStageOpensPlayWithItsLabelLifeAndTraps()
	{
		Start("StageClear3 int 1");
		var shown = Run("send Menu GotoStage4", "wait 0.5", "show");
		Assert.Contains("StageLabel: Stage : 4", shown);
		Assert.Contains("LifeSlider: slider 1", shown);
		Assert.Contains("reload=1", Run("prefs"));
		Assert.False(Find("Background").activeSelf);
		Assert.True(Find("Spike1").activeSelf);
		Assert.False(Find("Spike3").activeSelf);
		Assert.NotEqual(-0.4f, At("Spike1").x, 3);
	}

	[Fact]
	public void EachStageOpensOnlyAfterTheOneBeforeIsCleared()
	{
		Start();
		Run("send Menu GotoStage2", "wait 0.5");
		// Without StageClear1 the stage stays locked: no Stage pref is written and the menu
		// background remains.
		Assert.DoesNotContain("Stage=", Run("prefs"));
		Assert.True(Find("Background").activeSelf);
		// Setting this mid-run unlocks stage 2 but not stage 3.
		PlayerPrefs.SetInt("StageClear1", 1);
		Run("send Menu GotoStage3", "wait 0.5");
		Assert.DoesNotContain("Stage=", Run("prefs"));
		Run("send Menu GotoStage2", "wait 0.5");
		Assert.Contains("StageLabel: Stage : 2", Run("show"));
	}

	[Fact]
	public void OpenCollectionBlocksTheOtherMenuActionsUntilClosed()
	{
		Start();
		Run("send Menu ShowCollection", "wait 1.5");
		Assert.Equal(0, At("CollectionPanel").y, 3);
		var blocked = Run("send Menu ShowLeaderboard", "send Menu MoreGames", "send Menu Recommend", "send Menu StageSelection", "wait 1");
		// While the collection is open, all four actions print nothing and the buttons do not
		// slide.
		Assert.Equal("", blocked);
		Assert.Equal(0, At("MainMenuButtons").x, 3);
		Run("send Menu CloseCollection", "wait 1.5");
		Assert.Equal(2.5f, At("CollectionPanel").y, 3);
		Assert.Equal("Ranking.ShowRanking()\n", Run("send Menu ShowLeaderboard"));
	}

	[Fact]
	public void MenuButtonsAndBackKeyReachTheServices()
	{
		Start();
		var output = Run("send Menu ShowLeaderboard", "send Menu MoreGames", "send Menu Recommend", "key escape 1");
		Assert.Equal("Ranking.ShowRanking()\nBinding.showMoreGames()\nBinding.showRecommend()\nBinding.showBackKeyAd()\n", output);
	}

	[Fact]
	public void QuittingPausingAndRefocusingResetReloadAndTheBackKeyLatch()
	{
		Start("StageClear1 int 1");
		Run("send Menu GotoStage1", "wait 0.5", "send Menu OnApplicationPause true");
		Assert.Contains("reload int 0", Saved);
		var resumed = Run("send Menu OnApplicationPause false", "key escape", "wait 0.5");
		Assert.DoesNotContain("showBackKeyAd", resumed);
		Assert.Contains("DestroyScriptableTimelinePlayer", resumed);
		Run("send Menu GotoStage2", "wait 0.5", "quit");
		Assert.Contains("reload int 0", Saved);
		Assert.Contains("Stage int 2", Saved);
		Start();
		// Of three escapes, only the first and the one after regaining focus ask for the ad, so
		// the count is 2. A second escape in a row stays latched off until OnApplicationFocus
		// true.
		var output = Run("key escape", "key escape", "send Menu OnApplicationFocus true", "key escape");
		Assert.Equal(2, output.Split("Binding.showBackKeyAd()").Length - 1);
	}

	[Fact]
	public void OneMusicPlaysTheStagesClipAcrossReloads()
	{
		// Each start boots with reload 1, and the music must already play this stage's clip at
		// volume 0.3.
		foreach (var (stage, clip) in new[] { (0, "BGM1"), (3, "BGM1"), (4, "BGM2"), (11, "BGM2"), (12, "BGM3") })
		{
			Start("Stage int " + stage, "reload int 1");
			Run("wait 0.5");
			Assert.Equal(clip, BGM.musicAudio.clip.name);
			Assert.True(BGM.musicAudio.isPlaying);
			Assert.Equal(0.3f, BGM.musicAudio.volume, 3);
		}
		// After five starts only one BGM object exists.
		Assert.Single(Engine.Objects, o => o.name == "BGM");
	}
}

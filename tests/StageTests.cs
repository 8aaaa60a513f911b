/*
 * Tests play inside a stage: grabbing, what each trap costs, game over, the chest, clearing with
 * its time, score and item roll, and the buttons afterwards. Life is read from LifeSlider and
 * starts at 1. Grabs(n) taps and then waits two seconds, n times over. Most tests open a stage
 * with send Menu GotoStageN and wait for it to load before acting.
 */
using UnityEngine;
using Xunit;
using static Play;

public class StageTests
{
	[Fact]
	public void GrabSendsTheHandUpAndBackCountsACoinAndFreezesTraps()
	{
		Start("StageClear3 int 1");
		// Tap 50 leaves the hand at its rest height, y -0.32; only the tap 400 below raises it.
		Run("send Menu GotoStage4", "wait 0.5", "tap 50", "wait 0.3");
		Assert.Equal(-0.32f, At("Hand").y, 3);
		Run("tap 400", "wait 0.3");
		Assert.True(At("Hand").y > -0.2f);
		float spike = At("Spike1").x;
		Run("wait 0.5");
		// While the hand is up, the traps hold still: Spike1 keeps its x and the LeftPincho
		// animation runs at speed 0.
		Assert.Equal(spike, At("Spike1").x, 4);
		Assert.Equal(0, Get<Animation>("LeftPincho")["Up Down"].speed);
		Run("wait 1.2");
		Assert.Equal(-0.32f, At("Hand").y, 3);
		Assert.NotEqual(spike, At("Spike1").x, 4);
		// Back at rest after 1.2 s, the spike moves again and the coin texture shows the grab was
		// counted.
		Assert.Equal("Coin2", Get<Renderer>("Coin").material.mainTexture.name);
	}

	[Theory]
	[InlineData(1, "pinchos", 0.7f)]
	[InlineData(4, "Spike1", 0.8f)]
	[InlineData(12, "Saw", 0.5f)]
	[InlineData(16, "FinalObj1", 0.7f)]
	public void EachTrapCostsItsShareOfLifeAndKnocksTheHandBack(int stage, string trap, float life)
	{
		Start(AllCleared());
		Run("send Menu GotoStage" + stage, "wait 0.5", "tap 400", "wait 0.3");
		if (trap == "Saw")
			Find("Saw").transform.localPosition = new Vector3(-0.3f, 0.58f, 0);
		Run("hit Hand " + trap, "wait 1.2");
		// Life left after one hit from a full 1; for example, pinchos on stage 1 cost 0.3.
		Assert.Equal(life, Life, 3);
		Assert.Equal(-0.32f, At("Hand").y, 3);
	}

	[Fact]
	public void SawInItsCentreBandAndSpinnersCostNothing()
	{
		Start(AllCleared());
		Run("send Menu GotoStage12", "wait 0.5");
		Find("Saw").transform.localPosition = new Vector3(0, 0.58f, 0);
		Run("hit Hand Saw", "wait 1.2");
		Assert.Equal(1, Life);
		Assert.Null(Get<AudioSource>("Hand").clip);
		Run("send Menu GotoStage10", "wait 7.5", "hit Hand Spinning(Clone)", "wait 0.5");
		Assert.Equal(1, Life);
		Assert.Equal("Damage", Get<AudioSource>("Hand").clip.name);
	}

	[Fact]
	public void ZeroLifeShowsTheGameOverPanelAndItsButtonsAfterTheSound()
	{
		Start();
		Run("send Menu GotoStage1", "wait 0.5");
		for (int i = 0; i < 3; i++)
			Run("hit Hand pinchos", "wait 1.2");
		Run("hit Hand pinchos", "wait 0.3");
		Assert.True(Find("GameOverPanel").activeSelf);
		// The panel opens at once and the music stops. Its retry button appears only after a
		// further 0.8 s.
		Assert.False(Find("GameOverRetryButton").activeSelf);
		Assert.False(BGM.musicAudio.isPlaying);
		Run("wait 0.8");
		Assert.True(Find("GameOverRetryButton").activeSelf);
		Assert.Equal(1, Find("GameOverPanel").transform.localScale.x, 3);
	}

	[Fact]
	public void ChestPaysACoinWhenOpenAndCostsLifeWhenShut()
	{
		Start("StageClear2 int 1");
		Run("send Menu GotoStage3", "wait 0.5");
		Assert.Equal(-1, Get<HingeJoint>("ChestTop").axis.x);
		Run("tap 400");
		// The lid is set during the grab. Turned to -90 it is open, and the grab pays the coin
		// without harm; shut at 0 it costs 0.1 and pays no further coin.
		Find("ChestTop").transform.localRotation = Quaternion.Euler(-90, 0, 0);
		Run("wait 2");
		Assert.Equal(1, Life);
		Assert.Equal("Coin2", Get<Renderer>("Coin").material.mainTexture.name);
		Run("tap 400");
		Find("ChestTop").transform.localRotation = Quaternion.Euler(0, 0, 0);
		Run("wait 2");
		Assert.Equal(0.9f, Life, 3);
		Assert.Equal("Coin2", Get<Renderer>("Coin").material.mainTexture.name);
	}

	[Fact]
	public void ClearingAStageSavesItTimesItSendsTheScoreAndWinsTheItem()
	{
		Start();
		Run("send Menu GotoStage1", "wait 0.5");
		var output = Grabs(12);
		Assert.True(Find("Orb").activeSelf);
		output += Grabs(1) + Run("wait 8");
		var shown = Run("show");
		Assert.Contains("ClearLabel: Stage 1 Clear!", shown);
		// The \\n pairs match literal backslash-n text in the label, and \1 requires the high
		// score to equal this first clear time.
		Assert.Matches(@"ScoreLabel: Clear time\\n\\n(\d+\.\d+)sec\\n\\n\\nHighscore\1sec", shown);
		Assert.Matches(@"Ranking.SendScore\(1, \d+\.\d+\)", output);
		Assert.Contains("Item1 int 1", Saved);
		Assert.Contains("StageClear1 int 1", Saved);
		Assert.Contains("TimeStage1 float", Saved);
		Assert.Equal("item1", Get<UISprite>("ItemSprite").spriteName);
		Assert.Equal(255, Collection.items[0].color.r);
		// The collection panel slides in to y 0, and the first item's slot turns to colour r 255.
		Assert.Equal(0, At("CollectionPanel").y, 3);
	}

	[Theory]
	[InlineData("1", "Highscore1sec", "TimeStage1=1\n")]
	[InlineData("999", "Highscore2", "TimeStage1=2")]
	public void BestTimeIsKeptWhenSlowerAndReplacedWhenFaster(string best, string label, string saved)
	{
		// A best of 1 second beats the run and is kept. A best of 999 is beaten and replaced by
		// the run's time, which starts with 2.
		Start("TimeStage1 float " + best, "Item1 int 1");
		Run("send Menu GotoStage1", "wait 0.5");
		Grabs(12);
		Run("wait 2");
		Assert.Contains(label, Get<UILabel>("ScoreLabel").text);
		Assert.Contains(saved, Run("prefs"));
		Assert.True(Find("MenuButton").activeSelf);
	}

	[Fact]
	public void ItemRollIsLostWhenTheRollReachesTheLifeLeft()
	{
		Start();
		Run("send Menu GotoStage1", "wait 0.5", "hit Hand pinchos", "wait 1.2", "hit Hand pinchos", "wait 1.2");
		// Two hits leave life at 0.4. Seed 2 fixes the roll so that it reaches that value, and the
		// item is lost while the next stage still opens.
		UnityEngine.Random.seed = 2;
		Grabs(13);
		Run("wait 8");
		Assert.Equal("item0", Get<UISprite>("ItemSprite").spriteName);
		Assert.DoesNotContain("Item1", Saved);
		Assert.True(Find("NextStageButton").activeSelf);
		Assert.Equal(0, Collection.items[0].color.r);
	}

	[Fact]
	public void RetryMainMenuEscapeNextStageAndCloseCollectionAfterPlay()
	{
		Start();
		// CloseCollection is sent to Hand here; afterwards the menu and next-stage buttons show
		// and the panel rests at y 2.5.
		Run("send Menu GotoStage1", "wait 0.5", "send Hand CloseCollection", "wait 1.5");
		Assert.True(Find("MenuButton").activeSelf);
		Assert.True(Find("NextStageButton").activeSelf);
		Assert.Equal(2.5f, At("CollectionPanel").y, 3);
		Assert.Contains("EasyWebview.AddIconWebRect(", Run("send Menu Retry", "wait 0.5"));
		Assert.Contains("StageLabel: Stage : 1", Run("show"));
		Run("send Menu NextStage", "wait 0.5");
		Assert.Contains("StageLabel: Stage : 2", Run("show"));
		Run("send Menu MainMenu", "wait 0.5");
		Assert.True(Find("Background").activeSelf);
		Assert.Contains("reload int 0", Saved);
		// Escape during a stage returns to the menu.
		Run("send Menu Retry", "wait 0.5", "key escape", "wait 0.5");
		Assert.True(Find("Background").activeSelf);
	}
}

/*
 * Tests the moving objects of later stages: drifting barrels and spinners, breakable barrels and
 * their fragments, and the saw, floor, ball and crate. Each test starts with every stage cleared
 * so any stage opens, then advances time with wait commands and checks positions, components and
 * sounds.
 */
using UnityEngine;
using Xunit;
using static Play;

public class ObjectTests
{
	[Fact]
	public void BarrelsAndSpinnersSpawnDriftFreezeWithTheGrabAndVanishOffScreen()
	{
		Start(AllCleared());
		Run("send Menu GotoStage10", "wait 5.5");
		var barrel = Find("Barrel(Clone)");
		float x = barrel.transform.position.x;
		Run("wait 0.3", "tap 400", "wait 0.5");
		// x is read before the assignment, so this compares the old position with the new one and
		// keeps the new one for the next check.
		Assert.NotEqual(x, x = barrel.transform.position.x, 3);
		Run("wait 0.5");
		// Half a second into the grab, the barrel has not moved.
		Assert.Equal(x, barrel.transform.position.x, 4);
		Run("wait 2");
		Assert.NotEqual(x, barrel.transform.position.x, 3);
		Run("wait 1.5");
		var spinner = Find("Spinning(Clone)");
		Assert.NotNull(spinner);
		spinner.transform.position = new Vector3(2, 0, 0);
		Run("wait 0.1");
		// Pushed to x 2, the spinner is gone within 0.1 s. The == null check is true for a
		// destroyed object.
		Assert.True(spinner == null);
	}

	[Fact]
	public void BarrelsBreakOnTheHandOrAHardBumpIntoFragmentsThatAreRemoved()
	{
		Start(AllCleared());
		Run("send Menu GotoStage8", "wait 5.5", "bump Barrel(Clone) 3", "wait 0.1");
		var barrel = Find("Barrel(Clone)");
		Assert.NotNull(barrel.transform.FindChild("object"));
		// The bump of 3 left the barrel whole. A hit from the hand breaks it and still leaves life
		// at 1.
		Run("hit Hand Barrel(Clone)", "wait 0.1");
		Assert.Equal(1, Life);
		Assert.Equal("Barrel", Get<AudioSource>("Hand").clip.name);
		Assert.Null(barrel.transform.FindChild("object"));
		var piece = Find("Fragments(Clone)").transform.FindChild("fragments").FindChild("Piece1");
		Run("wait 1.2");
		Assert.Null(piece.GetComponent(typeof(Collider)));
		Assert.NotNull(piece.GetComponent(typeof(Rigidbody)));
		Run("wait 0.5");
		Assert.Null(piece.GetComponent(typeof(Rigidbody)));
		Run("wait 0.5");
		Assert.True(barrel == null && piece == null);
		Run("send Menu GotoStage8", "wait 5.5");
		barrel = Find("Barrel(Clone)");
		Get<BreakableObject>("Barrel(Clone)").waitForDestroy = 3;
		// With waitForDestroy at 3, a bump of 6 breaks the barrel. The barrel and its fragments
		// remain at 2.5 s and are gone by 3.1 s.
		Run("bump Barrel(Clone) 6", "wait 2.5");
		Assert.Null(barrel.transform.FindChild("object"));
		Assert.NotNull(Find("Fragments(Clone)"));
		Run("wait 0.6");
		Assert.True(barrel == null && Find("Fragments(Clone)") == null);
	}

	[Fact]
	public void SawBladeTurnsFloorPainsOnceBallRollsAndCrateRespawns()
	{
		Start(AllCleared());
		Assert.Equal(0.6f, Find("MainMenuButtons").transform.localScale.x, 3);
		Run("key w 1", "key d 1");
		Assert.True(At("Ball").z > 0);
		Assert.Equal(30, Find("Ball").transform.rotation.eulerAngles.y, 3);
		Run("send Crate OnMouseDown", "wait 2.1");
		Assert.Equal(-0.7f, At("Crate(Clone)").y, 1);
		Run("send Menu GotoStage12", "wait 1");
		Assert.Equal(10, Find("Blade").transform.localRotation.eulerAngles.x, 0);
		var floor = Get<AudioSource>("Floor");
		Run("send Floor PainSound");
		Assert.True(floor.isPlaying);
		Run("wait 1.1", "send Floor PainSound");
		// A second PainSound after 1.1 s plays nothing; Retry lets it play once more.
		Assert.False(floor.isPlaying);
		Run("send Menu Retry", "wait 0.5", "send Floor PainSound");
		Assert.True(Get<AudioSource>("Floor").isPlaying);
	}
}

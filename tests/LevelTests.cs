/*
 * Drives Lab_01 and Lab_10 through host commands and checks what a tapped level loads, how a
 * pointer press aims and its release fires, and how a shot bounces off the ground and ends. Each
 * test reads both the printed lines the base class collects and engine state directly, and finds
 * the live shot by the clone name "Bullet(Clone)".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : EngineTest
{
	// Lab_01 from the menu, past its start screen when wait is long enough.
	void StartLab1(string wait)
	{
		// The menu taps that follow need the menu scene, so the host is started first; a wait of
		// "1" still shows the start screen, while "3" gets past it.
		Host.Commands.Start();
		Run("tap Play", "wait 1", "tap ThemeLab", "wait 1", "tap 1", "wait " + wait);
	}

	int Count(string line)
	{
		// Matches whole lines only, so Count("ShotIcon: shot") counts one icon per printed line.
		return lines.Count(l => l == line);
	}

	static GameObject Shot()
	{
		// Gives null once no bullet is active, which is how the tests see that a shot has ended.
		return Player.ActiveObjects().FirstOrDefault(o => o.name == "Bullet(Clone)");
	}

	[Fact]
	public void TappedLevelLoadsItsFileAndShowsTheStartScreen()
	{
		StartLab1("1");
		Run("show", "list");
		Assert.Contains("scene: Level", lines);
		Assert.Contains("StartDay: Day 1", lines);
		Assert.Contains("StartBest: 0", lines);
		Assert.Equal(3, Count("ShotIcon: shot"));
		Assert.Contains("Body (3.00, -7.00, 0.00) layer 8", lines);
		Assert.Equal("Lab_01", StaticData.currentLevelName);
		Assert.Equal(3, LevelManager.shots.Length);
		Assert.Equal(new Vector3(-10f, -7f, 0f), ((PlayerCharacter)Object.FindObjectOfType(typeof(PlayerCharacter))).transform.position);
	}

	[Fact]
	public void PointerAimsAndReleaseFiresTheNextShot()
	{
		StartLab1("3");
		Run("down -14 6", "move -14 6");
		Vector3 muzzle = ReticleController.activeWeapon.muzzle.position;
		Assert.Equal(new Vector3(-14f, 6f, 0f), ReticleController.instance.reticle.position);
		LineRenderer laser = Object.FindObjectsOfType(typeof(LineRenderer)).Cast<LineRenderer>().First(l => l.enabled && l.positions[0] == muzzle);
		// The enabled laser starting at the muzzle must point within 0.1 degrees of the
		// muzzle-to-reticle direction.
		Assert.True(Vector3.Angle(laser.positions[1] - muzzle, new Vector3(-14f, 6f, 0f) - muzzle) < 0.1f);
		// Each arm's elbow bends so the forearm (0.4) reaches its hand on the grip.
		PlayerArms arms = (PlayerArms)Object.FindObjectOfType(typeof(PlayerArms));
		foreach (IK3Point arm in new[] { arms.leftArm, arms.rightArm })
			Assert.Equal(0.4f, Vector3.Distance(arm.middleJoint.position, arm.endJoint.position), 3);

		Run("up");
		Vector3 start = Shot().transform.position;
		Assert.True((start - muzzle).magnitude < 1f);
		Run("wait 0.3");
		Assert.True(Shot().transform.position.y > start.y + 3f);
		Assert.True(ReticleController.activeWeapon.anims.IsPlaying("draw"));
		Run("wait 2", "show");
		Assert.Null(Shot());
		Assert.Contains("projectile escaped!", lines);
		// One shot has been spent, so the three icons seen at the start are now two.
		Assert.Equal(2, Count("ShotIcon: shot"));
	}

	[Fact]
	public void ShotBouncesOffTheGroundAndEndsAfterItsLastBounce()
	{
		StartLab1("3");
		Run("down -6 -7", "up", "wait 0.25");
		Assert.True(Shot().GetComponent<Rigidbody>().velocity.y > 0f);
		Assert.NotNull(GameObject.Find("Ricochet(Clone)"));
		Run("wait 2");
		// The collected lines are never cleared, so this count still being 1 at the end of the
		// test shows that none of the later shots printed another escape line.
		Assert.Equal(1, Count("projectile escaped!"));

		// Lab_10: off the ground, under the merged platform and down again, each bounce counted once.
		Open(10);
		Run("down -6 -7", "up", "wait 0.6");
		Assert.True(Shot().GetComponent<Rigidbody>().velocity.y < 0f);
		Run("wait 0.5");
		Assert.Null(Shot());

		// With one bounce allowed the ground ends the shot.
		LevelManager.nextShot.maxBounceCount = 1;
		Run("down -6 -7", "up", "wait 0.25");
		Assert.Null(Shot());
		Run("wait 2");
		Assert.Equal(1, Count("projectile escaped!"));
	}
}

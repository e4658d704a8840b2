/*
 * Checks the destructible and chain-reaction objects across Lab_02 to Lab_08: walls, cubes, ball
 * stacks and snowmen breaking, barrels and dynamite exploding, fire spreading, and multi and
 * flaming shots. Each test opens a level, fires with a pointer press and release, waits, and then
 * counts or locates objects by name through the host's list output.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectsTests : EngineTest
{
	// Positions `list` prints for objects of that name.
	List<Vector3> Listed(string name)
	{
		// Only the lines printed by this list call are parsed, because the count is taken before
		// it runs.
		int from = lines.Count;
		Run("list");
		return lines.Skip(from).Where(l => l.StartsWith(name + " (")).Select(l =>
		{
			// A line such as "Body (3.00, -7.00, 0.00) layer 8" yields (3, -7, 0). Requiring name
			// + " (" keeps "DestructibleCube" from matching "DestructibleCube_19". The z value is
			// dropped.
			string[] p = l.Substring(name.Length + 2, l.LastIndexOf(")") - name.Length - 2).Split(", ");
			return new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), 0f);
		}).ToList();
	}

	[Fact]
	public void ShotsBreakWallsCubesSnowmenAndBallStacks()
	{
		// Lab_02's cube is 2.5 wide: a size that is no whole number loads too.
		Open(2);
		Run("down -1 -4.5", "up", "wait 2");
		List<Vector3> blocks = Listed("DestructibleBlock");
		Assert.Equal(3, blocks.Count);
		Assert.Contains(blocks, b => b.y < -4.3f && b.y > -4.7f);
		Assert.Equal(3, Listed("Piece1").Count(p => p.x > 0f) + Listed("Piece2").Count(p => p.x > 0f) + Listed("Piece3").Count(p => p.x > 0f));
		Run("down -5 -6.5", "up", "wait 1");
		Assert.True(Listed("DestructibleCube")[0].x > -4f);
		Assert.NotEmpty(Listed("DestructibleCube_19"));
		// Every pooled cube the manager hands out is in play.
		var taken = (System.Collections.ICollection)typeof(DestructionManager).GetField("activeCubes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		Assert.NotEmpty(taken);
		// The number of cubes handed out must equal the number of active cubes in the scene.
		Assert.Equal(taken.Count, Player.ActiveObjects().Count(o => o.name.StartsWith("DestructibleCube_")));

		Open(3);
		Run("down -6 -6", "up", "wait 1");
		Assert.True(Listed("Ball2")[0].x > -5f);
		Assert.Null(Object.FindObjectOfType(typeof(BallStack)));
		Run("down 0 -5", "up", "wait 1");
		Assert.Null(Object.FindObjectOfType(typeof(Snowman)));
		Assert.True(Listed("SnowBase")[0].x > 0.2f);
	}

	[Fact]
	public void BarrelsChainShieldsBreakAndDynamiteBlowsAfterItsSparks()
	{
		Open(4);
		Run("down -4 -6", "up", "wait 1");
		Assert.Empty(Listed("ExplosiveBarrel"));
		// The chained barrels left exactly one ragdoll.
		Assert.Single(Listed("Ragdoll"));
		Run("down 5 -6.5", "up", "wait 1.5");
		Assert.Empty(Listed("DestructibleSheild"));
		Assert.True(Listed("Debris")[0].y < -6f);
		Run("down 7 -6.5", "up", "wait 1");
		Assert.Equal(3, Listed("Ragdoll").Count);
		Assert.True(LevelManager.winner);

		Open(5);
		Run("down -4 -6.3", "up", "wait 1");
		// Pressed down by the shot, the trigger sits at y = -6.7 while the dynamite has not yet
		// gone off.
		Assert.Equal(-6.7f, Listed("Trigger")[0].y, 2);
		Assert.NotEmpty(Listed("Dynamite"));
		Assert.Empty(Listed("Ragdoll"));
		Run("wait 2");
		Assert.Empty(Listed("Dynamite"));
		Assert.Equal(2, Listed("Ragdoll").Count);
	}

	[Fact]
	public void FireSpreadsThroughHayAndLightsTheCannonsFuse()
	{
		Open(6);
		Run("down -2 -6", "up", "wait 0.3");
		Assert.Single(Listed("flame"));
		Run("wait 0.6");
		Assert.Equal(2, Listed("flame").Count);
		Run("wait 1.5");
		Assert.NotEmpty(Listed("ExplosiveBarrel"));
		Run("wait 2.5");
		Assert.Empty(Listed("HayBale"));
		Assert.Empty(Listed("ExplosiveBarrel"));
		Assert.Single(Listed("Ragdoll"));

		Open(7);
		Run("down -6.5 -4", "up", "wait 0.3");
		Assert.Empty(Listed("Ragdoll"));
		// The barrel is still in place 0.3 s after the shot; by 1.8 s the cannon has moved it past
		// x = 3.
		Assert.Equal(-4.22f, Listed("ExplosiveBarrel")[0].x, 2);
		Run("wait 1.5");
		Assert.True(Listed("ExplosiveBarrel")[0].x > 3f);
		Assert.Single(Listed("Ragdoll"));
		Run("wait 2");
		Assert.Equal(3, Listed("Ragdoll").Count);
		Assert.True(LevelManager.winner);
	}

	[Fact]
	public void MultiShotFansFlamingShotBurns()
	{
		Open(8);
		int burned = ProgressKeeper.zombiesBurned;
		Run("down 2.5 -5.5", "up", "wait 0.6");
		// The three pieces of the fan are counted under both the clone and the clone-of-clone
		// name.
		Assert.Equal(3, Listed("MultiShot(Clone)").Count + Listed("MultiShot(Clone)(Clone)").Count);
		Run("wait 1.4");
		Assert.Equal(2, Listed("Ragdoll").Count);
		Run("down 8 1", "up", "wait 0.3");
		Assert.NotEmpty(Listed("Flames"));
		Run("wait 1");
		Assert.Equal(burned + 1, ProgressKeeper.zombiesBurned);
		Assert.True(LevelManager.winner);
	}

	[Fact]
	public void ABarrelGoesOffTwoSecondsAfterFireAndItsNeighbourATenthOfASecondAfterTheBlast()
	{
		Open(4);
		ExplosiveBarrel[] barrels = Object.FindObjectsOfType(typeof(ExplosiveBarrel)).Cast<ExplosiveBarrel>().OrderBy(b => b.transform.position.x).ToArray();
		barrels[0].Burn();
		// At 1.9 s the burning barrel is still active; by 2.05 s it is gone and its neighbour is
		// still active; by 2.15 s the neighbour is gone too.
		Run("wait 1.9");
		Assert.True(barrels[0].gameObject.activeSelf);
		Run("wait 0.15");
		Assert.False(barrels[0].gameObject.activeSelf);
		Assert.True(barrels[1].gameObject.activeSelf);
		Run("wait 0.1");
		Assert.False(barrels[1].gameObject.activeSelf);
	}
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ObjectsBTests : EngineTest
{
	void List()
	{
		lines.Add("--");
		Run("list");
	}

	void Fire(float x, float y)
	{
		Run("down " + x + " " + y, "wait 0.1", "up", "wait 1");
	}

	// Position of the named object in the last `list`.
	Vector3 Listed(string name, int nth = 0)
	{
		int start = lines.LastIndexOf("--");
		List<string> found = lines.GetRange(start + 1, lines.Count - start - 1).FindAll(l => l.StartsWith(name + " ("));
		string[] p = found[nth].Substring(name.Length + 2, found[nth].LastIndexOf(')') - name.Length - 2).Split(", ");
		return new Vector3(float.Parse(p[0]), float.Parse(p[1]), float.Parse(p[2]));
	}

	static T Find<T>(int id) where T : LevelSaveable
	{
		return LevelReader.levelObjects[id] as T;
	}

	[Fact]
	public void SteamValveSwitchAndBrokenPipeWorkTheVents()
	{
		Open(9);
		List();
		Assert.InRange(Listed("Basketball", 1).y, -5f, -3f);
		Assert.Same(Find<SteamVent>(12), Find<SteamSwitch>(14).vent);
		Assert.Equal(12, Find<SteamSwitch>(14).GetSaveData()["vent"]);
		Fire(-6, 1);
		// On again, the vent pushes the ball inside it once, as at the start, not once more for each time it was on.
		Fire(-6, 1);
		float top = float.MinValue;
		for (int i = 0; i < 60; i++)
		{
			Run("wait 0.025");
			top = Mathf.Max(top, Find<LevelSaveable>(13).transform.position.y);
		}
		Assert.InRange(top, -3f, 0f);
		Fire(-6, 1);
		Fire(7.5f, -4.5f);
		Fire(2, -6.5f);
		Run("wait 1");
		List();
		Assert.False(Find<SteamVent>(12).on);
		Assert.False(Find<SteamPipe>(10).vent.on);
		Assert.Equal(-6.6f, Listed("Basketball").y, 1);
		Assert.Equal(-6.6f, Listed("Basketball", 1).y, 1);
		Vector3 opened = Listed("SteamVent(Clone)", 1);
		Assert.Equal(7.5f, opened.x, 2);
		SteamVent vent = System.Array.Find(Object.FindObjectsOfType(typeof(SteamVent)) as SteamVent[], v => v.transform.position.x == 7.5f);
		Assert.True(vent.on);
		Assert.Equal(-1f, vent.transform.up.x, 3);
	}

	[Fact]
	public void PlatformsMoveCarryAndMergeAndTheCageSwings()
	{
		Open(10);
		List();
		Vector3 platform = Listed("MovingPlatform"), ball = Listed("Basketball");
		Assert.Contains("_compositeCollision (0.00, 0.00, 0.00) layer 13", lines);
		Assert.DoesNotContain("Platform (2.00, -3.00, 0.00) layer 13", lines);
		Run("wait 1");
		List();
		Assert.Equal(2f, Listed("MovingPlatform").x - platform.x, 1);
		Assert.InRange(Listed("Basketball").x - ball.x, 1f, 2.5f);

		Open(11);
		List();
		Assert.InRange(Listed("Basketball").y, -4.2f, -3.8f);
		Assert.Equal(new Vector3(0f, 1f, 0f), Listed("Rail(Clone)", 2));
		Assert.Contains("SnowRamp (6.00, -7.00, 0.00) layer 13", lines);

		Open(12);
		Fire(4, -1);
		Cage cage = Find<Cage>(10);
		Assert.Equal(cage.rigidbody, Find<Zombie>(4).zombieRagdoll.GetComponent<FixedJoint>().connectedBody);
		float first = cage.transform.eulerAngles.z;
		Run("wait 0.5");
		Assert.NotEqual(first, cage.transform.eulerAngles.z);
		// It hangs at 357: its swing past 0 keeps within 40 of that, not snapped back to 317.
		Assert.InRange(Mathf.DeltaAngle(0f, cage.transform.eulerAngles.z), -40f, 40f);
	}

	[Fact]
	public void SpawnerHandsOutBallsTheCollectorFreesAndKillsTheBat()
	{
		Open(13);
		Run("wait 5");
		RecycleableObject[] balls = System.Array.FindAll(Resources.FindObjectsOfTypeAll(typeof(RecycleableObject)) as RecycleableObject[], r => r.GetInstanceID() < 0 && r.name.StartsWith("Basketball"));
		// The spawner's template and its three pooled copies, handed out again after each is freed.
		Assert.Equal(4, balls.Length);
		Assert.Contains(balls, r => !r.gameObject.activeSelf && r.transform.position.y < -5f);
		Assert.Equal(1, ProgressKeeper.batsKilled);
		Assert.Equal(1000, ScoreManager.score);
	}

	[Fact]
	public void BatsWakeFlyAndDie()
	{
		// Two seconds in, a flying bat is in the line of fire.
		Open(14, 2f);
		Fire(0, 5);
		Assert.True(Find<Bat>(12).dead);
		// The ball dropped through the sleeping bat's trigger woke it; it flies its path back and forth.
		Bat woken = Find<Bat>(10);
		Assert.True(woken.zombieSkinned.activeSelf);
		Assert.False(woken.batAsleep.gameObject.activeSelf);
		Assert.NotEqual(new Vector3(2f, 0f, 0f), woken.transform.position);
		Fire(5, -1.3f);
		Assert.True(woken.dead);
		Assert.Equal(2, ProgressKeeper.batsKilled);

		Open(15);
		Bat bat = Find<Bat>(10);
		Assert.False(bat.zombieSkinned.activeSelf);
		Fire(4, 2);
		Run("wait 1");
		Assert.True(bat.zombieSkinned.activeSelf && !bat.dead);
		Assert.NotEqual(new Vector3(4f, 1f, 0f), bat.transform.position);
		Assert.False(Find<Bat>(11).zombieSkinned.activeSelf);
	}

	[Fact]
	public void BatPathLoopsOnlyWhenItClosesAndAnEmptyOneLoads()
	{
		Bat bat = (Object.Instantiate(LevelReader.LoadPrefab("Bat")) as GameObject).GetComponent<Bat>();
		Dictionary<string, object> h = new Dictionary<string, object> { { "id", 1 }, { "pos", new List<object> { 0, 0, 0 } }, { "rot", new List<object> { 0, 0, 0, 1 } },
			{ "speed", 2 }, { "aStart", 1 }, { "wCount", 0 } };
		bat.SetData(h);
		Assert.Empty(bat.waypoints);
		h["wCount"] = 2;
		foreach (string k in new[] { "w0x", "w0y", "w0z", "w1x", "w1y", "w1z" }) h[k] = 1.5;
		bat.SetData(h);
		Assert.True(bat.circularMovement);
	}

	[Fact]
	public void CompositeCollisionDropsTheSharedEndFaces()
	{
		Open(10);
		Mesh mesh = GameObject.Find("_compositeCollision").GetComponent<MeshCollider>().sharedMesh;
		// Two boxes of 12 triangles lose the two faces where they meet.
		Assert.Equal(20 * 3, mesh.triangles.Length);
		// A width-4 platform: two end caps around one 2x tile.
		Assert.Equal(3, Find<Platform>(10).transform.childCount);
	}
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ObjectsTests
{
	readonly List<string> lines = new List<string>();

	public ObjectsTests()
	{
		Player.Reset(Directory.CreateTempSubdirectory().FullName);
		Player.Output = lines.Add;
	}

	// Opens Lab_NN as the level page does.
	void Open(int level)
	{
		Host.Commands.Start();
		StaticData.SetLevel(1, level - 1);
		Application.LoadLevel(1);
		Player.RunFrames(3);
	}

	[Fact]
	public void Scratch()
	{
		string lv = System.Environment.GetEnvironmentVariable("OAL");
		if (lv == null) return;
		foreach (string f in Directory.GetFiles("/tmp/obj/levels")) File.Copy(f, Path.Combine(System.AppContext.BaseDirectory, "Resources/LevelData", Path.GetFileName(f)), true);
		Open(int.Parse(lv));
		foreach (string c in (System.Environment.GetEnvironmentVariable("OAC") ?? "list").Split(';')) { lines.Add("> " + c); Host.Commands.Run(c); }
		File.WriteAllLines("/tmp/obj/out.txt", lines);
	}
}

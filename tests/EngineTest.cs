using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// A fresh engine on a new save folder, the lines it prints, and host commands run with no exception printed and no tap off screen.
[Collection("Engine")]
public abstract class EngineTest
{
	protected readonly string dir = Directory.CreateTempSubdirectory().FullName;
	protected readonly List<string> lines = new List<string>();

	protected EngineTest()
	{
		Player.Reset(dir);
		Player.Output = lines.Add;
	}

	protected void Run(params string[] commands)
	{
		foreach (string c in commands) Host.Commands.Run(c);
		Assert.DoesNotContain(lines, l => l.Contains("Exception") || l.EndsWith(" is not on screen"));
	}

	// Lab_01 from the menu, past its start screen.
	protected void PlayLab1()
	{
		Run("tap Play", "wait 1", "tap ThemeLab", "wait 1", "tap 1", "wait 3");
	}

	// Opens Lab_NN as its level button does, past the start screen.
	protected void Open(int level, float seconds = 3f)
	{
		if (Application.loadedLevelName != "Level") Host.Commands.Start();
		StaticData.SetLevel(1, level - 1);
		Application.LoadLevel(1);
		Player.RunSeconds(seconds);
	}
}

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
		Assert.DoesNotContain(lines, l => l.StartsWith("Exception") || l.EndsWith(" is not on screen"));
	}
}

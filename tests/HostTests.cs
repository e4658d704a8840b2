using UnityEngine;
using Xunit;

public class HostTests : EngineTest
{
	[Fact]
	public void StartsOnTheMenuAndAnswersCommands()
	{
		Host.Commands.Start();
		Assert.True(Host.Commands.Run("show # comment"));
		Assert.Contains("scene: MainMenu", lines);
		float before = Time.realtimeSinceStartup;
		Assert.True(Host.Commands.Run("wait 1"));
		Assert.InRange(Time.realtimeSinceStartup - before, 0.99f, 1.1f);
		Host.Commands.Run("fly");
		Assert.Equal("unknown command: fly", lines[lines.Count - 1]);
		Assert.False(Host.Commands.Run("quit"));
	}
}

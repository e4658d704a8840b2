using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class ControllerTests : EngineTest
{
	public ControllerTests()
	{
		Player.SetJoystick(true);
		Commands.Start();
	}

	// The stick moves the cursor 1.5 screens a second.
	void Stick(float x, float y, string seconds)
	{
		Run("axis LStick X " + x, "axis LStick Y " + y, "wait " + seconds, "axis LStick X 0", "axis LStick Y 0");
	}

	[Fact]
	public void JoystickPlaysLevelOneFromTheMenu()
	{
		MainMenu menu = (MainMenu)Object.FindObjectOfType(typeof(MainMenu));
		Stick(0, 1, "0.05");
		// The arrows, held with the cursor on them: the next theme (locked, so FIRE on it does nothing), then back.
		Run("key JoystickButton0", "wait 1");
		Stick(1, 0, "0.31");
		Run("key JoystickButton0 0.2", "wait 1");
		Stick(-1, 0, "0.31");
		Run("key JoystickButton0", "wait 1");
		Assert.Equal(1, menu.themePanel.selectedIndex);
		Assert.Equal(0, menu.levelSelectPanel.selectedIndex);
		Assert.Equal(640f, menu.movementController.transform.localPosition.y, 1);
		Stick(-1, 0, "0.31");
		Run("key JoystickButton0 0.2", "wait 1");
		Stick(1, 0, "0.31");
		Run("key JoystickButton0", "wait 1");
		Assert.Equal(1280f, menu.movementController.transform.localPosition.y, 1);
		Stick(-1, 1, "0.1");
		Stick(-1, 0, "0.15");
		Run("key JoystickButton0", "wait 3", "key JoystickButton1");
		Assert.Equal("Lab_01", StaticData.currentLevelName);
		Assert.True(InGameMenu.instance.pauseMenu.activeSelf);
		Run("wait 1", "key JoystickButton1", "wait 1", "key JoystickButton3", "wait 3");
		Assert.False(InGameMenu.instance.pauseMenu.activeSelf);
		Assert.Contains(lines, l => l.StartsWith("Flurry: gamePlayed") && l.Contains("completed=False"));
		Stick(1, 1, "0.03");
		Stick(1, 0, "0.03");
		Run("axis RT 1", "wait 0.1", "axis RT 0", "wait 3");
		Assert.True(LevelManager.winner);
	}

	// A stick moved any way ends the reload's draw at once, left and down too.
	[Fact]
	public void StickMovedLeftOrDownDrawsTheWeaponAtOnce()
	{
		PlayLab1();
		Run("wait 1");
		// Aimed high, over the zombie.
		Stick(0, 1, "0.2");
		foreach ((float x, float y) in new[] { (-1f, 0f), (0f, -1f) })
		{
			Run("axis RT 1", "wait 0.1", "axis RT 0", "wait 0.2");
			Assert.True(ReticleController.activeWeapon.anims.IsPlaying("draw"));
			Stick(x, y, "0.02");
			Assert.False(ReticleController.activeWeapon.anims.IsPlaying("draw"));
			Run("wait 1");
		}
	}

	// A button: STARTED the frame it goes down, HELD while down, ENDED the frame it comes up.
	[Fact]
	public void ButtonGivesStartedHeldEnded()
	{
		List<CommandState> seen = new List<CommandState>();
		for (int i = 0; i < 4; i++)
		{
			if (i < 2) Player.PressKey(KeyCode.JoystickButton3);
			Player.Step();
			seen.Add(InputManager.GetCommandState(Command.RESTART));
		}
		Assert.Equal(new[] { CommandState.STARTED, CommandState.HELD, CommandState.ENDED, CommandState.NONE }, seen);
	}

	// A trigger starts past 0.25 and holds until it drops to 0.1.
	[Fact]
	public void TriggerStartsPastAQuarterAndEndsBelowATenth()
	{
		List<CommandState> seen = new List<CommandState>();
		foreach (float v in new[] { 0.2f, 0.3f, 0.15f, 0.05f, 0f })
		{
			Player.SetAxis("RT", v);
			Player.Step();
			seen.Add(InputManager.GetCommandState(Command.FIRE));
		}
		Assert.Equal(new[] { CommandState.NONE, CommandState.STARTED, CommandState.HELD, CommandState.ENDED, CommandState.NONE }, seen);
	}

	// The HUD's buttons take the cursor and FIRE too (ButtonMessages): Resume, then the airstrike prompt's Yes.
	[Fact]
	public void CursorPressesTheHudButtons()
	{
		Run("tap Play", "wait 1", "tap ThemeLab", "wait 1", "tap 1", "wait 4", "key JoystickButton1", "wait 1");
		Stick(0, 1, "0.15");
		Run("key JoystickButton0", "wait 1");
		Assert.False(InGameMenu.instance.pauseMenu.activeSelf);
		Run("key JoystickButton4", "wait 1");
		Stick(-1, -1, "0.05");
		Run("key JoystickButton0", "wait 12");
		Assert.Equal(0, ProgressKeeper.airstrikes);
		Assert.Equal(1, ProgressKeeper.CurrentLevelStars());
	}
}

using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the scenes through example's builders and plays them as a player does, with example's commands.
public static class Play
{
	[ModuleInitializer]
	internal static void KeepPrefsApart()
	{
		// Set when the test assembly loads, before any test runs.
		System.Environment.SetEnvironmentVariable("LUDO3D_PREFS", Path.Combine(Path.GetTempPath(), "ludo3d-test-prefs.txt"));
	}

	public static StringWriter output;

	// the main menu of a new install, past its first run unless asked
	public static Commands Menu(bool firstRun = false, int themes = 0)
	{
		// Every test starts from an empty scene and empty PlayerPrefs.
		Host.Reset();
		PlayerPrefs.DeleteAll();
		if (!firstRun)
		{
			// This key skips the first-run language menu.
			PlayerPrefs.SetInt("Initialization", 1);
		}
		PlayerPrefs.SetInt("Themes", themes);
		Scenes.Register();
		Host.LoadScene("MainMenu");
		output = new StringWriter();
		Commands commands = new Commands(output);
		// A short wait lets the loaded scene start before the test clicks.
		commands.Run("wait 0.1");
		return commands;
	}

	// a game as StartGameMenu sets it up; the dice roll its number whenever they are thrown
	public static Commands Game(int rule, int dice, params GameRule.PlayerType[] player)
	{
		return Game(0, rule, dice, player);
	}

	public static Commands Game(int themes, int rule, int dice, GameRule.PlayerType[] player)
	{
		Commands commands = Menu(false, themes);
		GameRule setting = GameRule.CurrentRule();
		for (int i = 0; i < 4; i++)
		{
			// Players beyond the given array are None; every seat starts at Mid level.
			setting.SetPlayer(i, (int)(i < player.Length ? player[i] : GameRule.PlayerType.None));
			setting.SetAILevel(i, (int)GameRule.AILevelType.Mid);
		}
		setting.LoadRule(rule);
		setting.isAutoRoll = true;
		setting.isAutoMove = false;
		setting.isNeedConfirm = false;
		Host.LoadScene("Game");
		// Set after the load because DiceController exists only in the Game scene.
		Dice().isDebug = true;
		Dice().debugNumber = dice;
		commands.Run("wait 0.1");
		return commands;
	}

	public static T Find<T>() where T : Component
	{
		// Throws when no such component exists, so a missing object fails the test at once.
		return All<T>()[0];
	}

	public static List<T> All<T>() where T : Component
	{
		List<T> found = new List<T>();
		foreach (GameObject item in Host.Objects())
		{
			T component = item.GetComponent<T>();
			if (component != null)
			{
				found.Add(component);
			}
		}
		return found;
	}

	public static DiceController Dice()
	{
		return Find<DiceController>();
	}

	public static GameController Control()
	{
		return Find<GameController>();
	}

	public static PlayerControl Player(int color)
	{
		return Control().player[color];
	}

	public static int Position(int color, int chess)
	{
		return Player(color).chess[chess].currentPosition;
	}

	public static void Until(Commands commands, string text, float seconds = 60)
	{
		commands.Run("until " + text + " " + seconds);
		// The command stops at the timeout without failing, so the shown text is checked here.
		Assert.True(commands.Shows(text), "not shown: " + text);
	}

	// the human's roll: the Roll button shows a moment after its message
	public static void Roll(Commands commands)
	{
		Until(commands, "Roll the dice");
		commands.Run("wait 0.5");
		commands.Run("click UI/Control/Roll");
	}

	public static bool Active(string path)
	{
		return GameObject.Find(path) != null;
	}
}

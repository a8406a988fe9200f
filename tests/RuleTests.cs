/*
 * Checks the game's rules through the Play helpers, with tests running one at a time because they
 * share static scene and PlayerPrefs state. Each test starts from a fresh menu or game, then sets
 * rule fields or forces chess onto board positions. It then runs commands until a message shows
 * and asserts on positions, flags and prefs. Play.Game fixes the dice, so every roll in a case
 * equals its dice argument.
 */
using UnityEngine;
using Xunit;
using static GameRule.PlayerType;

// The rules that the jobs rest on: presets, taking off, triple 6, moves on the board, the AI's choice and the themes.
public class RuleTests
{
	[Fact]
	public void PresetsLoadAndCustomRulesKeepWhatWasSaved()
	{
		Play.Menu();
		RuleParameter rule = GameRule.CurrentRule().rule;
		rule.LoadRule(1);
		Assert.Equal(1, rule.startNumber);
		Assert.False(rule.canInterceptMoreChess);
		Assert.True(rule.isCannotPassThroughRebound);

		rule.LoadRule(3);
		Assert.Equal(1, rule.startNumber);
		rule.startNumber = 2;
		rule.canJumpThrough = true;
		rule.SaveRule();
		// Preset 3 keeps what SaveRule stored, and loading preset 2 between them doesn't leak
		// those values.
		rule.LoadRule(2);
		Assert.Equal(0, rule.startNumber);
		Assert.True(rule.canPassThrough);
		rule.LoadRule(3);
		Assert.Equal(2, rule.startNumber);
		Assert.True(rule.canJumpThrough);
		Assert.False(rule.canPassThrough);

		// Preset 1 doesn't keep a saved change: triple6 reloads as 1 after being saved as 2.
		rule.LoadRule(1);
		rule.triple6 = 2;
		rule.SaveRule();
		rule.LoadRule(1);
		Assert.Equal(1, rule.triple6);

		// Writing this pref directly leaves preset 2 as it was, yet loading 9 afterwards has
		// isTrackedMove set.
		PlayerPrefs.SetInt("CustomerRule-1-0", 7);
		rule.LoadRule(2);
		Assert.Equal(0, rule.startNumber);
		Assert.False(rule.isTrackedMove);
		rule.LoadRule(9);
		Assert.True(rule.isTrackedMove);
	}

	/// <summary>
	/// With startNumber 0 a 6 raises three chess and a 5 none; with 1 a 5 raises one and a 4 none;
	/// with 2 a 6 raises one.
	/// </summary>
	[Theory]
	[InlineData(0, 6, 3)]
	[InlineData(0, 5, 0)]
	[InlineData(1, 5, 1)]
	[InlineData(1, 4, 0)]
	[InlineData(2, 6, 1)]
	[InlineData(2, 5, 0)]
	public void TakingOffRaisesByTheStartRule(int startNumber, int dice, int raised)
	{
		Play.Game(0, 1, AI, AI);
		GameRule.CurrentRule().rule.startNumber = startNumber;
		GameController control = Play.Control();
		// The roll is written straight into playerDiceNumber, so the fixed dice of 1 plays no
		// part.
		control.playerDiceNumber[0] = dice;
		Assert.Equal(raised, control.NumberOfChessCanRaise(0));
	}

	[Theory]
	[InlineData(0, true, false)]
	[InlineData(1, true, true)]
	[InlineData(2, false, true)]
	public void TripleSixSendsChessBackByTheRule(int triple6, bool penalty, bool finishedStays)
	{
		// Every roll is 6, so red throws three sixes in a row with chess 3 placed at 57.
		Commands game = Play.Game(0, 6, AI, AI);
		GameRule.CurrentRule().rule.triple6 = triple6;
		Play.Player(0).ForceChessGoTo(3, 57);
		game.Run("until Green's turn 60");
		PlayerControl red = Play.Player(0);
		Assert.Equal(penalty, game.Shows("Green's turn"));
		Assert.Equal(finishedStays, red.chess[3].isCompleted);
		// The penalty shows as all four red chess back on their base position.
		Assert.Equal(penalty, red.hasNumberOfChess(red.basePosition) == 4);
	}

	[Fact]
	public void ASixWithNoMovePassesTheTurnWithoutABonus()
	{
		Commands game = Play.Game(1, 6, AI, None, AI);
		PlayerControl red = Play.Player(0);
		red.ForceChessGoTo(0, 33);
		for (int i = 0; i < 4; i++)
		{
			// Only chess 0 is left unfinished, at 33, with blue's chess on 34 and 32 around it.
			red.chess[i].isCompleted = i != 0;
			Play.Player(2).ForceChessGoTo(i, i < 2 ? 34 : 32);
		}
		Play.Until(game, "No chess can move");
		Play.Until(game, "Blue's turn", 5);
	}

	[Theory]
	[InlineData(0, 30, 2, new int[0], 36, new int[0], "jump on the own colour")]
	[InlineData(0, 46, 2, new[] { 66, 8 }, 12, new[] { 82, 82 }, "fly the shortcut, killing on it, then jump")]
	[InlineData(0, 33, 1, new[] { 34, 40 }, 34, new[] { 82, 40 }, "kill")]
	[InlineData(1, 33, 3, new[] { 35, 35 }, 32, new[] { 35, 35 }, "rebound before a block")]
	[InlineData(1, 33, 3, new[] { 35, 35, 32, 32 }, 33, new[] { 35, 35, 32, 32 }, "Blocked!")]
	[InlineData(0, 55, 3, new int[0], 56, new int[0], "rebound at home")]
	[InlineData(0, 54, 3, new int[0], 80, new int[0], "finish")]
	public void ChessMovesByTheBoardAndTheRule(int rule, int from, int dice, int[] blue, int to, int[] blueAfter, string message)
	{
		Commands game = Play.Game(0, rule, dice, new[] { Human, None, AI });
		Play.Player(0).ForceChessGoTo(0, from);
		for (int i = 0; i < blue.Length; i++)
		{
			Play.Player(2).ForceChessGoTo(i, blue[i]);
		}
		Play.Until(game, "Select a chess");
		game.Run("touch Chess-Red-0");
		// Only the blocked case waits for its own message before the turn passes.
		if (message == "Blocked!")
		{
			Play.Until(game, message, 10);
		}
		Play.Until(game, "Blue's turn", 20);
		Assert.Equal(to, Play.Position(0, 0));
		// A chess counts as completed exactly when it ends on position 80.
		Assert.Equal(to == 80, Play.Player(0).chess[0].isCompleted);
		for (int i = 0; i < blue.Length; i++)
		{
			Assert.Equal(blueAfter[i], Play.Position(2, i));
		}
	}

	[Theory]
	[InlineData(GameRule.AILevelType.Mid, 8, 37)]
	[InlineData(GameRule.AILevelType.High, 40, 81)]
	public void AIPicksByItsLevel(GameRule.AILevelType level, int longMoveTo, int greenTo)
	{
		// Red AI has chess at 40 and 33 and green's at 37, all rolling 4.
		Commands game = Play.Game(0, 4, AI, Human);
		GameRule.CurrentRule().SetAILevel(0, (int)level);
		Play.Player(0).ForceChessGoTo(0, 40);
		Play.Player(0).ForceChessGoTo(1, 33);
		Play.Player(1).ForceChessGoTo(0, 37);
		Play.Until(game, "Green's turn");
		// At High, chess 0 stays at 40 while green's chess ends at 81, so another chess was moved.
		Assert.Equal(longMoveTo, Play.Position(0, 0));
		Assert.Equal(greenTo, Play.Position(1, 0));
	}

	[Theory]
	[InlineData(1, 0, 0)]
	[InlineData(8, 1, 3)]
	[InlineData(12, 1, 0)]
	public void ThemesSetColoursAndBackgroundsAndWrap(int themes, int colorIndex, int backgroundIndex)
	{
		// Theme 8 gives colour 1 and background 3, theme 12 gives colour 1 and background 0, and
		// setting themes also writes the Themes pref.
		Play.Menu();
		GameManager manager = GameManager.Instance();
		manager.themes = themes;
		Assert.Equal(colorIndex, manager.colorIndex);
		Assert.Equal(backgroundIndex, manager.backgroundIndex);
		Assert.Equal(manager.themes, PlayerPrefs.GetInt("Themes"));
	}
}

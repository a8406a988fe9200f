/*
 * Plays the game through the Commands reader as a player would, with one test for each feature:
 * the main menu and its language, theme and link buttons, single and multiplayer setup, rule
 * editing, turn order, moves, AI, game over, in-game options, camera views, dark-mode lights and
 * message labels. Every test starts a menu or game scene through Play, then drives it with click,
 * touch, slide, send and wait commands or by running frames directly. Most tests check what is on
 * screen with Shows or Play.Until. Assertions then read the game's objects, the current GameRule
 * and PlayerPrefs directly, and dice are pinned with debugNumber where a test needs a given roll.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static GameRule.PlayerType;

// One test for each job of the game, played through its menus and board as a player does.
public class JobTests
{
	[Fact]
	public void MainMenuHoldsBoardDemoChessAndOpensLanguageMenuOnFirstRun()
	{
		Commands menu = Play.Menu(firstRun: true);
		// The main menu's board demo holds 84 tiles and 16 chess. On a first run the language menu
		// is shown instead of the main menu's buttons.
		Assert.Equal(84, Play.All<RoadInfo>().Count);
		Assert.Equal(16, Play.All<ChessInfo>().Count);
		Assert.True(Play.Active("Background/Background Image"));
		Assert.True(menu.Shows("English"));
		Assert.False(menu.Shows("Single Player"));

		// A second load of MainMenu shows the main buttons. The 0.1 s wait lets the new scene's
		// labels set up before they are checked.
		Host.LoadScene("MainMenu");
		menu.Run("wait 0.1");
		Assert.True(menu.Shows("Single Player"));
	}

	[Fact]
	public void LanguageChangesMenuLabelsGameMessagesAndTypingSpeed()
	{
		Commands menu = Play.Menu(firstRun: true);
		menu.Run("click UI/Language/Chinese-T");
		Assert.True(menu.Shows("單人遊戲"));
		// Traditional Chinese sets typing speed 1, and switching back to English at the end
		// returns it to 0.
		Assert.Equal(1, GameManager.Instance().typingSpeed);

		menu.Run("click UI/Main/Options");
		menu.Run("click UI/Options/Language");
		menu.Run("click UI/Language/Chinese-S");
		Assert.True(menu.Shows("单人游戏"));
		menu.Run("click UI/Main/SinglePlayer");
		menu.Run("click UI/SinglePlay/Start");
		// The game scene must show the Simplified Chinese messages, so the language chosen in the
		// menu carries over into play.
		Play.Until(menu, "准备");
		Play.Until(menu, "掷骰决定次序");

		Host.LoadScene("MainMenu");
		menu.Run("click UI/Main/Options");
		menu.Run("click UI/Options/Language");
		menu.Run("click UI/Language/English");
		Assert.True(menu.Shows("Single Player"));
		Assert.Equal(0, GameManager.Instance().typingSpeed);
	}

	[Fact]
	public void ThemesCycleThroughTwelveWithDarkModeFromTheEighth()
	{
		Commands menu = Play.Menu();
		menu.Run("click UI/Main/Options");
		Assert.True(menu.Shows("Remove Ads"));
		// Eight clicks reach theme 8, the first with dark mode on, black ambient light and the
		// board and chess materials named below.
		for (int i = 0; i < 8; i++)
		{
			menu.Run("click UI/Options/Themes");
		}
		Assert.Equal(8, GameManager.Instance().themes);
		Assert.True(Play.Find<DarkModeController>().isDarkMode);
		Assert.Equal(Color.black, RenderSettings.ambientLight);
		Assert.Equal("Board-4", Play.Find<BoardInfo>().roads[0].GetComponent<MeshRenderer>().material.name);
		Assert.Equal("Chess-7", Play.Find<DemoChess>().chess[15].GetComponent<MeshRenderer>().material.name);

		// Four more clicks wrap the count back to 0, which gives twelve themes in all, and dark
		// mode turns off.
		for (int i = 0; i < 4; i++)
		{
			menu.Run("click UI/Options/Themes");
		}
		Assert.Equal(0, GameManager.Instance().themes);
		Assert.False(Play.Find<DarkModeController>().isDarkMode);
		menu.Run("click UI/Options/Return");
		Assert.True(menu.Shows("Single Player"));
	}

	[Fact]
	public void LinksOpenTheirAddressesAndLeaderboardNeedsADevice()
	{
		Commands menu = Play.Menu();
		StringWriter console = new StringWriter();
		TextWriter previous = System.Console.Out;
		// Console output is captured to read the opened links. The finally block restores the old
		// writer even when a click throws.
		System.Console.SetOut(console);
		try
		{
			menu.Run("click UI/Main/Facebook");
			menu.Run("click UI/Main/MoreGames");
		}
		finally
		{
			System.Console.SetOut(previous);
		}
		Assert.Contains("https://www.facebook.com/ObmeVia", console.ToString());
		Assert.Contains("https://play.google.com/store/search?q=pub:ObmeVia", console.ToString());
		// The leaderboard button stays inactive here.
		Assert.False(Play.Active("UI/Main/Leaderboard"));
	}

	[Fact]
	public void SinglePlayerSetupIsSavedAndStartsTheGame()
	{
		Commands menu = Play.Menu();
		menu.Run("click UI/Main/SinglePlayer");
		menu.Run("click UI/SinglePlay/Blue/You");
		menu.Run("click UI/SinglePlay/Red/High");
		menu.Run("click UI/SinglePlay/Rule/Rule2");
		menu.Run("click UI/SinglePlay/AutoRoll/Yes");
		menu.Run("click UI/SinglePlay/Start");

		Assert.Equal("Game", Host.sceneName);
		GameRule rule = GameRule.CurrentRule();
		// Blue/You makes player 2 the human and the rest AI, and YourID records 2. Red/High sets
		// player 0's AI level.
		Assert.Equal(new[] { AI, AI, Human, AI }, rule.player);
		Assert.Equal(GameRule.AILevelType.High, rule.AILevel[0]);
		Assert.Equal(1, rule.rule.startNumber);
		Assert.True(rule.isAutoRoll);
		Assert.False(rule.isNeedConfirm);
		Assert.Equal(2, PlayerPrefs.GetInt("YourID"));
		Assert.Equal(2, PlayerPrefs.GetInt("PlayMenu-1-AI0"));
	}

	[Fact]
	public void MultiplayerNeedsTheVideoGateAndTwoPlayersWithAHuman()
	{
		Commands menu = Play.Menu();
		menu.Run("click UI/Main/Multiplayer");
		Assert.True(menu.Shows("Watch a video"));
		// The multiplayer menu first asks for a video. After OK and a 2 s wait, its player buttons
		// appear.
		menu.Run("click UI/WatchVideo/OK");
		menu.Run("wait 2");
		Assert.True(menu.Shows("Human"));

		StartGameMenu multi = GameObject.Find("UI/MultiPlay").GetComponent<StartGameMenu>();
		menu.Run("click UI/MultiPlay/Red/Human");
		foreach (string color in new[] { "Green", "Blue", "Yellow" })
		{
			menu.Run("click UI/MultiPlay/" + color + "/None");
		}
		// Start is enabled only for setups the menu accepts. Red as the only human is refused, Red
		// human plus Green AI is accepted, and two AIs with no human are refused again, so
		// clicking Start then stays in MainMenu.
		Assert.False(multi.startButton.clickEnable);
		menu.Run("click UI/MultiPlay/Green/AI");
		Assert.True(multi.startButton.clickEnable);
		menu.Run("click UI/MultiPlay/Red/AI");
		Assert.False(multi.startButton.clickEnable);
		menu.Run("click UI/MultiPlay/Start");
		Assert.Equal("MainMenu", Host.sceneName);

		// Adding Blue as a human starts the game with the players AI, AI, Human, None.
		menu.Run("click UI/MultiPlay/Blue/Human");
		menu.Run("click UI/MultiPlay/Start");
		Assert.Equal("Game", Host.sceneName);
		Assert.Equal(new[] { AI, AI, Human, None }, GameRule.CurrentRule().player);
		Assert.Equal(2, PlayerPrefs.GetInt("PlayerID-3"));
	}

	[Fact]
	public void RulesAreShownEditedWithDependentButtonsSavedAndPlayed()
	{
		Commands menu = Play.Menu();
		menu.Run("click UI/Main/SinglePlayer");
		menu.Run("click UI/SinglePlay/Rule/Show");
		GameRuleMenu rules = Play.Find<GameRuleMenu>();
		Assert.True(menu.Shows("Take off with"));
		// Show opens the rules read-only, so Save and a rule button are disabled.
		Assert.False(rules.saveButton.clickEnable);
		Assert.False(rules.ruleButtons[1].buttons[2].clickEnable);
		menu.Run("click UI/Rules/Cancel");
		Assert.True(menu.Shows("Auto roll"));

		menu.Run("click UI/SinglePlay/Rule/Custom1");
		menu.Run("click UI/SinglePlay/Rule/Edit");
		menu.Run("click UI/Rules/Triple6/NoPenalty");
		menu.Run("click UI/Rules/StackMove/No");
		// Turning stack moves off disables rule row 3 and clears its choice to -1. Turning
		// interception off enables row 9.
		Assert.False(rules.ruleButtons[3].buttons[0].clickEnable);
		Assert.Equal(-1, rules.ruleButtons[3].index);
		menu.Run("click UI/Rules/Intercept/No");
		Assert.True(rules.ruleButtons[9].buttons[0].clickEnable);
		menu.Run("click UI/Rules/Save");
		Assert.Equal(2, PlayerPrefs.GetInt("CustomerRule-1-1"));

		// The started game plays the edited custom rule: triple-six setting 2, and no tracked
		// move, interception or fly-through.
		menu.Run("click UI/SinglePlay/Start");
		RuleParameter played = GameRule.CurrentRule().rule;
		Assert.Equal(2, played.triple6);
		Assert.False(played.isTrackedMove);
		Assert.False(played.canInterceptMoreChess);
		Assert.False(played.canFlyThrough);
	}

	[Fact]
	public void PlayOrderFollowsTheHighestRolls()
	{
		Commands game = Play.Game(0, 1, AI, AI, AI, AI);
		Play.Dice().isDebug = false;
		GameController control = Play.Control();
		int[] rolled = new int[4];
		// Runs up to 120 s of frames while the start stage lasts. It keeps each player's last
		// nonzero roll, since a player's entry may read 0 at other times.
		for (int frame = 0; frame < 60 * 120 && control.stage == GameController.GameStage.STAGE_START; frame++)
		{
			for (int i = 0; i < 4; i++)
			{
				rolled[i] = control.playerDiceNumber[i] != 0 ? control.playerDiceNumber[i] : rolled[i];
			}
			game.RunFrames(1);
		}
		// The order must sort the rolls from high to low, with ties going to the lower player
		// index. For example, rolls 3, 5, 5, 1 must give the order 1, 2, 0, 3.
		for (int i = 1; i < 4; i++)
		{
			int before = control.playerSequence[i - 1], after = control.playerSequence[i];
			Assert.True(rolled[before] > rolled[after] || (rolled[before] == rolled[after] && before < after));
		}
		game.Run("wait 1");
		Transform first = GameObject.Find("UI/Sequence/Player-" + control.playerSequence[0]).transform;
		Transform last = GameObject.Find("UI/Sequence/Player-" + control.playerSequence[3]).transform;
		// The sequence icons are laid out with the first player to the left of the last.
		Assert.True(first.localPosition.x < last.localPosition.x);
	}

	[Fact]
	public void TurnsTakeTheRollButtonPassWithoutMovesAndGiveABonusForSix()
	{
		Commands game = Play.Game(0, 3, Human, AI);
		// Auto roll is off, so the human must press Roll, and the button hides once it is clicked.
		GameRule.CurrentRule().isAutoRoll = false;
		Play.Until(game, "Roll the dice");
		game.Run("wait 0.5");
		Assert.True(Play.Active("UI/Control/Roll"));
		game.Run("click UI/Control/Roll");
		Assert.False(Play.Active("UI/Control/Roll"));

		Play.Until(game, "Red's turn");
		Play.Roll(game);
		// Without a six, the test expects no movable chess and the turn to pass. Setting
		// debugNumber to 6 then forces a six, and the move after it is expected to earn a bonus
		// turn.
		Play.Until(game, "No chess can move");
		Play.Until(game, "Green's turn");
		Play.Until(game, "Red's turn");
		Play.Dice().debugNumber = 6;
		Play.Roll(game);
		Play.Until(game, "Select a chess");
		game.Run("touch Chess-Red-0");
		Play.Until(game, "Bonus turn!");
	}

	[Fact]
	public void MovesRaiseFromTheAirportThenSelectCancelAndConfirm()
	{
		Commands game = Play.Game(0, 6, Human, AI);
		GameRule.CurrentRule().isNeedConfirm = true;
		Play.Until(game, "Select a chess");
		game.Run("touch Chess-Red-3");
		Play.Dice().debugNumber = 2;
		game.Run("wait 1");
		Assert.Equal(new[] { 76, 76, 76, 80 }, new[] { Play.Position(0, 0), Play.Position(0, 1), Play.Position(0, 2), Play.Position(0, 3) });

		Play.Until(game, "Select a chess");
		game.Run("touch Chess-Red-0");
		Play.Until(game, "Move 1 chess");
		// Cancel hides the confirm panel without moving. A new pick followed by Confirm carries
		// out the move.
		game.Run("click UI/Control/Confirm/Cancel");
		game.Run("wait 0.1");
		Assert.False(Play.Active("UI/Control/Confirm"));
		game.Run("touch Chess-Red-1");
		game.Run("click UI/Control/Confirm/Confirm");
		game.Run("wait 4");
		Assert.Equal(76, Play.Position(0, 0));
		Assert.Equal(36, Play.Position(0, 2));
	}

	[Fact]
	public void AIPlayersOfEachLevelMoveByThemselves()
	{
		Commands game = Play.Game(0, 2, AI, AI, AI);
		for (int i = 0; i < 3; i++)
		{
			// Each of the three AIs gets a different level (0, 1, 2). After 60 s, every one must
			// have moved its first chess off its base position.
			GameRule.CurrentRule().SetAILevel(i, i);
		}
		game.Run("wait 60");
		for (int color = 0; color < 3; color++)
		{
			Assert.NotEqual(Play.Player(color).basePosition, Play.Position(color, 0));
		}
	}

	[Theory]
	[InlineData(false, "2nd")]
	[InlineData(true, "Loser")]
	public void GameOverRanksThePlayersAndReturnsToTheMainMenu(bool oneWinnerEnds, string greenRank)
	{
		Commands game = Play.Game(0, 1, Human, Human, AI);
		// When one winner does not end the game, Green also finishes and ranks 2nd. When it does,
		// play stops after Red and Green ranks Loser.
		GameRule.CurrentRule().rule.isOnePlayerFinishEngGame = oneWinnerEnds;
		for (int i = 0; i < 4; i++)
		{
			Play.Player(0).ForceChessGoTo(i, 56);
			Play.Player(1).ForceChessGoTo(i, 62);
		}
		Play.Until(game, "Select a chess");
		game.Run("touch Chess-Red-0");
		game.Run("click UI/Control/Confirm/Confirm");
		if (!oneWinnerEnds)
		{
			Play.Until(game, "Green's turn");
			Play.Until(game, "Select a chess");
			game.Run("touch Chess-Green-0");
			game.Run("click UI/Control/Confirm/Confirm");
		}
		Play.Until(game, "Game Over");
		game.Run("wait 3");
		Assert.Equal("Winner", GameObject.Find("UI/GameOver/Player-0/Win").GetComponent<UILabel>().text);
		Assert.Equal(greenRank, GameObject.Find("UI/GameOver/Player-1/Win").GetComponent<UILabel>().text);
		Assert.Equal("Loser", GameObject.Find("UI/GameOver/Player-2/Win").GetComponent<UILabel>().text);
		game.Run("click UI/GameOver/OK");
		Assert.Equal("MainMenu", Host.sceneName);
	}

	[Fact]
	public void InGameOptionsPauseKeepTheSoundVolumeAndQuit()
	{
		Commands game = Play.Game(0, 1, Human, AI);
		game.Run("click UI/Control/Option");
		// Options pauses the game with timeScale 0 and Resume sets it back to 1. The slider
		// changes the listener volume at once.
		Assert.Equal(0, Time.timeScale);
		game.Run("slide UI/Option/Sound 0.25");
		Assert.Equal(0.25f, AudioListener.volume);
		game.Run("click UI/Option/Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("SoundVolume"));

		Host.LoadScene("Game");
		game.Run("wait 0.1");
		// Reloading the game scene restores the slider to the volume set before.
		Assert.Equal(0.25f, Play.Find<GameGUIController>().soundBar.value);
		game.Run("click UI/Control/Option");
		game.Run("click UI/Option/Quit");
		game.Run("click UI/Quit/Exit");
		Assert.Equal("MainMenu", Host.sceneName);
	}

	[Fact]
	public void ViewSwitchesBetween2DAnd3DWithAngleButtonsAndRotation()
	{
		Commands game = Play.Game(0, 1, Human, AI);
		Transform view = Play.Find<ViewController>().transform;
		game.Run("click UI/Control/View");
		Assert.True(game.Shows("3D"));
		// The default 3D angle gives a 60° slant and Angle2 gives 30°. Between the press and
		// release messages, the rotation slider at 0.75 turns the view to yaw 90°, and 0.2 s later
		// the slider is back at 0.5.
		Assert.Equal(60, view.eulerAngles.x, 2);
		game.Run("click UI/Control/View3D/Angle2");
		Assert.Equal(30, view.eulerAngles.x, 2);
		game.Run("send UI/Control/View OnChangeAnglePress");
		game.Run("slide UI/Control/View3D/Rotation 0.75");
		game.Run("send UI/Control/View OnChangeAngleRelesed");
		Assert.Equal(90, view.eulerAngles.y, 1);
		game.Run("wait 0.2");
		Assert.Equal(0.5f, GameObject.Find("UI/Control/View3D/Rotation").GetComponent<UISlider>().value);

		game.Run("click UI/Control/View");
		Assert.True(game.Shows("2D"));
		Assert.False(Play.Active("UI/Control/View3D"));
		// 2D mode looks straight down, with an x angle of 90°, and hides the 3D controls.
		Assert.Equal(90, view.eulerAngles.x, 2);
	}

	[Fact]
	public void DarkModeLightsOccupiedTilesAndFollowsThePickedChess()
	{
		Commands game = Play.Game(8, 0, 6, new[] { Human, AI });
		GameRule.CurrentRule().isNeedConfirm = true;
		// The test expects the dark-mode small light on the occupied tile to be on and the one on
		// the empty tile to be off. After the move, the light on the new tile is on. Picking the
		// chess lights the picker and turns that tile's light off.
		Assert.True(GameObject.Find("80-SmallLight").GetComponent<Light>().enabled);
		Assert.False(GameObject.Find("82-SmallLight").GetComponent<Light>().enabled);
		Play.Until(game, "Select a chess");
		game.Run("touch Chess-Red-0");
		Play.Dice().debugNumber = 2;
		game.Run("wait 1");
		Assert.True(GameObject.Find("76-SmallLight").GetComponent<Light>().enabled);

		Play.Until(game, "Select a chess");
		game.Run("touch Chess-Red-0");
		Assert.True(GameObject.Find("PickerLight").GetComponent<Light>().enabled);
		Assert.False(GameObject.Find("76-SmallLight").GetComponent<Light>().enabled);

		Play.Dice().debugNumber = 6;
		game.Run("click UI/Control/Confirm/Confirm");
		// Waits up to 60 s for a LightBall to appear after the six, then checks that it lights
		// only the Background Layer.
		for (int frame = 0; frame < 60 * 60 && Play.All<LightBall>().Count == 0; frame++)
		{
			game.RunFrames(1);
		}
		Assert.Equal(1 << LayerMask.NameToLayer("Background Layer"), Play.Find<LightBall>().GetComponent<Light>().cullingMask);
	}

	[Fact]
	public void LabelsShowMessagesRollsBonusPickedCountAndFrames()
	{
		Commands game = Play.Game(0, 6, Human, AI);
		GameRule.CurrentRule().isNeedConfirm = true;
		// Each start message replaces the one before it. Go! clears after about a second, while
		// the FPS label stays.
		Play.Until(game, "Ready");
		Play.Until(game, "Roll");
		Assert.False(game.Shows("Roll for the play order"));
		Play.Until(game, "Go!");
		Assert.False(game.Shows("Ready"));
		game.Run("wait 1.1");
		Assert.False(game.Shows("Go!"));
		Assert.True(game.Shows("FPS"));

		Play.Until(game, "Select a chess");
		Assert.True(GameObject.Find("UI/Sequence/Player-0/Dice").GetComponent<Renderer>().enabled);
		game.Run("touch Chess-Red-0");
		// The test expects the x2 label after moving with a six.
		Play.Until(game, "x2");

		// Two chess placed on the same tile move together once one is picked. The label reports
		// this as Move 2 chess, and the number mesh shows it.
		Play.Player(0).ForceChessGoTo(3, 33);
		Play.Player(0).ForceChessGoTo(2, 33);
		Play.Until(game, "Select a chess");
		game.Run("touch Chess-Red-3");
		Play.Until(game, "Move 2 chess");
		game.Run("wait 0.1");
		MeshRenderer count = GameObject.Find("Picker Label/Number").GetComponent<MeshRenderer>();
		Assert.True(count.enabled);
		Assert.Equal("Number-0", count.material.name);
	}
}

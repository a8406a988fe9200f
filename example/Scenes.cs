// The start's scene builders: each makes in code what the Unity scene MainMenu or Game holds, every object and component
// with its public fields wired. Meshes, materials and sounds are blank placeholders.
using UnityEngine;

/// <summary>
/// Both builders use the same helpers, so MainMenu and Game each get their own Main Light, Board,
/// UI root and DarkModeController instead of sharing objects between scenes.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Player colours in seat order: index i names row i of each play menu and the player object
	/// for slot i of Game, whose playerColor is set to the same i.
	/// </summary>
	private static readonly string[] colorName = { "Red", "Green", "Blue", "Yellow" };
	/// <summary>
	/// Panels placed here start at y = 1000, far outside the y range of about -320 to 330 that the
	/// widgets shown at start use.
	/// </summary>
	private static readonly Vector3 hidden = new Vector3(0, 1000, 0);

	/// <summary>
	/// Binds the names taken by Host.LoadScene and Application.LoadLevel to the builders below;
	/// Program calls this before it loads MainMenu.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("MainMenu", BuildMainMenu);
		Host.RegisterScene("Game", BuildGame);
	}

	/****   placeholders   ****/
	private static T[] Assets<T>(string name, int count) where T : Object, new()
	{
		// Makes count blank assets named name-0, name-1 and so on. For example,
		// Assets<Material>("Chess", 8) gives Chess-0 to Chess-7.
		T[] assets = new T[count];
		for (int i = 0; i < count; i++)
		{
			assets[i] = new T();
			assets[i].name = name + "-" + i;
		}
		return assets;
	}

	/// <summary>
	/// Setting parent keeps the world pose, so the local position and angles are set afterwards to
	/// place the object relative to its parent. Zero local angles make a child take its parent's
	/// rotation, which is how Game's Main Camera inherits View's 90° tilt. A null parent makes a
	/// root object.
	/// </summary>
	private static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject item = new GameObject(name);
		item.transform.parent = parent;
		item.transform.localPosition = localPosition;
		item.transform.localEulerAngles = Vector3.zero;
		return item;
	}

	/// <summary>
	/// Template object holding one component of type T, for the prefab fields wired below.
	/// </summary>
	private static GameObject Prefab<T>(string name) where T : Component
	{
		GameObject prefab = Host.MakePrefab(name);
		prefab.AddComponent<T>();
		return prefab;
	}

	/// <summary>
	/// Chess pieces need both a renderer and a mesh filter; each scene builds its own copy of this
	/// prefab.
	/// </summary>
	private static GameObject ChessPrefab()
	{
		GameObject prefab = Prefab<MeshRenderer>("Chess");
		prefab.AddComponent<MeshFilter>();
		return prefab;
	}

	/// <summary>
	/// The label's text comes from UILocalize through key, unlike Text below, which sets fixed text
	/// with no localisation.
	/// </summary>
	private static UILabel Label(Transform parent, string name, string key, Vector3 localPosition)
	{
		GameObject item = Make(name, parent, localPosition);
		UILabel label = item.AddComponent<UILabel>();
		item.AddComponent<UILocalize>().key = key;
		return label;
	}

	private static UILabel Text(Transform parent, string name, string text, Vector3 localPosition)
	{
		UILabel label = Make(name, parent, localPosition).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// The object is named after key with its spaces removed, so "Single Player" becomes
	/// SinglePlayer and its path is UI/Main/SinglePlayer. A click sends function with index to
	/// target, and the child Label shows key through localisation.
	/// </summary>
	private static UIButtonClick Button(Transform parent, string key, Vector3 localPosition, GameObject target, string function, int index = 0)
	{
		GameObject item = Make(key.Replace(" ", string.Empty), parent, localPosition);
		item.AddComponent<UISprite>();
		UIButtonClick button = item.AddComponent<UIButtonClick>();
		button.target = target;
		button.function = function;
		button.index = index;
		Label(item.transform, "Label", key, Vector3.zero);
		return button;
	}

	// a row of buttons, each sending function with its index to the row
	private static UIButtonClick[] Buttons(Transform row, string[] keys, float x, string function)
	{
		UIButtonClick[] buttons = new UIButtonClick[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			// Buttons sit 60 apart starting at x; with x = -140 and three keys they land at -140,
			// -80 and -20. Each one targets the row itself, so the component on the row receives
			// function along with the button's index.
			buttons[i] = Button(row, keys[i], new Vector3(x + 60 * i, 0, 0), row.gameObject, function, i);
		}
		return buttons;
	}

	/// <summary>
	/// A labelled row of option buttons. Each button sends SelectButton with its index to the
	/// SimpleSelectButtons on the row, which holds the target, function and sendIndex passed in.
	/// The label sits at x = -150 and the buttons start at x = 20.
	/// </summary>
	private static SimpleSelectButtons Choice(Transform menu, string key, float y, string[] keys, GameObject target, string function, bool sendIndex)
	{
		GameObject row = Make(key.Replace(" ", string.Empty), menu, new Vector3(0, y, 0));
		Label(row.transform, "Label", key, new Vector3(-150, 0, 0));
		SimpleSelectButtons select = row.AddComponent<SimpleSelectButtons>();
		select.buttons = Buttons(row.transform, keys, 20, "SelectButton");
		select.target = target;
		select.function = function;
		select.sendIndex = sendIndex;
		return select;
	}

	/// <summary>
	/// One light per scene, 20 above the board; it is also handed to DarkMode.
	/// </summary>
	private static Light MainLight()
	{
		return Make("Main Light", null, new Vector3(0, 20, 0)).AddComponent<Light>();
	}

	/// <summary>
	/// BoardInfo and MakeBoard share the Board object. MakeBoard gets the BoardInfo plus eight
	/// placeholder meshes and eight materials. Callers that need MakeBoard, such as MainMenuGUI's
	/// wiring, fetch it with GetComponent.
	/// </summary>
	private static BoardInfo Board()
	{
		GameObject item = Make("Board", null, Vector3.zero);
		BoardInfo board = item.AddComponent<BoardInfo>();
		MakeBoard maker = item.AddComponent<MakeBoard>();
		maker.board = board;
		maker.BoardMesh = Assets<Mesh>("Board", 8);
		maker.materialColors = Assets<Material>("Board", 8);
		return board;
	}

	/// <summary>
	/// Collects the board, picker and both lights for DarkModeController. MainMenu passes a null
	/// picker with isDemo true; Game passes its real picker with isDemo false.
	/// </summary>
	private static DarkModeController DarkMode(BoardInfo board, Transform picker, Light mainLight, Light guiLight, bool isDemo)
	{
		DarkModeController darkMode = Make("Dark Mode", null, Vector3.zero).AddComponent<DarkModeController>();
		darkMode.lightPrefab = Prefab<Light>("Small Light");
		darkMode.baseLightPrefab = Prefab<Light>("Base Light");
		darkMode.board = board;
		darkMode.picker = picker;
		darkMode.mainLight = mainLight;
		darkMode.GUILight = guiLight;
		darkMode.isDemo = isDemo;
		return darkMode;
	}

	// NGUI's root: an orthographic camera with the widgets below it
	private static GameObject Interface(out Camera camera, out Light light)
	{
		// The root is named UI and sits at the origin. Its camera and light go back through out
		// parameters so each scene can pass them to its GUI component and to DarkMode.
		GameObject root = Make("UI", null, Vector3.zero);
		camera = root.AddComponent<Camera>();
		camera.orthographic = true;
		light = Make("Light", root.transform, Vector3.zero).AddComponent<Light>();
		Text(root.transform, "FPS", string.Empty, new Vector3(-200, 330, 0)).gameObject.AddComponent<ShowFPS>();
		return root;
	}

	/****   MainMenu   ****/
	private static void BuildMainMenu()
	{
		// The camera hangs from CamPosition, 85.3 up and 71.6 back. atan(85.3 / 71.6) is about
		// 50°, so the 50° tilt below aims it at the origin, where the board sits.
		GameObject camPosition = Make("CamPosition", null, Vector3.zero);
		GameObject mainCamera = Make("Main Camera", camPosition.transform, new Vector3(0, 85.3f, -71.6f));
		mainCamera.transform.localEulerAngles = new Vector3(50, 0, 0);
		// Camera.main finds a camera by this tag.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<FixedCameraRatio>();
		mainCamera.AddComponent<FindCameraRatio>();

		Light mainLight = MainLight();
		BoardInfo board = Board();
		GameObject ui = Interface(out Camera guiCamera, out Light guiLight);
		DarkModeController darkMode = DarkMode(board, null, mainLight, guiLight, true);

		DemoChess chess = Make("Demo Chess", null, Vector3.zero).AddComponent<DemoChess>();
		chess.ChessPrefab = ChessPrefab();
		chess.imageMaterial = Assets<Material>("Chess", 8);
		chess.board = board;
		chess.darkmode = darkMode;

		DemoBackground background = Make("Background", null, Vector3.zero).AddComponent<DemoBackground>();
		background.backgroundPrefab = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			background.backgroundPrefab[i] = Prefab<MeshRenderer>("Background-" + i);
		}

		// MainMenuGUI sits on the UI root, so every main menu button whose target is ui sends its
		// function to this component.
		MainMenuGUI gui = ui.AddComponent<MainMenuGUI>();
		gui.CamPosition = camPosition.transform;
		gui.GUICamera = guiCamera;
		gui.darkMode = darkMode;
		gui.board = board.GetComponent<MakeBoard>();
		gui.background = background;
		gui.chess = chess;
		gui.MenuPanel = ui.transform;

		Transform main = Make("Main", ui.transform, Vector3.zero).transform;
		Text(main, "Title", "Ludo 3D", new Vector3(0, 260, 0));
		SelfRotation logo = Make("Dice", main, new Vector3(0, 200, 0)).AddComponent<SelfRotation>();
		logo.gameObject.AddComponent<MeshRenderer>();
		logo.speed = 60;
		logo.direction = 1;
		// A message name must match a receiver method exactly. UIButtonClick sends with
		// DontRequireReceiver, so a name that no method has is dropped without any error.
		Button(main, "Single Player", new Vector3(0, 120, 0), ui, "OnSinglePlayerClick");
		Button(main, "Multiplayer", new Vector3(0, 50, 0), ui, "OnMultiPlayerClick");
		Button(main, "Options", new Vector3(0, -20, 0), ui, "OnOptionClick");
		Button(main, "Facebook", new Vector3(-120, -150, 0), ui, "OnFacebookClick");
		Button(main, "More Games", new Vector3(0, -150, 0), ui, "OnMoreGamesClick");
		gui.gamecenterButton = Button(main, "Leaderboard", new Vector3(120, -150, 0), ui, "OnLeaderBoardClick").gameObject;
		// The button starts inactive and gui keeps the only reference to it, because
		// GameObject.Find skips inactive objects.
		gui.gamecenterButton.SetActive(false);
		gui.MainMenu = main;

		// Each sub-menu starts at hidden, and MainMenuGUI gets each panel's Transform.
		Transform option = Make("Options", ui.transform, hidden).transform;
		Button(option, "Themes", new Vector3(0, 100, 0), ui, "OnChangeThemesClick");
		Button(option, "Language", new Vector3(0, 30, 0), ui, "OnChangeLanguageClick");
		gui.RemoveAdButton = Button(option, "Remove Ads", new Vector3(0, -40, 0), ui, "OnRemoveAdsClick").transform;
		gui.OptionMenuReturnButton = Button(option, "Return", new Vector3(0, -110, 0), ui, "OnOptionReturnClick").transform;
		gui.OptionMenu = option;

		Transform language = Make("Language", ui.transform, hidden).transform;
		Button(language, "English", new Vector3(0, 70, 0), ui, "OnChangeToEnglish");
		Button(language, "Chinese-T", new Vector3(0, 0, 0), ui, "OnChangeToChineseT");
		Button(language, "Chinese-S", new Vector3(0, -70, 0), ui, "OnChangeToChineseS");
		gui.LanguageMenu = language;

		Transform watchVideo = Make("WatchVideo", ui.transform, hidden).transform;
		Label(watchVideo, "Message", "Watch Video", new Vector3(0, 100, 0));
		Button(watchVideo, "OK", new Vector3(0, 20, 0), ui, "OnWatchVideoClick");
		Button(watchVideo, "Unlock", new Vector3(0, -50, 0), ui, "OnUnlockClick");
		Button(watchVideo, "Return", new Vector3(0, -120, 0), ui, "OnWatchMenuRetrunClick");
		gui.WatchVideoMenu = watchVideo;

		Transform forceView = Make("ForceView", ui.transform, hidden).transform;
		Label(forceView, "Message", "Watch Video", new Vector3(0, 100, 0));
		Button(forceView, "OK", new Vector3(0, 20, 0), ui, "OnWatchVideoClick");
		Button(forceView, "Return", new Vector3(0, -50, 0), ui, "OnWatchMenuRetrunClick");
		gui.forceViewMenu = forceView;

		// A single rule menu is built first, and both play menus below are given this same
		// GameRuleMenu.
		GameRuleMenu ruleMenu = RuleMenu(ui.transform);
		gui.SinglePlayMenu = PlayMenu(ui, "SinglePlay", false, ruleMenu, "ReturnFromSingleMenu");
		gui.MultiPlayMenu = PlayMenu(ui, "MultiPlay", true, ruleMenu, "ReturnFromMultiMenu");
	}

	/// <summary>
	/// The two play menus differ only through isMultiplayer, which picks the player choices, and
	/// through the return message sent to the UI root.
	/// </summary>
	private static StartGameMenu PlayMenu(GameObject ui, string name, bool isMultiplayer, GameRuleMenu ruleMenu, string returnFunction)
	{
		GameObject item = Make(name, ui.transform, hidden);
		StartGameMenu menu = item.AddComponent<StartGameMenu>();
		menu.isAllowMultiplayer = isMultiplayer;
		menu.ruleMenu = ruleMenu;
		menu.playerButton = new PlayerSelectButtons[4];
		string[] playerType = isMultiplayer ? new string[] { "Human", "AI", "None" } : new string[] { "You", "AI" };
		for (int i = 0; i < 4; i++)
		{
			// The rows for Red, Green, Blue and Yellow sit at y = 280, 230, 180 and 130. Each
			// row's PlayerSelectButtons receives SelectPlayer and SelectAILevel with the button
			// index, so Mid sends SelectAILevel with 1.
			GameObject row = Make(colorName[i], item.transform, new Vector3(0, 280 - 50 * i, 0));
			Label(row.transform, "Label", colorName[i], new Vector3(-200, 0, 0));
			PlayerSelectButtons player = row.AddComponent<PlayerSelectButtons>();
			player.menu = menu;
			player.allowMultiPlayer = isMultiplayer;
			player.colorIndex = i;
			player.playerButton = Buttons(row.transform, playerType, -140, "SelectPlayer");
			player.AILevelButton = Buttons(row.transform, new string[] { "Low", "Mid", "High" }, 50, "SelectAILevel");
			menu.playerButton[i] = player;
		}

		// The rule row sits at y = 60, below the four player rows, with its buttons at x = -200,
		// -140, -80 and -20. Show and Edit send their messages to the row's GameRuleSelectButtons.
		GameObject rule = Make("Rule", item.transform, new Vector3(0, 60, 0));
		GameRuleSelectButtons ruleButton = rule.AddComponent<GameRuleSelectButtons>();
		ruleButton.buttons = Buttons(rule.transform, new string[] { "Rule 1", "Rule 2", "Custom 1", "Custom 2" }, -200, "SelectButton");
		ruleButton.showButton = Button(rule.transform, "Show", new Vector3(60, -40, 0), rule, "ShowButton");
		ruleButton.editButton = Button(rule.transform, "Edit", new Vector3(140, -40, 0), rule, "EditButton");
		menu.gameRuleButton = ruleButton;

		// These three rows get no target or function and have sendIndex false; index 0 is No and
		// index 1 is Yes.
		string[] noYes = { "No", "Yes" };
		menu.autoRollingButton = Choice(item.transform, "Auto Roll", -40, noYes, null, null, false);
		menu.autoControlButton = Choice(item.transform, "Auto Move", -90, noYes, null, null, false);
		menu.confirmControlButton = Choice(item.transform, "Confirm Move", -140, noYes, null, null, false);
		// Start sends OnClickStart to the menu object itself, while Return sends returnFunction to
		// the UI root.
		menu.startButton = Button(item.transform, "Start", new Vector3(80, -250, 0), item, "OnClickStart");
		Button(item.transform, "Return", new Vector3(-80, -250, 0), ui, returnFunction);
		return menu;
	}

	/// <summary>
	/// Eleven rule rows run from y = 280 down in steps of 45, so the last sits at -170. Row i sends
	/// OnButton_i_Click to the Rules object, where GameRuleMenu and RuleParameter sit.
	/// </summary>
	private static GameRuleMenu RuleMenu(Transform ui)
	{
		GameObject item = Make("Rules", ui, hidden);
		item.AddComponent<RuleParameter>();
		GameRuleMenu menu = item.AddComponent<GameRuleMenu>();
		string[] rowKey = { "Start Number", "Triple 6", "Stack Move", "Stack Start", "Intercept", "Pass Through", "Rebound", "Jump Through", "Fly Through", "Fly Then Jump", "One Winner" };
		menu.ruleButtons = new SimpleSelectButtons[rowKey.Length];
		for (int i = 0; i < rowKey.Length; i++)
		{
			// Rows 0 and 1 get three choices each and send the index (sendIndex is i <= 1). The
			// other rows are Yes/No, with index 0 for Yes and 1 for No, the reverse of the play
			// menus' No/Yes order.
			string[] keys = new string[] { "Yes", "No" };
			if (i == 0)
			{
				keys = new string[] { "2 4 6", "5 6", "6" };
			}
			else if (i == 1)
			{
				keys = new string[] { "All Back", "Board Back", "No Penalty" };
			}
			menu.ruleButtons[i] = Choice(item.transform, rowKey[i], 280 - 45 * i, keys, item, "OnButton_" + i + "_Click", i <= 1);
		}
		menu.saveButton = Button(item.transform, "Save", new Vector3(80, -250, 0), item, "OnSaveButtonClick");
		Button(item.transform, "Cancel", new Vector3(-80, -250, 0), item, "OnCancelButtonClick");
		return menu;
	}

	/****   Game   ****/
	private static void BuildGame()
	{
		// These prefabs and materials are made once and shared by all four PlayerControl objects
		// below.
		Material[] chessMaterial = Assets<Material>("Chess", 8);
		GameObject chessPrefab = ChessPrefab();
		GameObject effectPrefab = Prefab<SelectedEffect>("Effect");
		// NumberLabel gives this prefab its renderer and NumberLabelControl, just as it does for
		// the picker label's child below.
		GameObject numberLabelPrefab = NumberLabel(Host.MakePrefab("Number Label")).gameObject;
		GameObject lightBallPrefab = Prefab<LightBall>("Light Ball");
		GameObject smokePrefab = Prefab<MeshRenderer>("Smoke");
		GameObject firePrefab = Prefab<FireEffect>("Fire");

		GameObject view = Make("View", null, Vector3.zero);
		// View is the pivot at the board's centre. Euler (90, 0, 0) is the top-down 2D pose: the
		// camera at local z -111.4 ends up 111.4 above the origin, looking straight down.
		// ViewController.ChangeTo3DViewMode(false) restores exactly this pose.
		view.transform.eulerAngles = new Vector3(90, 0, 0);
		ViewController viewController = view.AddComponent<ViewController>();
		GameObject mainCamera = Make("Main Camera", view.transform, new Vector3(0, 0, -111.4f));
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<FixedCameraRatio>();

		Light mainLight = MainLight();
		BoardInfo board = Board();
		// Picker and TmpPicker are shared by the controller, all four players and, for Picker,
		// DarkMode and the picker label.
		Transform picker = Make("Picker", null, Vector3.zero).transform;
		Transform tmpPicker = Make("TmpPicker", null, Vector3.zero).transform;
		GameObject ui = Interface(out Camera guiCamera, out Light guiLight);
		DarkModeController darkMode = DarkMode(board, picker, mainLight, guiLight, false);

		PickerLabel pickerLabel = Make("Picker Label", null, Vector3.zero).AddComponent<PickerLabel>();
		pickerLabel.target = picker;
		pickerLabel.label = NumberLabel(Make("Number", pickerLabel.transform, new Vector3(-0.78f, 0.15f, 0f)));

		// The dice starts at y = 1000, like the hidden panels. Its Rigidbody is kinematic, so
		// physics does not move it on its own.
		GameObject diceObject = Make("Dice", null, new Vector3(0, 1000, 0));
		diceObject.AddComponent<MeshFilter>();
		diceObject.AddComponent<MeshRenderer>();
		diceObject.AddComponent<AudioSource>();
		diceObject.AddComponent<Rigidbody>().isKinematic = true;
		DiceController dice = diceObject.AddComponent<DiceController>();
		dice.clip = Assets<AudioClip>("Dice", 3);
		dice.imageMaterial = Assets<Material>("Dice", 2);

		GameObject laser = Make("Laser", null, Vector3.zero);
		laser.AddComponent<AudioSource>();
		LaserEffect laserEffect = laser.AddComponent<LaserEffect>();
		laserEffect.effect = Make("Beam", laser.transform, Vector3.zero).transform;
		laserEffect.effect.gameObject.AddComponent<MeshRenderer>().material = new Material();

		Make("Input", null, Vector3.zero).AddComponent<InputManager>();

		GameObject soundObject = Make("Sound", null, Vector3.zero);
		soundObject.AddComponent<AudioSource>();
		SoundManager sound = soundObject.AddComponent<SoundManager>();
		// The five clips are assigned in the order move, select, jump, fly and completed, as
		// Sound-0 to Sound-4.
		AudioClip[] clips = Assets<AudioClip>("Sound", 5);
		sound.moveSound = clips[0];
		sound.selectSound = clips[1];
		sound.jumpSound = clips[2];
		sound.flySound = clips[3];
		sound.completedSound = clips[4];

		GameController control = Make("Game Controller", null, Vector3.zero).AddComponent<GameController>();
		control.darkMode = darkMode;
		control.dice = dice;
		control.board = board;
		control.picker = picker;
		control.player = new PlayerControl[4];
		for (int i = 0; i < 4; i++)
		{
			// Each player is a root object named after its colour, for example "Blue Player" for i
			// = 2. Its playerColor equals its slot in control.player.
			PlayerControl player = Make(colorName[i] + " Player", null, Vector3.zero).AddComponent<PlayerControl>();
			player.ChessPrefab = chessPrefab;
			player.SelectedEffectPrefab = effectPrefab;
			player.NumberLabelPrefab = numberLabelPrefab;
			player.LightballPrefab = lightBallPrefab;
			// Player i gets chess materials i and 4 + i, so Blue (i = 2) gets Chess-2 and Chess-6.
			player.imageMaterial = new Material[] { chessMaterial[i], chessMaterial[4 + i] };
			player.smokeEffect = smokePrefab;
			player.fireEffect = firePrefab;
			player.board = board;
			player.control = control;
			player.darkmode = darkMode;
			player.picker = picker;
			player.tmpPicker = tmpPicker;
			player.playerColor = i;
			control.player[i] = player;
		}

		// GameGUIController sits on the UI root, so buttons targeting ui reach it;
		// control.displayGUI links the controller to it.
		GameGUIController gui = ui.AddComponent<GameGUIController>();
		control.displayGUI = gui;
		gui.GUICamera = guiCamera;
		gui.imageMaterial = chessMaterial;
		gui.PlayerLabelPrefab = PlayerLabelPrefab();
		gui.sequenceOrder = Make("Sequence", ui.transform, new Vector3(0, 280, 0)).transform;
		gui.mDisplayMessage = Text(ui.transform, "Message", string.Empty, new Vector3(0, 200, 0)).gameObject.AddComponent<GameMessage>();
		gui.mDisplayMessage.gameObject.AddComponent<AudioSource>();
		gui.mPopupMesssage = Text(ui.transform, "Popup", string.Empty, Vector3.zero).gameObject.AddComponent<PopupMessage>();

		Transform controlMenu = Make("Control", ui.transform, Vector3.zero).transform;
		gui.controlMenu = controlMenu;
		// Roll sends UserConfirmed to the Game Controller object and starts inactive.
		gui.rollButton = Button(controlMenu, "Roll", new Vector3(0, -280, 0), control.gameObject, "UserConfirmed").transform;
		gui.rollButton.gameObject.SetActive(false);
		Button(controlMenu, "Option", new Vector3(180, -320, 0), ui, "OnClickOptionMenu");

		// Both buttons send to the ConfirmButton on this object, whose target is the controller.
		// The panel starts inactive, and control.confirmButton is how it is reached again.
		GameObject confirm = Make("Confirm", controlMenu, new Vector3(0, -200, 0));
		confirm.AddComponent<ConfirmButton>().target = control.gameObject;
		Button(confirm.transform, "Confirm", new Vector3(60, 0, 0), confirm, "OnConfirmClick");
		Button(confirm.transform, "Cancel", new Vector3(-60, 0, 0), confirm, "OnCancelClick");
		confirm.SetActive(false);
		control.confirmButton = confirm;

		GameObject viewButton = Make("View", controlMenu, new Vector3(-180, -320, 0));
		viewButton.AddComponent<UISprite>();
		GameObject viewControl = Make("View3D", controlMenu, new Vector3(-120, -250, 0));
		ChangeViewButton changeView = viewButton.AddComponent<ChangeViewButton>();
		changeView.view = viewController;
		changeView.m3DViewControlGUI = viewControl;
		changeView.selfLabel = Text(viewButton.transform, "Label", "2D", Vector3.zero);
		changeView.viewAngleButton = new UISprite[3];
		// Angle buttons 0, 1 and 2 sit at x = -60, 0 and 60 and send ChangeToViewAngle with i to
		// the View button object, where ChangeViewButton sits.
		for (int i = 0; i < 3; i++)
		{
			GameObject angle = Make("Angle" + i, viewControl.transform, new Vector3(-60 + 60 * i, 0, 0));
			changeView.viewAngleButton[i] = angle.AddComponent<UISprite>();
			UIButtonClick angleButton = angle.AddComponent<UIButtonClick>();
			angleButton.target = viewButton;
			angleButton.function = "ChangeToViewAngle";
			angleButton.index = i;
		}
		changeView.rotationBar = Make("Rotation", viewControl.transform, new Vector3(0, -40, 0)).AddComponent<UISlider>();
		// The 3D controls start off, which matches the "2D" label and View's top-down pose.
		viewControl.SetActive(false);

		// The option, quit and game-over panels start at hidden, and their buttons send to
		// GameGUIController on the UI root.
		gui.optionMenu = Make("Option", ui.transform, hidden).transform;
		Button(gui.optionMenu, "Resume", new Vector3(0, 60, 0), ui, "OnClickResume");
		Button(gui.optionMenu, "Quit", new Vector3(0, -10, 0), ui, "OnClickQuitMenu");
		Label(gui.optionMenu, "SoundLabel", "Sound", new Vector3(-120, -90, 0));
		gui.soundBar = Make("Sound", gui.optionMenu, new Vector3(40, -90, 0)).AddComponent<UISlider>();

		gui.quitMenu = Make("Quit", ui.transform, hidden).transform;
		Label(gui.quitMenu, "Message", "Quit Game", new Vector3(0, 60, 0));
		Button(gui.quitMenu, "Exit", new Vector3(-60, -20, 0), ui, "OnClickGameExit");
		Button(gui.quitMenu, "Back", new Vector3(60, -20, 0), ui, "OnClickReloadOptionMenu");

		gui.gameOverMenu = Make("GameOver", ui.transform, hidden).transform;
		Label(gui.gameOverMenu, "Title", "Game Over", new Vector3(0, 260, 0));
		Button(gui.gameOverMenu, "OK", new Vector3(0, -280, 0), ui, "OnClickGameOverOkay");
	}

	/// <summary>
	/// Adds a renderer and a NumberLabelControl with three number materials to an existing object.
	/// It is used both on a prefab from Host.MakePrefab and on a scene child.
	/// </summary>
	private static NumberLabelControl NumberLabel(GameObject item)
	{
		item.AddComponent<MeshRenderer>();
		NumberLabelControl label = item.AddComponent<NumberLabelControl>();
		label.materialNumber = Assets<Material>("Number", 3);
		return label;
	}

	/// <summary>
	/// Template for a player's status display: a dice child scaled 14 times, an image, and Bonus
	/// and Win labels that start empty.
	/// </summary>
	private static GameObject PlayerLabelPrefab()
	{
		GameObject prefab = Host.MakePrefab("Player Label");
		PlayerStatusLabel status = prefab.AddComponent<PlayerStatusLabel>();
		status.dice = Make("Dice", prefab.transform, new Vector3(0, -40, 0));
		status.dice.AddComponent<MeshRenderer>();
		status.dice.transform.localScale = new Vector3(14, 14, 14);
		status.userImage = Make("Image", prefab.transform, Vector3.zero);
		status.userImage.AddComponent<MeshRenderer>();
		status.label = Text(prefab.transform, "Bonus", string.Empty, new Vector3(20, -40, 0));
		status.winLabel = Text(prefab.transform, "Win", string.Empty, new Vector3(0, 30, 0));
		return prefab;
	}
}

/*
 * Runs a pre-game setup menu for four seats. Load restores the rule, auto-roll, auto-control,
 * confirm and per-seat AI levels from PlayerPrefs keys prefixed PlayMenu-0- for multiplayer or
 * PlayMenu-1- otherwise, and Save writes them back in the same order. StartGame copies the choices
 * into the current GameRule and loads the Game scene. player[] mirrors each seat's type and is
 * kept current by PlayerSelectButtons callbacks; CheckNumberOfPlayer reads it to enable or disable
 * the start button.
 */
using UnityEngine;

public class StartGameMenu : MonoBehaviour {


	public PlayerSelectButtons[] playerButton;
	public GameRuleSelectButtons gameRuleButton;
	public SimpleSelectButtons autoRollingButton;
	public SimpleSelectButtons autoControlButton;
	public SimpleSelectButtons confirmControlButton;
	public GameRuleMenu ruleMenu;
	public UIButtonClick startButton;

	public bool isAllowMultiplayer;
	public int[] player;

	void Awake(){
		player = new int[4];
		// The three toggles treat button 1 as true, so a stored 1 means on.
		autoRollingButton.truePosition = 1;
		autoControlButton.truePosition = 1;
		confirmControlButton.truePosition = 1;
	}

	int LoadData(string key, int max){
		int data = PlayerPrefs.GetInt (key);
		// Missing keys read as 0, and values outside 0..max also become 0.
		if (data < 0 || data > max)
			data = 0;
		return data;
	}

	public void Load(){
		string key = "PlayMenu" + (isAllowMultiplayer?"-0-":"-1-");
		int offset = 0;
		gameRuleButton.Initial (LoadData (key + offset++, 3));
		autoRollingButton.Initial (LoadData (key + offset++, 1));
		autoControlButton.Initial (LoadData (key + offset++, 1));
		confirmControlButton.Initial (LoadData (key + offset++, 1));
		offset = 0;
		int[] level = new int[4];
		level [0] = LoadData (key + "AI" + offset++, 2);
		level [1] = LoadData (key + "AI" + offset++, 2);
		level [2] = LoadData (key + "AI" + offset++, 2);
		level [3] = LoadData (key + "AI" + offset++, 2);
		if(isAllowMultiplayer){
			for(int i=0;i<4;i++){
				player[i] = LoadData ("PlayerID-"+i,2);
				playerButton[i].SetupState(player[i],level[i]);
			}
			// Every seat's state is set before any display refresh, because refreshing a seat can
			// call back into this menu and read the other seats.
			for(int i=0;i<4;i++){
				playerButton[i].updatedDisplay();
			}
			CheckNumberOfPlayer();
		}else{
			// Single-player mode stores only the seat of type 0 (0..3); every other seat becomes
			// type 1.
			int ID = LoadData ("YourID",3);
			for(int i=0;i<4;i++){
				if(ID == i) {
					player[i] = 0;
					playerButton[i].SetupState(0,level[i]);
				}else{
					player[i] = 1;
					playerButton[i].SetupState(1,level[i]);
				}
			}
			for(int i=0;i<4;i++){
				playerButton[i].updatedDisplay();
			}
		}
	}

	void Save(){
		string key = "PlayMenu" + (isAllowMultiplayer?"-0-":"-1-");
		int offset = 0;
		PlayerPrefs.SetInt (key + offset++, gameRuleButton.index);
		PlayerPrefs.SetInt (key + offset++, autoRollingButton.index);
		PlayerPrefs.SetInt (key + offset++, autoControlButton.index);
		PlayerPrefs.SetInt (key + offset++, confirmControlButton.index);
		for(int i=0;i<4;i++){
			PlayerPrefs.SetInt(key + "AI" + i, playerButton[i].AI_Level);
		}
		if(isAllowMultiplayer){
			for(int i=0;i<4;i++){
				PlayerPrefs.SetInt("PlayerID-"+i,playerButton[i].player);
			}
		}else{
			// If several seats have type 0, the last one is the one saved.
			for(int i=0;i<4;i++){
				if(playerButton[i].player == 0){
					PlayerPrefs.SetInt("YourID",i);
				}
			}
		}
		PlayerPrefs.Save ();
	}

	public void OnlyAllowPlayerSelect(int colorIndex){
		for(int i=0;i<4;i++){
			PlayerSelectButtons button = playerButton[i];
			if(colorIndex != button.colorIndex && button.player == 0)
				button.ChangeToAIPlayer();
			player[i] = button.player;
		}
	}

	public void UpdatePlayerStatus(int colorIndex, int playerType){
		player [colorIndex] = playerType;
		CheckNumberOfPlayer ();
	}

	void CheckNumberOfPlayer(){
		int numberOfPlayer = 0;
		foreach(int c in player){
			if(c == 2) numberOfPlayer++;
		}
		bool bUnknowPlayer = true;
		foreach(int c in player){
			if(c == 0) bUnknowPlayer = false;
		}
		// Start is disabled when more than two seats have type 2 or no seat has type 0; e.g.
		// {2,2,2,1} is disabled and {0,2,2,1} is enabled.
		if(numberOfPlayer > 2 || bUnknowPlayer){
			startButton.clickEnable = false;
			startButton.color = new Color(0.15F,0.15F,0.15F,0.7F);
		}else{
			startButton.clickEnable = true;
			startButton.color = new Color(0.5F,0.5F,0.5F,0.8F);
		}
	}

	void OnClickShowRule(){
		ruleMenu.ShowRule(gameRuleButton.index, this.transform);
	}

	void OnClickEditRule(){
		ruleMenu.EditRule(gameRuleButton.index, this.transform);
	}

	void OnClickStart(){
		Save ();
		StartGame ();
	}

    public void StartGame()
    {
        GameRule rule = GameRule.CurrentRule();

        for (int i = 0; i < 4; i++)
        {
            rule.SetPlayer(i, playerButton[i].player);
            rule.SetAILevel(i, playerButton[i].AI_Level);
        }
        // The rule is loaded from the selected rule button index after the seats' player types and
        // AI levels are set.
        rule.LoadRule(gameRuleButton.index);
        rule.isAutoRoll = autoRollingButton.GetStatus();
        rule.isAutoMove = autoControlButton.GetStatus();
        rule.isNeedConfirm = confirmControlButton.GetStatus();
        if (isAllowMultiplayer)
            DeviceCall.Instance().clearWatchedVideoAdRecord();
        Application.LoadLevel("Game");
    }
}

/*
 * Controls one seat's player-type and AI-level buttons in a start menu. It highlights the chosen
 * buttons and reports each choice back to its StartGameMenu, which tracks the seats and enables or
 * disables the start button.
 */
using UnityEngine;

public class PlayerSelectButtons : MonoBehaviour {

	public StartGameMenu menu;
	public UIButtonClick[] playerButton;
	public UIButtonClick[] AILevelButton;

	public bool	allowMultiPlayer;
	public int colorIndex;
	public int player;
	public int AI_Level;

	void Start(){
		if(!allowMultiPlayer){
			playerButton[1].clickEnable = false;
		}
	}

	public void SetupState(int _player,int _level){
		player = _player;
		AI_Level = _level;
	}

	public void updatedDisplay(){
		SelectPlayer (player);
	}

	void SelectPlayer (int number) {
		player = number;
		for(int i=0;i<playerButton.Length;i++){
			if(i==number)	playerButton[i].color = new Color(83F/250,0.5F,1,0.8F);
			else if(!allowMultiPlayer && i!=0)playerButton[i].color = new Color(0.15F,0.15F,0.15F,0.7F);
			else playerButton[i].color = new Color(0.5F,0.5F,0.5F,0.8F);
		}
		DisplayAILevel (AI_Level);
		if(allowMultiPlayer){
			menu.UpdatePlayerStatus(colorIndex,number);
		}else{
			// In single-player menus, choosing type 0 here makes the menu turn every other seat
			// that also has type 0 into an AI seat.
			if(player == 0) menu.OnlyAllowPlayerSelect(colorIndex);//only allow this button select player
		}
	}

	void DisplayAILevel(int number){
		// Level buttons only apply to type 1. For other types, -1 matches no button, so every
		// level button is drawn dark.
		if(player != 1) number = -1;
		for(int i = 0;i<AILevelButton.Length;i++){
			if(i == number) AILevelButton[i].color = new Color(83F/250,0.5F,1,0.8F);
			else if(player!=1)AILevelButton[i].color = new Color(0.15F,0.15F,0.15F,0.7F);
			else AILevelButton[i].color = new Color(0.5F,0.5F,0.5F,0.8F);
		}
	}

	public void ChangeToAIPlayer(){
		SelectPlayer (1);
	}

	void SelectAILevel (int number) {
		if(player == 1){
			// Level clicks are ignored unless this seat is type 1.
			AI_Level = number;
			DisplayAILevel(AI_Level);
		}
	}
}

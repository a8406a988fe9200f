/*
 * Acts as a radio-style button group. One button index is highlighted and, when a target is set,
 * reported through SendMessage either as the index itself or as a bool.
 */
using UnityEngine;

public class SimpleSelectButtons : MonoBehaviour {
	public UIButtonClick[] buttons;
	public int index;

	public bool sendIndex;
	public GameObject target;
	public string function;

	private int _turePosition = 0;
	private int _falsePosition = 1;

	public void Initial(int value){
		// Out-of-range values become -1, which highlights no button and sends no message.
		if(value < 0|| value >= buttons.Length) value = -1;
		SelectButton (value);
	}

	/// <summary>
	/// A value of 0 makes button 0 mean true; any other value makes button 1 mean true.
	/// </summary>
	public int truePosition{
		set{
			if(value == 0){
				_turePosition = 0;
				_falsePosition = 1;
			}else{
				_turePosition = 1;
				_falsePosition = 0;
			}
		}
	}

	public void Initial(bool value){
		if(value == true) SelectButton (_turePosition);
		else SelectButton (_falsePosition);
	}

	public bool GetStatus(){
		// An index of -1 gives false.
		if(index == _turePosition) return true; else return false;
	}

	void SelectButton (int number) {
		index = number;
		for(int i=0;i<buttons.Length;i++){
			// Disabled buttons are drawn darker than enabled, unselected ones.
			if(i==number)buttons[i].color = new Color(83F/250,0.5F,1,0.8F);
			else if (buttons[i].clickEnable) buttons[i].color = new Color(0.5F,0.5F,0.5F,0.8F);
			else buttons[i].color = new Color(0.15F,0.15F,0.15F,0.7F);
		}
		if(target != null && index != -1){
			if(sendIndex)target.SendMessage(function,index,SendMessageOptions.DontRequireReceiver);
			else target.SendMessage(function,GetStatus(),SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ButtonClickEnable(int buttonID, bool state){
		if(buttonID < 0 || buttonID >= buttons.Length) return;
		buttons[buttonID].clickEnable = state;
	}

	public void ButtonClickEnable(bool state){
		foreach(UIButtonClick button in buttons){
			button.clickEnable = state;
		}
	}
}

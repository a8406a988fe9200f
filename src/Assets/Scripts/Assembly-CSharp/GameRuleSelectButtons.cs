/*
 * Highlights the chosen button in a row of rule-set buttons and forwards show and edit clicks up
 * the hierarchy. Out-of-range indices select button 0, and the edit button is greyed out and
 * disabled for indices 0 and 1.
 */
using UnityEngine;

public class GameRuleSelectButtons : MonoBehaviour {
	public UIButtonClick[] buttons;
	public UIButtonClick showButton;
	public UIButtonClick editButton;
	
	public int index;
	
	public void Initial(int number) {
		if (number < 0 || number >= buttons.Length) {
			number = 0;
		}
		SelectButton(number);
	}

	private void SelectButton(int number) {
		index = number;
		for (int i = 0; i < buttons.Length; i++) {
			if (i == number) {
				buttons[i].color = new Color(0.332f, 0.5f, 1, 0.8f);
			} else {
				buttons[i].color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
			}
		}
		
		if (number <= 1) {
			editButton.color = new Color(0.15f, 0.15f, 0.15f, 0.7f);
			editButton.clickEnable = false;
		} else {
			editButton.color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
			editButton.clickEnable = true;
		}
	}
	
	private void ShowButton()
	{
		transform.SendMessageUpwards("OnClickShowRule", SendMessageOptions.DontRequireReceiver);
	}
	
	private void EditButton()
	{
		// Checks the index again so the first two rule sets cannot be edited even if the click
		// arrives.
		if (index > 1) {
			transform.SendMessageUpwards("OnClickEditRule", SendMessageOptions.DontRequireReceiver);
		}
	}
}

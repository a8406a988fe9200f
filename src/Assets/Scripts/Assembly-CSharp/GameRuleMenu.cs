/*
 * Shows the rule values of one rule set from the RuleParameter on this object, either read-only
 * (ShowRule) or editable (EditRule). It swaps itself with the calling menu by moving that menu
 * 1000 units up, and save or cancel moves them back, only save writing the rule out. Each
 * OnButton_N_Click handler writes one rule field; handlers 2, 4 and 5 also lock or unlock the
 * buttons that depend on them.
 */
using UnityEngine;

public class GameRuleMenu : MonoBehaviour {
	public SimpleSelectButtons[] ruleButtons;
	public UIButtonClick saveButton;
	
	private Transform previousMenu;
	private bool isEditable;
	private int ruleIndex;
	private RuleParameter rule;
	
	private void Awake()
	{
		rule = GetComponent<RuleParameter>();
	}
	
	private void OnSaveButtonClick()
	{
		previousMenu.localPosition = Vector3.zero;
		transform.localPosition = new Vector3(0, 1000, 0);
		rule.SaveRule();
	}
	
	private void OnCancelButtonClick()
	{
		previousMenu.localPosition = Vector3.zero;
		transform.localPosition = new Vector3(0, 1000, 0);
	}
	
	/// <summary>
	/// isEditable is set before LoadMenuData so the dependency handlers it calls leave every button
	/// locked.
	/// </summary>
	public void ShowRule(int index, Transform fromMenu) {
		ruleIndex = index;
		rule.LoadRule(ruleIndex);
		foreach (SimpleSelectButtons ruleButton in ruleButtons) {
			ruleButton.ButtonClickEnable(false);
		}
		isEditable = false;
		// A darker, disabled save button marks the view as read-only.
		saveButton.color = new Color(0.15f, 0.15f, 0.15f, 0.7f);
		saveButton.clickEnable = false;
		previousMenu = fromMenu;
		previousMenu.localPosition = new Vector3(0, 1000, 0);
		transform.localPosition = Vector3.zero;
		LoadMenuData();
	}
	
	
	public void EditRule(int index, Transform fromMenu) {
		ruleIndex = index;
		rule.LoadRule(ruleIndex);		
		
		foreach (SimpleSelectButtons ruleButton in ruleButtons) {
			ruleButton.ButtonClickEnable(true);
		}
		isEditable = true;
		saveButton.color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
		saveButton.clickEnable = true;
		previousMenu = fromMenu;
		previousMenu.localPosition = new Vector3(0, 1000, 0);
		transform.localPosition = Vector3.zero;
		LoadMenuData();
	}
	
	private void LoadMenuData() {
		ruleButtons[0].Initial(rule.startNumber);
		ruleButtons[1].Initial(rule.triple6);
		ruleButtons[2].Initial(rule.isTrackedMove);
		ruleButtons[3].Initial(rule.isTrackedMoveAtStart);
		ruleButtons[4].Initial(rule.canInterceptMoreChess);
		ruleButtons[5].Initial(rule.canPassThrough);
		ruleButtons[6].Initial(rule.isCannotPassThroughRebound);
		ruleButtons[7].Initial(rule.canJumpThrough);
		ruleButtons[8].Initial(rule.canFlyThrough);
		ruleButtons[9].Initial(rule.isCanNotFlyThenJump);
		ruleButtons[10].Initial(rule.isOnePlayerFinishEngGame);

        // Button 8 stays locked because its value is set by button 4's handler.
        ruleButtons[8].ButtonClickEnable(false);

		// Replays the dependency handlers so the dependent buttons match the loaded values;
		// handler 4 also sets canFlyThrough to canInterceptMoreChess.
		OnButton_2_Click(rule.isTrackedMove);
		OnButton_4_Click(rule.canInterceptMoreChess);
		OnButton_5_Click(rule.canPassThrough);
	}

	
	/****   Setting Data Change Event   ****/
	void OnButton_0_Click(int index) {
		rule.startNumber = index;
	}
	
	void OnButton_1_Click(int index) {
		rule.triple6 = index;
	}
	
	/// <summary>
	/// When tracked move is off, button 3 is locked and shown with -1, while
	/// rule.isTrackedMoveAtStart keeps its value.
	/// </summary>
	void OnButton_2_Click(bool status) {
		rule.isTrackedMove = status;
		if (rule.isTrackedMove) {
			if (isEditable) {
				ruleButtons[3].ButtonClickEnable(true);
			}
			ruleButtons[3].Initial(rule.isTrackedMoveAtStart);
		} else {
			if (isEditable) {
				ruleButtons[3].ButtonClickEnable(false);
			}
			ruleButtons[3].Initial(-1);
		}
	}
	
	void OnButton_3_Click(bool status) {
		rule.isTrackedMoveAtStart = status;
	}
	
	/// <summary>
	/// Intercepting more pieces also sets fly-through to the same value and locks button 9, which
	/// is then shown with -1.
	/// </summary>
	void OnButton_4_Click(bool status)
	{
		rule.canInterceptMoreChess = status;
        rule.canFlyThrough = status;

        if (rule.canInterceptMoreChess) {
			if (isEditable) {
				ruleButtons[9].ButtonClickEnable(false);
            }
            ruleButtons[8].Initial(rule.canFlyThrough);
            ruleButtons[9].Initial(-1);
        } else {
			if (isEditable) {
                ruleButtons[9].ButtonClickEnable(true);
			}
            ruleButtons[8].Initial(rule.canFlyThrough);
            ruleButtons[9].Initial(rule.isCanNotFlyThenJump);
        }
    }
	
	/// <summary>
	/// Allowing pass-through locks the rebound option (button 6) and shows it with -1.
	/// </summary>
	void OnButton_5_Click(bool status)
	{
		rule.canPassThrough = status;
		
		if (rule.canPassThrough) {
			if (isEditable) {
				ruleButtons[6].ButtonClickEnable(false);
			}
			ruleButtons[6].Initial(-1);
		} else {
			if (isEditable) {
				ruleButtons[6].ButtonClickEnable(true);
			}
			ruleButtons[6].Initial(rule.isCannotPassThroughRebound);
		}
	}
	
	void OnButton_6_Click(bool status)
	{
		rule.isCannotPassThroughRebound = status;
	}
	
	void OnButton_7_Click(bool status)
	{
		rule.canJumpThrough = status;
	}
	
	void OnButton_8_Click(bool status)
	{

	}
	
	void OnButton_9_Click(bool status)
	{
		rule.isCanNotFlyThenJump = status;
	}
	
	void OnButton_10_Click(bool status)
	{
		rule.isOnePlayerFinishEngGame = status;
	}

}

/*
 * Holds the rule switches for one game and fills them from a rule index between 0 and 4. Indices 0
 * and 1 are built-in presets, and 2 and 3 read a saved custom set from PlayerPrefs when one
 * exists. SaveRule writes the same fields back in the same key order that LoadRule reads them, so
 * the two methods must change together.
 */
using UnityEngine;

public class RuleParameter : MonoBehaviour {
	public int startNumber;
	public int triple6;
	public bool isTrackedMove;
	public bool isTrackedMoveAtStart;
	public bool canInterceptMoreChess;
	public bool canPassThrough;
	public bool isCannotPassThroughRebound;
	public bool canJumpThrough;
	public bool canFlyThrough;
	public bool isCanNotFlyThenJump;
	public bool isOnePlayerFinishEngGame;

	private int ruleIndex;
	
	public void LoadRule(int number){
		// Out-of-range indices fall back to preset 0.
		if(number < 0 || number > 4)
			number = 0;
		ruleIndex = number;
		// Keys take the form CustomerRule-<index-1>-<field offset>, e.g. index 2 reads
		// CustomerRule-1-0 through CustomerRule-1-10. ruleIndex keeps the requested index even
		// when number is lowered below.
		string ruleName = "CustomerRule-" + (ruleIndex-1).ToString() + "-";
		int offset = 0;
        // If the first field key of a custom rule was never saved, index 2 drops to preset 0 and
        // index 3 to preset 1.
        if (number >= 2 && !PlayerPrefs.HasKey(ruleName + offset.ToString()))
        {
            number -= 2;
        }
		switch(number)
		{
		case 2://custom, new
		case 3://custom, older
			// The offset increments after each read, so the order of these lines is the storage
			// layout.
			startNumber = loadInt (ruleName + offset++);
			triple6 = loadInt (ruleName + offset++);
			isTrackedMove = LoadBool (ruleName + offset++);
			isTrackedMoveAtStart = LoadBool(ruleName + offset++);
			canInterceptMoreChess = LoadBool(ruleName + offset++);
			canPassThrough = LoadBool(ruleName + offset++);
			isCannotPassThroughRebound = LoadBool(ruleName + offset++);
			canJumpThrough = LoadBool(ruleName + offset++);
			canFlyThrough = LoadBool(ruleName + offset++);
			isCanNotFlyThenJump = LoadBool(ruleName + offset++);
			isOnePlayerFinishEngGame = LoadBool(ruleName + offset++);
			break;
		case 1:
			startNumber = 1;
			triple6 = 1;
			isTrackedMove = true;
			isTrackedMoveAtStart = false;
			canInterceptMoreChess = false;
			canPassThrough = false;
			isCannotPassThroughRebound = true;
			canJumpThrough = false;
			canFlyThrough = false;
			isCanNotFlyThenJump = false;
			isOnePlayerFinishEngGame = false;
			break;
		default:
			startNumber = 0;
			triple6 = 0;
			isTrackedMove = true;
			isTrackedMoveAtStart = false;
			canInterceptMoreChess = true;
			canPassThrough = true;
			isCannotPassThroughRebound = false;
			canJumpThrough = true;
			canFlyThrough = true;
			isCanNotFlyThenJump = false;
			isOnePlayerFinishEngGame = false;
			break;
		}
	}

	private void SaveBool(string key,bool value){
		int v = 0;
		if(value) v = 1;
		PlayerPrefs.SetInt (key, v);
	}
	
	private bool LoadBool(string key){
		// Any stored value other than 1, including a missing key, reads as false.
		if(PlayerPrefs.GetInt(key) == 1)
			return true;
		return false;
	}
	
	private void SaveInt(string key,int value){
		PlayerPrefs.SetInt (key, value);
	}
	
	private int loadInt(string key){
		int value = PlayerPrefs.GetInt (key);
		// Stored integers outside 0..3 read as 0.
		if(value < 0 || value > 3) value = 0;
		return value;
	}

	public void SaveRule(){
		// The built-in presets 0 and 1 are never written.
		if(ruleIndex < 2) return;
		string ruleName = "CustomerRule-" + (ruleIndex-1).ToString() + "-";
		int offset = 0;
		
		SaveInt (ruleName + offset++, startNumber);
		SaveInt (ruleName + offset++, triple6);
		SaveBool (ruleName + offset++, isTrackedMove);
		SaveBool (ruleName + offset++, isTrackedMoveAtStart);
		SaveBool (ruleName + offset++, canInterceptMoreChess);
		SaveBool (ruleName + offset++, canPassThrough);
		SaveBool (ruleName + offset++, isCannotPassThroughRebound);
		SaveBool (ruleName + offset++, canJumpThrough);
		SaveBool (ruleName + offset++, canFlyThrough);
		SaveBool (ruleName + offset++, isCanNotFlyThenJump);
		SaveBool (ruleName + offset++, isOnePlayerFinishEngGame);
		PlayerPrefs.Save();
	}
}

/*
 * Persistent, lazily created holder of the game's rule settings: per-seat player types and AI
 * levels for four seats, flags, and a RuleParameter component added in Awake that keeps the rule
 * values.
 */
using UnityEngine;

public class GameRule : MonoBehaviour {

	public bool isNeedConfirm;
	public bool isAutoMove;
	public bool isAutoRoll;

	public PlayerType[] player;
	public AILevelType[] AILevel;
	
	public enum PlayerType {Human, AI, None}
	public enum AILevelType {Low, Mid, High}
	
	private	RuleParameter _rule;

	/****   Create game rule   ****/
	static GameRule _instance = null;
	public static GameRule CurrentRule() {
		if(_instance == null) {
			GameObject newGameObj = new GameObject("Game Rule");
			DontDestroyOnLoad(newGameObj);
			_instance = newGameObj.AddComponent<GameRule>();
		}
		return _instance;
	}
	
	public void Destory() {
		_instance = null;
		DestroyObject (gameObject);
	}
		
	private void Awake()
	{
		player = new PlayerType[4];
		AILevel = new AILevelType[4];
		
		rule = gameObject.AddComponent<RuleParameter>();
	}
	

	
	public	RuleParameter rule
	{
		get {
			return _rule;
		} private set {
			_rule = value;
		}
	}
	
	public void LoadRule(int number) {
		rule.LoadRule(number);
	}
	
	/// <summary>
	/// type is cast straight to the enum, so 0 is Human, 1 AI and 2 None; playerID must be 0 to 3.
	/// </summary>
	public void SetPlayer(int playerID, int type) {
		player[playerID] = (PlayerType)type;
	}
	
	public void SetAILevel(int playerID, int type) {
		AILevel[playerID] = (AILevelType)type;
	}
}

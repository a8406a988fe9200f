/*
 * Holds the game-wide setup that survives scene loads: colorIndex, backgroundIndex and saved
 * preferences. Instance creates the object on first use; its Awake resets time scale, creates the
 * game rule and parents it here so it persists too, then loads PlayerPrefs. Setting themes derives
 * colorIndex and backgroundIndex, and setters write PlayerPrefs only when the stored value
 * differs.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	// Setup
	public int colorIndex;
	public int backgroundIndex;
	
	// Preference
	private int _typingSpeed;
	private bool _isResume;
	
	
	/****   Create game manager   ****/
	static GameManager _instance = null;
	public static GameManager Instance() {
		if(_instance == null) {
			GameObject newGameManager = new GameObject("Game Manager");
			DontDestroyOnLoad(newGameManager);
			_instance = newGameManager.AddComponent<GameManager>();
		}
		return _instance;
	}
	
	/// <summary>
	/// Clears the static reference first so the next Instance call builds a new manager.
	/// </summary>
	public void Destory() {
		_instance = null;
		DestroyObject (gameObject);
	}
	
	private void Awake()
	{
		Time.timeScale = 1;
		
		GameRule rule = GameRule.CurrentRule();
		rule.transform.parent = transform;
		
		LoadSavedStatus();
	}
	
	public void LoadSavedStatus()
	{
		themes = PlayerPrefs.GetInt("Themes");
		_typingSpeed = PlayerPrefs.GetInt("TypingSpeed");
		_isResume = PlayerPrefs.GetInt("Resume") == 1;
	}
	
	/****   View Setting   ****/
	private int _themes;	
	public int typingSpeed
	{
		get { 
			return _typingSpeed; 	
		} set {
			if (_typingSpeed != value) {
				_typingSpeed = value;
				PlayerPrefs.SetInt("TypingSpeed", value);
				PlayerPrefs.Save();
			}
		}
	}
	
	public bool isResume
	{
		get {			
			return _isResume; 
		} set {
			_isResume = value;
			// Compares with the saved value rather than the field, so a setting already stored is
			// not rewritten.
			if (((PlayerPrefs.GetInt("Resume") == 1) != value)) {
				PlayerPrefs.SetInt("Resume", (value ? 1 : 0));
				PlayerPrefs.Save();
			}
		}
	}
	
	public int themes
	{
		get {
			return _themes;
		} set {
			// Themes outside 0 to 11 fall back to 0.
			if (value < 0 || value > 11) {
				_themes = 0;
			} else {
				_themes = value;
			}
			
			// Themes 8 to 11 all use color 1 and background 3; below 8, theme 5 gives color
			// (5+1)%2 = 0 and background 5/2 = 2.
			if (_themes >= 8) {
				colorIndex = 1;
				backgroundIndex = 3;
			} else {
				colorIndex = (_themes+1) % 2;
				backgroundIndex = _themes/2;
			}
			if (PlayerPrefs.GetInt("Themes") != _themes) {
				PlayerPrefs.SetInt("Themes", _themes);
				PlayerPrefs.Save();
			}
		}
	}
}

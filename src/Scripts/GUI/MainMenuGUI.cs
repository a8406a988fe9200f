/*
 * Drives the main menu screen. Each panel is shown by moving its local position to the origin and
 * hidden by moving it to (0,1000,0), so switching screens is a pair of position writes. Awake
 * caches the game manager and device bridge, resets the time scale and fits the GUI camera to the
 * screen. On the first launch it shows the language menu instead of the main menu. The click
 * handlers then swap panels and call the device bridge for ads, links and language; the
 * multiplayer path may pass through a video-ad screen before the multiplayer menu loads.
 */
using UnityEngine;
using System.Collections;

public class MainMenuGUI : MonoBehaviour {

	public Transform CamPosition;
	public Camera GUICamera;
	public DarkModeController darkMode;
	public MakeBoard board;
	public DemoBackground background;
	public DemoChess chess;
	public Transform MenuPanel;
	public Transform MainMenu;
	public Transform OptionMenu;
	public Transform LanguageMenu;
	public Transform WatchVideoMenu;
	public Transform forceViewMenu;
	public StartGameMenu MultiPlayMenu;
	public StartGameMenu SinglePlayMenu;
	public Transform RemoveAdButton;
    public Transform OptionMenuReturnButton;
    public GameObject gamecenterButton;

    private Vector3 hidenPosition;
    private Vector3 displayPosition;
	private GameManager manager;
	private DeviceCall callDevice;

	void Awake () {
		manager = GameManager.Instance();
		callDevice = DeviceCall.Instance ();
		// Reset to 1 because the ad delay uses WaitForSeconds and the multiplayer menu uses
		// Invoke, and both run on scaled time, so they would stall at a time scale of 0.
		Time.timeScale = 1;
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			gamecenterButton.SetActive(true);
		}
		// Screens wider than 2/3 get a fixed size of 400; narrower ones grow the size so a
		// half-width of 700/3 still fits, e.g. aspect 0.5 gives 233.3 / 0.5 = 466.7.
		if(GUICamera.aspect>2.0F/3.0F) GUICamera.orthographicSize = 400.0F;
		else GUICamera.orthographicSize = 700.0F/3.0F / GUICamera.aspect;
		hidenPosition = new Vector3(0,1000,0);
		displayPosition = Vector3.zero;
		// A missing key reads as 0 on the first run, so the language menu is shown once and the
		// flag is saved at once, and later launches open the main menu.
		if (PlayerPrefs.GetInt ("Initialization") != 1) {
			MainMenu.localPosition = hidenPosition;
			LanguageMenu.localPosition = displayPosition;
			PlayerPrefs.SetInt("Initialization",1);
			PlayerPrefs.Save();
		}
	}

	void Start(){
		StartCoroutine (DisplayFullScreenAd ());
	}

	/// <summary>
	/// Maps the localization language name to the device code the language handlers below use:
	/// Chinese-S is 2, Chinese-T is 1 and anything else is 0.
	/// </summary>
	void setDeviceLanguage(){
		string language = Localization.instance.currentLanguage;
		if (string.Compare ("Chinese-S", language) == 0) {
			callDevice.changeLanguage(2);
		}else if(string.Compare ("Chinese-T", language) == 0) {
			callDevice.changeLanguage(1);
		}else{
			callDevice.changeLanguage(0);
		}
	}

	IEnumerator DisplayFullScreenAd(){
		yield return new WaitForSeconds (0.5F);
		callDevice.showFullScreenAd ();
	}

	void OnSinglePlayerClick(){
		// When CheckVaild returns false nothing changes, and the main menu stays on screen.
		if (callDevice.CheckVaild ()) {
						SinglePlayMenu.Load ();
			SinglePlayMenu.transform.localPosition = displayPosition;
						MainMenu.localPosition = hidenPosition;
				}
	}

	void ReturnFromSingleMenu(){
		MainMenu.localPosition = displayPosition;
		SinglePlayMenu.transform.localPosition = hidenPosition;
	}

	void OnMultiPlayerClick(){
		if(callDevice.CheckVaild ()){
			// A locked game whose video ad hasn't been watched goes to an ad screen instead of the
			// menu: the forced-view menu on Android, the watch-video menu on other platforms.
			if(callDevice.isLocked()&&!callDevice.isWatchedVideoAd()){
				if(Application.platform == RuntimePlatform.Android){
					forceViewMenu.localPosition = displayPosition;
					MainMenu.localPosition = hidenPosition;
				}else{
					WatchVideoMenu.localPosition = displayPosition;
					MainMenu.localPosition = hidenPosition;
				}
			}else{
				// Load runs before the menu is moved into view, so its buttons already show the
				// saved settings when it appears.
				MultiPlayMenu.Load ();
				MultiPlayMenu.transform.localPosition = displayPosition;
				MainMenu.localPosition = hidenPosition;
			}
		}
	}

	void ReturnFromMultiMenu(){
		MainMenu.localPosition = displayPosition;
		MultiPlayMenu.transform.localPosition = hidenPosition;
	}

	void OnFacebookClick(){
		callDevice.openFacebookLink ();
	}

	void OnLeaderBoardClick(){
		callDevice.showLeaderBoard ();
	}

	void OnMoreGamesClick(){
		callDevice.showMoreGames ();
	}

	void OnOptionClick(){
        // On Android, or when ads are disabled, the remove-ads button is hidden and the return
        // button is moved to (0,-70,0).
        if(Application.platform == RuntimePlatform.Android){
            RemoveAdButton.gameObject.SetActive(false);
            OptionMenuReturnButton.localPosition = new Vector3(0, -70, 0);
        }
        else if(!callDevice.isAdEnable()) {
			RemoveAdButton.gameObject.SetActive(false);
			OptionMenuReturnButton.localPosition = new Vector3(0, -70, 0);
		}
		MainMenu.localPosition = hidenPosition;
		OptionMenu.localPosition = displayPosition;
	}

	void OnChangeThemesClick(){
		// Themes only count upward. The board, camera angle, background and pieces are rebuilt
		// from the new value, and values of 8 and above also turn dark mode on.
		manager.themes ++;
		board.ReBuildGameBoard();
		CamPosition.transform.localEulerAngles = new Vector3 (0, 0, 0);
		background.RenewBackground ();
		chess.RenewChess ();
		//enable dark mode
		if(manager.themes >= 8) darkMode.DarkModeEnable(true);
		else darkMode.DarkModeEnable(false);
	}

	void OnChangeLanguageClick(){
		LanguageMenu.localPosition = displayPosition;
		OptionMenu.localPosition = hidenPosition;
	}

	void OnRemoveAdsClick(){
		callDevice.removeAd ();
	}

	void OnOptionReturnClick(){
		OptionMenu.localPosition = hidenPosition;
		MainMenu.localPosition = displayPosition;
	}

	void OnChangeToEnglish(){
		callDevice.changeLanguage (0);
		// English sets typing speed 0, while both Chinese variants set 1.
		manager.typingSpeed = 0;
		Localization.instance.currentLanguage = "English";
		// Every component under MenuPanel that has a Localize method re-reads its text;
		// DontRequireReceiver lets objects without one be skipped without an error.
		MenuPanel.BroadcastMessage ("Localize", SendMessageOptions.DontRequireReceiver);
		LanguageMenu.localPosition = hidenPosition;
		MainMenu.localPosition = displayPosition;
	}

	void OnChangeToChineseT(){
		callDevice.changeLanguage (1);
		manager.typingSpeed = 1;
		Localization.instance.currentLanguage = "Chinese-T";
		MenuPanel.BroadcastMessage ("Localize", SendMessageOptions.DontRequireReceiver);
		LanguageMenu.localPosition = hidenPosition;
		MainMenu.localPosition = displayPosition;
	}

	void OnChangeToChineseS(){
		callDevice.changeLanguage (2);
		manager.typingSpeed = 1;
		Localization.instance.currentLanguage = "Chinese-S";
		MenuPanel.BroadcastMessage ("Localize", SendMessageOptions.DontRequireReceiver);
		LanguageMenu.localPosition = hidenPosition;
		MainMenu.localPosition = displayPosition;
	}

	void OnWatchMenuRetrunClick(){
		MainMenu.localPosition = displayPosition;
		WatchVideoMenu.localPosition = hidenPosition;
		// Both ad screens are hidden because OnMultiPlayerClick may have opened either one.
		forceViewMenu.localPosition = hidenPosition;
	}

	void OnUnlockClick(){
		// Only the watch-video menu is hidden here before returning to the main menu.
		callDevice.unLock ();
		WatchVideoMenu.localPosition = hidenPosition;
		MainMenu.localPosition = displayPosition;
	}

	void OnWatchVideoClick(){
		callDevice.playVideoAd ();
		WatchVideoMenu.localPosition = hidenPosition;
		forceViewMenu.localPosition = hidenPosition;
		// The main menu is still hidden from OnMultiPlayerClick. The multiplayer menu appears 1.5
		// s later through Invoke by method name, so renaming ShowMultiPlayMenu breaks this step.
		Invoke ("ShowMultiPlayMenu", 1.5F);
	}

	void ShowMultiPlayMenu(){
		MultiPlayMenu.Load ();
		MultiPlayMenu.transform.localPosition = displayPosition;
	}
}

/*
 * Runs the in-game interface: camera sizing, sound volume, text messages, per-player status labels
 * and the option, quit and game-over panels. Panels are shown or hidden by moving them between
 * displayPosition and a point 1000 units up, not by deactivating them. Player labels live in a
 * four-slot array indexed by player id, left null for seats not playing. CreatePlayer or
 * CreatPlayerWithSequence must run before the per-player methods do anything, and those methods
 * ignore ids that are out of range or have no label.
 */
using System.Collections;
using UnityEngine;

public class GameGUIController : MonoBehaviour {
	public Camera GUICamera;
	public Transform sequenceOrder;
	public GameMessage mDisplayMessage;
	public PopupMessage mPopupMesssage;
	public GameObject PlayerLabelPrefab;
	
	public Material[] imageMaterial;
	
	public Transform controlMenu;
	public Transform optionMenu;
	public Transform quitMenu;
	public Transform gameOverMenu;
	public Transform rollButton;
	
	public UISlider soundBar;	
		
	private Vector3 hidenPosition;
	private Vector3 displayPosition;
	
	private int numberOfPlayer;
	private PlayerStatusLabel[] playerlabel;
	private int colorIndex;
	
	
	private void Awake()
	{
		colorIndex = GameManager.Instance().colorIndex;
		
		playerlabel = new PlayerStatusLabel[4];
		
		// Visible half-width is orthographicSize*aspect; narrower screens get 233.333/aspect so
		// the half-width stays 233.333 units, e.g. aspect 0.5 gives size 466.67.
		if (GUICamera.aspect > 2.0f/3.0f) {
			GUICamera.orthographicSize = 400.0f;
		} else {
			GUICamera.orthographicSize = 233.333333f/GUICamera.aspect;
		}

		hidenPosition = new Vector3(0, 1000.0f, 0);
		displayPosition = Vector3.zero;
	}
	
	public void RollButtonEnable (bool value)
	{
		rollButton.gameObject.SetActive(value);
	}
	
	/// <summary>
	/// The stored value is one minus the volume, so a missing key read as 0 gives full volume 1; a
	/// stored value outside 0 to 1 is also treated as 0. Stored 0.3 reads as 0.7.
	/// </summary>
	private float soundVolume {
		get {
			float value = PlayerPrefs.GetFloat("SoundVolume");
			if (value < 0 || value > 1) {
				value = 0;
			}
			value = 1.0f - value;
			return value;
		} set {
			PlayerPrefs.SetFloat ("SoundVolume", (1.0f - value));
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// The slider changes the live volume at once through OnChangeSoundVolume, but the value is
	/// written to PlayerPrefs only in OnClickResume.
	/// </summary>
	private void Start() {
		AudioListener.volume = soundVolume;		
		soundBar.value = soundVolume;
		EventDelegate.Add(soundBar.onChange, OnChangeSoundVolume);
		DeviceCall.Instance().showBannerAd ();
        DeviceCall.Instance().loadFullScreenAd();

    }
	
	private void OnChangeSoundVolume()
	{
		AudioListener.volume = soundBar.value;
	}

   

    /****   game message   ****/
    public void DisplayMessage(string newMessage, int charsPerSecond)
	{
		mDisplayMessage.NewMessage(newMessage, charsPerSecond);
	}
	
	public void DisplayMessage(string newMessage)
	{
		mDisplayMessage.NewMessage(newMessage);
	}
	
	public void PopupMessage(string newMessage, float timeLong)
	{
		mPopupMesssage.NewMessage(newMessage, timeLong);
	}

	
	/// <summary>
	/// Players are counted first because GetPlayerDisplayPosition uses numberOfPlayer; index only
	/// advances for playing seats, so labels pack into slots in id order while staying stored at
	/// their player id.
	/// </summary>
	public void CreatePlayer(bool[] player) {
		int index = 0;
		// count "player playing this round"
		numberOfPlayer = 0;
		for (int i = 0; i < 4; i++) {
			if (player[i]) {
				numberOfPlayer += 1;
			}
		}

		// arrange label of the "player playing this round"
		for (int i = 0; i < 4; i++) {
			if (player[i]) {
				GameObject label = (GameObject)Instantiate(PlayerLabelPrefab);
				label.name = "Player-"+i;
				playerlabel[i] = label.GetComponent<PlayerStatusLabel>();
				playerlabel[i].ChangeRendererMaterial(imageMaterial[colorIndex*4+i]);
				label.transform.parent = sequenceOrder;
				label.transform.localPosition = GetPlayerDisplayPosition(index++);
				label.transform.localEulerAngles = Vector3.zero;
				label.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
	}
	
	/// <summary>
	/// sequence lists player ids in display order: the label for sequence[i] is stored at that id
	/// and placed in slot i.
	/// </summary>
	public void CreatPlayerWithSequence (int[] sequence) {
		numberOfPlayer = sequence.Length;
		for (int i = 0; i < numberOfPlayer; i++) {
			GameObject label = (GameObject)Instantiate(PlayerLabelPrefab);
			label.name = "Player-"+sequence[i];
			playerlabel[sequence[i]] = label.GetComponent<PlayerStatusLabel>();
			playerlabel[sequence[i]].ChangeRendererMaterial(imageMaterial[colorIndex*4+sequence[i]]);
			label.transform.parent = sequenceOrder;
			label.transform.localPosition = GetPlayerDisplayPosition (i);
			label.transform.localEulerAngles = Vector3.zero;
			label.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
	
	/// <summary>
	/// Slots are centred on x 0: two players give -75 and 75, three give -100, 0 and 100, and four
	/// give -120, -40, 40 and 120.
	/// </summary>
	private Vector3 GetPlayerDisplayPosition(int playerOrder) {		
		// setting position of label according player number
		switch (numberOfPlayer) {
		case 2:
			return new Vector3((playerOrder-0.5f)*150.0f, 0, -4.0f);
		case 3:
			return new Vector3((playerOrder-1.0f)*100.0f, 0, -4.0f);
		default:
			return new Vector3((playerOrder-1.5f)*80.0f, 0, -4.0f);
		}
	}
	
	public void SelectPlayer(int playerIndex, bool isSelected) {
		if (playerIndex < 0 || playerIndex >= playerlabel.Length || playerlabel[playerIndex] == null) {
			return;
		}
		playerlabel[playerIndex].Selected(isSelected);		
	}
	
	public void PlayerRolledNumber(int playerIndex, int diceNumber) {
		if (playerIndex < 0 || playerIndex >= playerlabel.Length || playerlabel[playerIndex] == null) {
			return;
		}
		
		playerlabel[playerIndex].RolledNumber(diceNumber);
	}
	
	public void PlayerDiceLabel(int playerIndex, int number) {
		if (playerIndex < 0 || playerIndex >= playerlabel.Length || playerlabel[playerIndex] == null) {
			return;
		}
		
		playerlabel[playerIndex].DiceLabel(number);
	}
	
	public void PlayerWinState(int playerIndex, int number) {
		if (playerIndex < 0 || playerIndex >= playerlabel.Length || playerlabel[playerIndex] == null) {
			return;
		}
		
		playerlabel[playerIndex].DisplayWinState(number);
	}
	
	public IEnumerator UpdatePlayerSequenceOrder(int[] order)
	{
		// World y of the screen centre; labels are first moved there in world space, then slid
		// into their new local slots.
		float offset = GUICamera.ScreenToWorldPoint(new Vector3(GUICamera.pixelWidth/2, GUICamera.pixelHeight/2, 0)).y;
		foreach (PlayerStatusLabel label in playerlabel) {
			if (label != null) {
				iTween.MoveTo(label.gameObject, iTween.Hash("y", offset, "time", 0.75f));
			}
		}
		yield return new WaitForSeconds(1);
		// Each entry of order must be an id with a label; slots fill one by one, 0.5 s apart.
		for (int i = 0; i < order.Length; i++) {
			iTween.MoveTo(playerlabel[order[i]].gameObject, iTween.Hash("position", GetPlayerDisplayPosition(i), "time", 0.3f, "islocal", true));
			yield return new WaitForSeconds(0.5f);
		}		
	}
	
	/// <summary>
	/// Reparents every label under the game-over panel, then lays them out top to bottom, 100 units
	/// apart, starting higher when more players took part. sequence lists ids by finishing place
	/// and must end with -1. A ranked label shows its place (count+1) and is removed from
	/// playerlabel, so the second loop lists only unranked players, with win state -1, and later
	/// per-player calls ignore ranked ids.
	/// </summary>
	public IEnumerator OnGameOver(int[] sequence) {
		gameOverMenu.localPosition = displayPosition;
		// Reparenting removes the child from sequenceOrder, so taking child 0 each pass empties
		// it.
		while (sequenceOrder.childCount != 0) {
			sequenceOrder.GetChild(0).parent = gameOverMenu;		
		}
		controlMenu.localPosition = hidenPosition;
		optionMenu.localPosition = hidenPosition;
		
		for (int i = 0; i < 4; i++) {
			if (playerlabel[i] != null) {
				playerlabel[i].RolledNumber(-1);
			}
		}
		
		int offset = -100;
		int number = 0;
		Vector3 labelPosition;
		
		// With three players the labels land at y 100, 0 and -100.
		if (numberOfPlayer == 4) {
			labelPosition = new Vector3(80.0f, 150.0f, 0.0f);
			offset = -100;
		} else if (numberOfPlayer == 3) {
			labelPosition = new Vector3(80.0f, 100.0f, 0.0f);
			offset = -100;
		} else {
			labelPosition = new Vector3(80.0f, 75.0f, 0.0f);
			offset = -100;
		}

		int count = 0;
		while (sequence[count] != -1) {
			// An id with no label is skipped without using a slot, but count still advances, so
			// its place number is not given to the next player.
			if (playerlabel[sequence[count]] != null) {
				playerlabel[sequence[count]].DisplayWinState(count+1);
				Vector3 newPosition = new Vector3(labelPosition.x, labelPosition.y+number*offset, 0);
				number++;
				iTween.MoveTo(playerlabel[sequence[count]].gameObject, iTween.Hash("position", newPosition, "time", 0.3f, "islocal", true));
				playerlabel[sequence[count]] = null;
				yield return new WaitForSeconds(0.5f);
			}
			count++;
		}
		for (int i = 0; i < 4; i ++) {
			if (playerlabel[i] != null) {
				playerlabel[i].DisplayWinState(-1);
				Vector3 newPosition = new Vector3(labelPosition.x, labelPosition.y+number*offset, 0);
				number++;
				iTween.MoveTo(playerlabel[i].gameObject, iTween.Hash("position", newPosition, "time", 0.3f, "islocal", true));
				yield return new WaitForSeconds(0.5f);
			}
		}
	}

	/****   Input Method   ****/
	private void OnClickGameOverOkay() {
        DeviceCall.Instance().removeBannerAd();
        Application.LoadLevel ("MainMenu");
    }
	
	private void OnClickOptionMenu() {
		// A time scale of 0 pauses time-driven updates and tweens until OnClickResume restores 1.
		Time.timeScale = 0;
		InputManager.isTouchEnable = false;
		controlMenu.localPosition = hidenPosition;
		optionMenu.localPosition = displayPosition;
	}
		
	private void OnClickResume() {
		Time.timeScale = 1.0f;
		InputManager.isTouchEnable = true;
		optionMenu.localPosition = hidenPosition;
		controlMenu.localPosition = displayPosition;

		// Only writes PlayerPrefs when the slider differs from the saved volume.
		if (soundVolume != soundBar.value) {
			soundVolume = soundBar.value;
		}
	}
	
	private void OnClickQuitMenu() {
		optionMenu.localPosition = hidenPosition;
		quitMenu.localPosition = displayPosition;
	}
	
	private void OnClickGameExit() {
        DeviceCall.Instance().removeBannerAd();
        Application.LoadLevel ("MainMenu");
    }
	
	private void OnClickReloadOptionMenu() {
		quitMenu.localPosition = hidenPosition;
		optionMenu.localPosition = displayPosition;
	}
}

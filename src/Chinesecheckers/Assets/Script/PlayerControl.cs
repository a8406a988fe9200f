/*
 * Controls one player's four pieces on numbered roads. Available builds the route table and the
 * pieces on the base, a touch moves a stack into the picker transform, and MoveChessWithStep
 * animates that stack step by step and then applies captures, jumps and flights. Roads 0–51 form a
 * loop that wraps around, and movingOrder names the special roads of each color. Road counts
 * change as soon as a move starts, while the coroutines wait on isMoving and numberOfMovingChess
 * for the animations to finish. AITestMove replays the same movement rules without touching the
 * board and reports kills and distance.
 */
using UnityEngine;
using System.Collections;

public class PlayerControl : MonoBehaviour
{
	public GameObject ChessPrefab;
	public GameObject SelectedEffectPrefab;
	public GameObject NumberLabelPrefab;
	public GameObject LightballPrefab;
	/// <summary>
	/// Indexed by colorIndex from GameManager rather than by playerColor.
	/// </summary>
	public Material[] imageMaterial;
	public GameObject smokeEffect;
	public GameObject fireEffect;
	public BoardInfo board;
	public GameController control;
	public DarkModeController darkmode;
	/// <summary>
	/// Parent of the selected stack; moving or rotating it carries every selected piece along.
	/// </summary>
	public Transform picker;
	/// <summary>
	/// Holding parent used only by UnSelectChess, so the picker's origin can shift without moving
	/// its children.
	/// </summary>
	public Transform tmpPicker;
	/// <summary>
	/// Value 0–3 that indexes elementColorLabel, angle and flyingAngle and picks the route table in
	/// Available; CanJump compares it with RoadInfo.elementColor.
	/// </summary>
	public int playerColor;
	private int colorIndex;
	/// <summary>
	/// Road of the current selection, or -1 when nothing is picked up; the move methods update it
	/// as the stack advances.
	/// </summary>
	public int currentPickupNumber;
	public bool isAvailable;
	public bool isHumanPlayer;
	public bool isPlayerTurn;
	public bool isCompleted;
	/// <summary>
	/// Set in Available. Index 0 base, 1 start road, 2 loop entry, 3 turn road, 4 first road after
	/// the turn, 5 final road, 6 flight start, 7 road flown over, 8 flight landing. Roads from
	/// index 4 to 5 are walked by increment, e.g. red 52 to 57.
	/// </summary>
	public int[] movingOrder;
	public ChessInfo[] chess;
	/// <summary>
	/// Count of raise and return-to-base tweens still running; their callbacks decrement it with a
	/// clamp at zero, and isNoMovment reports when it is back to zero.
	/// </summary>
	private int numberOfMovingChess;
	/// <summary>
	/// True while a picker tween from ChessMoveTo, ChessMoveDown, ChessJumpFrom or ChessFly runs;
	/// their callbacks clear it and the coroutines poll it every frame.
	/// </summary>
	private bool isMoving;
	private RuleParameter rule;
	static readonly string[] elementColorLabel ={ "Red", "Green", "Blue", "Yellow" };
	/// <summary>
	/// Resting Y rotation on the base for each player color; flyingAngle gives the heading held
	/// during a flight.
	/// </summary>
	static readonly int[] angle = { 0, 270, 180, 90 };
	static readonly int[] flyingAngle = { 90, 0, 270, 180 };
	/// <summary>
	/// Y rotation of a piece standing on each road, indexed by road number and applied after every
	/// move, raise and placement.
	/// </summary>
	static readonly int[] ChessAngle ={
		90,90,90,90,90,135,180,180,135,
		135,90,90,135,180,180,180,180,180,
		225,270,270,225,225,180,
		180,225,270,270,270,270,270,
		315,0,0,315,315,270,
		270,315,0,0,0,0,
		0,45,90,90,45,45,0,
		0,45,0,0,0,0,0,
		0,270,270,270,270,270,270,
		180,180,180,180,180,180,
		90,90,90,90,90,90,
		0,270,180,90};

	/// <summary>
	/// Teleports a piece with no animation: it lowers the old road's count, places and rotates the
	/// piece at the target road, raises the target count, then hands the road to
	/// SetupInitialPosition. A piece number out of range is ignored.
	/// </summary>
	public void ForceChessGoTo(int chessNumber, int toPlaceNumber)
	{
		if (chessNumber < 0 || chessNumber >= chess.Length)
			return;

		ChessInfo targetChess = chess[chessNumber];
		RoadInfo currentRoad = board.roads[targetChess.currentPosition];
		currentRoad.numberOfChess--;

		RoadInfo targetRoad = board.roads[toPlaceNumber];
		targetChess.transform.position = targetRoad.ChessPosition();
		targetChess.transform.localEulerAngles = new Vector3(0, ChessAngle[toPlaceNumber], 0);
		targetRoad.numberOfChess++;
		targetChess.SetupInitialPosition(toPlaceNumber);
	}

	void Start()
	{
		// CreateChess reads colorIndex, which holds 0 until this line runs.
		colorIndex = GameManager.Instance().colorIndex;
		currentPickupNumber = -1;
	}

	/// <summary>
	/// Builds one piece with its material, parent, position, base facing and a collider, plus a
	/// hidden selection-effect child and a number label that starts at 1. The caller renames it and
	/// adds ChessInfo.
	/// </summary>
	public GameObject CreateChess(Vector3 chessPosition)
	{
		GameObject settingObject = Instantiate(ChessPrefab) as GameObject;
		settingObject.name = "Chess";
		settingObject.GetComponent<MeshRenderer>().material = imageMaterial[colorIndex];
		settingObject.transform.parent = transform;
		settingObject.transform.position = chessPosition;
		settingObject.transform.localEulerAngles = new Vector3(0, angle[playerColor], 0);
		settingObject.AddComponent<BoxCollider>();

		GameObject effectObject = Instantiate(SelectedEffectPrefab) as GameObject;
		effectObject.name = "Effect";
		effectObject.SetActive(false);
		effectObject.transform.parent = settingObject.transform;
		effectObject.transform.localPosition = Vector3.zero;
		effectObject.transform.localEulerAngles = Vector3.zero;

		GameObject label = Instantiate(NumberLabelPrefab) as GameObject;
		label.name = "Label";
		label.transform.parent = settingObject.transform;
		label.transform.localPosition = new Vector3(-0.78f, 0.15f, 0f);
		label.transform.localEulerAngles = Vector3.zero;
		label.SendMessage("DisplayNumber", 1, SendMessageOptions.DontRequireReceiver);
		return settingObject;
	}

	/// <summary>
	/// Labels each piece with the count on its road. Pieces on the base always show 1, because
	/// Available spreads them over separate ChessPosition(i) slots instead of stacking them.
	/// </summary>
	public void UpdateChessLabel()
	{
		foreach (ChessInfo temp in chess)
		{
			int number = board.roads[temp.currentPosition].numberOfChess;
			if (temp.currentPosition == movingOrder[0])
				number = 1;
			temp.BroadcastMessage("DisplayNumber", number, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Only valid after Available has set movingOrder.
	/// </summary>
	public int basePosition { get { return movingOrder[0]; } }

	/// <summary>
	/// Must run before any method that reads movingOrder, chess or rule. Color 3 and any unknown
	/// color share the last table. Four pieces are created in base slots ChessPosition(0) to (3),
	/// and each one raises the base road's count.
	/// </summary>
	public void Available()
	{
		switch (playerColor)
		{
			case 0:
				movingOrder = new int[] { 80, 76, 31, 28, 52, 57, 48, 66, 8 };
				break;
			case 1:
				movingOrder = new int[] { 81, 77, 18, 15, 58, 63, 35, 72, 47 };
				break;
			case 2:
				movingOrder = new int[] { 82, 78, 5, 2, 64, 69, 22, 54, 34 };
				break;
			case 3:
			default:
				movingOrder = new int[] { 83, 79, 44, 41, 70, 75, 9, 60, 21 };
				break;
		}
		RoadInfo raiseRoadInfo = board.roads[movingOrder[0]];
		chess = new ChessInfo[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject chessObject = CreateChess(raiseRoadInfo.ChessPosition(i));
			chessObject.name = "Chess-" + elementColorLabel[playerColor] + "-" + i;
			chess[i] = chessObject.AddComponent<ChessInfo>();
			chess[i].SetupInitialPosition(raiseRoadInfo.index);
			chess[i].chessColor = playerColor;
			raiseRoadInfo.numberOfChess++;
		}
		// Fetched once here and used by all later movement checks.
		rule = GameRule.CurrentRule().rule;
		isAvailable = true;
	}

	/// <summary>
	/// True when at least one uncompleted piece still sits on the base; completed pieces also rest
	/// there but don't count.
	/// </summary>
	public bool isAvailableToRaise()
	{
		foreach (ChessInfo temp in chess)
		{
			if (temp.currentPosition == movingOrder[0] && !temp.isCompleted)
				return true;
		}
		return false;
	}

	public int numberOfUncompletedChess()
	{
		int count = 0;
		foreach (ChessInfo temp in chess)
		{
			if (!temp.isCompleted)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Callback of each raise tween. When the last one finishes, the turn ends and the lighting is
	/// refreshed. The clamp stops an extra callback from pushing the count below zero.
	/// </summary>
	void CompletedRaiseChess()
	{
		numberOfMovingChess--;
		if (numberOfMovingChess < 0)
			numberOfMovingChess = 0;
		if (numberOfMovingChess == 0)
		{
			isPlayerTurn = false;
			darkmode.UpdateLighting();
		}
	}
	/// <summary>
	/// Moves up to raiseHowManyChess uncompleted base pieces to the start road with 0.3 s tweens
	/// and updates both road counts at once. Example: four pieces on the base and a request of 2
	/// returns after the second piece; numberOfMovingChess reaches 2, and the turn ends when both
	/// tweens complete.
	/// </summary>
	public void RaiseChess(int raiseHowManyChess)
	{
		if (raiseHowManyChess <= 0)
			return;

		if (!isAvailableToRaise())
			return;
		// Reset before counting the tweens started below; the move sound plays only for the first
		// of them.
		numberOfMovingChess = 0;
		foreach (ChessInfo temp in chess)
		{
			if (temp.currentPosition == movingOrder[0] && !temp.isCompleted)
			{
				if (numberOfMovingChess == 0)
					SoundManager.Sound.PlayMoveSound();

				board.roads[movingOrder[0]].numberOfChess--;
				int tmpPosition = movingOrder[1];
				temp.currentPosition = tmpPosition;
				RoadInfo tmpRoadInfo = board.roads[tmpPosition];
				numberOfMovingChess++;
				iTween.MoveTo(temp.gameObject, iTween.Hash("position", tmpRoadInfo.ChessPosition(), "time", 0.3f, "easetype", "easeInOutQuint", "oncomplete", "CompletedRaiseChess", "oncompletetarget", gameObject));
				iTween.RotateTo(temp.gameObject, new Vector3(0, ChessAngle[tmpPosition], 0), 0.3f);

				tmpRoadInfo.numberOfChess++;
				raiseHowManyChess--;
				if (raiseHowManyChess == 0)
					return;
			}
		}
	}

	/// <summary>
	/// True only when one of this player's pieces stands on the road; roads 80 and above are
	/// rejected.
	/// </summary>
	bool CanPickupChess(int number)
	{
		if (number < 0 || number >= 80)
			return false;
		foreach (ChessInfo temp in chess)
		{
			if (temp.currentPosition == number)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Puts pieces from a road into the picker. Touching the road already selected does nothing,
	/// and any earlier selection is released first. With isMultiPickup all own pieces on the road
	/// join and the picker sits at the bottom slot; otherwise only the highest piece joins and the
	/// picker takes its position. In both cases the label of every own piece on the road is
	/// cleared.
	/// </summary>
	public void PickupChess(int number, bool isMultiPickup)
	{
		if (number < 0 || number >= 80)
			return;
		if (currentPickupNumber == number)
			return;
		if (!CanPickupChess(number))
			return;
		picker.BroadcastMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
		// Each reparent removes a child from the picker, so GetChild(0) moves on to the next one.
		while (picker.childCount != 0)
		{
			picker.GetChild(0).transform.parent = transform;
		}
		// Rotated while empty; setting transform.parent keeps a child's world pose, so the pieces
		// attached below keep their current orientation.
		picker.localEulerAngles = new Vector3(0, ChessAngle[number], 0);
		if (isMultiPickup)
		{
			picker.position = board.roads[number].ChessPosition(0);
			foreach (ChessInfo temp in chess)
			{
				if (temp.currentPosition == number)
				{
					temp.BroadcastMessage("DisplayNumber", 0, SendMessageOptions.DontRequireReceiver);
					temp.transform.parent = picker;
					temp.Selected(true);
				}
			}
		}
		else
		{
			ChessInfo highestChess = null;
			foreach (ChessInfo temp in chess)
			{
				if (temp.currentPosition == number)
				{
					temp.BroadcastMessage("DisplayNumber", 0, SendMessageOptions.DontRequireReceiver);
					if (highestChess == null)
					{
						highestChess = temp;
					}
					else if (highestChess.transform.position.y < temp.transform.position.y)
					{
						highestChess = temp;
					}
				}
			}
			if (highestChess)
			{
				picker.position = highestChess.transform.position;
				highestChess.transform.parent = picker;
				highestChess.Selected(true);
			}
		}
		SoundManager.Sound.PlaySelectSound();
		currentPickupNumber = number;
		darkmode.Pickup(number);
	}

	/// <summary>
	/// Releases the whole selection back to this transform, restores the stack labels and clears
	/// the pickup.
	/// </summary>
	public void UnPickupChess()
	{
		if (picker.childCount == 0)
			return;
		picker.BroadcastMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
		while (picker.childCount != 0)
		{
			picker.GetChild(0).transform.parent = transform;
		}
		UpdateChessLabel();
		currentPickupNumber = -1;
		darkmode.Pickup(-1);
	}

	/// <summary>
	/// Drops the lowest selected piece (smallest y) back to this transform where it stands. If
	/// pieces remain, they are parked in tmpPicker while the picker rises by 0.375, then attached
	/// again, so only the picker's origin moves and the pieces stay put.
	/// </summary>
	public void UnSelectChess()
	{
		if (picker.childCount == 0)
			return;
		Transform targetChess = picker.GetChild(0);
		if (picker.childCount > 1)
		{
			for (int i = 1; i < picker.childCount; i++)
			{
				Transform others = picker.GetChild(i);
				if (others.position.y < targetChess.position.y)
				{
					targetChess = others;
				}
			}
		}
		targetChess.SendMessage("Selected", false, SendMessageOptions.DontRequireReceiver);
		targetChess.transform.parent = transform;
		// When the dropped piece was the last one, this ends the same way as UnPickupChess.
		if (picker.childCount == 0)
		{
			currentPickupNumber = -1;
			UpdateChessLabel();
			darkmode.Pickup(-1);
		}
		else
		{
			while (picker.childCount != 0)
			{
				picker.GetChild(0).transform.parent = tmpPicker;
			}
			Vector3 pickPosition = picker.position;
			picker.position = new Vector3(pickPosition.x, pickPosition.y + 0.375f, pickPosition.z);

			while (tmpPicker.childCount != 0)
			{
				tmpPicker.GetChild(0).transform.parent = picker;
			}
		}
	}

	/// <summary>
	/// Callback of the single-step, move-down and jump tweens.
	/// </summary>
	void CompletedMoving()
	{
		isMoving = false;
	}

	/// <summary>
	/// One animated step of the selected stack to a road. The road counts and each child's position
	/// (via the CurrentPosition broadcast) change at once and only the visuals lag behind, so
	/// callers wait on isMoving before the next step.
	/// </summary>
	void ChessMoveTo(int number)
	{
		isMoving = true;
		SoundManager.Sound.PlayMoveSound();
		board.roads[currentPickupNumber].numberOfChess -= picker.childCount;
		RoadInfo tmpRoadInfo = board.roads[number];
		iTween.MoveTo(picker.gameObject, iTween.Hash("position", tmpRoadInfo.ChessPosition(), "time", 0.25f, "easetype", "easeOutCubic", "oncomplete", "CompletedMoving", "oncompletetarget", gameObject));
		iTween.RotateTo(picker.gameObject, new Vector3(0, ChessAngle[number], 0), 0.25f);
		picker.BroadcastMessage("CurrentPosition", number, SendMessageOptions.DontRequireReceiver);
		tmpRoadInfo.numberOfChess += picker.childCount;
		currentPickupNumber = number;
	}

	/// <summary>
	/// After a capture, drops the stack to its road's bottom slot; callers have already set
	/// currentPickupNumber to number, so the smoke appears on this same road.
	/// </summary>
	void ChessMoveDown(int number)
	{
		isMoving = true;
		RoadInfo tmpRoadInfo = board.roads[number];
		iTween.MoveTo(picker.gameObject, iTween.Hash("position", tmpRoadInfo.ChessPosition(0), "time", 0.2f, "easetype", "linear", "oncomplete", "CompletedMoving", "oncompletetarget", gameObject));
		if (currentPickupNumber != -1)
		{
			GameObject go = Instantiate(smokeEffect) as GameObject;
			go.transform.position = board.roads[currentPickupNumber].ChessPosition(0);
		}
	}

	/// <summary>
	/// One step forward along this color's route: base to start, start to loop entry, turn road to
	/// lane start. The final road returns itself, which callers use to detect the end. Any other
	/// road increments, wrapping 51 to 0; for red, 28 goes to 52 and then increments to 57.
	/// </summary>
	int NextPosition(int currentPosition)
	{
		if (currentPosition == movingOrder[0])
			return movingOrder[1];
		else if (currentPosition == movingOrder[1])
			return movingOrder[2];
		else if (currentPosition == movingOrder[3])
			return movingOrder[4];
		else if (currentPosition == movingOrder[5])
			return currentPosition;
		currentPosition++;
		if (currentPosition == 52)
			currentPosition = 0;
		return currentPosition;
	}

	/// <summary>
	/// One step backward that never goes behind the loop entry, which returns itself; 0 wraps to
	/// 51.
	/// </summary>
	int BackPosition(int currentPosition)
	{
		if (currentPosition == movingOrder[2])
			return currentPosition;
		currentPosition--;
		if (currentPosition < 0)
			currentPosition = 51;
		return currentPosition;
	}

	/// <summary>
	/// A jump needs an own-color road on the loop below the lane start, other than the turn road,
	/// and other than the flight start unless isCanNotFlyThenJump. Unless canJumpThrough, none of
	/// the three roads passed may hold more enemies than the stack. Unless canInterceptMoreChess,
	/// the landing road 4 ahead may not either. The block message shows only for real moves away
	/// from the flight start.
	/// </summary>
	bool CanJump(int chessPosition, int numberOfChess, bool isRealMove)
	{
		bool canJump = ((playerColor == board.roads[chessPosition].elementColor) &&
				   (chessPosition != movingOrder[3]) &&
				   (chessPosition < movingOrder[4]) &&
				   ((chessPosition != movingOrder[6]) || (rule.isCanNotFlyThenJump)));

		if (canJump)
		{
			if (!rule.canJumpThrough)
			{
				int nextPosition = chessPosition;
				for (int i = 1; i <= 3; i++)
				{
					nextPosition = NextPosition(nextPosition);
					if (control.numberOfEnemyOnLocation(nextPosition, playerColor) > numberOfChess)
					{
						if (isRealMove && (chessPosition != movingOrder[6]))
							control.BlockedJumpMessage();
						return false;
					}
				}
			}
			if (!rule.canInterceptMoreChess)
			{
				// Wraps like the loop, e.g. 50 + 4 = 54 becomes 2.
				int virtualTarget = chessPosition + 4;
				if (virtualTarget >= 52)
					virtualTarget -= 52;
				if (control.numberOfEnemyOnLocation(virtualTarget, playerColor) > numberOfChess)
				{
					if (isRealMove && (chessPosition != movingOrder[6]))
						control.BlockedJumpMessage();
					return false;
				}
			}
			return true;
		}
		return false;
	}

	bool CanJump()
	{
		return CanJump(currentPickupNumber, picker.childCount, true);
	}

	/// <summary>
	/// Jumps the stack 4 roads ahead, wrapping past 51, along a three-point path whose middle point
	/// sits at height 3.5 halfway between start and landing. Counts and piece positions update at
	/// once, as in ChessMoveTo.
	/// </summary>
	void ChessJumpFrom(int number)
	{
		SoundManager.Sound.PlayJumpSound();
		board.roads[number].numberOfChess -= picker.childCount;
		Vector3 oldPosition = picker.transform.position;
		number += 4;
		if (number >= 52)
			number -= 52;
		Vector3 jumpToPosition = board.roads[number].ChessPosition();
		Vector3 jumpCenterPosition = new Vector3((oldPosition.x + jumpToPosition.x) / 2, 3.5f, (oldPosition.z + jumpToPosition.z) / 2);
		iTween.RotateTo(picker.gameObject, iTween.Hash("rotation", new Vector3(0, ChessAngle[number], 0), "easetype", "linear", "time", 0.75f));
		isMoving = true;
		iTween.MoveTo(picker.gameObject, iTween.Hash("path", new Vector3[]{ oldPosition,
		jumpCenterPosition,
		jumpToPosition}, "time", 0.75f, "easetype", "linear", "oncomplete", "CompletedMoving", "oncompletetarget", gameObject));
		picker.BroadcastMessage("CurrentPosition", number, SendMessageOptions.DontRequireReceiver);
		board.roads[number].numberOfChess += picker.childCount;
		currentPickupNumber = number;
	}

	/// <summary>
	/// Completed pieces on the base are counted too.
	/// </summary>
	public int hasNumberOfChess(int loaction)
	{
		int has = 0;
		foreach (ChessInfo temp in chess)
		{
			if (temp.currentPosition == loaction)
			{
				has++;
			}
		}
		return has;
	}

	/// <summary>
	/// Runs 0.15 s after the laser fires: captures enemies on the flight landing and leaves a fire
	/// effect there. The mid version below does the same for the road flown over.
	/// </summary>
	void DestoryFlypathEndChess()
	{
		control.KillChessOn(movingOrder[8], playerColor);
		GameObject go = Instantiate(fireEffect) as GameObject;
		go.transform.position = board.roads[movingOrder[8]].ChessPosition(0);
	}
	void DestoryFlypathMidChess()
	{
		control.KillChessOn(movingOrder[7], playerColor);
		GameObject go = Instantiate(fireEffect) as GameObject;
		go.transform.position = board.roads[movingOrder[7]].ChessPosition(0);
	}

	void FireToFlypathEnd()
	{
		LaserEffect.GetLaser.Fire(picker.transform,
								board.roads[movingOrder[8]].ChessPosition(0), 0.2f);
		Invoke("DestoryFlypathEndChess", 0.15f);

	}

	void FireToFlypathMid()
	{
		LaserEffect.GetLaser.Fire(picker.transform,
								 board.roads[movingOrder[7]].ChessPosition(0), 0.2f);
		Invoke("DestoryFlypathMidChess", 0.15f);
	}

	/// <summary>
	/// Callback at the end of a flight: replaces the fixed flight heading with the landing road's
	/// facing and clears isMoving.
	/// </summary>
	void ChessFlyCompleted()
	{
		picker.transform.eulerAngles = new Vector3(0, ChessAngle[movingOrder[8]], 0);
		isMoving = false;
	}

	/// <summary>
	/// Flight starts only from the flight start road. It is allowed when canFlyThrough is set, or
	/// when the stack is at least the total count on the road flown over and at least the enemy
	/// count on the landing (&amp;&amp; binds tighter than ||). Example: 2 pieces against 3 on the
	/// road flown over is blocked unless canFlyThrough.
	/// </summary>
	bool CanFly(int chessPosition, int numberOfChess, bool isRealMove)
	{

		bool canFly = (chessPosition == movingOrder[6]);

		if (canFly)
		{
			if (rule.canFlyThrough || numberOfChess >= board.roads[movingOrder[7]].numberOfChess &&
				numberOfChess >= control.numberOfEnemyOnLocation(movingOrder[8], playerColor))
			{
				return true;
			}
			else
			{
				if (isRealMove)
					control.BlockedFlyMessage();
			}
			return false;
		}
		return false;
	}

	bool CanFly()
	{
		return CanFly(currentPickupNumber, picker.childCount, true);
	}

	/// <summary>
	/// Flies the stack to the landing road over 1.2 s. If the landing can't be captured, the stack
	/// lands on top of the pieces already there (slot = road count). The road flown over is lasered
	/// at once and the landing after 0.4 s. Counts and currentPickupNumber switch before the tween
	/// ends.
	/// </summary>
	void ChessFly()
	{
		isMoving = true;
		SoundManager.Sound.PlayFlySound();
		int addHeight = 0;
		if (!control.CanKillChessOn(movingOrder[8], playerColor))
			addHeight = board.roads[movingOrder[8]].numberOfChess;
		Vector3 flyPosition = board.roads[movingOrder[8]].ChessPosition(addHeight);

		iTween.MoveTo(picker.gameObject, iTween.Hash("position", flyPosition, "time", 1.2f, "easetype", "linear", "oncomplete", "ChessFlyCompleted", "oncompletetarget", gameObject));
		iTween.RotateTo(picker.gameObject, new Vector3(0, flyingAngle[playerColor], 0), 0.02f);
		if (control.CanKillChessOn(movingOrder[7], playerColor))
		{
			FireToFlypathMid();
		}
		if (control.CanKillChessOn(movingOrder[8], playerColor))
		{
			Invoke("FireToFlypathEnd", 0.4f);
		}
		board.roads[currentPickupNumber].numberOfChess -= picker.childCount;
		currentPickupNumber = movingOrder[8];
		picker.BroadcastMessage("CurrentPosition", currentPickupNumber, SendMessageOptions.DontRequireReceiver);
		board.roads[currentPickupNumber].numberOfChess += picker.childCount;
	}

	/// <summary>
	/// 确认是否有足够尺寸
	/// </summary>
	bool CheckForwardSpace(int current, int mySize, int step)
	{
		// Returns true as soon as one of the next step roads holds no more enemies than mySize.
		// Example: step 3, mySize 2 and enemy counts 3, 1, 0 ahead pass on the second road.
		int nextPosition = NextPosition(current);
		for (int i = 1; i <= step; i++)
		{
			if (mySize >= control.numberOfEnemyOnLocation(nextPosition, playerColor))
			{
				return true;
			}
			nextPosition = NextPosition(nextPosition);
		}
		return false;
	}

	/// <summary>
	/// Moves the stack one step at a time and waits for each tween. At the final road the remaining
	/// steps bounce backward; a blocked forward step either stops with BlockedMessage or walks
	/// backward, depending on the rules. Any backward movement cancels the jump and flight that
	/// follow. The move ends with a capture at the stopping road, the flight and jump chain,
	/// releasing the selection and clearing isPlayerTurn.
	/// </summary>
	IEnumerator ChessMovingWithStep(int step)
	{

		//display remain chess number
		int remain = board.roads[currentPickupNumber].numberOfChess - picker.childCount;
		// Pieces left behind show their new stack size, e.g. 3 on the road with 1 picked up makes
		// the other two show 2.
		if (remain != 0)
		{
			foreach (ChessInfo temp in chess)
			{
				if (currentPickupNumber == temp.currentPosition && !temp.isSelected)
				{
					temp.BroadcastMessage("DisplayNumber", remain, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		bool isMovingforward = true;
		while (step != 0)
		{
			int nextPosition = NextPosition(currentPickupNumber);
			// Only the final road maps to itself, so this branch bounces: final road 57 with 2
			// steps left moves to 56 and then 55.
			if (nextPosition == currentPickupNumber)
			{
				while (step != 0)
				{
					nextPosition--;
					ChessMoveTo(nextPosition);
					step--;
					while (isMoving)
					{
						yield return new WaitForEndOfFrame();
					}
				}
				isMovingforward = false;
			}
			else
			{
				if (rule.canInterceptMoreChess)
				{
					// Under canInterceptMoreChess the stack is compared with the enemies on the
					// road it is leaving, not the next road.
					if (rule.canPassThrough ||
						picker.childCount >= control.numberOfEnemyOnLocation(currentPickupNumber, playerColor))
					{
						ChessMoveTo(nextPosition);
						step--;
						while (isMoving)
						{
							yield return new WaitForEndOfFrame();
						}
					}
					else
					{
						isMovingforward = false;
						// Walks backward and stops at the loop entry. Without
						// isCannotPassThroughRebound it takes one backward step and then drops the
						// remaining steps.
						do
						{
							if (currentPickupNumber == movingOrder[2])
							{
								if (step != 0)
								{
									control.BlockedMessage();
									yield return new WaitForSeconds(1f);
								}
								step = 0;
								break;
							}
							nextPosition = BackPosition(currentPickupNumber);
							ChessMoveTo(nextPosition);
							step--;
							while (isMoving)
							{
								yield return new WaitForEndOfFrame();
							}

							if (!rule.isCannotPassThroughRebound)
							{
								if (step != 0)
								{
									control.BlockedMessage();
									yield return new WaitForSeconds(1f);
								}
								step = 0;
							}
						} while (step != 0);
					}
				}
				else
				{
					if (picker.childCount >= control.numberOfEnemyOnLocation(nextPosition, playerColor) ||
						(rule.canPassThrough && CheckForwardSpace(currentPickupNumber, picker.childCount, step)))
					{
						ChessMoveTo(nextPosition);
						step--;
						while (isMoving)
						{
							yield return new WaitForEndOfFrame();
						}
					}
					else
					{
						isMovingforward = false;
						do
						{
							// Backward steps happen here only when isCannotPassThroughRebound is
							// set and canPassThrough is not, and each road behind must not
							// outnumber the stack, or the move stops.
							if (currentPickupNumber == movingOrder[2] || !rule.isCannotPassThroughRebound ||
								rule.canPassThrough)
							{
								if (step != 0)
								{
									control.BlockedMessage();
									yield return new WaitForSeconds(1f);
								}
								step = 0;
								break;
							}
							nextPosition = BackPosition(currentPickupNumber);
							if (picker.childCount >= control.numberOfEnemyOnLocation(nextPosition, playerColor))
							{
								ChessMoveTo(nextPosition);
								step--;
								while (isMoving)
								{
									yield return new WaitForEndOfFrame();
								}
							}
							else
							{
								if (step != 0)
								{
									control.BlockedMessage();
									yield return new WaitForSeconds(1f);
								}
								step = 0;
							}
						} while (step != 0);
					}
				}
			}
		}

		// If anything was captured on the stopping road, the stack drops to its bottom slot.
		if (control.KillChessOn(currentPickupNumber, playerColor))
		{
			ChessMoveDown(currentPickupNumber);
			while (isMoving)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		if (isMovingforward)
		{
			// From the flight start it flies first and then tries a jump from the landing;
			// elsewhere it tries a jump first and then a flight from where the jump lands.
			if (CanFly())
			{
				ChessFly();
				while (isMoving)
				{
					yield return new WaitForEndOfFrame();
				}
				if (CanJump())
				{
					ChessJumpFrom(currentPickupNumber);
					while (isMoving)
					{
						yield return new WaitForEndOfFrame();
					}
					if (control.KillChessOn(currentPickupNumber, playerColor))
					{
						ChessMoveDown(currentPickupNumber);
						while (isMoving)
						{
							yield return new WaitForEndOfFrame();
						}
					}
				}
			}
			else
			{
				if (CanJump())
				{
					ChessJumpFrom(currentPickupNumber);
					while (isMoving)
					{
						yield return new WaitForEndOfFrame();
					}
					if (control.KillChessOn(currentPickupNumber, playerColor))
					{
						ChessMoveDown(currentPickupNumber);
						while (isMoving)
						{
							yield return new WaitForEndOfFrame();
						}
					}

					if (CanFly())
					{
						ChessFly();
						while (isMoving)
						{
							yield return new WaitForEndOfFrame();
						}
					}
				}
			}

		}
		yield return new WaitForEndOfFrame();
		UnPickupChess();
		// Normal moves end the turn here, while RaiseChess ends it through CompletedRaiseChess.
		isPlayerTurn = false;
	}

	/// <summary>
	/// Needs a current selection; passes -1 to AllowTouchColor before starting the coroutine.
	/// </summary>
	public void MoveChessWithStep(int step)
	{
		if (currentPickupNumber == -1)
			return;
		InputManager.AllowTouchColor(-1);

		StartCoroutine(ChessMovingWithStep(step));
	}

	/// <summary>
	/// Dry run of ChessMovingWithStep for numberOfChess pieces starting at fromLocation, with no
	/// changes to the board, animations or messages. distance gains 1 per forward step, loses 1 per
	/// backward step, and gains 12 per flight and 4 per jump. numberOfKill sums the enemy counts on
	/// the stopping, flight and jump roads.
	/// </summary>
	public void AITestMove(int fromLocation, int numberOfChess, int step, out int numberOfKill, out int distance)
	{
		numberOfKill = 0;
		distance = 0;
		bool isMovingForward = true;
		while (step != 0)
		{
			int nextPosition = NextPosition(fromLocation);
			if (nextPosition == fromLocation)
			{
				while (step != 0)
				{
					nextPosition--;
					fromLocation = nextPosition;
					step--;
					distance--;
				}
				isMovingForward = false;
			}
			else
			{
				if (rule.canInterceptMoreChess)
				{
					if (rule.canPassThrough ||
						numberOfChess >= control.numberOfEnemyOnLocation(fromLocation, playerColor))
					{
						fromLocation = nextPosition;
						distance++;
						step--;
					}
					else
					{
						isMovingForward = false;
						do
						{
							if (fromLocation == movingOrder[2])
							{
								step = 0;
								break;
							}
							nextPosition = BackPosition(fromLocation);
							fromLocation = nextPosition;
							distance--;
							step--;
							if (!rule.isCannotPassThroughRebound)
							{
								step = 0;
							}
						} while (step != 0);
					}
				}
				else
				{
					if (numberOfChess >= control.numberOfEnemyOnLocation(nextPosition, playerColor) ||
						(rule.canPassThrough && CheckForwardSpace(fromLocation, numberOfChess, step)))
					{
						fromLocation = nextPosition;
						distance++;
						step--;
					}
					else
					{
						isMovingForward = false;
						do
						{
							if (fromLocation == movingOrder[2] || !rule.isCannotPassThroughRebound ||
								rule.canPassThrough)
							{
								step = 0;
								break;
							}
							nextPosition = BackPosition(fromLocation);
							if (numberOfChess >= control.numberOfEnemyOnLocation(nextPosition, playerColor))
							{
								fromLocation = nextPosition;
								distance--;
								step--;
							}
							else
							{
								step = 0;
							}
						} while (step != 0);
					}
				}
			}
		}

		// Enemies on the stopping road count whether or not the move went forward.
		numberOfKill += control.numberOfEnemyOnLocation(fromLocation, playerColor);

		if (isMovingForward)
		{
			if (CanFly(fromLocation, numberOfChess, false))
			{
				numberOfKill += control.numberOfEnemyOnLocation(movingOrder[7], playerColor);
				numberOfKill += control.numberOfEnemyOnLocation(movingOrder[8], playerColor);
				fromLocation = movingOrder[8];
				distance += 12;
				if (CanJump(fromLocation, numberOfChess, false))
				{
					fromLocation += 4;
					if (fromLocation >= 52)
						fromLocation -= 52;
					distance += 4;
					numberOfKill += control.numberOfEnemyOnLocation(fromLocation, playerColor);
				}
			}
			else
			{
				if (CanJump(fromLocation, numberOfChess, false))
				{
					fromLocation += 4;
					if (fromLocation >= 52)
						fromLocation -= 52;
					distance += 4;
					numberOfKill += control.numberOfEnemyOnLocation(fromLocation, playerColor);
					if (CanFly(fromLocation, numberOfChess, false))
					{
						numberOfKill += control.numberOfEnemyOnLocation(movingOrder[7], playerColor);
						numberOfKill += control.numberOfEnemyOnLocation(movingOrder[8], playerColor);
						fromLocation = movingOrder[8];
						distance += 12;
					}
				}
			}
		}
		// Ending on the final road sets distance to 12, whatever bounces came before.
		if (fromLocation == movingOrder[5])
		{
			distance = 12;
		}
	}

	/// <summary>
	/// Sends one piece to base slot ChessPosition(chessNumber). A piece on the final road is marked
	/// completed and flipped 180 on X. Any other piece is marked uncompleted, spins with RotateBy
	/// and is stood up again in BackedToAirport. Either way numberOfMovingChess goes up until that
	/// callback runs.
	/// </summary>
	void ChessBackToAirport(int chessNumber)
	{
		if (chess[chessNumber].currentPosition == movingOrder[5])
		{
			chess[chessNumber].isCompleted = true;
			RoadInfo completeRoadInfo = board.roads[chess[chessNumber].currentPosition];
			completeRoadInfo.numberOfChess--;
			RoadInfo tmpRoadInfo = board.roads[movingOrder[0]];
			chess[chessNumber].currentPosition = movingOrder[0];
			chess[chessNumber].isCompleted = true;
			chess[chessNumber].BroadcastMessage("DisplayNumber", 1, SendMessageOptions.DontRequireReceiver);
			iTween.MoveTo(chess[chessNumber].gameObject, iTween.Hash("position", tmpRoadInfo.ChessPosition(chessNumber), "time", 1.0f, "easetype", "easeInExpo", "oncomplete", "BackedToAirport", "oncompleteparams", chess[chessNumber], "oncompletetarget", gameObject));
			iTween.RotateTo(chess[chessNumber].gameObject, new Vector3(180, 0, 0), 0.4f);
			tmpRoadInfo.numberOfChess++;
			numberOfMovingChess++;
		}
		else
		{
			RoadInfo currentRoadInfo = board.roads[chess[chessNumber].currentPosition];
			currentRoadInfo.numberOfChess--;
			RoadInfo tmpRoadInfo = board.roads[movingOrder[0]];
			chess[chessNumber].currentPosition = movingOrder[0];
			chess[chessNumber].isCompleted = false;
			chess[chessNumber].BroadcastMessage("DisplayNumber", 1, SendMessageOptions.DontRequireReceiver);
			iTween.MoveTo(chess[chessNumber].gameObject, iTween.Hash("position", tmpRoadInfo.ChessPosition(chessNumber), "time", 1.0f, "easetype", "easeInSine"));
			iTween.RotateBy(chess[chessNumber].gameObject, iTween.Hash("amount", new Vector3(5f, 2f, 1f), "time", 1.0f, "easetype", "linear", "oncomplete", "BackedToAirport", "oncompleteparams", chess[chessNumber], "oncompletetarget", gameObject));
			tmpRoadInfo.numberOfChess++;
			numberOfMovingChess++;
		}
	}

	/// <summary>
	/// Returns every own piece on the road, including completed ones already on the base.
	/// </summary>
	public bool BackToAirport(int where)
	{
		bool hasBackedToAirport = false;
		for (int i = 0; i < 4; i++)
		{
			ChessInfo temp = chess[i];
			if (temp.currentPosition == where)
			{
				ChessBackToAirport(i);
				hasBackedToAirport = true;
			}
		}
		return hasBackedToAirport;
	}

	/// <summary>
	/// Sends home the pieces on the final road; returns true, with a sound, when at least one was
	/// there.
	/// </summary>
	public bool MoveCompletedChess()
	{
		if (BackToAirport(movingOrder[5]))
		{
			SoundManager.Sound.PlayCompletedSound();
			return true;
		}
		return false;
	}

	public void UpdateLighting()
	{
		darkmode.UpdateLighting();
	}

	/// <summary>
	/// Fires a light ball at each piece off the base and sends it home. With state set, completed
	/// pieces on the base are also reset, since ChessBackToAirport from the base marks them
	/// uncompleted. It then waits for every return tween before refreshing the lighting and
	/// destroying the ball, and exits at once when there is nothing to send.
	/// </summary>
	public IEnumerator KillAllChess(bool state)
	{

		bool canKill = false;
		foreach (ChessInfo temp in chess)
		{
			if (temp.currentPosition != movingOrder[0] || (state && temp.isCompleted))
			{
				canKill = true;
			}
		}
		if (!canKill)
		{
			yield break;
		}

		GameObject go = Instantiate(LightballPrefab) as GameObject;
		LightBall fire = go.GetComponent<LightBall>();
		yield return new WaitForSeconds(1.3f);

		for (int i = 0; i < chess.Length; i++)
		{
			ChessInfo temp = chess[i];
			if (temp.currentPosition != movingOrder[0])
			{
				Vector3 firePosition = board.roads[temp.currentPosition].ChessPosition(0);
				fire.Fire(firePosition, 0.35f);
				yield return new WaitForSeconds(0.3f);
				// BackToAirport returns the whole stack on that road, so later pieces from the
				// same road are already on the base and this loop skips them.
				BackToAirport(temp.currentPosition);
				GameObject someone = Instantiate(fireEffect) as GameObject;
				someone.transform.position = firePosition;
				yield return new WaitForSeconds(0.1f);
			}
			else if (state && temp.isCompleted)
			{
				Vector3 firePosition = board.roads[temp.currentPosition].ChessPosition(i);
				fire.Fire(firePosition, 0.35f);
				yield return new WaitForSeconds(0.3f);
				ChessBackToAirport(i);
				GameObject someone = Instantiate(fireEffect) as GameObject;
				someone.transform.position = firePosition;
				yield return new WaitForSeconds(0.1f);
			}
		}

		do
		{
			yield return null;
		} while (!isNoMovment());

		darkmode.UpdateLighting();
		Destroy(go);
	}

	/// <summary>
	/// Callback of the return tweens: lowers the pending count, and for uncompleted pieces replaces
	/// the spin with the base facing; completed pieces keep their flipped pose.
	/// </summary>
	void BackedToAirport(ChessInfo chessID)
	{
		numberOfMovingChess--;
		if (numberOfMovingChess < 0)
			numberOfMovingChess = 0;
		if (!chessID.isCompleted)
			chessID.transform.eulerAngles = new Vector3(0, angle[playerColor], 0);
	}

	public bool isNoMovment()
	{
		if (numberOfMovingChess == 0)
			return true;
		return false;
	}

	/// <summary>
	/// Whether numberOfChess pieces at a road could use movingStep. Base: only if pieces can be
	/// raised. Start road: one piece unless both tracked rules hold, then it checks the road ahead.
	/// Turn and lane roads always pass. Elsewhere canInterceptMoreChess passes; otherwise the road
	/// ahead (or, with canPassThrough, any road in reach) must not outnumber the stack, and with
	/// isCannotPassThroughRebound a backward step is tried last.
	/// </summary>
	public bool canMoveChessOn(int number, int numberOfChess, int movingStep)
	{
		if (number <= -1)
			return false;
		if (number == movingOrder[0])
		{
			if (control.NumberOfChessCanRaise(playerColor) != 0 && isAvailableToRaise())
				return true;
			return false;
		}
		if (number == movingOrder[1])
		{
			if (!rule.isTrackedMoveAtStart || !rule.isTrackedMove) //规则叠子后第一步可以动多大的，还是叠加在一起，只能动自己
				numberOfChess = 1;
			if (rule.canInterceptMoreChess)
			{
				int nextPosition = NextPosition(number);
				// Under interception a single step from the start road is always allowed.
				if (rule.canPassThrough ||
					numberOfChess >= control.numberOfEnemyOnLocation(nextPosition, playerColor) || movingStep == 1)
					return true;
				return false;
			}
			else
			{
				int nextPosition = NextPosition(number);
				if (numberOfChess >= control.numberOfEnemyOnLocation(nextPosition, playerColor) ||
					(rule.canPassThrough && CheckForwardSpace(number, numberOfChess, movingStep)))
					return true;
				return false;
			}
		}
		if (number == movingOrder[3] || number >= movingOrder[4])
			return true;

		if (rule.canInterceptMoreChess)
			return true;
		else
		{
			int nextPosition = NextPosition(number);
			if (!rule.isTrackedMove) //规则叠子后第一步可以动多大的，还是叠加在一起，只能动自己
				numberOfChess = 1;
			if (numberOfChess >= control.numberOfEnemyOnLocation(nextPosition, playerColor) ||
				(rule.canPassThrough && CheckForwardSpace(number, numberOfChess, movingStep)))
				return true;

			if (rule.isCannotPassThroughRebound)
			{
				if (number == movingOrder[2])
					return false;
				int backPosition = BackPosition(number);
				if (numberOfChess >= control.numberOfEnemyOnLocation(backPosition, playerColor))
					return true;
				return false;
			}
			return false;
		}
	}

	public bool canMovePickupChessOn(int movingStep)
	{
		return canMoveChessOn(currentPickupNumber, picker.childCount, movingStep);
	}

	/// <summary>
	/// On the base, when raising is possible, it clears any selection and raises as many pieces as
	/// NumberOfChessCanRaise allows. The start road picks up the whole stack only when both tracked
	/// rules hold; elsewhere isTrackedMove decides. Manual touches then ask the controller for
	/// confirmation.
	/// </summary>
	public void TouchedChess(int number, bool isManualAction)
	{
		if (number == movingOrder[0])
		{
			if (control.NumberOfChessCanRaise(playerColor) != 0 && isAvailableToRaise())
			{
				if (picker.childCount != 0)
				{
					UnPickupChess();

					if (isManualAction)
					{
						control.NeedConfirmDisable();
					}
				}
				InputManager.AllowTouchColor(-1);
				RaiseChess(control.NumberOfChessCanRaise(playerColor));
			}
		}
		else
		{
			if (number == movingOrder[1])
			{
				if (rule.isTrackedMove && rule.isTrackedMoveAtStart)
					PickupChess(number, true);
				else
					PickupChess(number, false);

				if (isManualAction)
				{
					control.NeedConfirmMovement();
				}
			}
			else
			{
				PickupChess(number, rule.isTrackedMove);
				if (isManualAction)
				{
					control.NeedConfirmMovement();
				}
			}
		}
	}

	/// <summary>
	/// Marks the touch as manual, so the controller is asked for confirmation.
	/// </summary>
	public void UserTouchedChess(int number)
	{
		TouchedChess(number, true);
	}
}

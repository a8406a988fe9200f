/*
 * Runs a four-seat race board game as a coroutine state machine. It sets up the seats chosen in
 * the current GameRule, rolls once per seat to decide turn order, then cycles through rolling,
 * moving and completion checks until an end condition holds, and finally submits scores and passes
 * the finishing order to the GUI. Turn state lives in shared fields: playerSequence maps turn
 * positions to colors, currentPlayerIndex points into it, playerDiceNumber holds each color's last
 * roll, and bonusTurnCount counts consecutive sixes. The public callbacks near the end share
 * turnDelay, picker and the current roll with GameLoop, which waits on PlayerControl.isPlayerTurn
 * to finish a move. Awake must fetch the rule before Start, and CreatePlayer must run before
 * LoadChessInfo because it allocates playerSequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public DarkModeController darkMode;
    public DiceController dice;
    public BoardInfo board;
    public GameGUIController displayGUI;
    /// <summary>
    /// Indexed by color 0 to 3, in the same order as playerName. Entries for seats set to None stay
    /// in the array, but Available is never called on them.
    /// </summary>
    public PlayerControl[] player;
    public GameObject confirmButton;
    public Transform picker;

    /// <summary>
    /// Current phase of GameLoop. The loop reads it on every pass, and each case sets the next
    /// value.
    /// </summary>
    public GameController.GameStage stage;

    public int numberOfPlayer = 0;
    /// <summary>
    /// Turn order stored as colors. Its length is the number of seated players, so a position in it
    /// is not a color.
    /// </summary>
    public int[] playerSequence;
    /// <summary>
    /// Position in playerSequence, not a color; currentPlayer() converts it to a color.
    /// </summary>
    public int currentPlayerIndex;
    /// <summary>
    /// Last roll for each color, indexed by color. During the order roll, each entry is zeroed once
    /// that color has been placed.
    /// </summary>
    public int[] playerDiceNumber;
    /// <summary>
    /// Consecutive sixes in the current turn. 0 means a normal turn, and reaching 3 can trigger the
    /// triple-six penalty.
    /// </summary>
    public int bonusTurnCount;
    public int numberOfHumanPlayer;

    public bool isDebug = false;
    /// <summary>
    /// Set by WaitingUserConfirm and cleared by UserConfirmed; a manual roll waits on it.
    /// </summary>
    public bool isWaitingUserConfirm = false;

    /// <summary>
    /// Next free slot in winState. winState holds colors in finishing order, with -1 in slots not
    /// yet filled.
    /// </summary>
    public int winStateCount = 0;
    public int[] winState = new int[4] { -1, -1, -1, -1 };

    private bool isGameCompleted = false;

    private GameManager manager;
    private GameRule currentGameRule;
    private RuleParameter rule;
    /// <summary>
    /// Set by the blocked-message callbacks so that the handoff to the next player gets an extra
    /// one-second pause. It is cleared when that pause is taken.
    /// </summary>
    private bool turnDelay = false;
    private bool[] playerAvialable = new bool[4];
    /// <summary>
    /// Used both as display prefixes and as parts of localization keys such as "Red Turn" and "Red
    /// Player".
    /// </summary>
    private string[] playerName = new string[4] { "Red", "Green", "Blue", "Yellow" };

    /// <summary>
    /// Only clears the flag. The WaitingUserConfirm coroutine notices the change on its next frame.
    /// </summary>
    private void UserConfirmed()
    {
        isWaitingUserConfirm = false;
    }

    /// <summary>
    /// Runs before Start, so the manager, the rule and the per-color roll array exist before any
    /// setup reads them.
    /// </summary>
    private void Awake()
    {
        manager = GameManager.Instance();
        currentGameRule = GameRule.CurrentRule();
        playerDiceNumber = new int[4];
    }

    // Use this for initialization
    private void Start()
    {
        darkMode.Initial();

        rule = currentGameRule.rule;

        // CreatePlayer has to come first because it sizes playerSequence, which LoadChessInfo then
        // fills.
        CreatePlayer();
        LoadChessInfo();

        StartCoroutine(GameLoop());
    }

    /// <summary>
    /// Debug mode places every piece of all four colors at fixed positions and jumps straight to
    /// rolling in color order, skipping the order roll. It writes four entries of playerSequence,
    /// so it expects all four seats to be filled. Otherwise, the seated colors are listed in color
    /// order and the game starts at STAGE_START, where the order roll rearranges them.
    /// </summary>
    private void LoadChessInfo()
    {
        if (isDebug == true)
        {
            player[0].ForceChessGoTo(0, 32);
            player[0].ForceChessGoTo(1, 31);
            player[0].ForceChessGoTo(2, 40);
            player[0].ForceChessGoTo(3, 56);
            player[0].UpdateChessLabel();

            player[1].ForceChessGoTo(0, 44);
            player[1].ForceChessGoTo(1, 34);
            player[1].ForceChessGoTo(2, 39);
            player[1].ForceChessGoTo(3, 62);
            player[1].UpdateChessLabel();

            player[2].ForceChessGoTo(0, 46);
            player[2].ForceChessGoTo(1, 5);
            player[2].ForceChessGoTo(2, 9);
            player[2].ForceChessGoTo(3, 43);
            player[2].UpdateChessLabel();

            player[3].ForceChessGoTo(0, 18);
            player[3].ForceChessGoTo(1, 33);
            player[3].ForceChessGoTo(2, 29);
            player[3].ForceChessGoTo(3, 30);
            player[3].UpdateChessLabel();

            playerSequence[0] = 0;
            playerSequence[1] = 1;
            playerSequence[2] = 2;
            playerSequence[3] = 3;

            currentPlayerIndex = 0;

            stage = GameController.GameStage.STAGE_ROLL;
        }
        else
        {
            stage = GameController.GameStage.STAGE_START;

            //initial player sequence
            int sequenceIndex = 0;
            // Example: with only Red and Blue seated, playerSequence becomes {0, 2}.
            for (int i = 0; i < 4; i++)
            {
                if (currentGameRule.player[i] != GameRule.PlayerType.None)
                {
                    playerSequence[sequenceIndex++] = i;
                }
            }
        }
    }

    /// <summary>
    /// Calls Available only for seats whose type is not None, flags the human ones, and counts both
    /// kinds. playerAvialable is handed to the GUI so that it builds the same set of seats.
    /// </summary>
    private void CreatePlayer()
    {
        numberOfPlayer = 0;
        numberOfHumanPlayer = 0;

        for (int i = 0; i < 4; i++)
        {
            if (currentGameRule.player[i] != GameRule.PlayerType.None)
            {
                player[i].Available();
                if (currentGameRule.player[i] == GameRule.PlayerType.Human)
                {
                    player[i].isHumanPlayer = true;
                    numberOfHumanPlayer++;
                }

                playerAvialable[i] = true;
                numberOfPlayer++;
            }
        }

        // Sized to the seated count, so with no seats it has zero length.
        playerSequence = new int[numberOfPlayer];
        displayGUI.CreatePlayer(playerAvialable);
    }

    /// <summary>
    /// Every message helper takes a localization key, not display text.
    /// </summary>
    private void PopupMessage(string message, float timeLong)
    {
        displayGUI.PopupMessage(Localization.Localize(message), timeLong);
    }

    /// <summary>
    /// TypeMessage differs from ShowMessage only by supplying a second DisplayMessage argument
    /// chosen from manager.typingSpeed.
    /// </summary>
    private void TypeMessage(string message)
    {
        if (manager.typingSpeed == 1)
            displayGUI.DisplayMessage(Localization.Localize(message), 13);
        else
            displayGUI.DisplayMessage(Localization.Localize(message), 50);
    }

    private void ShowMessage(string message)
    {
        displayGUI.DisplayMessage(Localization.Localize(message));
    }

    private void ClearMessage()
    {
        displayGUI.DisplayMessage(string.Empty);
    }

    //return how many chess can out from base [diceNumber] = 6 or [diceNumber*2]
    #region "Rule"
    public int NumberOfChessCanRaise(int playerColor)
    {
        int value = 0;
        // Examples by startNumber: with 2, only a 6 raises one piece; with 1, a 5 or a 6 raises
        // one. Any other setting raises half of an even roll, so a 4 raises 2, a 6 raises 3, and
        // odd rolls raise none.
        switch (rule.startNumber)
        {
            case 2:
                if (playerDiceNumber[playerColor] == 6)
                {
                    value = 1;
                }

                break;
            case 1:
                if (playerDiceNumber[playerColor] == 6 || playerDiceNumber[playerColor] == 5)
                {
                    value = 1;
                }

                break;
            default:
                if (playerDiceNumber[playerColor] % 2 == 0)
                {
                    value = playerDiceNumber[playerColor] / 2;
                }

                break;
        }

        return value;
    }

    /// <summary>
    /// Returns the count held by the first available opponent, in color order, that has pieces on
    /// location. Counts from several opponents on the same spot are not summed. 0 means no opponent
    /// is there. exceptPlayer is a color.
    /// </summary>
    public int numberOfEnemyOnLocation(int location, int exceptPlayer)
    {
        int nEnemyCount;
        foreach (PlayerControl p in player)
        {
            if (p.isAvailable == true && p.playerColor != exceptPlayer)
            {
                nEnemyCount = p.hasNumberOfChess(location);
                if (nEnemyCount != 0)
                {
                    return nEnemyCount;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Same scan as numberOfEnemyOnLocation, but it only reports whether any opponent is present
    /// and moves nothing.
    /// </summary>
    public bool CanKillChessOn(int location, int exceptPlayer)
    {
        foreach (PlayerControl p in player)
        {
            if (p.isAvailable == true && p.playerColor != exceptPlayer && p.hasNumberOfChess(location) != 0)
            {
                return true;
            }
        }

        return false;
    }

    //if found chess on 'location', move chess to 'airport' and return true
    //if not found chess on 'location', do nothing and return false

    public bool KillChessOn(int location, int exceptPlayer)
    {
        bool hit = false; //return
        // The loop does not stop at the first hit, so every available opponent gets BackToAirport
        // on that location. hit is true if any of those calls returned true.
        foreach (PlayerControl p in player)
        {
            if (p.isAvailable == true && p.playerColor != exceptPlayer)
            {
                if (p.BackToAirport(location) == true)
                    hit = true;
            }
        }

        return hit;
    }

    /// <summary>
    /// Maps rule.triple6 to the penalty. Values 0 and 1 run KillAllChess with opposite flags and
    /// wait for it to finish; any other value only waits one frame. GameLoop skips this call
    /// entirely when triple6 is 2.
    /// </summary>
    private IEnumerator Triple6GoBack(int whichColor)
    {
        switch (rule.triple6)
        {
            case 1:
                yield return StartCoroutine(player[whichColor].KillAllChess(false));
                break;
            case 0:
                yield return StartCoroutine(player[whichColor].KillAllChess(true));
                break;
            default:
                yield return null;
                break;
        }
    }
    #endregion

    #region Game_Manage
    /// <summary>
    /// A normal turn runs ROLL, ROLL_COMPLETE, CHESS_MOVE, CHECK_COMPLETE and then ROLL again.
    /// START runs once, and GAMEOVER ends the loop.
    /// </summary>
    public enum GameStage
    {
        STAGE_START = 0,
        STAGE_ROLL = 1,
        STAGE_ROLL_COMPLETE = 2,
        STAGE_CHESS_MOVE = 3,
        STAGE_CHECK_COMPLETE = 4,
        STAGE_GAMEOVER = 5,
    };

    /// <summary>
    /// Polls once per frame. The manual roll only continues after UserConfirmed clears the flag.
    /// </summary>
    private IEnumerator WaitingUserConfirm()
    {
        isWaitingUserConfirm = true;

        do
        {
            yield return null;
        } while (isWaitingUserConfirm == true);
    }

    /// <summary>
    /// Gives each seated player one roll in the current playerSequence order, then rebuilds
    /// playerSequence from highest roll to lowest. It sets manager.isResume once the GUI has shown
    /// the new order.
    /// </summary>
    private IEnumerator PlayerSequenceLoop()
    {
        // 1. pre-roll
        yield return new WaitForSeconds(0.5f);
        PopupMessage("Ready", 2.0f);
        yield return new WaitForSeconds(0.5f);
        TypeMessage("Sequence");
        yield return new WaitForSeconds(1.0f);
        PopupMessage("Go", 1.0f);

        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < playerSequence.Length; i++)
        {
            int playerColor = playerSequence[i];

            displayGUI.SelectPlayer(playerColor, true);
            yield return new WaitForSeconds(0.3f);

            TypeMessage(playerName[playerColor] + " Player");
            yield return new WaitForSeconds(1.0f);

            yield return StartCoroutine(RollDice(playerColor));
            displayGUI.SelectPlayer(playerColor, false);
        }

        TypeMessage("Play Order");
        // Each pass picks the highest remaining roll and zeroes it, so the next pass finds the
        // next highest. Ties go to the lower color, because only a strictly higher value replaces
        // the pick. Example: Red 4, Green 6 and Blue 4 give the order Green, Red, Blue.
        for (int i = 0; i < numberOfPlayer; i++)
        {
            int maxNumber = 0, playerColor = -1;
            for (int j = 0; j < 4; j++)
            {
                if (playerDiceNumber[j] > maxNumber)
                {
                    maxNumber = playerDiceNumber[j];
                    playerColor = j;
                }
            }
            playerSequence[i] = playerColor;
            playerDiceNumber[playerColor] = 0;
        }

        // 2. arrange player sequence
        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(displayGUI.UpdatePlayerSequenceOrder(playerSequence));

        manager.isResume = true;
    }

    /// <summary>
    /// Advances cyclically past players already marked completed. The comparison with
    /// previousPlayer stops the search after one full lap, so the starting player is returned when
    /// all others are done. Example: with length 3 and index 2, if the color at position 0 is
    /// completed, the index wraps to 0 and then settles on 1. GameLoop ignores the returned color
    /// and relies on the updated currentPlayerIndex.
    /// </summary>
    private int NextPlayer()
    {
        int previousPlayer = currentPlayerIndex;
        do
        {
            currentPlayerIndex++;
            if (currentPlayerIndex == playerSequence.Length)
            {
                currentPlayerIndex = 0;
            }
        } while (player[currentPlayer()].isCompleted && previousPlayer != currentPlayerIndex);

        return playerSequence[currentPlayerIndex];
    }

    private int currentPlayer()
    {
        return playerSequence[currentPlayerIndex];
    }

    /// <summary>
    /// Only a human with isAutoRoll off must press the roll button; every other player rolls
    /// directly. A dice.number of -1 counts as a failed roll and repeats the whole attempt,
    /// including the button wait. The loop ends once a valid number is shown by the GUI and stored
    /// in playerDiceNumber.
    /// </summary>
    private IEnumerator RollDice(int playerColor)
    {
        bool isCorrect = false;
        bool isManualAction = false;

        if (player[playerColor].isHumanPlayer == true && currentGameRule.isAutoRoll == false)
        {
            isManualAction = true;
        }

        do
        {
            if (isManualAction == true)
            {
                ShowMessage("Roll Dice");
                yield return new WaitForSeconds(0.25f);
                displayGUI.RollButtonEnable(true);
                // Puts the dice in its manual-roll position before the wait. After a valid roll it
                // is moved to y 1000.
                dice.transform.position = new Vector3(0.0f, 50.0f, 0.4f);
                yield return StartCoroutine(WaitingUserConfirm());

                displayGUI.RollButtonEnable(false);
                ClearMessage();
            }

            yield return StartCoroutine(dice.Roll(playerColor));

            if (dice.number == -1)
            {
                if (isManualAction == true)
                    TypeMessage("Roll again");
                else
                    TypeMessage("Roll error");

                yield return new WaitForSeconds(1.5f);
            }
            else
            {
                isCorrect = true;

                displayGUI.PlayerRolledNumber(playerColor, dice.number);
                playerDiceNumber[playerColor] = dice.number;
            }
        } while (isCorrect == false);

        yield return new WaitForSeconds(0.5f);
        dice.transform.position = new Vector3(0.0f, 1000.0f, 0.0f);
    }

    /// <summary>
    /// Counts uncompleted pieces whose stack can move by diceNumber. Pieces sharing a position are
    /// each tested with the same stack size, so a movable stack of two counts as 2.
    /// </summary>
    private int CheckNumberOfCheesHaveMovement(int playerColor, int diceNumber)
    {
        int result = 0;

        foreach (ChessInfo chess in player[playerColor].chess)
        {
            if (chess.isCompleted == false)
            {
                int numberLocation = player[playerColor].hasNumberOfChess(chess.currentPosition);
                if (player[playerColor].canMoveChessOn(chess.currentPosition, numberLocation, diceNumber) == true)
                {
                    result++;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same test as CheckNumberOfCheesHaveMovement, but it stops at the first movable piece.
    /// GameLoop uses it to choose between moving and passing the turn.
    /// </summary>
    private bool CanMoveChess(int playerColor, int diceNumber)
    {
        foreach (ChessInfo chess in player[playerColor].chess)
        {
            if (chess.isCompleted == false)
            {
                int numberLocation = player[playerColor].hasNumberOfChess(chess.currentPosition);
                if (player[playerColor].canMoveChessOn(chess.currentPosition, numberLocation, diceNumber) == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the board position of the piece to move, or -1 if none qualifies. The local dice
    /// hides the DiceController field inside this method. The choice depends on this color's AI
    /// level, and a level with no matching case returns -1.
    /// </summary>
    private int AIFindChessLocation(int playerColor)
    {
        PlayerControl activePlayer = player[playerColor];
        int dice = playerDiceNumber[playerColor];

        int selectedLocation = -1;

        switch (currentGameRule.AILevel[playerColor])
        {
            case GameRule.AILevelType.Low: // random select
                List<int> l = new List<int>();
                for (int i = 0; i < 4; i++)
                {
                    l.Add(i);
                }
                // Builds a random order of the four piece indices by drawing without replacement,
                // then returns the first movable piece in that order. Example: draws of 2, 0, 3, 1
                // try pieces in exactly that order.
                int[] r = new int[4];
                for (int i = 0; i < 4; i++)
                {
                    int pos = UnityEngine.Random.Range(0, l.Count);
                    r[i] = l[pos];
                    l.RemoveAt(pos);
                }

                for (int i = 0; i < 4; i++)
                {
                    ChessInfo chess = activePlayer.chess[r[i]];
                    if (chess.isCompleted == false)
                    {
                        int thisNumber = activePlayer.hasNumberOfChess(chess.currentPosition);
                        if (activePlayer.canMoveChessOn(chess.currentPosition, thisNumber, dice) == true)
                        {
                            return chess.currentPosition;
                        }
                    }
                }
                break;
            // Mid ranks candidates by the piece count from AITestMove first and by its maxDice
            // output second; a piece in base scores 7 with maxDice 0. The first candidate is
            // always taken, and later ones replace it only when strictly better, so full ties keep
            // the lower piece index.
            case GameRule.AILevelType.Mid: // find chess can be moved and less chess in location
                int maxDice = 0;
                int maxNumberOfChess = 0;

                for (int i = 0; i < 4; i++)
                {
                    ChessInfo chess = activePlayer.chess[i];
                    if (chess.isCompleted == false)
                    {
                        int thisNumber = activePlayer.hasNumberOfChess(chess.currentPosition);
                        if (activePlayer.canMoveChessOn(chess.currentPosition, thisNumber, dice) == true)
                        {
                            int tempMaxDice = 0;
                            int tempNumberOfChess = 0;
                            if (chess.currentPosition == activePlayer.basePosition) // base will pickup first
                            {
                                tempNumberOfChess = 7;
                            }
                            else
                            {
                                activePlayer.AITestMove(chess.currentPosition, thisNumber, playerDiceNumber[playerColor], out tempMaxDice, out tempNumberOfChess);
                            }

                            if (selectedLocation == -1)
                            {
                                maxDice = tempMaxDice;
                                maxNumberOfChess = tempNumberOfChess;
                                selectedLocation = chess.currentPosition;
                            }
                            else if (tempNumberOfChess == maxNumberOfChess)
                            {
                                if (tempMaxDice > maxDice)
                                {
                                    maxDice = tempMaxDice;
                                    maxNumberOfChess = tempNumberOfChess;
                                    selectedLocation = chess.currentPosition;
                                }
                            }
                            else if (tempNumberOfChess > maxNumberOfChess)
                            {
                                maxDice = tempMaxDice;
                                maxNumberOfChess = tempNumberOfChess;
                                selectedLocation = chess.currentPosition;
                            }
                        }
                    }
                }
                break;
            // High swaps the two keys: maxDice ranks first and the piece count breaks ties. So a
            // base piece (count 7, maxDice 0) is chosen only when no other movable piece reports a
            // larger maxDice, and on a maxDice tie only against a smaller count.
            case GameRule.AILevelType.High: // find chess can be moved and longest move
                int maxDiceHigh = 0;
                int maxNumberOfChessHigh = 0;

                for (int i = 0; i < 4; i++)
                {
                    ChessInfo chess = activePlayer.chess[i];
                    if (chess.isCompleted == false)
                    {
                        int thisNumber = activePlayer.hasNumberOfChess(chess.currentPosition);
                        if (activePlayer.canMoveChessOn(chess.currentPosition, thisNumber, dice) == true)
                        {
                            int tempMaxDice = 0;
                            int tempNumberOfChess = 0;
                            if (chess.currentPosition == activePlayer.basePosition) // base will pickup first
                            {
                                tempNumberOfChess = 7;
                            }
                            else
                            {
                                activePlayer.AITestMove(chess.currentPosition, thisNumber, playerDiceNumber[playerColor], out tempMaxDice, out tempNumberOfChess);
                            }

                            if (selectedLocation == -1)
                            {
                                maxDiceHigh = tempMaxDice;
                                maxNumberOfChessHigh = tempNumberOfChess;
                                selectedLocation = chess.currentPosition;
                            }
                            else if (tempMaxDice == maxDiceHigh)
                            {
                                if (tempNumberOfChess > maxNumberOfChessHigh)
                                {
                                    maxDiceHigh = tempMaxDice;
                                    maxNumberOfChessHigh = tempNumberOfChess;
                                    selectedLocation = chess.currentPosition;
                                }
                            }
                            else if (tempMaxDice > maxDiceHigh)
                            {
                                maxDiceHigh = tempMaxDice;
                                maxNumberOfChessHigh = tempNumberOfChess;
                                selectedLocation = chess.currentPosition;
                            }
                        }
                    }
                }
                break;
        }

        return selectedLocation;
    }

    /// <summary>
    /// Handles one stage per pass, then waits for the end of the frame, until isGameCompleted is
    /// set. After that it submits scores and hands winState to the GUI.
    /// </summary>
    private IEnumerator GameLoop()
    {
        darkMode.UpdateLighting();
        isGameCompleted = false;

        yield return new WaitForEndOfFrame();
        while (isGameCompleted == false)
        {
            switch (stage)
            {
                case GameStage.STAGE_START:
                    yield return StartCoroutine(PlayerSequenceLoop());
                    stage = GameStage.STAGE_ROLL;
                    // Index 0 now points at the highest roller, because PlayerSequenceLoop rebuilt
                    // playerSequence in roll order.
                    currentPlayerIndex = 0; // back to player 1 after name sequence ends
                    break;

                case GameStage.STAGE_ROLL:
                    #region STAGE_ROLL_NEXTPLAYER

                    int cPlay = currentPlayer();

                    // A bonus turn keeps the same player selected and skips the turn announcement.
                    if (bonusTurnCount == 0)
                    {
                        TypeMessage(playerName[cPlay] + " Turn");
                        yield return new WaitForSeconds(0.5f);
                        displayGUI.SelectPlayer(cPlay, true);
                        yield return new WaitForSeconds(1.0f);
                    }
                    else
                    {
                        TypeMessage("Bonus Turn");
                        yield return new WaitForSeconds(1.5f);
                    }
                    yield return StartCoroutine(RollDice(cPlay));

                    stage = GameStage.STAGE_ROLL_COMPLETE;

                    #endregion
                    break;
                case GameStage.STAGE_ROLL_COMPLETE:
                    int nCPlayer = currentPlayer();
                    // Example: three sixes in a row take bonusTurnCount to 1, 2 and 3, and the
                    // dice label shows the count from the second six on. Any other roll resets the
                    // label to 0 but leaves the count until the turn passes.
                    if (playerDiceNumber[nCPlayer] == 6)
                    {
                        bonusTurnCount++;
                        if (bonusTurnCount >= 2)
                        {
                            displayGUI.PlayerDiceLabel(nCPlayer, bonusTurnCount);
                        }
                    }
                    else
                    {
                        displayGUI.PlayerDiceLabel(nCPlayer, 0);
                    }

                    // With triple6 set to 2 there is no penalty: the count keeps rising past 3,
                    // and the third six is played normally.
                    if (bonusTurnCount == 3 && rule.triple6 != 2)
                    {
                        // The penalty ends the turn without a move: the count resets and play
                        // passes to the next player.
                        yield return StartCoroutine(Triple6GoBack(nCPlayer));
                        bonusTurnCount = 0;
                        displayGUI.SelectPlayer(nCPlayer, false);
                        NextPlayer();
                        stage = GameStage.STAGE_ROLL;
                    }
                    else
                    {
                        stage = GameStage.STAGE_CHESS_MOVE;
                    }
                    break;

                // chess movement stages
                case GameStage.STAGE_CHESS_MOVE:
                    int cPlayer = currentPlayer();
                    // If no piece can move with this roll, the turn passes even on a six, and
                    // bonusTurnCount is reset.
                    if (CanMoveChess(cPlayer, playerDiceNumber[cPlayer]) == true)
                    {
                        PlayerControl activePlayer = player[cPlayer];

                        if (activePlayer.isHumanPlayer == true)
                        {
                            // With isAutoMove on, a human's single remaining piece is picked for
                            // them. ConfirmMovement is called here only when that piece is not at
                            // the base position.
                            if (currentGameRule.isAutoMove == true && activePlayer.numberOfUncompletedChess() == 1) // auto move for last chess
                            {
                                foreach (ChessInfo chess in activePlayer.chess)
                                {
                                    if (chess.isCompleted == false)
                                    {
                                        activePlayer.isPlayerTurn = true;
                                        activePlayer.TouchedChess(chess.currentPosition, false);
                                        yield return new WaitForSeconds(1.0f);
                                        if (chess.currentPosition != activePlayer.basePosition)
                                        {
                                            ConfirmMovement();
                                        }
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise, the human picks by touch: isPlayerTurn is raised, and
                                // InputManager accepts touches for this color only.
                                ShowMessage("Select");
                                activePlayer.isPlayerTurn = true;
                                InputManager.AllowTouchColor(cPlayer);
                            }
                        }
                        else // is AI player
                        {
                            int selectedNumber = -1;

                            // An AI with one uncompleted piece skips AIFindChessLocation and takes
                            // that piece directly.
                            if (activePlayer.numberOfUncompletedChess() == 1)
                            {
                                foreach (ChessInfo chess in activePlayer.chess)
                                {
                                    if (chess.isCompleted == false)
                                    {
                                        selectedNumber = chess.currentPosition;
                                        break;
                                    }
                                }
                            }
                            else // AI
                            {
                                selectedNumber = AIFindChessLocation(cPlayer);
                            }

                            // -1 means AIFindChessLocation found no candidate. This is handled
                            // like a turn with no legal move.
                            if (selectedNumber == -1)
                            {
                                TypeMessage("notMove");
                                yield return new WaitForSeconds(1.5f);
                                bonusTurnCount = 0;
                                displayGUI.SelectPlayer(cPlayer, false);
                                NextPlayer();
                                stage = GameStage.STAGE_ROLL;
                            }
                            else
                            {
                                activePlayer.isPlayerTurn = true;
                                activePlayer.TouchedChess(selectedNumber, false);
                                yield return new WaitForSeconds(1.0f);
                                if (selectedNumber != activePlayer.basePosition)
                                {
                                    ConfirmMovement();
                                }
                            }
                        }

                        // isPlayerTurn is only ever raised in this class, never cleared, so
                        // PlayerControl or its callers must clear it for the stage to advance.
                        while (player[cPlayer].isPlayerTurn == true)
                        {
                            yield return new WaitForEndOfFrame();
                        }

                        stage = GameStage.STAGE_CHECK_COMPLETE;
                    }
                    else
                    {
                        TypeMessage("notMove");
                        yield return new WaitForSeconds(1.5f);
                        bonusTurnCount = 0;
                        displayGUI.SelectPlayer(cPlayer, false);
                        NextPlayer();
                        stage = GameStage.STAGE_ROLL;
                    }
                    break;
                case GameStage.STAGE_CHECK_COMPLETE:
                    ClearMessage();
                    int cPlayer2 = currentPlayer();
                    PlayerControl activePlayer2 = player[cPlayer2];

                    // MoveCompletedChess runs first, then every player's movement is left to
                    // settle. It then runs again, and when that second call returns true, the loop
                    // waits on this player alone.
                    activePlayer2.MoveCompletedChess();

                    foreach (PlayerControl allplayer in player)
                    {
                        while (allplayer.isNoMovment() == false)
                        {
                            yield return null;
                        }
                    }

                    if (activePlayer2.MoveCompletedChess())
                    {
                        while (activePlayer2.isNoMovment() == false)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }

                    activePlayer2.UpdateLighting();
                    activePlayer2.UpdateChessLabel();
                    yield return new WaitForSeconds(0.5f);

                    // The isCompleted guard records each finisher only once. With
                    // isOnePlayerFinishEngGame set, the first finisher ends the game, and the
                    // break leaves the switch, skipping the checks below.
                    if (activePlayer2.isCompleted == false && activePlayer2.numberOfUncompletedChess() == 0) //someone complete!
                    {
                        activePlayer2.isCompleted = true;
                        winState[winStateCount++] = cPlayer2;
                        if (rule.isOnePlayerFinishEngGame == true)
                        {
                            isGameCompleted = true;
                            stage = GameStage.STAGE_GAMEOVER;

                            displayGUI.SelectPlayer(cPlayer2, false);
                            break;
                        }
                    }

                    int humanPlayerCompleteCount = 0;
                    int playerCompleteCount = 0;

                    foreach (PlayerControl activePlayer in player)
                    {
                        if (activePlayer.isCompleted == true)
                        {
                            playerCompleteCount++;
                            if (activePlayer.isHumanPlayer == true)
                            {
                                humanPlayerCompleteCount++;
                            }
                        }
                    }

                    // The game ends when every human has finished, provided there are any humans,
                    // or when only one player is left unfinished. Example: with four players,
                    // three completed players end it.
                    if ((numberOfHumanPlayer != 0 && numberOfHumanPlayer == humanPlayerCompleteCount) || (numberOfPlayer - 1) == playerCompleteCount)
                    {
                        isGameCompleted = true;
                        stage = GameStage.STAGE_GAMEOVER;

                        displayGUI.SelectPlayer(cPlayer2, false);
                    }
                    else
                    {
                        // A six keeps the same player for a bonus roll. Any other roll resets the
                        // count and moves on, with an extra one-second pause if a blocked message
                        // set turnDelay.
                        if (playerDiceNumber[cPlayer2] != 6)
                        {
                            bonusTurnCount = 0;
                            displayGUI.SelectPlayer(cPlayer2, false);
                            NextPlayer();
                            if (turnDelay == true)
                            {
                                turnDelay = false;
                                yield return new WaitForSeconds(1.0f);
                            }
                        }
                        stage = GameStage.STAGE_ROLL;
                    }
                    break;
                case GameStage.STAGE_GAMEOVER:
                    break;
            }

            yield return new WaitForEndOfFrame();
        }

        // gameover
        DeviceCall.Instance().submitScore(0, 0);
        yield return new WaitForSeconds(0.2f);
        DeviceCall.Instance().loadFullScreenAd();
        yield return new WaitForSeconds(0.2f);
        if (numberOfHumanPlayer == 1 && player[winState[0]].isHumanPlayer)
        {
            yield return new WaitForSeconds(0.2f);
            DeviceCall.Instance().submitScore(1, 0);
        }
        yield return new WaitForSeconds(0.6f);

        // The GUI's game-over coroutine is started but not awaited, and this coroutine ends right
        // after.
        StartCoroutine(displayGUI.OnGameOver(winState));
    }

    #endregion

    #region Player_Chess

    /// <summary>
    /// Sets turnDelay so the next change of player waits an extra second. The two blocked variants
    /// below do the same with a different message key.
    /// </summary>
    public void BlockedMessage()
    {
        turnDelay = true;

        if (manager.typingSpeed == 1)
            displayGUI.DisplayMessage(Localization.Localize("Block"), 20);
        else
            displayGUI.DisplayMessage(Localization.Localize("Block"), 80);
    }

    public void BlockedJumpMessage()
    {
        turnDelay = true;

        if (manager.typingSpeed == 1)
            displayGUI.DisplayMessage(Localization.Localize("BlockJump"), 20);
        else
            displayGUI.DisplayMessage(Localization.Localize("BlockJump"), 80);
    }

    public void BlockedFlyMessage()
    {
        turnDelay = true;

        if (manager.typingSpeed == 1)
            displayGUI.DisplayMessage(Localization.Localize("BlockFly"), 20);
        else
            displayGUI.DisplayMessage(Localization.Localize("BlockFly"), 80);
    }

    /// <summary>
    /// Asks for confirmation when the rule requires it or when more than one piece is held under
    /// picker; otherwise it confirms on its own after 0.5 s. ConfirmMovement is scheduled with
    /// Invoke by name, so renaming that method requires updating the string.
    /// </summary>
    public void NeedConfirmMovement()
    {
        if (currentGameRule.isNeedConfirm || picker.childCount > 1)
        {
            displayGUI.DisplayMessage(Localization.Localize("Move") + " " + picker.childCount.ToString() + " " + Localization.Localize("Chess"));
            confirmButton.SetActive(true);
        }
        else
        {
            Invoke("ConfirmMovement", 0.5f);
            confirmButton.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the picked pieces by the current roll if canMovePickupChessOn allows it. Otherwise it
    /// drops the pickup, shows notMove, and restores the Select prompt 1.5 s later through
    /// DelayMessage. In both cases the confirm button is hidden 0.05 s afterwards.
    /// </summary>
    private void ConfirmMovement()
    {
        if (player[currentPlayer()].canMovePickupChessOn(playerDiceNumber[currentPlayer()]))
        {
            //move
            player[currentPlayer()].MoveChessWithStep(playerDiceNumber[currentPlayer()]);
        }
        else
        {
            // cancel
            player[currentPlayer()].UnPickupChess();

            TypeMessage("notMove");
            Invoke("DelayMessage", 1.5f);
        }

        Invoke("NeedConfirmDisable", 0.05f);
    }

    /// <summary>
    /// With several pieces picked, one is released and the count message is refreshed. With only
    /// one left, the whole pickup is cancelled and the player goes back to choosing a piece.
    /// </summary>
    private void UnSelectOneChess()
    {
        if (picker.childCount > 1)
        {
            player[currentPlayer()].UnSelectChess();
            displayGUI.DisplayMessage(Localization.Localize("Move") + " " + picker.childCount.ToString() + " " + Localization.Localize("Chess"));
        }
        else
        {
            TypeMessage("Select");
            player[currentPlayer()].UnPickupChess();
            Invoke("NeedConfirmDisable", 0.05f);
        }
    }
    #endregion

    #region Public

    /// <summary>
    /// Invoked by name from ConfirmMovement and UnSelectOneChess.
    /// </summary>
    public void NeedConfirmDisable()
    {
        confirmButton.SetActive(false);
    }

    /// <summary>
    /// Invoked by name from ConfirmMovement, so that the Select prompt follows the notMove message.
    /// </summary>
    private void DelayMessage()
    {
        TypeMessage("Select");
    }
    #endregion
}

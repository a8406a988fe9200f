/*
 * Sets up a fixed display board: Start places sixteen pieces, four of each color 0 to 3, on set
 * road indices of the board. Each piece's material comes from imageMaterial at colorIndex*4+color,
 * and RenewChess reapplies that lookup after the game manager's colorIndex changes.
 * darkmode.Initial() is called last in Start, after every piece exists.
 */
using UnityEngine;

public class DemoChess : MonoBehaviour {
	public GameObject ChessPrefab;
	public Material[] imageMaterial;
	
	public BoardInfo board;
	
	public ChessInfo[] chess;
	
	public DarkModeController darkmode;
	
	/// <summary>
	/// Reads the road's position before raising its numberOfChess, and the piece faces the Y angle
	/// stored for that road. With colorIndex 1 and colorID 2 the material is imageMaterial[6], so
	/// the array needs at least (colorIndex+1)*4 entries.
	/// </summary>
	private ChessInfo CreateChess(int colorID, int chessPosition)
	{
		RoadInfo road = board.roads[chessPosition];
		int tempAngle = ChessAngle[chessPosition];
		Vector3 position = road.ChessPosition();
		
		road.numberOfChess ++;
		
		GameObject chess = (GameObject)Instantiate(ChessPrefab);
		chess.name = "Chess";
		chess.GetComponent<MeshRenderer>().material = imageMaterial[GameManager.Instance().colorIndex*4+colorID];
		chess.transform.parent = transform;
		chess.transform.position = position;
		chess.transform.localEulerAngles = new Vector3(0, tempAngle, 0);
		ChessInfo chessInfo = chess.AddComponent<ChessInfo>();
		chessInfo.chessColor = colorID;
		
		return chessInfo;
	}
	
	/// <summary>
	/// Y rotation in degrees for each road index, 80 entries, so any road index passed to
	/// CreateChess must be below 80.
	/// </summary>
	private static readonly int[] ChessAngle = {90, 90, 90, 90, 90, 135, 180, 180, 135, 135, 
		90, 90, 135, 180, 180, 180, 180, 180, 225, 270, 270, 225, 225, 180, 
		180, 225, 270, 270, 270, 270, 270, 315,   0,   0, 315, 315, 270, 270, 
		315,   0,   0,   0,   0,   0,  45,  90,  90,  45,  45,   0,   0,  45, 
		0,   0,   0,   0,   0,   0, 270, 270, 270, 270, 270, 270, 180, 180, 
		180, 180, 180, 180,  90,  90,  90,  90,  90,  90,   0, 270, 180,  90};
	
	private void Start() {
		// Pieces 0 and 1 share road 53, and pieces 12 to 15 share road 24; each call raises that
		// road's count once.
		chess = new ChessInfo[16];
		chess[0] = CreateChess(0, 53);
		chess[1] = CreateChess(0, 53);
		chess[2] = CreateChess(0, 2);
		chess[3] = CreateChess(0, 10);
		chess[4] = CreateChess(1, 1);
		chess[5] = CreateChess(1, 1);
		chess[6] = CreateChess(1, 62);
		chess[7] = CreateChess(1, 35);
		chess[8] = CreateChess(2, 5);
		chess[9] = CreateChess(2, 20);
		chess[10] = CreateChess(2, 30);
		chess[11] = CreateChess(2, 40);
		chess[12] = CreateChess(3, 24);
		chess[13] = CreateChess(3, 24);
		chess[14] = CreateChess(3, 24);
		chess[15] = CreateChess(3, 24);
		darkmode.Initial();
	}
	
	public void RenewChess()
	{
		// Read once so every piece uses the same color set; each piece keeps its own chessColor as
		// the offset.
		int colorIndex = GameManager.Instance().colorIndex;
		
		foreach (ChessInfo chess in this.chess) {		
			chess.transform.GetComponent<MeshRenderer>().material= imageMaterial[colorIndex*4+chess.chessColor];
		}
	}
}

using UnityEngine;

public class RoadInfo : MonoBehaviour {
	public int index;
	public int elementType;
	public int elementColor;
	public int numberOfChess;
	
	//height of a chess standing on the tile, and of one more on a stack
	private const float chessBaseHeight = 0.5f;
	private const float chessHeight = 0.375f;
	
	private Vector3[] chessPosition;
	
	public void AddChessPosition()
	{
		Vector3 center = transform.position + new Vector3(0, chessBaseHeight, 0);
		if(elementType == 1)
		{
			//airport: four parking places around the tile
			chessPosition = new Vector3[4];
			for(int i=0;i<4;i++)
			{
				chessPosition[i] = center + new Vector3((i%2 == 0) ? -0.8f : 0.8f, 0, (i < 2) ? 0.8f : -0.8f);
			}
		}
		else
		{
			chessPosition = new Vector3[]{ center };
		}
	}
	
	public Vector3 ChessPosition(int number)
	{
		if(elementType == 1)
			return chessPosition[number % chessPosition.Length];
		return chessPosition[0] + new Vector3(0, chessHeight*number, 0);
	}
	
	public Vector3 ChessPosition()
	{
		return ChessPosition(numberOfChess);
	}
}

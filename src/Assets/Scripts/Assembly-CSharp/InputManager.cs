/*
 * Each frame turns the first mouse press or touch into a ray from the main camera and sends
 * UserTouched to the nearest hit piece whose color is the one allowed. Both switches are static:
 * AllowTouchColor sets the color, and isTouchEnable, turned off while paused, stops all input.
 * After Start the color is -1, so none of the pieces colored 0 to 3 answer.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {
	
	private Vector3 touchedPostion;
	private bool isTouched;
	private Ray touchedRay;
	
	private static int currentColor;
	public static bool isTouchEnable;
	
	public static void AllowTouchColor(int colorNumber) {
		currentColor = colorNumber;
	}
	
	private void Start()
	{
		currentColor = -1;
		isTouchEnable = true;
	}
	
	void Update () {
		if (isTouchEnable == false) {
			return;
		}

		if (Input.GetMouseButtonDown(0)) {
			touchedPostion = Input.mousePosition;
			isTouched = true;
		}
		
		if (Input.touchCount != 0) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began) {
				touchedPostion = new Vector3(touch.position.x, touch.position.y, 0);
				isTouched = true;
			}
		}
		
		if (isTouched) {
			touchedRay = Camera.main.ScreenPointToRay(touchedPostion);
			ChessInfo tempChessInfo = null;
			float tempDistance = -1;
			
			// Ten sphere casts widen from radius 0.01 to 0.91 over 300 units; the first radius
			// that hits an allowed piece wins, choosing the smallest hit distance, so a direct hit
			// beats a nearby one.
			for (float tempR = 0.01f; tempR < 1; tempR += 0.1f) {
				RaycastHit[] hit = Physics.SphereCastAll(touchedRay, tempR, 300);
				
				
				if (hit.Length != 0) {
					foreach (RaycastHit touch in hit) {
						ChessInfo chess = touch.collider.GetComponent<ChessInfo>();
						
						if (chess && chess.chessColor == currentColor) {
							if (tempDistance == -1 || tempDistance > touch.distance) {
								tempChessInfo = chess;
								tempDistance = touch.distance;
							}
						}
					}
				}
				if (tempDistance != -1) {
					tempChessInfo.SendMessage("UserTouched", SendMessageOptions.DontRequireReceiver);
					break;
				}
			}
			
			// Cleared so each press gives one attempt, whether or not a piece was found.
			isTouched = false;
		}
	}
}

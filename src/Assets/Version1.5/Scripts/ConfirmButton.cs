/*
 * Forwards confirm and cancel clicks to the target by message, with no error if nothing receives
 * them.
 */
using UnityEngine;

public class ConfirmButton : MonoBehaviour {
	public GameObject target;
	
	private void OnConfirmClick()
	{
		target.SendMessage("ConfirmMovement", SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnCancelClick()
	{
		//cancel
		target.SendMessage("UnSelectOneChess", SendMessageOptions.DontRequireReceiver);
	}
}

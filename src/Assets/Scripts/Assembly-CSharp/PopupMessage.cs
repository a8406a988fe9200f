/*
 * Shows a message on this object's UILabel and clears it after timeLong seconds. A new message
 * cancels the pending clear of the earlier one, so only the latest message's timer counts.
 */
using UnityEngine;
using System.Collections;

public class PopupMessage : MonoBehaviour
{
	private UILabel mLabel;
	
	private void Awake() {
		mLabel = GetComponent<UILabel>();
	}
	
	public void NewMessage(string newMessage, float timeLong) {
		StopAllCoroutines();
		mLabel.text = newMessage;
		StartCoroutine(ClearMessage(timeLong));
	}
	
	private IEnumerator ClearMessage(float timeLong) {
		yield return new WaitForSeconds(timeLong);
		mLabel.text = string.Empty;
	}
}

/*
 * Shows text on the attached label, either all at once or typed one character at a time by a
 * coroutine. Starting a typed message stops any typing in progress and resets the offset and
 * timer.
 */
using UnityEngine;
using System.Collections;

public class GameMessage : MonoBehaviour
{
	private UILabel mLabel;
	
	private int mOffset = 0;
	private float mNextChar = 0f;
	private string mText = string.Empty;
	private AudioSource sound;
	
	private void Awake() {
		mLabel = GetComponent<UILabel>();
		sound = GetComponent<AudioSource>();
	}
	
	public void NewMessage(string newMessage) {
		mLabel.text = newMessage; 
	}

	public void NewMessage(string newMessage, int charsPerSecond) {
		StopAllCoroutines();
		mLabel.text = string.Empty;
		mOffset = 0;
		mNextChar = 0f;
		mText = newMessage;
		StartCoroutine(TypeWritterEffect(charsPerSecond));
	}
	
	private IEnumerator TypeWritterEffect (int charsPerSecond)
	{
		while (mOffset < mText.Length)
		{
			if (mNextChar <= Time.time)
			{
				float delay = 1f / charsPerSecond;
				char c = mText[mOffset];

				// Sentence ends and line breaks hold four times longer: at 20 characters per
				// second a normal step is 0.05 s and a step after '.' is 0.2 s.
				if (c == '.' || c == '\n' || c == '!' || c == '?'){
					delay *= 4f;
				}
				mNextChar = Time.time + delay;
				mLabel.text = mText.Substring(0, ++mOffset);
			}
			yield return null;
		}
	}
}

/*
 * Plays five game sound effects through a single AudioSource on the same object, so each new clip
 * replaces whatever was playing. The most recently awakened SoundManager becomes the static Sound
 * instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	private static SoundManager _instance = null;
	public static SoundManager Sound{get{ return _instance;}}
	
	public AudioClip moveSound;
	public AudioClip selectSound;
	public AudioClip jumpSound;
	public AudioClip flySound;
	public AudioClip completedSound;
	
	private AudioSource sound;
	
	void Awake()
	{
		_instance = this;
		sound = GetComponent<AudioSource>();
	}
	
	private void Play(AudioClip clip)
	{
		sound.clip = clip;
		sound.Play();
	}
	
	public void PlayMoveSound()
	{
		Play(moveSound);
	}
	
	public void PlaySelectSound()
	{
		Play(selectSound);
	}
	
	public void PlayJumpSound()
	{
		Play(jumpSound);
	}
	
	public void PlayFlySound()
	{
		Play(flySound);
	}
	
	public void PlayCompletedSound()
	{
		Play(completedSound);
	}
}

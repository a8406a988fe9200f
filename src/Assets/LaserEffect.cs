/*
 * Draws one shared beam from a moving source to a target point for a set time, and parks it far
 * off-screen when idle. Callers reach it through the static accessor and Fire. A coroutine then
 * re-aims and stretches the beam every frame until the time runs out.
 */
using UnityEngine;
using System.Collections;

public class LaserEffect : MonoBehaviour {
	private static LaserEffect _instance = null;
	public static LaserEffect GetLaser{get{ return _instance;}}
	
	public Transform effect;
	
	private AudioSource sound;
	private Transform from;
	private Vector3 target;
	private Material lighting;
	
	private float offsetY;
	private float duration;
	
	private bool isRunning;
	
	void Awake()
	{
		// The last instance to wake is the one GetLaser returns.
		_instance = this;
		
		lighting = effect.GetComponent<MeshRenderer>().material;
		sound = GetComponent<AudioSource>();
		
		isRunning = false;
		
		transform.position = new Vector3(0,10000,0);
	}
	
	public void Fire(Transform orginal, Vector3 targetPosition, float length)
	{
		from = orginal;
		target = targetPosition;
		duration = length;
		
		sound.Play();
		
		// A Fire while the beam is running only replaces the source, target and remaining time,
		// and the running loop picks them up on its next frame.
		if(!isRunning)
			StartCoroutine(FireTo());
	}
	
	
	
	private IEnumerator FireTo()
	{
		isRunning = true;

		// The do-while runs at least one frame even when length is zero or negative.
		do
		{
			transform.position = from.position;
			transform.LookAt(target);
			float distance = Vector3.Distance(target, from.position);
			// Stretches local z by the distance, so points 4 units apart give scale (1,1,4).
			transform.localScale = new Vector3(1f,1f,distance);
			
			// Scrolls the texture 2 units per second. The offset is kept between shots.
			offsetY -= Time.deltaTime*2f;
			lighting.mainTextureOffset = new Vector2(0,offsetY);
			
			duration -= Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		while(duration >= 0);
		
		transform.position = new Vector3(0,10000,0);
		isRunning = false;
		
	}
}

/*
 * Physically rolls a die and reads the face it lands on. Roll throws it from one of four sides
 * with random spin and velocity, then waits in CheckStable until it settles. It then makes the die
 * kinematic and turns its x and z rotation into a face number: 0 while rolling and -1 if tilted.
 * Each bounce plays a random clip that then gets quieter.
 */
using UnityEngine;
using System.Collections;

public class DiceController : MonoBehaviour {
	public AudioClip[] clip;
	public Material[] imageMaterial;
	
	public int number;
	
	//debug case effect
	public bool isDebug;
	public int debugNumber;
	
	private Vector3[] rollDirection;
	private Vector3[] forceDirection;
	private Vector3[] randForce;
	
	/// <summary>
	/// Indexed by the x then z angle buckets from NormalizeAngle, so x at 0 and z at 90 give 2.
	/// When x is 90 or 270, the z angle does not change the face.
	/// </summary>
	private int[,] diceFace = new int[4,4] 
	{
		{1,2,6,4},
		{5,5,5,5},
		{6,4,1,2},
		{3,3,3,3}
	};
	
	private AudioSource sound;
	
	private void OnCollisionEnter(Collision collision)
	{
		int randClip = Random.Range(0, clip.Length);
		sound.clip = clip[randClip];
		sound.Play();
		// Volume drops to 45% after each hit, so the third bounce plays at about 20%. Roll resets
		// it to 1.
		Invoke("DecreaseSound",0.1f);
	}
	
	private void DecreaseSound()
	{
		sound.volume *= 0.45f;
	}
	
	
	private void Awake()
	{
		sound = GetComponent<AudioSource>();
		//set default dice color
		this.GetComponent<MeshRenderer>().material = imageMaterial[GameManager.Instance().colorIndex];
		
		// Sets gravity for the whole scene, not just the die.
		Physics.gravity = new Vector3(0,-80,0);
		rollDirection = new Vector3[4];
		rollDirection[0] = new Vector3(0, 6,6);
		rollDirection[1] = new Vector3(-6, 6,0);
		rollDirection[2] = new Vector3(0, 6,-6);
		rollDirection[3] = new Vector3(6, 6,0);

		forceDirection = new Vector3[4];
		// Mostly upward, with a small push back toward the centre from the spawn side. Side 0
		// starts at z=6 and moves toward -z.
		forceDirection[0] = new Vector3(0, 100,-4);
		forceDirection[1] = new Vector3(4, 100,0);
		forceDirection[2] = new Vector3(0, 100,4);
		forceDirection[3] = new Vector3(-4, 100,0);
		
		randForce = new Vector3[4];
		// Sideways jitter across each throw direction.
		randForce[0] = new Vector3(2,0,0);
		randForce[1] = new Vector3(0,0,2);
		randForce[2] = new Vector3(2,0,0);
		randForce[3] = new Vector3(0,0,2);
		
		// Raised so spins up to sqrt(40²+20²)≈44.7 are not clipped.
		GetComponent<Rigidbody>().maxAngularVelocity = 50;
	}

	public IEnumerator Roll(int direction)
	{
		sound.volume = 1f;
		// direction must be 0 to 3.
		transform.position = rollDirection[direction];
		GetComponent<Rigidbody>().isKinematic = false;
		
		if(Random.Range(0,2) == 0)
		{
			GetComponent<Rigidbody>().angularVelocity = new Vector3(-40*Random.Range(0.5f,1f), 20*Random.Range(0.7f,1f),0);
		}
		else
		{
			GetComponent<Rigidbody>().angularVelocity = new Vector3(-40*Random.Range(0.5f,1f), 20*Random.Range(-0.7f,-1f),0);
		}
		
		GetComponent<Rigidbody>().velocity = forceDirection[direction]*Random.Range(0.95f,1.01f) + randForce[direction]*Random.Range(-1f,1f);
		
		// Callers yielding on Roll resume only after number is set.
		yield return StartCoroutine(CheckStable ());
	}
	
	private int NormalizeAngle(float angle)
	{
		if(angle<0)
		{
			angle += 360;
		}
		
		if(angle>360)
		{
			angle -= 360;
		}
	
		// Within 10 degrees of 0, 90, 180 or 270 gives 0 to 3. For example, 92 gives 1 and 45
		// gives -1.
		if(angle > 350 || angle<10)
		{
			return 0;
		}
		if(angle > 80 && angle<100 )
		{
			return 1;
		}
		if(angle > 170 && angle<190 )
		{
			return 2;
		}
		
		if(angle > 260 && angle<280 )
		{
			return 3;
		}
		
		return -1;
	}
	
	private IEnumerator CheckStable()
	{
		number = 0;
		bool isStable = false;
		int stableCount = 0;
		int longStableCount = 0;
		do
		{
			yield return new WaitForSeconds(0.05f);
			
			// Settled after 10 straight samples below 1 rad/s (about 0.5 s), or 30 samples in
			// total below 0.5. The test runs before the current sample is counted.
			if(stableCount>=10 || longStableCount>=30)
			{
				isStable = true;
			}
			
			if(GetComponent<Rigidbody>().angularVelocity.magnitude<0.5f)
			{
				longStableCount++;
			}
			
			if(GetComponent<Rigidbody>().angularVelocity.magnitude<1f)
			{
				stableCount++;
			}else{
				stableCount=0;
			}
			
			// A die that fell through the floor is dropped again from height 10.
			if(transform.position.y < 0)
			{
				transform.position = new Vector3(0,10,0);
			}
			
		}while(!isStable);
		
		GetComponent<Rigidbody>().isKinematic = true;
		
		//somehow collider kind of weird in cyclinder
		Vector3 diceAngle = transform.eulerAngles;
		int x = NormalizeAngle(diceAngle.x);
		int y = NormalizeAngle(diceAngle.z);
		
		if(x==-1 || y==-1)
		{
			number = -1;
		}else{		
			number =diceFace[x,y];
		}
		
		// Debug mode replaces the result after the physics roll.
		if(isDebug)
		{
			number = debugNumber;
		}
	}
}

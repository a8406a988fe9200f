using UnityEngine;

public class SelfRotation : MonoBehaviour {

	public float speed;
	public float direction;
	
	// Update is called once per frame
	void Update () {
		// Y turns at speed degrees per second and X at half that. A negative direction reverses
		// both.
		transform.Rotate (new Vector3 (speed/2F * Time.deltaTime * direction, speed * Time.deltaTime * direction, 0));
	}
}

/*
 * Once in Awake, sets the camera's vertical size and field of view so its horizontal extent
 * matches the stored values at any aspect.
 */
using UnityEngine;

public class FixedCameraRatio : MonoBehaviour {
	public float orthographicSize;
	public float fieldOfView;
	
	public float hOrthographicSize = 9.30f;
	public float hFieldOfView = 9.542f;
	
	void Awake () {
		// 9.30 at aspect 1.5 gives 6.2.
		orthographicSize = hOrthographicSize / GetComponent<Camera>().aspect;
		GetComponent<Camera>().orthographicSize = orthographicSize;

		// Inverse of the horizontal formula. The default 9.542° at 16:9 gives about 5.38°
		// vertically.
		fieldOfView = Mathf.Atan (Mathf.Tan (hFieldOfView / (2 * Mathf.Rad2Deg)) / GetComponent<Camera>().aspect) * 2 / Mathf.Deg2Rad;
		GetComponent<Camera>().fieldOfView = fieldOfView;
	}
}

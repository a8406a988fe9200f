/*
 * Each frame, reports the camera's horizontal field of view and orthographic half-width for the
 * current aspect.
 */
using UnityEngine;

public class FindCameraRatio : MonoBehaviour {

	public float hFieldOfView;
	public float hOrthographicSize;
	
	// Update is called once per frame
	void Update () {
		float vFieldOfView = GetComponent<Camera>().fieldOfView;
		
		// hFOV = 2·atan(tan(vFOV/2)·aspect), so 60° at 16:9 gives about 91.5°.
		hFieldOfView = Mathf.Atan(Mathf.Tan(vFieldOfView*Mathf.Deg2Rad/2) * GetComponent<Camera>().aspect)*2*Mathf.Rad2Deg;
		
		float vOrthoSize = GetComponent<Camera>().orthographicSize;
		
		hOrthographicSize = vOrthoSize*GetComponent<Camera>().aspect;
	
	
	}
}

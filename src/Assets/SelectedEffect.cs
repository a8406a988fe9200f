/*
 * Spins this object about its y axis at 150 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class SelectedEffect : MonoBehaviour {
	void Update () {
		transform.Rotate(new Vector3(0,150*Time.deltaTime,0));
	}
}

/*
 * Spawns one background object from the prefab entry picked by the game manager's backgroundIndex,
 * parents it under this object, and rebuilds it on request so a changed index shows.
 */
using UnityEngine;

public class DemoBackground : MonoBehaviour {
	public GameObject[] backgroundPrefab;
	
	private GameObject background;
	
	private void Start() {
		CreateBackground();
	}
	
	private void CreateBackground() {		
		background = (GameObject)Instantiate(backgroundPrefab[GameManager.Instance().backgroundIndex]);
		
		background.name = "Background Image";
		background.transform.parent = transform;
		// Index 1 sits nearer (z 70) and turned 25 degrees; every other index uses z 200 with no
		// turn.
		if (GameManager.Instance().backgroundIndex == 1) {
			background.transform.localEulerAngles = new Vector3(270, 25, 0);
			background.transform.localPosition = new Vector3(0, 0, 70);
		} else {
			background.transform.localEulerAngles = new Vector3(270, 0, 0);
			background.transform.localPosition = new Vector3(0, 0, 200);
		}
	}
	
	public void RenewBackground () {
		if (background) {
			Destroy (background);
		}
		CreateBackground();
	}
}

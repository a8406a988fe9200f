using UnityEngine;

public class ViewController : MonoBehaviour {
	//sits on the board's centre; the main camera is its child, looking at the centre
	public int view3DMode;
	public float view3DAngle;
	
	//slant of the camera over the board, one for each 3D angle button
	private static readonly float[] viewSlant = { 60f, 45f, 30f };
	
	public void ChangeTo3DViewMode(bool is3DView)
	{
		if(is3DView)
			transform.eulerAngles = new Vector3(viewSlant[view3DMode], view3DAngle, 0);
		else
			transform.eulerAngles = new Vector3(90, 0, 0);
	}
	
	public void Change3DViewMode(int mode)
	{
		view3DMode = mode;
		ChangeTo3DViewMode(true);
	}
	
	public void Rotate3DModeCamera(float angle)
	{
		view3DAngle = angle;
		ChangeTo3DViewMode(true);
	}
}

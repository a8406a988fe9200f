/*
 * Shows a count image for counts 2 to 4 and hides it for any other count, keeping the label
 * unrotated every frame.
 */
using UnityEngine;

public class NumberLabelControl : MonoBehaviour {
	public Material[] materialNumber;
	private MeshRenderer image;
	
	private void Awake()
	{
		image = GetComponent<MeshRenderer>();
	}
	
	public void DisplayNumber(int number)
	{
		// A label raised above height 1 is always hidden, since 1 is outside 2..4.
		if(transform.position.y>1f) {
			number = 1;
		}
		
		if(number>=2 && number<=4)
		{
			// materialNumber[0..2] hold the images for 2..4, so 3 uses index 1.
			image.material = materialNumber[number-2];
			image.enabled = true;
			transform.eulerAngles = Vector3.zero;
		}
		else
		{
			image.enabled = false;
		}
	}
	
	public void DisplayPickerNumber(int number)
	{
		if(number>=2 && number<=4)
		{
			image.material = materialNumber[number-2];
			image.enabled = true;
			transform.eulerAngles = Vector3.zero;
		}
		else
		{
			image.enabled = false;
		}
	}
	
	
	void Update()
	{
		transform.eulerAngles = Vector3.zero;
	}
}

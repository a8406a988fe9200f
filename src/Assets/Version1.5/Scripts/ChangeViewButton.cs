/*
 * Toggles between the 2D and 3D board views and turns slider drags into camera rotation. On each
 * release the slider is recentred and the current angle recaptured, so each drag rotates relative
 * to where the last one ended.
 */
using UnityEngine;

public class ChangeViewButton : MonoBehaviour {
	public ViewController view;
	public GameObject m3DViewControlGUI;
	public UISlider rotationBar;
	public UISprite [] viewAngleButton;
	public UILabel selfLabel;
	
	private bool is3DView;
	private float initialRotationAngle;
	
	private Color selectedColor;
	private Color unSelectedColor;
	
	private bool isPressed;
	
	private void Awake()
	{
		selectedColor = new Color(0.5f,0.5f,0.5f,0.4f);
		unSelectedColor = new Color(1f,1f,1f,0.5f);
		
		EventDelegate.Add(rotationBar.onChange, OnChangeAngle);
		ResetAngleSliderBarPosition();
	}
	
	private void OnClick()
	{
		if(!is3DView){
			m3DViewControlGUI.SetActive(true);
			is3DView = true;
			selfLabel.text = "3D";
			// Entering 3D applies the view's stored mode and highlights its button.
			ChangeToViewAngle(view.view3DMode);
		}
		else
		{
			m3DViewControlGUI.SetActive(false);
			is3DView = false;
			selfLabel.text = "2D";
			view.ChangeTo3DViewMode(false);
		}
	}
	
	private void ResetAngleSliderBarPosition()
	{
		initialRotationAngle = view.view3DAngle;
		rotationBar.value = 0.5f;
	}
	
	private void OnChangeAngleRelesed()
	{
		isPressed = false;
		// The short delay lets the last drag change land before the slider is recentred.
		Invoke("ResetAngleSliderBarPosition",0.1f);
	}
	
	private void OnChangeAnglePress()
	{
		isPressed = true;
	}
	
	private void OnChangeAngle()
	{
		// Changes are ignored while the slider is not pressed, such as the reset to 0.5.
		if(isPressed)
		{
			// Value 0..1 maps to -180..+180 degrees around the captured angle, so 0.75 gives +90.
			float newAngle = (rotationBar.value - 0.5f)*360f;
		
			view.Rotate3DModeCamera(initialRotationAngle+newAngle);
		}
	}

	
	private void ChangeToViewAngle(int number)
	{
		view.Change3DViewMode(number);
		
		for(int i=0;i<viewAngleButton.Length;i++)
		{
			// Only the button at the chosen index is highlighted. An index outside the array
			// highlights none.
			if(number == i){
				viewAngleButton[i].color = selectedColor;
			}
			else{
				viewAngleButton[i].color = unSelectedColor;
			}
		}
	}
	 
}

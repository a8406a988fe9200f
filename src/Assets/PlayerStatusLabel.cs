/*
 * Drives one player's status panel: a 3D die that spins and pops to show a rolled face, a
 * multiplier text, a pulsing player image while selected, and a localized finishing rank. Start
 * records the image's resting scale so that deselecting can restore it.
 */
using UnityEngine;

public class PlayerStatusLabel : MonoBehaviour {
	public GameObject dice;
	public GameObject userImage;
	public UILabel label;
	public UILabel winLabel;
	
	private Vector3 userImageScale;
	
	private void Start()
	{
		userImageScale = userImage.transform.localScale;
	}
	
	/// <summary>
	/// Euler rotation that turns each face toward the viewer. Face 1 and any other value share the
	/// default.
	/// </summary>
	Vector3 AngleOfNumber(int number)
	{
		switch(number)
		{
		case 6:
			return new Vector3(0,90,90);
		case 5:
			return new Vector3(0,0,0);
		case 4:
			return new Vector3(0,270,0);
		case 3:
			return new Vector3(0,180,0);
		case 2:
			return new Vector3(0,90,0);
		default:
			return new Vector3(0,90,270);
		}
	}
	
	public void RolledNumber(int number)
	{
		if(number >= 1 && number <= 6)
		{
			dice.GetComponent<Renderer>().enabled = true;
			iTween.RotateTo(dice, AngleOfNumber(number), 0.5f);
			// Pops to scale 20 in 0.05 s. After 0.55 s, just after the 0.5 s spin ends, it settles
			// back to 14 over 0.2 s.
			iTween.ScaleTo(dice, iTween.Hash("scale", new Vector3(20f, 20f, 20f), "time", 0.05f, "easetype", "easeInOutSine"));
			iTween.ScaleTo(dice, iTween.Hash("scale", new Vector3(14f, 14f, 14f), "time", 0.20f, "easetype", "easeInOutSine", "delay",0.55f));
		}
		else
		{
			dice.GetComponent<Renderer>().enabled = false;
			label.text = string.Empty;
		}
	}
	
	public void DiceLabel(int number)
	{
		// Counts of 0 or 1 show nothing, and 3 shows "x3".
		if(number <=1){
			label.text = string.Empty;
		}else{
			label.text = "x"+number.ToString();
		}
	}
	
	public void ChangeRendererMaterial(Material material)
	{
		dice.GetComponent<Renderer>().material = material;
		userImage.GetComponent<Renderer>().material = material;
	}
	
	public void Selected(bool isSelected)
	{
		if(isSelected)
		{
			iTween.ScaleBy(userImage, iTween.Hash("amount", new Vector3(1.2f,1.2f,1.2f), "time",0.75f,"easetype", "easeInOutSine", "looptype", "pingPong"));
		}
		else
		{
			// Stops every tween on the image, then snaps back to the scale saved in Start, because
			// the ping-pong may stop mid-pulse.
			iTween.Stop(userImage);
			userImage.transform.localScale = userImageScale;
		}
		
	}
	
	public void DisplayWinState(int state)
	{
		// Ranks 1 to 3 get their own text, and any other value shows the loser text.
		switch(state)
		{
			case 1:
				winLabel.text = Localization.Localize("Winner");
				break;
			case 2:
				winLabel.text = Localization.Localize("2nd Winner");
				break;
			case 3:
				winLabel.text = Localization.Localize("3rd Winner");
				break;
			default:
				winLabel.text = Localization.Localize("Loser");
				break;
		}
	}
}

/*
 * Runs the dark themes (theme 8 and up). It blackens the ambient light, dims the main light, and
 * keeps one small light per board road lit only where pieces stand, plus a light that follows the
 * picker. Lights are built once on first enable and reused. Initial turns the mode on, and
 * UpdateLighting re-syncs the board lights to piece counts. Pickup and Lighting switch single
 * lights while a piece is carried. All per-light methods do nothing unless dark mode is on.
 */
using UnityEngine;
using System.Collections;

public class DarkModeController : MonoBehaviour {
	public GameObject lightPrefab;
	public GameObject baseLightPrefab;
	
	public Light GUILight;
	public Light mainLight;
	
	public BoardInfo board;
	public Transform picker;
	
	public bool isDemo;
	
	public bool isDarkMode;
	
	private Light[] boardLight;
	
	private Light pickerLight;
	private bool isPickup;
	private int pickupNumber = -1;
	
	private void Awake()
	{
		//init
		if(GameManager.Instance().themes >=8)
		{
			// Done in Awake so ambient is black early. Effects that check for black ambient in
			// their own Awake add their lights only if this ran first.
			DimMainLight();
		}
	}
	
	public void Initial()
	{
		//custom theme
		if(GameManager.Instance().themes >=8)
		{
			DarkModeEnable(true);
		}
	}
	
	private void AdjustLighting()
	{
		//8-10 custom theme
		float lightY, range, intensity; 
		
		bool isSpotLight = false;
		
		switch(GameManager.Instance().themes)
		{
		case 8:
			lightY = 1.5f;
			range = 2.7f;
			intensity = 5.0f;
			break;
		case 9:
			lightY = 1.4f;
			range = 1.75f;
			intensity = 8.0f;
			break;
		case 10:
			lightY = 1.125f;
			range = 1.25f;
			intensity = 8.0f;
			break;
		// Any theme other than 8, 9 and 10 uses spot lights.
		default:
			lightY = 1.3f;
			range = 2.0f;
			intensity = 8.0f;
			isSpotLight = true;
			break;
		}
		
		// Only the first 80 lights are tuned. Lights from index 80 on keep the base prefab's
		// settings, and roads must have at least 80 entries.
		for(int i=0;i<80;i++)
		{
			Light temp = boardLight[i];
			Vector3 originalPosition = temp.transform.position;
			temp.transform.position = new Vector3(originalPosition.x,lightY,originalPosition.z);
			temp.range = range;
			temp.intensity = intensity;
			
			if(isSpotLight)
			{
				temp.type = LightType.Spot;
				
				//start of position (red light)
				if(i>=52 && i<=75){
					// In the spot-light theme, lights 52 to 75 sit higher, at 2.1.
					temp.transform.position = new Vector3(originalPosition.x,2.1f,originalPosition.z);
				}
				
			}else{
				temp.type = LightType.Point;
			}
		}
		
		if(picker != null)
		{
			pickerLight.transform.position = new Vector3(0,lightY,0);
			pickerLight.range = range;
			pickerLight.intensity = intensity;
			
			if(isSpotLight)
				pickerLight.type = LightType.Spot;
			else
				pickerLight.type = LightType.Point;
		}
	}
	
	private void DimMainLight()
	{
		RenderSettings.ambientLight = Color.black;
		// NameToLayer gives -1 for an unknown name. The & 31 keeps the shift within 0..31, so -1
		// clears bit 31.
		mainLight.cullingMask &= ~(1 << (LayerMask.NameToLayer("Background Layer") & 31));
		if(isDemo)
		{
			mainLight.intensity = 1.1f;
		}
		else
		{
			mainLight.intensity = 0.9f;
		}
		
		if(GUILight)
			GUILight.intensity = 1.35f;
	}
	
	public void DarkModeEnable(bool state)
	{
		// Repeating the current state only re-applies the theme settings while dark, so a theme
		// change can call this again.
		if(state == isDarkMode)
		{
			if(isDarkMode){
				//update when theme is changed.
				AdjustLighting();	
			}
			return;
		}
		
		if(state)
		{	
			isDarkMode = true;
			
			DimMainLight();
			
			// Built once; later enables reuse the same lights.
			if(boardLight == null)
			{
				boardLight = new Light[board.roads.Length];
				for(int i=0;i<boardLight.Length;i++)
				{
					// Roads from index 80 use the base prefab placed 2.5 above the road. The first
					// 80 use the main prefab at the road's first piece spot.
					if(i>=80)
					{
						GameObject newSmallLight = GameObject.Instantiate(baseLightPrefab) as GameObject;
						newSmallLight.name = i.ToString() + "-SmallLight";
						newSmallLight.transform.parent = transform;
						newSmallLight.transform.position = board.roads[i].transform.position + new Vector3(0,2.5f,0);
						boardLight[i] = newSmallLight.GetComponent<Light>();
						boardLight[i].enabled = false;
					}
					else
					{
						GameObject newSmallLight = GameObject.Instantiate(lightPrefab) as GameObject;
						newSmallLight.name = i.ToString() + "-SmallLight";
						newSmallLight.transform.parent = transform;
						newSmallLight.transform.position = board.roads[i].ChessPosition(0); 
						boardLight[i] = newSmallLight.GetComponent<Light>();
						boardLight[i].enabled = false;
					}
				}
				
				if(picker != null)
				{
					GameObject newLight = GameObject.Instantiate(lightPrefab) as GameObject;
					newLight.name = "PickerLight";
					newLight.transform.parent = transform;
					pickerLight = newLight.GetComponent<Light>();
					pickerLight.enabled = false;
					
					// Started once along with the picker light and never stopped. It only moves
					// the light while a piece is held.
					StartCoroutine(PickerLightAction());
				}
			}
			AdjustLighting();
			UpdateLighting();
			if(pickerLight != null)
				pickerLight.enabled = isPickup;
		}
		else
		{
			isDarkMode = false;
				
			// Leaving dark mode restores a grey ambient, re-adds the Background Layer and raises
			// the main light. It hides all created lights without destroying them, so re-enabling
			// reuses them.
			RenderSettings.ambientLight = new Color(0.3922f,0.3922f,0.3922f);
			mainLight.cullingMask |= 1 << (LayerMask.NameToLayer("Background Layer") & 31);
			mainLight.intensity = 0.75f;
			
			if(boardLight != null)
			{
				foreach(Light light in boardLight)
				{
					light.enabled = false;
				}
			}
			if(pickerLight != null)
				pickerLight.enabled = false;
		}
	}
	
	public void UpdateLighting()
	{
		if(isDarkMode)
		{
			//check lighting
			foreach(RoadInfo information in board.roads)
			{
				if(information.numberOfChess != 0)
				{
					// Assumes each road's index is a valid slot in boardLight.
					boardLight[information.index].enabled = true;
				}
				else
				{
					boardLight[information.index].enabled = false;
				}
			}
		}
	}
	
	private IEnumerator PickerLightAction()
	{
		while(true)
		{
			if(isPickup){
				// Follows the picker in x and z and keeps the height set by AdjustLighting.
				pickerLight.transform.position = new Vector3(picker.transform.position.x,pickerLight.transform.position.y,picker.transform.position.z);
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void Pickup(int number)
	{
		if(isDarkMode){
			// -1 means the piece was put down. The picker light is hidden and the board lights are
			// rebuilt from piece counts.
			if(number == -1){
				isPickup = false;
				pickerLight.enabled = false;
				pickupNumber = number;
				UpdateLighting();
			}
			else{
				// Moved here too so the light is in place before the coroutine's next update.
				pickerLight.transform.position = new Vector3(picker.transform.position.x,pickerLight.transform.position.y,picker.transform.position.z);
				pickerLight.enabled = true;
				isPickup = true;
				
				// Switching from piece 5 to piece 7 turns light 5 back on and light 7 off.
				if(pickupNumber != -1){
					//turn on old light again
					Lighting(pickupNumber,true);
				}
				
				pickupNumber = number;
				//turn off new light
				Lighting(number,false);
			}
		}
	}
	
	public void Lighting(int number, bool state)
	{
		if(isDarkMode)
		{
			// Out-of-range numbers, including -1, are ignored.
			if(number<0 || number>=boardLight.Length)
				return;
	
			boardLight[number].enabled = state;
		}
	}
}

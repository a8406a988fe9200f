/*
 * Adds a point light 1.5 units above this object, parented so it follows, but only when the
 * scene's ambient light is pure black.
 */
using UnityEngine;

public class FireEffect : MonoBehaviour {
	private void Awake()
	{
		if(RenderSettings.ambientLight == Color.black)
		{
			GameObject lightObject = new GameObject();
			lightObject.transform.parent = transform;
			lightObject.transform.localPosition = new Vector3(0,1.50f,0);
			
			Light light = lightObject.AddComponent<Light>();
			light.type = LightType.Point;
			light.range = 2.5f;
			light.intensity = 3.0f;
		}
	}
}

/*
 * Places a glowing ball at (0,1,0) and, when ambient is black, gives it a point light that reaches
 * only the Background Layer. It fires the shared laser from its own transform so the beam tracks
 * the ball.
 */
using UnityEngine;

public class LightBall : MonoBehaviour {
	private void Awake()
	{
		if(RenderSettings.ambientLight == Color.black)
		{
			Light light = gameObject.AddComponent<Light>();
			light.cullingMask = 1 << LayerMask.NameToLayer("Background Layer");
			light.type = LightType.Point;
			light.range = 7.0f;
			light.intensity = 1.0f;
		}

		transform.position = new Vector3(0.0f,1.0f,0.0f);
	}
	
	public void Fire(Vector3 targetPosition, float length)
	{
		LaserEffect.GetLaser.Fire(transform, targetPosition, length);
	}
}

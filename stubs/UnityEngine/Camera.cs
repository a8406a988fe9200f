// Stand-in for Unity's engine (UnityEngine): the 640 x 960 screen, cameras and input.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 640;
		public static int height => 960;
	}

	public sealed class Camera : Behaviour
	{
		const float NearClipPlane = 0.3f;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float fieldOfView { get; set; } = 60;
		public float aspect => (float)Screen.width / Screen.height;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		// The first enabled, active camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.live)
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera is not null && camera.enabled && go.tag == "MainCamera" && go.running)
					{
						return camera;
					}
				}
				return null;
			}
		}

		// Half the view's height in world units at the given depth.
		float HalfHeight(float depth) => orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360);

		// z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			var local = new Vector3((position.x / pixelWidth * 2 - 1) * h * aspect, (position.y / pixelHeight * 2 - 1) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		// z of the result is the depth along the camera's forward.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3((local.x / (h * aspect) + 1) / 2 * pixelWidth, (local.y / h + 1) / 2 * pixelHeight, local.z);
		}

		// From the near plane, through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	// The host presses the mouse at a screen point for one frame; there are no touches.
	public static class Input
	{
		internal static int pressFrame = -1;

		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount => 0;
		public static bool GetMouseButtonDown(int button) => button == 0 && pressFrame == Host.frame;
		public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
	}
}

// Stand-in for Unity's engine (UnityEngine): renderers, meshes, materials, lights, layers and audio, which keep their values.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Plain stored value here; Unity's getter clones the shared material for each renderer.
		/// </summary>
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public sealed class Mesh : Object
	{
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset { get; set; }
	}

	public enum LightType
	{
		Spot,
		Directional,
		Point
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public float range { get; set; } = 10;
		public float intensity { get; set; } = 1;
		public int cullingMask { get; set; } = -1;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1);
	}

	public struct LayerMask
	{
		/// <summary>
		/// Fixed names here; Unity reads user layers from the project's layer settings.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "Background Layer": return 8;
				default: return -1;
			}
		}
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;

		// There is no sound device here.
		public void Play()
		{
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}
}

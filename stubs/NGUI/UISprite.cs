// Replacement of NGUI's UISprite: a sprite widget that keeps its colour.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
}

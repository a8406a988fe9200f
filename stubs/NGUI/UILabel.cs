// Replacement of NGUI's UILabel: a label widget that keeps its text (never null) and colour.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	string mText = "";

	public Color color = new Color(1f, 1f, 1f, 1f);

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

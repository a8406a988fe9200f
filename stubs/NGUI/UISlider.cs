// Replacement of NGUI's UISlider: a value from 0 to 1; a change runs the onChange delegates.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float clamped = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (clamped == mValue)
			{
				return;
			}
			mValue = clamped;
			EventDelegate.Execute(onChange);
		}
	}
}

// Replacement of NGUI's UILocalize: sets the UILabel on its object to the localized text of key, at Start and on the "Localize" message.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	void Start()
	{
		Localize();
	}

	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(key))
		{
			key = label.text;
		}
		label.text = Localization.Localize(key);
	}
}

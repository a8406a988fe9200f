// Replacement of NGUI's Localization: texts by key for the current language, read from Assets/Resources/<language>.txt; the language is kept in PlayerPrefs "Language".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class Localization
{
	static Localization mInstance;

	string mLanguage;
	Dictionary<string, string> mTexts = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new Localization();
			}
			return mInstance;
		}
	}

	public string currentLanguage
	{
		get
		{
			Sync();
			return mLanguage;
		}
		set
		{
			Load(value);
			PlayerPrefs.SetString("Language", value);
			PlayerPrefs.Save();
		}
	}

	// The text for key in the current language, or key itself where there is none.
	public static string Localize(string key)
	{
		Localization loc = instance;
		loc.Sync();
		string text;
		if (key != null && loc.mTexts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	// PlayerPrefs holds the language; reload when it names another one (e.g. after PlayerPrefs.DeleteAll).
	void Sync()
	{
		string language = PlayerPrefs.GetString("Language", "English");
		if (language != mLanguage)
		{
			Load(language);
		}
	}

	void Load(string language)
	{
		mLanguage = language;
		mTexts = new Dictionary<string, string>();
		// This stub reads the language from a file under the program folder, where NGUI loads it
		// as a TextAsset through Resources.
		string path = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", language + ".txt");
		if (!File.Exists(path))
		{
			return;
		}
		foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
		{
			int split = line.IndexOf('=');
			if (split < 0)
			{
				continue;
			}
			string key = line.Substring(0, split).Trim();
			if (key.Length > 0)
			{
				mTexts[key] = line.Substring(split + 1).Trim();
			}
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One language's texts by key.
/// </summary>
public class LanguageFileObject : ScriptableObject
{
	public List<LanguageText> AllTexts = new List<LanguageText>();

	/// <summary>
	/// The text for the key, or the key itself when there is none.
	/// </summary>
	public string GetIndex(string key)
	{
		foreach (LanguageText languageText in AllTexts)
		{
			if (languageText.Key == key)
			{
				return languageText.Text;
			}
		}

		return key;
	}
}

[Serializable]
public class LanguageText
{
	public string Key;

	public string Text;
}

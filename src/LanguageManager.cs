/*
 * Keeps the selected localization from AllLanguages and switches it by cycling or by
 * SystemLanguage. It raises isLanguageChange after each switch and answers translation lookups
 * from the current item's localization file. Awake applies the enabled start options in order
 * (device language, StartLanguage, then the saved choice), so a later option overrides an earlier
 * one. The chosen language's name is written to PlayerPrefs on destroy and read back by
 * LoadSavedLanguage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class LanguageManager : MonoBehaviour
{
	public static LanguageManager Instance;

	public delegate void LanguageChangedHeader();

	public static event LanguageChangedHeader isLanguageChange; 

	public List<LanguageItem> AllLanguages = new List<LanguageItem>();

	public SystemLanguage StartLanguage;
	public bool UseStartLanguage;
	public bool UseDeviceLanguage;
	public bool UseAutosaveload;

	private LanguageItem currentLanguage;

	[HideInInspector]
	public int languageIndex = 1;

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);

		if (UseDeviceLanguage)
		{
			SystemLanguage startLang = Application.systemLanguage;

			SystemLanguage goalLang = SystemLanguage.English;

			// The loop only checks that the device language is listed. If it is not, English is
			// requested, and if English is missing too, ChangeLangTo selects nothing.
			foreach (LanguageItem itemLanguage in AllLanguages)
			{
				if (itemLanguage.Language == startLang)
				{
					goalLang = itemLanguage.Language;
				}
			}

			ChangeLangTo(goalLang);

			Debug.Log("ChangeLangTo(device language) :" + goalLang);
		}

		if (UseStartLanguage)
		{
			SystemLanguage startLang = StartLanguage;

			SystemLanguage goalLang = SystemLanguage.English;

			foreach (LanguageItem itemLanguage in AllLanguages)
			{
				if (itemLanguage.Language == startLang)
				{
					goalLang = itemLanguage.Language;
				}
			}

			ChangeLangTo(goalLang);

			Debug.Log("ChangeLangTo(StartLanguage) :" + goalLang);
		}

		if (UseAutosaveload)
		{
			LoadSavedLanguage();
		}	
	}
	
	public void LoadSavedLanguage()
	{
		if (PlayerPrefs.HasKey("SavedGameLanguage"))
		{
			 string loadLang = PlayerPrefs.GetString("SavedGameLanguage");

			// The saved text is compared with each item's enum name, so a saved name that is no
			// longer listed selects nothing.
			IEnumerable<LanguageItem> lang =
			 	AllLanguages.Where(language => loadLang == language.Language.ToString());

			foreach (LanguageItem l in lang)
			{
				Debug.Log("PlayerPrefsColor:" + l.Language);

				ChangeLangTo(l.Language);
			}
		}
		else
		{
			SystemLanguage startLang = Application.systemLanguage;

			SystemLanguage goalLang = SystemLanguage.English;

			foreach (LanguageItem itemLanguage in AllLanguages)
			{
				if (itemLanguage.Language == startLang)
				{
					goalLang = itemLanguage.Language;
				}
			}

			ChangeLangTo(goalLang);

			Debug.Log("ChangeLangTo(AutoLoad) :" + goalLang);
		}
	}
	
	public void ChangeLang()
	{
		languageIndex++;

		if (currentLanguage != null)
			currentLanguage.isActive = false;

		// The index wraps around. With 3 languages, index 3 becomes 4, exceeds the count and
		// resets to 1, which selects the first item. This requires a non-empty list.
		if (languageIndex <= AllLanguages.Count)
		{
			currentLanguage = AllLanguages[languageIndex - 1];
		}
		else
		{
			languageIndex = 1;
			currentLanguage = AllLanguages[languageIndex - 1];
		}
		currentLanguage.isActive = true;

		if (isLanguageChange != null)
		{
			isLanguageChange();
		}
	}

	public void ChangeLangTo(SystemLanguage lang)
	{
		int i = 1;

		// Every item is checked, so with duplicate entries the last match wins. The event is
		// raised even when nothing matched.
		foreach (LanguageItem l in AllLanguages)
		{
			if (l.Language == lang)
			{
				if (currentLanguage != null)
					currentLanguage.isActive = false;
				currentLanguage = l;
				languageIndex = i;

				l.isActive = true;
			}

			i++;
		}

		if (isLanguageChange != null)
		{
			isLanguageChange();
		}
	}

	public Sprite GetCurrentLangImage()
	{
		return currentLanguage.LanguageSprite;
	}

	public LanguageItem GetCurrentLang()
	{
		return currentLanguage;
	}

	public string GetTranslateFromIndex(string index)
	{
		// A language must already be selected, because this reads currentLanguage directly.
		return currentLanguage.LocalizationFile.GetIndex(index);
	}

	private void OnDestroy()
	{
		if (currentLanguage != null)
		{
			PlayerPrefs.SetString("SavedGameLanguage", currentLanguage.Language.ToString());

			PlayerPrefs.SetInt("SavedGameLanguageIndex", languageIndex);
		}
		PlayerPrefs.Save();
	}
}

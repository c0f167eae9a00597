/*
 * Serializable record that pairs a system language with its localization file, flag sprite and
 * active flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class LanguageItem
{
    public string name;
    public SystemLanguage Language;
    public LanguageFileObject LocalizationFile;
    public Sprite LanguageSprite;

    public bool isActive;
}

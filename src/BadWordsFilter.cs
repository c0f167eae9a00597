/*
 * Empties any listed input field whose text matches one of the listed bad-word patterns, and
 * checks again each time the text changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class BadWordsFilter : MonoBehaviour {

	public List<InputField> AllInputFields = new List<InputField>();
	public List<string> AllBadWordsList = new List<string>();
    // Use this for initialization
    void Start () {
        AddBadWordsListeners();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    void AddBadWordsListeners()
    {
        foreach(InputField item in AllInputFields)
        {
            // Each listener captures its own field through this local.
            InputField inputField = item;

            inputField.onValueChange.AddListener(delegate (string a) { ClearBadWord(inputField,inputField.text); });
        }
    }
    void ClearBadWord(InputField inputField,string val)
    {
        foreach(string item in AllBadWordsList)
        {
            RegexOptions options = RegexOptions.IgnoreCase;

            // Each entry is a regular expression matched case-insensitively anywhere in the text,
            // so regex symbols in an entry keep their special meaning.
            Regex regex = new Regex(item, options);

            MatchCollection matches = regex.Matches(val);

            if (matches.Count > 0)
            {
                inputField.text = string.Empty;
            }
        }
    }
}

/*
 * Each time the object is enabled, counts the label from "Exp 0" to "Exp 100", one step per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ExpText : MonoBehaviour {

    Text myText;

    void OnEnable()
    {
        myText = GetComponent<Text>();
        StartCoroutine(ShowNumbers());
    }

    IEnumerator ShowNumbers()
    {
        for (int h = 0; h <= 100; h++)
        {
            myText.text = "Exp " + h.ToString();
            yield return null;
        }
    }
}

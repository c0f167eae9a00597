/*
 * Shows one randomly chosen background each time the scene starts: all entries are hidden first,
 * then one index from 0 to Length - 1 is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBackgroundManager : MonoBehaviour
{
    public GameObject[] BackgroundObjects;

    void Start()
    {
        if (BackgroundObjects.Length <= 0)
        {
            Debug.LogWarning("Put backgrounds in array");
            return;
        }
        for(int i = 0; i < BackgroundObjects.Length; i++)
        {
            GameObject go = BackgroundObjects[i];
            go.SetActive(false);
        }
        int rand = Random.Range(0, BackgroundObjects.Length);
        BackgroundObjects[rand].SetActive(true);
    }
}

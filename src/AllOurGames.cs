/*
 * Rotates a promo banner for other games. Start takes the Animator from GamesTransform and runs a
 * loop: wait TimeRepeating seconds, show the banner with a random entry from AllGames wired to its
 * button, hide it after TimeShow seconds, and repeat while the component stays active and enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class OurGame
{
    public Sprite GameSprite;
    public string BundleIdentifier;
}

public class AllOurGames : MonoBehaviour {

    public static AllOurGames Instance; 

    public List<OurGame> AllGames = new List<OurGame>();

    public RectTransform GamesTransform;

    public Image ImageOurGame;
    public Button ButtonOurGame;

    public float TimeRepeating = 5;
    public float TimeShow = 3;

    Animator _anim;

    public  void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        _anim = GamesTransform.gameObject.GetComponent<Animator>();

        StartCoroutine(ShowAnim());
    }

    public IEnumerator ShowAnim()
    {
        // The condition is checked only at the top of each cycle. With the defaults, each cycle
        // lasts 5 + 3 = 8 seconds.
        while (isActiveAndEnabled)
        {
            yield return new WaitForSeconds(TimeRepeating);

            _anim.SetBool("Show", true);
            OpenRandomURLGame();
            yield return new WaitForSeconds(TimeShow);
            _anim.SetBool("Show", false);
            
        }
    }

    public void OpenRandomURLGame()
    {
        // An empty list leaves the previous sprite and click listener in place.
        if(AllGames.Count >= 1)
        {
            OurGame OG = AllGames[Random.Range(0, AllGames.Count)];
            ImageOurGame.sprite = OG.GameSprite;
            // Clearing first keeps a single listener, so a click opens the store page of only the
            // game currently shown.
            ButtonOurGame.onClick.RemoveAllListeners();
            ButtonOurGame.onClick.AddListener(() =>
            {
                Application.OpenURL("market://details?id=" + OG.BundleIdentifier);
            });
        }
    }
}

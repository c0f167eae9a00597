/*
 * Turns game events into achievement progress and shows unlocked achievements as a sliding image.
 * Event methods for battle results, level-ups, magic use and quick kills look up items in
 * AchievementManager and add progress only to unfinished ones. AchievementManager in turn fills
 * AllAchievementNeedShow and calls ShowAchiev. The popup coroutine drains that queue one image at
 * a time using unscaled real time. A win-streak counter is kept in step with the account data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameAchievementManager : MonoBehaviour {

    public static GameAchievementManager Instance;

    public Image AchievementImage;   //нужно засторойить чтобы вылетал и через самоу время возвращался на место
    public List<Sprite> AllOpenSpriteAchievement = new List<Sprite>();
    /// <summary>
    /// Queue of sprite names waiting to be shown; each entry is matched against
    /// AllOpenSpriteAchievement by sprite name.
    /// </summary>
    public List<string> AllAchievementNeedShow = new List<string>();
    public float TimeShowAchievement;
    public float WaitForMoveFrame;
    public int  DistanceMoveAchievement;
    /// <summary>
    /// True while the display coroutine runs, so another ShowAchiev call only adds to the queue
    /// instead of starting a second loop.
    /// </summary>
    bool showAchievement;
    [HideInInspector] public List<string> MultikillList = new List<string>();
    bool ChackMultikill;
    //WindMatchesInRow
    int WinMatch;


    public void ShowAchiev()
    {
        if (!showAchievement)
        {
            StartCoroutine(ShowAchievement());
        }
    }

    IEnumerator ShowAchievement()
    {
        showAchievement = true;

        while(AllAchievementNeedShow.Count > 0)
        {
            // Takes the newest entry first, so achievements earned together are shown in reverse
            // order.
            string req = AllAchievementNeedShow[(AllAchievementNeedShow.Count - 1)];

            for(int i = 0; i < AllOpenSpriteAchievement.Count; i++)
            {
                Sprite sprite = AllOpenSpriteAchievement[i];
                // If no sprite matches, the image keeps the previous sprite.
                if(req == sprite.name)
                {
                    AchievementImage.sprite = sprite;
                    break;
                }
            }
            yield return StartCoroutine(MoveAchievementImage());
            // The entry is removed only after the slide finishes, so names added meanwhile are
            // picked up by the same loop.
            AllAchievementNeedShow.Remove(req);
        }       
        showAchievement = false;

        yield return null;
    }


    IEnumerator MoveAchievementImage()
    {
        int moveImage = 0;
        // Slides down one unit per step, then back up the same count: a distance of 50 with 0.01 s
        // per step takes at least 0.5 s each way, plus TimeShowAchievement in between.
        while (moveImage != DistanceMoveAchievement)
        {
            yield return StartCoroutine(WaitForRealTime(WaitForMoveFrame));
            Vector3 pos = AchievementImage.rectTransform.localPosition;
            AchievementImage.rectTransform.localPosition = new Vector3(pos.x, pos.y -1, pos.z);
            moveImage++;
        }

        yield return StartCoroutine(WaitForRealTime(TimeShowAchievement));

        while (moveImage != 0)
        {
            yield return StartCoroutine(WaitForRealTime(WaitForMoveFrame));
            Vector3 pos = AchievementImage.rectTransform.localPosition;
            AchievementImage.rectTransform.localPosition = new Vector3(pos.x, pos.y + 1, pos.z);
            moveImage--;
        }
    }
    /// <summary>
    /// Waits on Time.realtimeSinceStartup, so the popup still moves when Time.timeScale is 0; the
    /// outer loop runs only once.
    /// </summary>
    public static IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
            break;
        }
    }

    /// <summary>
    /// The first name opens a 0.2 s window, and every name added during that window is counted
    /// together.
    /// </summary>
    public void AddToMultiKillList(string name)
    {
        MultikillList.Add(name);
        if (!ChackMultikill)
        {
            ChackMultikill = true;
            StartCoroutine(MultiKill());
        }
    }
    IEnumerator MultiKill()
    {
        if (MultikillList.Count > 0)
        {
            yield return new WaitForSeconds(0.2f);
            // Two or more names in one window, such as two kills 0.1 s apart, add one progress to
            // "Multikill".
            if (MultikillList.Count >= 2)
            {
                AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("Multikill");
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);              
            }
            MultikillList.Clear();
        }
        ChackMultikill = false;

        yield return null;
    }

    /// <summary>
    /// Returns true when any flag is set. Each set flag advances its own achievement, so several
    /// can progress in one call; with no flags set, "FairPlay" advances.
    /// </summary>
    public bool UseElementsOfNature(bool UseMagicEarth, bool UseMagicAir, bool UseMagicFire, bool UseMagicWater)
    {
        bool UseMagic = false;
        if (!UseMagicAir && !UseMagicEarth && !UseMagicFire && !UseMagicWater)
        {
            AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("FairPlay");
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
            UseMagic = false;
        }
        if (UseMagicAir)
        {
            AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("AsFeather");
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
            UseMagic = true;
        }
        if (UseMagicEarth)
        {
            AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("Adamantine");
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
            UseMagic = true;
        }
        if (UseMagicFire)
        {
            AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("ImBurning!");
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
            UseMagic = true;
        }
        if (UseMagicWater)
        {
            AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("QuietWater");
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
            UseMagic = true;
        }

        return UseMagic;
    }

    private void WinMatchesInRow(bool WinInRound)
    {
        AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("AsSteel");
        AchievementManagerItem ami2 = AchievementManager.Instance.GetAchievementForIndex("NoEqual");

        if (WinInRound)
        {
            WinMatch++;
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
            if (!ami2.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami2.Index, 1);
            }
        }
        else
        {
            // A loss ends the streak: unfinished streak achievements drop back to zero, while
            // finished ones stay done.
            WinMatch = 0;
            if (!ami.IsDone)
            {
                ami.CurrentProgress = 0;
            }
            if (!ami2.IsDone)
            {
                ami2.CurrentProgress = 0;
            }
        }
        // Written on every result so that Start can restore the streak from the account data.
        AccountManager.Instance.myAccountData.WinBattleInARow = WinMatch;
    }

    public void CheckWinOrLoseBattle(bool isWin)
    {
        AccountManager am = AccountManager.Instance;
        if (isWin)
        {
            AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("FirstSteps");
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
            AchievementManagerItem ami2 = AchievementManager.Instance.GetAchievementForIndex("KingOfTheRing");
            if (!ami2.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami2.Index, 1);
            }
            AchievementManagerItem ami3 = AchievementManager.Instance.GetAchievementForIndex("SteelFingers");
            if (!ami3.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami3.Index, 1);
            }

            WinMatchesInRow(true);
            // The counters change after the streak update, so the Loser check below already
            // includes this battle.
            am.myAccountData.WinBattle++;
        }
        else
        {
            WinMatchesInRow(false);
            am.myAccountData.LoseBattle++;
        }

        // Needs at least 3 of each and fewer wins than losses: 3 wins and 4 losses qualifies, 3
        // and 3 does not.
        if(am.myAccountData.LoseBattle >= 3 && am.myAccountData.WinBattle >= 3 && am.myAccountData.WinBattle < am.myAccountData.LoseBattle)
        {
            AchievementManagerItem ami3 = AchievementManager.Instance.GetAchievementForIndex("Loser");
            if (!ami3.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami3.Index, 1);
            }
        }
    }

    public void UpLevel()
    {
        AccountManager am = AccountManager.Instance;
        // The thresholds are cumulative: at level 20 all three blocks run, and each call adds 1 to
        // every unfinished item in range.
        if (am.myAccountData.currentLevel.index >= 10)
        {
            AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("Hiramaku");
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
            AchievementManagerItem ami2 = AchievementManager.Instance.GetAchievementForIndex("BigBrother");
            if (!ami2.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami2.Index, 1);
            }
        }
        if (am.myAccountData.currentLevel.index >= 15)
        {
            AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("Odzeki");
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
        }
        if (am.myAccountData.currentLevel.index >= 20)
        {
            AchievementManagerItem ami = AchievementManager.Instance.GetAchievementForIndex("HonorarySekitori");
            if (!ami.IsDone)
            {
                AchievementManager.Instance.AddValuesAchievement(ami.Index, 1);
            }
        }
    }
    void Awake ()
    {
        Instance = this;
	}
	
	
	void Start ()
    {
        // Read in Start, after the scene's objects have run Awake.
        WinMatch = AccountManager.Instance.myAccountData.WinBattleInARow;
    }
	

	
}

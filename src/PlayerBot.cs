/*
 * Plays a fighter automatically as a Player subclass. BotActions disables the bot's own button,
 * gathers this player's skill buttons and starts two loops. The first pushes once per interval
 * taken from the human's click rate, with randomized push power. The second fires a random skill
 * every three to seven seconds. Player.ActivateSkill calls PlayerActivateSkill so the bot may
 * answer the human's active skill with a counter.
 */
using Game;

using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerBot : Player 
{
    /// <summary>
    /// Pressed from code and made non-interactive, so touches cannot drive it.
    /// </summary>
    public PushUIButton BotButton;
    /// <summary>
    /// The human's button; its ClickPerSecond sets the bot's pace and push power.
    /// </summary>
    public PushUIButton PlayerPushUIButton;
    public float BotAttackTime = 0.5f;

    /// <summary>
    /// Filled by BotActions; the skill loops read all four slots, so four buttons with this
    /// PlayerIndex are expected.
    /// </summary>
    SkillButton[] skillButtonsList = new SkillButton[4];
    /// <summary>
    /// Starts at 0, so a first draw of 0 is skipped.
    /// </summary>
    private int previousSkillIndex;



    public void BotActions()
    {
        BotButton.GetComponent<Button>().interactable = false;
        StartCoroutine(BotAction());

        SkillButton[] skillButtons = FindObjectsOfType<SkillButton>();
        int x = 0;
        foreach (SkillButton button in skillButtons)
        {
            if (button.MyPlayer.PlayerIndex == PlayerIndex)
            {
                skillButtonsList[x] = button;
                x++;
            }
        }
        StartCoroutine(ActivateBotSkiils());

    }

    IEnumerator BotAction()
    {

        while (true)
        {
            // Each pass sets push power, pushes once, then waits a full BotClick interval, so
            // pushes come at most once per interval.
            BotClick();
            ChackPushPower();
            AddPushForce();
            yield return StartCoroutine(BotClick());
        }

    }
    private IEnumerator BotClick()
    {

        // ClickPerSecond 5 gives GetNumber(3) = 3 and a wait of about 0.33 s; 2 gives GetNumber(0)
        // = 6 and about 0.17 s; 0 falls back to BotAttackTime.
        float time = PlayerPushUIButton.ClickPerSecond == 0 ? BotAttackTime : 1f / GetNumber(PlayerPushUIButton.ClickPerSecond - 2);

        if (time == 0)
        {
            time = BotAttackTime;
        }

        // The button art shows up during the wait and down when the click lands, and each landed
        // click counts toward AllClickForRaund and the button's skill.
        BotButton.ButtonImage.sprite = BotButton.PushUpSprite;

        yield return new WaitForSeconds(time);
        BotButton.AllClickForRaund++;
        BotButton.ActivateButtonSkill();
        BotButton.ButtonImage.sprite = BotButton.PushDownSprite;
    }

    private void ChackPushPower()
    {
        // Float Range is truncated: with TouchPushPower 6, up to six clicks per second gives 6 or
        // 7, with 8 only on the exact maximum; above 12 no branch runs and the last value stays.
        if (PlayerPushUIButton.ClickPerSecond <= 6)
        {
            PushPower = (int)UnityEngine.Random.Range(TouchPushPower, TouchPushPower + 2);
        }
        if (PlayerPushUIButton.ClickPerSecond > 6 && PlayerPushUIButton.ClickPerSecond <= 9)
        {
            PushPower = (int)UnityEngine.Random.Range(TouchPushPower - 1, TouchPushPower + 2);
        }
        if (PlayerPushUIButton.ClickPerSecond > 9 && PlayerPushUIButton.ClickPerSecond <= 12)
        {
            PushPower = (int)UnityEngine.Random.Range(TouchPushPower - 1, TouchPushPower + 3);
        }
    }

    /// <summary>
    /// Returns the absolute value, with 0 mapped to 6, so BotClick never divides by zero.
    /// </summary>
    int GetNumber(int numbet)
    {
        var val = UnityEngine.Mathf.Abs(numbet);
        if (val == 0)
        {
            val = 6;
        }
        else if(val < 0)
        {
            val = UnityEngine.Mathf.Abs(val);
        }
        return val;
    }

    private IEnumerator ActivateBotSkiils()
    {
        while (isActiveAndEnabled)
        {
            float time = UnityEngine.Random.Range(3f, 7f);
            yield return new WaitForSeconds(time);
            var skill = UnityEngine.Random.Range(0,4);
            // A repeat of the last index skips this round, as does a button that is not
            // interactable.
            if (skill != previousSkillIndex)
            {
                previousSkillIndex = skill;
                Button skilButton = skillButtonsList[skill].GetComponent<Button>();
                if (skilButton.interactable)
                {
                    skillButtonsList[skill].ActivateSkillButton();
                }
            }
        }       
    } 

    /// <summary>
    /// Counters the human's active skill: Terra with Wind, Fire with Water, Water with Fire, Wind
    /// with Terra. Each check flips its own coin and is skipped while the bot is in a skill.
    /// </summary>
    public void PlayerActivateSkill()
    {
        var player1 = GameManager.Instance.Player1;
        var player2 = GameManager.Instance.Player2;

        if (player1.terraSkillEnabled && AppropriateResponse() == 1 && !player2.inSkill)
        {
            for (int i = 0; i < skillButtonsList.Length; i++)
            {
                Button skilButton = skillButtonsList[i].GetComponent<Button>();
                if (skillButtonsList[i].SkillType == SkillButton.SkillButtonType.Wind && skilButton.interactable)
                {
                    UnityEngine.Debug.Log("Wind");
                    skillButtonsList[i].ActivateSkillButton();
                    break;
                }
            }
        }
 
        if (player1.fireSkillEnabled && AppropriateResponse() == 1 && !player2.inSkill)
        {
            for (int i = 0; i < skillButtonsList.Length; i++)
            {
                Button skilButton = skillButtonsList[i].GetComponent<Button>();
                if (skillButtonsList[i].SkillType == SkillButton.SkillButtonType.Water && skilButton.interactable)
                {
                    UnityEngine.Debug.Log("water");
                    skillButtonsList[i].ActivateSkillButton();
                    break;
                }
            }
        }
 
        if (player1.waterSkillEnabled && AppropriateResponse() == 1 && !player2.inSkill)
        {
            for (int i = 0; i < skillButtonsList.Length; i++)
            {
                Button skilButton = skillButtonsList[i].GetComponent<Button>();
                if (skillButtonsList[i].SkillType == SkillButton.SkillButtonType.Fire && skilButton.interactable)
                {
                    UnityEngine.Debug.Log("Fire");
                    skillButtonsList[i].ActivateSkillButton();
                    break;
                }
            }
        }

        if (player1.windSkillEnabled && AppropriateResponse() == 1 && !player2.inSkill)
        {
            for (int i = 0; i < skillButtonsList.Length; i++)
            {
                Button skilButton = skillButtonsList[i].GetComponent<Button>();
                if (skillButtonsList[i].SkillType == SkillButton.SkillButtonType.Terra && skilButton.interactable)
                {
                    UnityEngine.Debug.Log("Terra");
                    skillButtonsList[i].ActivateSkillButton();
                    break;
                }
            }
        }

    }

    public int AppropriateResponse()
    {
        // Integer Range excludes the maximum, so this returns 0 or 1 with equal chance.
        int x = UnityEngine.Random.Range(0, 2);
        UnityEngine.Debug.Log("rand = " + x);
        return x;
    }
}

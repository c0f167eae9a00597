/*
 * Holds the singleton reference and the push and skill button objects for each player, and copies
 * the current game type from AccountManager when the scene starts.
 */
using UnityEngine;
using UnityEngine.UI;
public class ControllManager : MonoBehaviour
{
    public static ControllManager Instance;
    public GameObject PushButtonPlayer1;
    public GameObject PushButtonPlayer2;
    PlayerBot playerBot;
    AccountManager.GameType gameType;

    public SkillButton[] Player1SkillButtons = new SkillButton[4];
    public SkillButton[] Player2SkillButtons = new SkillButton[4];

    void Start ()
    {
        Instance = this;
           gameType = AccountManager.Instance.currentGameType;
    }
}

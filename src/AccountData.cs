/*
 * Holds a player's rank, experience and battle tallies, and maps the stored rank onto the shared
 * level table in AccountManager.Instance.allExpLevels. SetLevelTo and LevelDecrement change the
 * rank and copy that level's scale and mass multipliers into this object, and Init does the same
 * for the rank already stored. InitLevelSlider reads the level chosen this way, so one of them
 * must run before it.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class PlayerLevel
{
    public int index;
    public float levelScaleMult;
    public float massMult;
    public int expNeeded = 0;
    /// <summary>
    /// The default of zero means any non-negative experience is enough, so IsEnoughExp(0) is true.
    /// </summary>
    public bool IsEnoughExp(int val) { return val >= expNeeded; }
}

[Serializable]
public class PurchaseSaveData
{
    public string PurchaseName;
    public CustomizeItem.PlayerPartType PurchasePartType;
    public PurchaseSaveData(string purchaseName, CustomizeItem.PlayerPartType purchasePartType)
    {
        PurchaseName = purchaseName;
        PurchasePartType = purchasePartType;
    }
}
[Serializable]
public class AccountData
{
    public PlayerLevel currentLevel;
    public int myExp;
    public float myScaleMult;
    public float massMult;

    public int WinBattleInARow;
    public int WinBattle;
    public int LoseBattle;
    /// <summary>
    /// Rank is 1-based when set through SetLevelTo or LevelDecrement; 0 (never set) counts as rank 1
    /// in Init.
    /// </summary>
    private int LevelCounter;

    /// <summary>
    /// ТЕКУЩИЙ РАНГ ПОЛЬЗОВАТЕЛЯ
    /// </summary>
    public int CurrentLevelIndex
    {
        get
        {
            return LevelCounter;
        }
    }
    public void Init()
    {
        // Rank is 1-based but the table is 0-based, so rank 3 reads element 2.
        currentLevel = AccountManager.Instance.allExpLevels[Math.Max(LevelCounter, 1) - 1];
        myScaleMult = currentLevel.levelScaleMult;
        massMult = currentLevel.massMult;
    }
    /// <summary>
    /// Добавляет слайдеру (игрока) кол-во очков опыта 
    /// </summary>
    public void AddExp(int val)
    {
        // Experience goes to AccountManager together with this account; myExp is not changed here.
        AccountManager.Instance.AddExpSlider(this, val);
    }
    /// <summary>
    /// Установить ранг пользовалтеля
    /// </summary>
    public void SetLevelTo(int level)
    {
        AccountManager allManager = AccountManager.Instance;

        // A rank beyond the table's length is ignored and leaves everything unchanged.
        if (level <= allManager.allExpLevels.Count)
        {
            currentLevel = allManager.allExpLevels[level - 1];
            LevelCounter = level;

            myScaleMult = currentLevel.levelScaleMult;
            massMult = currentLevel.massMult;
        }
    }
    /// <summary>
    /// вычитает с уровнем игрока
    /// </summary>
    public void LevelDecrement(int val)
    {
        // Example: rank 3 with val 3 gives 0, which is raised to rank 1. With val 4 the result
        // would drop below zero, so the rank stays and a not-enough panel is shown, from the main
        // menu if present, otherwise from the game scene.
        if (LevelCounter - val >= 0)
        {
            LevelCounter -= val;

            if (LevelCounter <= 0)
            {
                LevelCounter = 1;
            }

            currentLevel = AccountManager.Instance.allExpLevels[LevelCounter - 1];
            myScaleMult = currentLevel.levelScaleMult;
            massMult = currentLevel.massMult;
        }
        else if (MainMenuManager.Instance != null)
        {
            MainMenuManager.Instance.NotEnoughPanel.SetActive(true);
        }
        else if (GameManager.Instance != null)
        {
            GameManager.Instance.NotEnoughPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Инициализация слайдер-ранга
    /// </summary>
    public void InitLevelSlider(Slider slider, Text textLabel)
    {
        // With no slider nothing is updated, including the label.
        if (slider != null)
        {
            slider.maxValue = currentLevel.expNeeded;

            // The value is capped at the level's requirement: with expNeeded 100 and myExp 130 the
            // slider shows 100.
            if (myExp <= currentLevel.expNeeded)
            {
                slider.value = myExp;
            }
            else
            {
                slider.value = slider.maxValue;
            }

            textLabel.text = currentLevel.index.ToString();
        }
    }
}

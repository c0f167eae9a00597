using UnityEngine;

/// <summary>
/// Achievement tile in the menu; MainMenuManager seeds the achievement list from these on a first run.
/// OpenAchievementImage's name is the banner sprite name GameAchievementManager matches.
/// </summary>
public class AchievementItem : MonoBehaviour
{
	public string Index;

	public Sprite OpenAchievementImage;

	public int FinalProgressAchievement;

	public int CurrentProgressParameter;

	public bool IsOpen;

	public AchievementManagerItem.AchievType AchievementType;
}

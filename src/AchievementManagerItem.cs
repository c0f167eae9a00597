using System;

/// <summary>
/// Saved state of one achievement; AchievementManager keeps a list of them in achievementitems.dat.
/// </summary>
[Serializable]
public class AchievementManagerItem
{
	public enum AchievType
	{
		Single,
		Multiply
	}

	public string Index;

	public string OpenImageName;

	public int FinalProgress;

	public int CurrentProgress;

	public bool IsOpen;

	public bool IsDone;

	/// <summary>
	/// True until the finished achievement's banner has been shown.
	/// </summary>
	public bool NeedShow = true;

	public AchievType AchievementType;

	public AchievementManagerItem(string index, string openImageName, int finalProgress, int currentProgress, bool isOpen, AchievType achievementType)
	{
		Index = index;
		OpenImageName = openImageName;
		FinalProgress = finalProgress;
		CurrentProgress = currentProgress;
		IsOpen = isOpen;
		AchievementType = achievementType;
	}
}

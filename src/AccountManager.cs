using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Kept-alive account singleton: game type, rank table, account data, tutorial flag and purchases.
/// The account data, the tutorial flag and the purchases are saved to accountdata.dat.
/// </summary>
public class AccountManager : MonoBehaviour
{
	public enum GameType
	{
		OnePlayerGame,
		TwoPlayerGame,
		PlayInGoogle
	}

	[Serializable]
	private class AccountSaveData
	{
		public AccountData myAccountData;
		public bool TutorialNeed;
		public Dictionary<string, PurchaseSaveData> PurchasedItemsNamesList;
	}

	public static AccountManager Instance;

	public GameType currentGameType;

	/// <summary>
	/// Rank table, set in the inspector; ranks are numbered from 1 (allExpLevels[i].index == i + 1).
	/// </summary>
	public List<PlayerLevel> allExpLevels = new List<PlayerLevel>();

	public AccountData myAccountData = new AccountData();

	public bool TutorialNeed = true;

	public Dictionary<string, PurchaseSaveData> PurchasedItemsNamesList = new Dictionary<string, PurchaseSaveData>();

	private const string FileName = "accountdata";

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);

		AccountSaveData save = LoadAccount(FileName);
		if (save != null)
		{
			myAccountData = save.myAccountData;
			TutorialNeed = save.TutorialNeed;
			PurchasedItemsNamesList = save.PurchasedItemsNamesList;
		}

		myAccountData.Init();
	}

	public void ChangeGameType(GameType gameType)
	{
		currentGameType = gameType;
	}

	/// <summary>
	/// Adds exp and ranks up while the current rank's expNeeded is reached, carrying the rest;
	/// at the last rank the exp just accumulates.
	/// </summary>
	public void AddExpSlider(AccountData ad, int val)
	{
		ad.myExp += val;

		while (ad.currentLevel.index < allExpLevels.Count && ad.currentLevel.IsEnoughExp(ad.myExp))
		{
			ad.myExp -= ad.currentLevel.expNeeded;
			ad.SetLevelTo(ad.currentLevel.index + 1);
		}
	}

	private AccountSaveData LoadAccount(string fileName)
	{
		try
		{
			string path = Application.persistentDataPath + "/" + fileName + ".dat";
			if (File.Exists(path))
			{
				BinaryFormatter bf = new BinaryFormatter();
				using FileStream file = File.Open(path, FileMode.Open);
				return (AccountSaveData)bf.Deserialize(file);
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("ProblemWithLoadAccount", this);
			Debug.Log(e.Message);
		}
		return null;
	}

	private void OnDestroy()
	{
		SaveAccount(FileName);
	}

	private void SaveAccount(string fileName)
	{
		try
		{
			string path = Application.persistentDataPath + "/" + fileName + ".dat";
			AccountSaveData save = new AccountSaveData
			{
				myAccountData = myAccountData,
				TutorialNeed = TutorialNeed,
				PurchasedItemsNamesList = PurchasedItemsNamesList
			};
			BinaryFormatter bf = new BinaryFormatter();
			using FileStream file = File.Create(path);
			bf.Serialize(file, save);
		}
		catch (Exception e)
		{
			Debug.LogWarning("ProblemWithSaveAccount", this);
			Debug.Log(e.Message);
		}
	}
}

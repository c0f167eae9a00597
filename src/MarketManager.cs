using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Market scene manager reached through the static Instance; signs in to Google Play.
/// </summary>
public class MarketManager : MonoBehaviour
{
	public static MarketManager Instance;

	private void Awake()
	{
		Instance = this;
	}

	public void ActivateGooglePlayAccount()
	{
		PlayGamesPlatform.Activate();

		Social.localUser.Authenticate(success => GUIManager.Instance.InfoLeble.text += "\nLogin:" + success);
	}
}

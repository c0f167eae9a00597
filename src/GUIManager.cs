/*
 * Holds the shared info text and, at Start, binds the login button to
 * MarketManager.Instance.ActivateGooglePlayAccount.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour 
{
	public static GUIManager Instance;

	public Button LoginButton;

	public Text InfoLeble;


	void Awake()
	{
		Instance = this;

	}

	void Start()
	{
		LoginButton.onClick.AddListener (MarketManager.Instance.ActivateGooglePlayAccount);
	}
}

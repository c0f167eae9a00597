/*
 * Swaps from the main menu panel to the prepare-to-game panel in one step, with no animation or
 * delay.
 */
using UnityEngine;

public class NewGameButton : MonoBehaviour 
{
	public GameObject MainMenuPanel;
	public GameObject PrepareToGamePanel;


	public void ActivatePrepareToGamePanel()
	{
		PrepareToGamePanel.SetActive(true);

		MainMenuPanel.SetActive(false);
	}
}

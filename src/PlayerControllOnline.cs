/*
 * Activates both fighters at start and binds each one's on-screen button, so every click calls
 * that fighter's AddPushForce once.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

public class PlayerControllOnline : MonoBehaviour {

	public Button Player1Button;
	public Player Player1;

	[Space (10)]
	public Button Player2Button;
	public Player Player2;



	void Start () {
		Player1.IsActive = true;
		Player2.IsActive = true;
		Player1Button.onClick.AddListener (Player1.AddPushForce);
		Player2Button.onClick.AddListener (Player2.AddPushForce);
	}
}

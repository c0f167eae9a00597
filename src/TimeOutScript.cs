/*
 * Counts down once a second from MaxTime and shows each value. At zero it asks
 * PrepareToGameManager to ready both players; SetTimeLableTo shows other text and stops the
 * countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TimeOutScript : MonoBehaviour
{

	private float currentTime;
	public float MaxTime = 10f;
	public Text TimeLable;

	void Start()
	{
		// Replaces any assigned label with the first child Text.
		TimeLable = GetComponentInChildren<Text>();

		currentTime = MaxTime;
		TimeLable.text = MaxTime.ToString();
		StartCoroutine(StartTimeOut());
	}
	IEnumerator StartTimeOut()
	{
		while (currentTime > 0)
		{
			yield return new WaitForSeconds(1f);
			currentTime--;
			TimeLable.text = currentTime.ToString();
		}
		if (currentTime <= 0)
		{
			PrepareToGameManager.Instance.StartGameAfterTime();
		}
	}

	public void SetTimeLableTo(string text)
	{
		TimeLable.text = text;
		StopAllCoroutines();
	}
}

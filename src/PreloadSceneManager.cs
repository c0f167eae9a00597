/*
 * Runs the startup sequence: fade the logo in and out, wait logoWaitTime, swap the logo for the
 * loading image, wait loadingWaitTime, then ask LoadLevelOptimal to load the main menu scene. That
 * singleton must already exist by then.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PreloadSceneManager : MonoBehaviour
{
	public Image LogoImage;
	public Image LoadingImage;

	WaitForSeconds logoWaitTimer;
	WaitForSeconds loadingWaitTimer;

	public float logoWaitTime = 1;
	public float loadingWaitTime = 2;

	private IEnumerator Start()
	{
		LoadingImage.enabled = false;

		Color lColor = LogoImage.color;
		while (lColor.a < 1.0f)
		{
			// The step grows with frame time. At 60 fps it is about 0.01 + 0.0167 = 0.0267, so the
			// fade takes roughly 38 frames.
			lColor.a += 0.01f + Time.deltaTime;
			LogoImage.color = lColor;
			yield return null;
		}

		yield return new WaitForSeconds(1);

		Color lColorBack = LogoImage.color;
		while (lColorBack.a > .0f)
		{
			lColorBack.a -= 0.01f + Time.deltaTime;
			LogoImage.color = lColorBack;
			yield return null;
		}

		logoWaitTimer = new WaitForSeconds(logoWaitTime);
		yield return logoWaitTimer;

		LogoImage.gameObject.SetActive(false);
		LoadingImage.gameObject.SetActive(true);
		LoadingImage.enabled = true;

		loadingWaitTimer = new WaitForSeconds(loadingWaitTime);
		yield return loadingWaitTimer;

		LoadLevelOptimal.Instance.LoadLevelAsync("MainMenu_Scene");
	}
}

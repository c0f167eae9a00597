/*
 * Sends custom Unity Analytics events through a singleton that persists across scenes. On Start it
 * reports whether the game runs in the Editor or in a build with its version, and, in the Editor
 * only, the start date and time. Each public sender builds a one-entry parameter dictionary and
 * posts one named event. Most senders return early outside the Editor, while SendQuitType does the
 * reverse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour
{
	public static UnityAnalyticsIntegration Instance;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		DontDestroyOnLoad(gameObject);

		// This is sent on every run, with "Editor" or "Build_" plus the application version as the
		// parameter.
		SendPlayInEditor(Application.isEditor == true);

		SendStartGameTimeAndDate();
	}

	private void SendPlayInEditor(bool val)
	{
		string valName = ":(";

		if (val == true)
		{
			valName = "Editor";
		}
		else
		{
			valName = "Build_" + Application.version;
		}

		Dictionary<string, object> analyticsParam = new Dictionary<string, object>();
		analyticsParam.Add("PlayIn - :", valName);

		Analytics.CustomEvent("PlayerType:", analyticsParam);
	}

	public void SendLoadedLevel()
	{
		// This returns outside the Editor, so the event is posted only from Editor runs.
		if (Application.isEditor == false)
			return;

		Dictionary<string, object> analyticsParam = new Dictionary<string, object>();
		analyticsParam.Add("LoadScene:", Application.loadedLevelName);
		Analytics.CustomEvent("LoadedScene", analyticsParam);
	}

	public void SendGamePlayType(AccountManager.GameType gameType)
	{
		if (Application.isEditor == false)
			return;

		Dictionary<string, object> analyticsParam = new Dictionary<string, object>();
		analyticsParam.Add("GameType:", gameType);
		Analytics.CustomEvent("PlayerGameTypes", analyticsParam);
	}

	public void SendQuitType(string value)
	{
		// Unlike the other senders, this returns in the Editor, so quit reasons are posted only
		// from builds.
		if (Application.isEditor)
			return;

		Debug.Log("QuitType:" + value);

		Dictionary<string, object> analyticsParam = new Dictionary<string, object>();
		analyticsParam.Add("QuitType:", value);
		Analytics.CustomEvent("QuitFromAppType", analyticsParam);
	}

	public void SendUseRateButton(bool b)
	{
		if (Application.isEditor == false)
			return;

		Dictionary<string, object> analyticsParam = new Dictionary<string, object>();
		analyticsParam.Add("RateButton:", b);
		Analytics.CustomEvent("UseRateGame", analyticsParam);
	}

	public void FollowToSocial(string socialName)
	{
		if (Application.isEditor == false)
			return;

		Dictionary<string, object> analyticsParam = new Dictionary<string, object>();
		analyticsParam.Add("FollowToSocialName:", socialName);
		Analytics.CustomEvent("FollowToSocial", analyticsParam);
	}

	private void SendStartGameTimeAndDate()
	{
		if (Application.isEditor == false)
			return;

		Debug.Log("StartGameIn:" + DateTime.Now);

		Dictionary<string, object> analyticsParam = new Dictionary<string, object>();
		analyticsParam.Add("StartGameIn:", DateTime.Now);
		Analytics.CustomEvent("StartGameDateAndTime", analyticsParam);
	}
}

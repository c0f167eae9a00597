/*
 * Appends a line to the scene's log Text, which is looked up by name on every call, or logs a
 * warning when no such object exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugLogger : MonoBehaviour 
{
	public static string LogLebleName = "LogLeble";
	public static Text LogLeble;
	public static void AddTextToLog (string text)
	{
		GameObject logObject = GameObject.Find (LogLebleName);
		LogLeble = logObject != null ? logObject.GetComponent<Text>() : null;
		if (LogLeble != null)
			LogLeble.text += text + "\n";
		else
			Debug.LogWarning ("Add LogLeble name to scene");
	}
}

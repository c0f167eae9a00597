// Stand-in for the Kamcord screen-recorder plug-in: keeps recording, paused and title state;
// ShowView logs that the share view opened. Nothing is captured.
public static class Kamcord
{
	private static bool recording;
	private static bool paused;

	public static string VideoTitle { get; private set; }

	public static void StartRecording()
	{
		recording = true;
		paused = false;
	}

	public static void StopRecording()
	{
		recording = false;
		paused = false;
	}

	public static void Pause()
	{
		if (recording)
			paused = true;
	}

	public static void Resume()
	{
		paused = false;
	}

	public static bool IsPaused()
	{
		return paused;
	}

	// A paused recording is still a recording.
	public static bool IsRecording()
	{
		return recording;
	}

	public static void SetVideoTitle(string title)
	{
		VideoTitle = title;
	}

	public static void ShowView()
	{
		UnityEngine.Debug.Log("Kamcord: share view opened for \"" + VideoTitle + "\"");
	}
}

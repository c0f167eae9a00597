/*
 * Loads scenes through the singleton, either asynchronously after an optional delay or
 * immediately. LoadIsDone is set once the load has completed or been requested.
 */
using System.Collections;
using UnityEngine;

public class LoadLevelOptimal : MonoBehaviour
{
	public static LoadLevelOptimal Instance;

	public bool LoadIsDone;

	private void Awake()
	{
		Instance = this;
	}

	public void LoadLevelAsync(string levelName, float waitTime = 0)
	{
		StartCoroutine(StartLoadLevelAsync(levelName, waitTime));
	}

	public void LoadLevelNormal(string levelName)
	{
		StartCoroutine(StartLoadLevelNormal(levelName));
	}

	private IEnumerator StartLoadLevelAsync(string levelName, float waitTime = 0)
	{
		yield return new WaitForSeconds(waitTime);

		AsyncOperation async = Application.LoadLevelAsync(levelName);

		// Yielding the AsyncOperation resumes the coroutine only after loading finishes, so
		// LoadIsDone is set afterwards.
		yield return async;

		if (async.isDone)
		{
			Debug.Log("Loading complete");
			LoadIsDone = async.isDone;
		}
		yield return null;
	}

	private IEnumerator StartLoadLevelNormal(string levelName)
	{
		Application.LoadLevel(levelName);
		LoadIsDone = true;
		yield return null;
	}
}

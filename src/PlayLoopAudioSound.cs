using UnityEngine;

/// <summary>
/// Plays the scene's loop sound through SFXManager when the scene starts.
/// </summary>
public class PlayLoopAudioSound : MonoBehaviour
{
	public static PlayLoopAudioSound Instance;

	public AudioClip LoopSound;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		SFXManager.Instance.PlayLoopSound(LoopSound);
	}
}

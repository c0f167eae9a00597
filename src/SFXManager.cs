/*
 * Manages game audio with one source for music, one for one-shot sounds, and a child source for
 * each looping clip. Awake restores the mute flags from PlayerPrefs (1 means enabled, 0 muted),
 * and Start broadcasts both states through the static events. The toggle methods flip a mute flag,
 * notify listeners, pause or resume the source and save the flag. OnDestroy saves both flags
 * again. Looping sources follow the sound mute state. AudioClipTypeItem and AudioClipItem group
 * named clips, and each item owns its own source once created.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioClipTypeItem
{
	public string name;
	public List<AudioClipItem> AllClips = new List<AudioClipItem>();

	/// <summary>
	/// Returns the first item whose name matches exactly, or null when none does.
	/// </summary>
	public AudioClipItem GetClipOfName(string targetName)
	{
		AudioClipItem goal = null;

		foreach (AudioClipItem sound in AllClips)
		{
			if (sound.name == targetName)
			{
				goal = sound;
				break;
			}
		}

		return goal;
	}
}

[System.Serializable]
public class AudioClipItem
{
	public string name;
	public AudioClip clip;

	private AudioSource audioSource;

	/// <summary>
	/// This must run before PlaySound, which plays through the source created here.
	/// </summary>
	public void CreateAudioSource()
	{
		GameObject soundMan = new GameObject(name);
		soundMan.AddComponent<AudioSource>();
		audioSource = soundMan.GetComponent<AudioSource>();
	}

	public void PlaySound(float volume = 1)
	{
		audioSource.PlayOneShot(clip, volume);
	}
}

public class SFXManager : MonoBehaviour
{
	public delegate void SFXenabledHeader(bool val);

	public static event SFXenabledHeader IsMusicEnabledChange;

	public static event SFXenabledHeader IsSoundEnabledChange;

	public static SFXManager Instance;
	
	public AudioSource MusicAudioSource;
	public AudioSource SoundsAudioSource;

	[Space(10)]
	public AudioClip ClickAudioClip;
	
	/// <summary>
	/// Keys are clip names, and each value is the source on a child object created by
	/// PlayLoopSound.
	/// </summary>
	public Dictionary<string, AudioSource> LoopSuorceDict = new Dictionary<string, AudioSource>();

	protected SFXManager()
	{
	}

	/// <summary>
	/// Enabled means not muted, for reading and assigning.
	/// </summary>
	public bool MusicEnabled
	{
		get { return !MusicAudioSource.mute; }
		set { MusicAudioSource.mute = !value; }
	}

	public bool SoundEnabled
	{
		get { return !SoundsAudioSource.mute; }
		set { SoundsAudioSource.mute = !value; }
	}

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);

		// Music is paused or played here, and its mute flag is set again further down from the
		// same key.
		if (PlayerPrefs.HasKey("MusicEnabled"))
		{
			int value = PlayerPrefs.GetInt("MusicEnabled");

			if (value == 0)
			{
				MusicAudioSource.mute = true;
				MusicAudioSource.Pause();
			}
			else
			{
				MusicAudioSource.mute = false;
				MusicAudioSource.Play();
			}

		}

		if (PlayerPrefs.HasKey("SoundEnabled"))
		{
			int value = PlayerPrefs.GetInt("SoundEnabled");

			SoundsAudioSource.mute = value == 0 ? true : false;
		}
		else
		{
			// Without a saved value this assigns the current state back to itself, so the
			// Inspector setting is kept.
			SoundEnabled = !SoundsAudioSource.mute;
		}

		if (PlayerPrefs.HasKey("MusicEnabled"))
		{
			int value = PlayerPrefs.GetInt("MusicEnabled");

			MusicAudioSource.mute = value == 0 ? true : false;
		}
		else
		{
			MusicEnabled = !MusicAudioSource.mute;
		}
	}

	/// <summary>
	/// Start runs after the Awake of objects loaded together, so listeners that subscribed in their
	/// own Awake receive the restored states.
	/// </summary>
	private void Start()
	{
		if (IsMusicEnabledChange != null)
		{
			IsMusicEnabledChange(MusicEnabled);
		}

		if (IsSoundEnabledChange != null)
		{
			IsSoundEnabledChange(SoundEnabled);
		}
	}

	private void OnLevelWasLoaded(int level)
	{
	}

	public void PlaySound(AudioClip clip, float volume = 0.5f)
	{
		SoundsAudioSource.loop = false;
		SoundsAudioSource.PlayOneShot(clip, volume);
		
	}

	public void PlayClick(float volume = 0.15f)
	{
		SoundsAudioSource.PlayOneShot(ClickAudioClip, volume);
	}

	public void PlayLoopSound(AudioClip clip, float volume = 0.5f)
	{
		// The child object is named after the clip, so the source's name used as the key equals
		// clip.name. A new source copies the current sound mute state.
		if (LoopSuorceDict.ContainsKey(clip.name) == false)
		{
			GameObject soundMan = new GameObject(clip.name);

			soundMan.transform.parent = gameObject.transform;

			soundMan.AddComponent<AudioSource>();

			AudioSource soundManAudio = soundMan.GetComponent<AudioSource>();

			soundManAudio.mute = SoundsAudioSource.mute;

			LoopSuorceDict.Add(soundManAudio.name, soundManAudio);

			soundManAudio.volume = volume;
			soundManAudio.loop = true;

			soundManAudio.clip = clip;
			soundManAudio.Play();
		}
		else
		{
			// An existing source is reused: its volume and clip are replaced, and Play restarts it
			// from the beginning.
			AudioSource soundManAudio = null;

			LoopSuorceDict.TryGetValue(clip.name, out soundManAudio);

			soundManAudio.volume = volume;
			soundManAudio.loop = true;

			soundManAudio.clip = clip;

			if (soundManAudio != null) soundManAudio.Play();
		}
	}

	public void StopLoopSound(AudioClip clip)
	{
		// The source is only stopped; it stays in the dictionary for reuse.
		if (LoopSuorceDict.ContainsKey(clip.name))
		{
			AudioSource soundManAudio = null;

			LoopSuorceDict.TryGetValue(clip.name, out soundManAudio);

			if (soundManAudio != null) soundManAudio.Stop();
		}
	}
	
	public void ChangeBackgroundMusicTo(AudioClip clip, float volume = 1)
	{
		MusicAudioSource.Stop();
		MusicAudioSource.clip = clip;
		MusicAudioSource.volume = volume;
		MusicAudioSource.Play();
	}

	public void StopBackgroundMusic()
	{
		MusicAudioSource.Stop();
	}

	/// <summary>
	/// This touches only the one-shot source; loop sources and the saved flag keep their state.
	/// </summary>
	public void TurnOffSounds(bool val = false)
	{
		if (val == true)
		{
			SoundsAudioSource.mute = true;
			SoundsAudioSource.Pause();
		}
		else
		{
			SoundsAudioSource.mute = false;
			SoundsAudioSource.Play();
		}
	}

	public void TurnOffMusic(bool val = false)
	{
		if (val == true)
		{
			MusicAudioSource.mute = true;
			MusicAudioSource.Pause();
		}
		else
		{
			MusicAudioSource.mute = false;
			MusicAudioSource.Play();
		}
	}

	public void ChangeMusicState()
	{
		MusicAudioSource.mute = !MusicAudioSource.mute;

		if (IsMusicEnabledChange != null)
		{
			IsMusicEnabledChange(MusicEnabled);
		}

		if (MusicAudioSource.mute == true)
		{
			MusicAudioSource.Pause();
		}
		else
		{
			MusicAudioSource.Play();
		}
		
		PlayerPrefs.SetInt("MusicEnabled", MusicAudioSource.mute == true ? 0 : 1);
		PlayerPrefs.Save();
	}

	public void ChangeSoundState()
	{
		SoundsAudioSource.mute = !SoundsAudioSource.mute;

		// Loop sources copy the new state, so muting sounds also silences them.
		foreach (KeyValuePair<string, AudioSource> ch in LoopSuorceDict)
		{
			ch.Value.mute = SoundsAudioSource.mute;
		}

		if (IsSoundEnabledChange != null)
		{
			IsSoundEnabledChange(SoundEnabled);
		}

		if (SoundsAudioSource.mute == true)
		{
			SoundsAudioSource.Pause();
		}
		else
		{
			SoundsAudioSource.Play();
		}

		PlayerPrefs.SetInt("SoundEnabled", SoundsAudioSource.mute == true ? 0 : 1);
		PlayerPrefs.Save();
	}

	public void OnDestroy()
	{
		PlayerPrefs.SetInt("MusicEnabled", MusicAudioSource.mute == true ? 0 : 1);
		PlayerPrefs.SetInt("SoundEnabled", SoundsAudioSource.mute == true ? 0 : 1);

		PlayerPrefs.Save();
	}
} 

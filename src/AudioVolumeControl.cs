using UnityEngine;

/// <summary>
/// The master volume that the music and sound scripts read, kept in AudioListener.volume. A saved
/// volume is stored in the player prefs and restored on Awake.
/// </summary>
public class AudioVolumeControl : MonoBehaviour
{
	private const string VolumeKey = "MASTER_VOLUME";

	private static AudioVolumeControl audioVolumeControlInstance = null;

	public static AudioVolumeControl GetInstance()
	{
		return audioVolumeControlInstance;
	}

	void Awake()
	{
		audioVolumeControlInstance = this;

		if (PlayerPrefs.HasKey(VolumeKey))
		{
			AudioListener.volume = PlayerPrefs.GetInt(VolumeKey) / 100.0f;
		}
	}

	public float GetVolume()
	{
		return AudioListener.volume;
	}

	/// <summary>
	/// Sets the master volume; save keeps it for later runs, so a temporary change passes false.
	/// </summary>
	public void SetVolume(float volume, bool save)
	{
		AudioListener.volume = volume;

		if (save)
		{
			PlayerPrefs.SetInt(VolumeKey, Mathf.RoundToInt(volume * 100.0f));
		}
	}
}

using UnityEngine;

/// <summary>
/// The persistent audio object; the music controller sits under it.
/// </summary>
public class AudioControllerSingleton : MonoBehaviour
{
	private static AudioControllerSingleton audioControllerInstance = null;

	public static AudioControllerSingleton GetInstance()
	{
		return audioControllerInstance;
	}

	void Awake()
	{
		audioControllerInstance = this;
	}
}

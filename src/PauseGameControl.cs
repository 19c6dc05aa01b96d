using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class and its satelite classes(PauseGameControlXXX) are all you need to pause the game,
/// (including pausing the sound, and resetting Time.timeScale).
/// To make use of it you need to add one of the satelite classes to your scene, and then have
/// a button or message of some kind call the appropriate Pause function.
/// </summary>
public class PauseGameControl : MonoBehaviour
{
	/// <summary>
	/// Counts nested pauses. The game stays paused while this is above zero; an extra unpause
	/// leaves it at zero.
	/// </summary>
	private static int pauseCounter = 0;
	
	private static float timeScaleWhenPaused = 1.0f;
	private static bool audioPaused = false;
	public static bool GetAudioPaused(){ return audioPaused; }
	
	/// <summary>
	/// Set from OnApplicationFocus and consumed by the next Update, which puts the audio listener
	/// back into the pause state this class recorded.
	/// </summary>
	private static bool regainedFocus = false;
	
	/// <summary>
	/// Resets the time scale. Must be called at the beginning of a level and the main
	/// menu where this component is the only one that will notice it, if you
	/// happened to "forget" to nuke the time scale when you left the level.
	/// </summary>
	public void Awake()
	{
		// Static state survives scene loads, so a level entered while paused would otherwise start
		// frozen, with the pause counter and the paused audio still set.
		Time.timeScale = 1.0f;
		pauseCounter = 0;
		AudioListener.pause = audioPaused = false;
	}
	
	/// <summary>
	/// Gets a value indicating whether the game is paused.
	/// </summary>
	/// <value><c>true</c> if paused; otherwise, <c>false</c>.</value>
	public static bool Paused
	{
		get { return (pauseCounter > 0); }
	}
	
	/// <summary>
	/// Pause the game.
	/// If paused is true, then increment the pause counter else decrement it.
	/// This allows you to have nested pauses.
	/// </summary>
	/// <param name='pause'>
	/// New pause state.
	/// </param>
	/// <param name='pauseSound'>
	/// Also pause the audio?
	/// </param>
	public void Pause(bool pause, bool pauseSound)
	{
		PauseStatic(pause, pauseSound);
	}
	
	/// <summary>
	/// Pause the game.
	/// If paused is true, then increment the pause counter else decrement it.
	/// This allows you to have nested pauses.
	/// </summary>
	public static void PauseStatic(bool pause, bool pauseSound)
	{
		bool oldPauseState = Paused;
		
		// If paused is true, then increment the pause counter else decrement it
		// This allows you to have nested pauses
		if (pause == true) {
			++pauseCounter;
		}
		else if (pauseCounter > 0) {
			--pauseCounter;
		}
		
		// The time scale is stored and zeroed only on the transition into pause, so nested pauses
		// never overwrite the saved scale with zero.
		if (pauseCounter > 0 && (!oldPauseState)) {
			// Store the time scale so that if it has been set to other than normal
			// by code in the level somewhere, we return it to the proper value when
			// un-pausing.
			timeScaleWhenPaused = Time.timeScale;
			
			Time.timeScale = 0.0f;
			// The audio flag follows only the pauseSound of the call that first paused. An unpause
			// always clears it.
			if(pauseSound) {AudioListener.pause = audioPaused = true;}
		}
		else if (pauseCounter <= 0  && (oldPauseState)) {
			// Restores the scale saved at pause time, or the value given to
			// SetTimeScaleWhenPausedStatic if that was called during the pause.
			Time.timeScale = timeScaleWhenPaused;
			AudioListener.pause = audioPaused = false;
		}
	}
	
	/// <summary>
	/// Sets the time scale when paused.
	/// </summary>
	/// <param name='newTimeScaleWhenPaused'>
	/// New time scale when paused.
	/// </param>
	public void SetTimeScaleWhenPaused(float newTimeScaleWhenPaused)
	{
		SetTimeScaleWhenPausedStatic(newTimeScaleWhenPaused);
	}
	
	/// <summary>
	/// Sets the time scale when paused.
	/// </summary>
	/// <param name='newTimeScaleWhenPaused'>
	/// New time scale when paused.
	/// </param>
	public static void SetTimeScaleWhenPausedStatic(float newTimeScaleWhenPaused)
	{
		// This will be used when unpausing to set the speed of the game.
		// By default this is 1.
		timeScaleWhenPaused = newTimeScaleWhenPaused;
	}
	
	void Update()
	{
		// Reapplies the recorded audio state after focus returns, since the listener may not match
		// it by then.
		if (regainedFocus) {
			regainedFocus = false;
			AudioListener.pause = audioPaused;
		}
		
		if (Paused)
		{
			// we clear any pending inputs when paused as good measure,
			// we don't want any hidden inputs hitting us the second we unpause.
			List<InputData> inputDataList = InputManager.inputData;
			// Marks every current input as processed while paused. The list is rebuilt each frame,
			// so this has to run every paused frame.
			for (int i = 0; i < inputDataList.Count; i++)
			{
				inputDataList[i].processed = true;
			}
		}
	}
	
	public void Pause()
	{
		PauseStatic();
	}
	
	public static void PauseStatic()
	{
		PauseStatic(true, true);
	}
	
	public void Pause(bool pauseSound)
	{
		PauseStatic(pauseSound);
	}
	
	public static void PauseStatic(bool pauseSound)
	{
		PauseStatic(true, pauseSound);
	}
	
	public void Unpause()
	{
		UnpauseStatic();
	}
	
	public static void UnpauseStatic()
	{
		// Unpausing always unpauses sound, whatever was passed when pausing.
		PauseStatic(false, true);
	}
	
	void OnApplicationFocus(bool focus)
	{
		regainedFocus = focus;
	}
}

/*
 * Forwards each pause call to PauseGameControl's static methods, so every helper shares one nested
 * pause counter.
 */
using UnityEngine;

public class PauseGameControlHelper : MonoBehaviour {
	public void Pause(bool pause, bool pauseSound) { PauseGameControl.PauseStatic(pause, pauseSound); }
	public void Pause() { PauseGameControl.PauseStatic(); }
	public void Pause(bool pauseSound) { PauseGameControl.PauseStatic(pauseSound); }
	public void Unpause() { PauseGameControl.UnpauseStatic(); }
}

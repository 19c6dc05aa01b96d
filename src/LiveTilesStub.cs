/*
 * UpdateLiveTiles only logs an error on WinMetro or WP8 and otherwise does nothing.
 */
using UnityEngine;

public class LiveTilesStub : LiveTilesService
{
	public void UpdateLiveTiles()
	{
		if (Platforms.platform == Platform.WinMetro || Platforms.platform == Platform.WP8) {
			Debug.LogError("live tiles not supported for this platform");
		}
	}
}

/// <summary>
/// The part of the game the player is in, sent with store events. The game starts in the menus.
/// </summary>
public static class AnalyticsGamePhase
{
	public enum GamePhase
	{
		Main_Menu_Screens,
		End_Mission_Screens
	}

	static GamePhase gamePhase = GamePhase.Main_Menu_Screens;

	public static void SetNewPhaseStatic(GamePhase newPhase)
	{
		gamePhase = newPhase;
	}

	/// <summary>
	/// The phase's name with spaces, e.g. "End Mission Screens".
	/// </summary>
	public static string GetGamePhaseAnalyticsString()
	{
		return gamePhase.ToString().Replace('_', ' ');
	}
}

/// <summary>
/// Game modes. The modes run from GameModeManager.GameModesFirst; the names are written into saves.
/// </summary>
public enum GameModes
{
	None,
	Story,
	Arcade,
	Survival,
	Timebomb,
	Precision,
	Count
}

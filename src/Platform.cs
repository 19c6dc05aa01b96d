/// <summary>
/// The store platforms a build can be made for.
/// </summary>
public enum Platform
{
	iOS,
	GooglePlay,
	Amazon,
	Steam,
	WinMetro,
	WP8
}

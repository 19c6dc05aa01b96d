/// <summary>
/// Build flag: is data stripping on for the Android build.
/// </summary>
public static class DataStrippingSettings
{
	public static bool androidDataStrippingEnabled = false;
}

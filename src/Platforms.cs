/// <summary>
/// The platform this build runs as. The Android build is a Google Play build unless set otherwise.
/// </summary>
public static class Platforms
{
	public static Platform platform = Platform.GooglePlay;
}

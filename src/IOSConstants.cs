/// <summary>
/// Compile-time string constants for the iOS build: a store link, the build and product names, the
/// bundle identifier, the version, the store ID and the name of the build output folder.
/// </summary>
public class IOSConstants
{	
	public const string iTunesAffliateLinkMajorMayhem = "https://itunes.apple.com/us/app/major-mayhem/idYOUR_ITUNES_APP_ID?mt=8&uo=4&at=YOUR_AFFILIATE_TOKEN";
	public const string iOSFullBuildName       = "MajorMayhemFull";
	public const string iOSFullProductName     = "Mayhem";
	public const string iOSBundleIdentifierFull = "com.miteza.asmajormayhem";
	public const string iOSVersionFull          = "2.4.1";
	public const string iTunesIDFull            = "YOUR_ITUNES_APP_ID";

	public const string iOSBuildFolder    = "iOSBuilds";
}

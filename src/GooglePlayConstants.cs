/// <summary>
/// Build and release settings for the Google Play build: bundle identifier, apk file name, product
/// name, output folder, version name with its integer version code, and the store public key.
/// </summary>
public class GooglePlayConstants
{
    // Bundle identifiers
    public const string GooglePlayBundleIdentifierFull = "com.example.majormayhem";
    // Build names
    public const string GooglePlayFullBuildName = "MajorMayhem.apk";
    // Product names
    public const string GooglePlayFullProductName = "Mayhem";
    // Build folder
    public const string GooglePlayBuildFolder = "AndroidBuilds";
    
    
    public const string GooglePlayVersionFull = "1.2.0";

    public const int versionCode = 9;

    public static string GooglePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
}

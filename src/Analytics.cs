/// <summary>
/// Plain enumerations for content anchoring, screen aspect ratio, fog brightness, content edition
/// and debug configuration, each with explicit integer values.
/// </summary>
public enum AnchorType
{
	AnchorToContent 		= 0,
	AnchorOnBackground		= 1
}

/// <summary>
/// Ratio values join the width and height digits, so 16:9 is 169 and 16:10 is 1610; the two custom
/// sizes join the pixel dimensions, and anything else maps to 0.
/// </summary>
public enum AspectRatio
{
	Aspect4by3				= 43,
	Aspect5by4				= 54,
	Aspect16by9				= 169,
	Aspect16by10			= 1610,
	Aspect3by2 				= 32,
	AspectCustom1024x600	= 1024600,
	AspectCustom800x480		= 800480,
	AspectOthers			= 0
}

public enum Brightness
{
	Fog = 0,
	None = 1
}

public enum Content
{
	All				= 0,
	Full			= 1,
	TestContent		= 2,
	Demo			= 3,
	Freemium		= 4,
	GreenLightBundle= 5
}

public enum DebugConfig
{
	All            = 0,
	Release        = 1,
	Test           = 2,
	TestResetSave  = 3
}

/// <summary>
/// The content set this build ships with.
/// </summary>
public static class Contents
{
	public static Content content = Content.Freemium;
}

/// <summary>
/// The debug configuration this build was made with.
/// </summary>
public static class DebugConfigs
{
	public static DebugConfig debugConfig = DebugConfig.Release;
}

public class UpsightConstants
{
	/// <summary>
	/// Upsight placements. The names are sent to Upsight as the placement IDs.
	/// </summary>
	public enum PlacementId
	{
		Moregames,
		Death,
		Store,
		Browsed,
		Purchased
	}
}

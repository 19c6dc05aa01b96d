/// <summary>
/// The platform's live tile service.
/// </summary>
public interface LiveTilesService
{
	void UpdateLiveTiles();
}

using UnityEngine;

public class Tile : MonoBehaviour
{
		private LiveTilesService liveTileService = null;
	
		// Static singleton property
		private static Tile tileManagerInstance = null;
	
		/// <summary>
		/// Initialises the live tile service 
		/// </summary>
		public void InitialiseLiveTileService()
		{
			if(liveTileService == null)
			{
				liveTileService = new LiveTilesStub();
			}
		}
	
		/// <summary>
		/// Awake is used to make the object a singleton.
		/// </summary>
		public void Awake ()
		{	
			// Only the first instance keeps the singleton and creates the tile service. Later
			// copies leave the service null and do nothing on pause.
			if(tileManagerInstance == null || tileManagerInstance == this)
			{
				tileManagerInstance = this;
				InitialiseLiveTileService();
			}
		}
	
		/// <summary>
		/// When application is paused via home button, update tiles.
		/// </summary>
		public void OnApplicationPause(bool pauseStatus)
		{
			// Tiles update only when the app goes into the background, not when it resumes.
			if(pauseStatus)
			{
				if(liveTileService != null)
				{
					liveTileService.UpdateLiveTiles();
				}
			}
		}
}

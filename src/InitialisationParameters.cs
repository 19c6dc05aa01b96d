using UnityEngine;

[ExecuteInEditMode]
public class InitialisationParameters : MonoBehaviour {
	/// <summary>
	/// The instance that the Initialisation Controller creates. If it is null it probably means that
	/// the initialisation hasn't been done (ie. they weren't instantiated).
	/// </summary>
	public GameObject instance;
	/// <summary>
	/// The prefab that should be instantiated during initialisation.
	/// </summary>
	public GameObject prefab;
	/// <summary>
	/// If true it first looks for an existing copy of an object that is tagged with the same tag as 
	/// the prefab.
	/// This is very useful for things like the map and headquarters which should only have a single
	/// copy in the scene.
	/// </summary>
	public bool uniquelyTagged = true;
	public bool dontDestroyOnLoad = true;
	/// <summary>
	/// Is the InitialisationController allowed to do an instantiate?
	/// </summary>
	public bool activated = true;
	
	/// <summary>
	/// If there is an instance spawned it will return that, otherwise it will try first to find an 
	/// object that is tagged instance.tag.
	/// This is to be used when the initialisation hasn't been done (such as in frame 0) and there
	/// is the risk of a race condition.
	/// </summary>
	public GameObject Instance {
		get {
			if (instance == null && uniquelyTagged) {
				// Only a lookup by tag fills the cache, so this getter can return null when
				// neither uniquelyTagged is set nor Instantiate has run. The prefab must be
				// assigned, because its tag is read here.
				instance = CachedUniqueTagObjectMap.GetObject(prefab.tag);
			}
			return instance;
		}
		set {
			instance = value;
		}
	}
	
	public void Instantiate() {
		// Overwrites any earlier reference without destroying it, so calling this twice leaves the
		// first copy in the scene.
		instance = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
	}
	
	private void Update() {
		// Runs in the editor only, because of ExecuteInEditMode, and renames the holder after its
		// prefab so that scene entries can be told apart.
		if (!Application.isPlaying && prefab != null) {
			name = "InitialiseParameters_" + prefab.name;
		}
	}
}

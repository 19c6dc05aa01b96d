using UnityEngine;

/// <summary>
/// Spawns the popups of a PopupSequence, each once, at the node of the given name.
/// </summary>
public class ShowOncePopupSpawner : MonoBehaviour
{
	private Transform spawnTransform;
	private GameObject popupPrefab;

	public void SetSpawnTransform(string nodeName)
	{
		spawnTransform = GameObject.Find(nodeName).transform;
	}

	public void SetPopupPrefab(GameObject prefab)
	{
		popupPrefab = prefab;
	}

	public GameObject Spawn()
	{
		GameObject popup = Instantiate(popupPrefab, spawnTransform.position, spawnTransform.rotation) as GameObject;
		popup.transform.parent = spawnTransform;
		return popup;
	}
}

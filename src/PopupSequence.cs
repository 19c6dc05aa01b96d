/*
 * Shows a list of popups one after another through a ShowOncePopupSpawner, each at its matching
 * spawn node. Update moves on once the current popup has been seen active and outside the Disabled
 * layer and then is destroyed, goes inactive or is moved to that layer. After the last popup,
 * onSequenceFinished fires and the component disables itself.
 */
using UnityEngine;





public class PopupSequence : MonoBehaviour
{
	public GameObject[] popupSequence;
	public string[] spawnNodes;
	public ShowOncePopupSpawner popupSpawner;
	public float sequenceStartDelay;
	
	public InvokerComponent onSequenceFinished;
	public InvokerComponent onSequenceStart;
	
	private int nextIndex;
	private GameObject currentPopup;
	private bool curremtPopupBeenActive;
	private int disabledLayer;
	
	public bool sequenceStarted;
	
	void Awake()
	{
		disabledLayer = LayerMask.NameToLayer("Disabled");
	}
	
	public void StartSequence()
	{
		nextIndex = 0;
		Invoke("SpawnNext", sequenceStartDelay);
		Invoke("SequenceStarted", sequenceStartDelay);
	}
	
	void SequenceStarted()
	{
		if (onSequenceStart != null)
		{
			onSequenceStart.Fire();
		}
	}
	
	public void SpawnNext()
	{
		sequenceStarted = true;
		if (nextIndex < popupSequence.Length)
		{
			// spawnNodes is read with the same index as popupSequence, so it needs at least as
			// many entries.
			popupSpawner.SetSpawnTransform(spawnNodes[nextIndex]);
			popupSpawner.SetPopupPrefab(popupSequence[nextIndex]);
			currentPopup = popupSpawner.Spawn();
			curremtPopupBeenActive = false;
		}
		else
		{
			if (onSequenceFinished != null)
			{
				onSequenceFinished.Fire();
			}
			
			this.enabled = false;
		}
		
		nextIndex++;
	}
	
	void Update()
	{
		if (sequenceStarted)
		{
			if (currentPopup != null
			    && currentPopup.activeInHierarchy
			    && currentPopup.layer != disabledLayer)
			{
				curremtPopupBeenActive = true;
			}
			
			if (curremtPopupBeenActive)
			{
				if (currentPopup == null
				    || !currentPopup.activeInHierarchy
				    || currentPopup.layer == disabledLayer)
				{
					SpawnNext();
				}
			}
		}
	}
}

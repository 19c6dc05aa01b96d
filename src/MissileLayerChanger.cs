/*
 * Moves a GameObject onto another layer a set time after Start, and puts the starting layer back
 * when this component is disabled. Awake resolves both layer indices and the target object, and
 * Start schedules the switch.
 */
using UnityEngine;

public class MissileLayerChanger : MonoBehaviour {
	
	public LayerMask changeToLayer;
	public float changeAfterTime  = 0.3f;
	public GameObject layerChangeObject;
	
	private int	defaultLayer;
	private int changeToLayerIndex;
	
	void Awake()
	{
		// Only the first layer set in the mask is used, so a mask with several layers still moves
		// the object to one layer.
		changeToLayerIndex = LayerMaskUtility.MaskToIndcies( changeToLayer )[0];
		
		// The layer read here comes from this object, not from layerChangeObject, and both
		// restores write it onto the target.
		defaultLayer= gameObject.layer;
		
		if(layerChangeObject == null)
		{
			layerChangeObject = gameObject;
		}
	}
	
	void Start()
	{
		Invoke("ChangeLayer", changeAfterTime);
		// The layer is reset at once and switched later by ChangeLayer, after changeAfterTime
		// seconds.
		layerChangeObject.layer = defaultLayer;
	}
	
	void ChangeLayer()
	{
		layerChangeObject.layer = changeToLayerIndex;
	}
	
	void OnDisable()
	{
		if(layerChangeObject != null)
		{
			layerChangeObject.layer = defaultLayer;
		}
	}
}

/*
 * Swaps a renderer's shared material to match a UIElement's state. The Disabled state gets
 * disabledMaterial, and any other state gets enabledMaterial, with the material found at Awake
 * used when either is unset. Awake subscribes to state changes and applies the current state at
 * once, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class UIElementEnabledMaterialChanger : MonoBehaviour {

	public UIElement element;
	public Renderer Renderer;
	public Material enabledMaterial;
	public Material disabledMaterial;
	
	private Material defaultMaterial;
	
	void Awake()
	{
		// Captured before any swap, so the fallback is the renderer's original material.
		defaultMaterial = Renderer.sharedMaterial;
		
		element.onStateChanged += OnStateChanged;
		
		OnStateChanged( element );
	}
	
	void OnDestroy()
	{
		element.onStateChanged -= OnStateChanged;
	}
	
	void OnStateChanged( UIElement element )
	{
		if( element.State == UIElement.UIElementState.Disabled )
		{
			Renderer.sharedMaterial = (disabledMaterial != null)? disabledMaterial : defaultMaterial;
		}
		else
		{
			Renderer.sharedMaterial = (enabledMaterial != null)? enabledMaterial : defaultMaterial;
		}
	}
}

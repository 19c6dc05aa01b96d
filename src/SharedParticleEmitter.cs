using UnityEngine;

/// <summary>
/// Emits a burst of a pooled particle effect at its position: when Emit is called, and each time it
/// is enabled.
/// </summary>
public class SharedParticleEmitter : MonoBehaviour
{
	public GameObject particleEffect;
	
	void OnEnable()
	{
		Emit();
	}
	
	public void Emit()
	{
		ObjectPoolManager.InstantiatePooled(particleEffect, transform.position, transform.rotation);
	}
}

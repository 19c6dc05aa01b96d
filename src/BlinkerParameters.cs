using UnityEngine;
using System.Collections;

/// <summary>
/// Blinks the renderer on this object: hidden and shown again blinkCount times, blinkTime seconds
/// each way.
/// </summary>
public class BlinkerParameters : MonoBehaviour
{
	public int blinkCount = 3;
	public float blinkTime = 0.15f;

	public void StartBlink()
	{
		StopAllCoroutines();
		StartCoroutine(Blink());
	}

	private IEnumerator Blink()
	{
		for (int i = 0; i < blinkCount * 2; i++)
		{
			renderer.enabled = i % 2 == 1;
			yield return new WaitForSeconds(blinkTime);
		}
	}
}

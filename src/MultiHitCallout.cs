/*
 * Counts damaging hits that land after a kill and spawns a pooled award message each time the
 * count reaches a higher threshold. OnKill arms counting from the next frame. OnDamaged counts the
 * hits and picks an award.
 */
using UnityEngine;

public class MultiHitCallout : MonoBehaviour {

	public Transform spawnLocation;
	public Vector3 awardMessageOffset = new Vector3(0.0f, 2.0f,0.0f);
	public MultiHitAwardMessage[] awardMessages;
	public int startCountingFrame;
	public bool startCounting;
	private int hits;
	private MultiHitAwardMessage lastHitMessage;
	
	void Start()
	{
		hits = 0;

		if (spawnLocation == null)
		{
			spawnLocation = transform;
		}
	}

	private void OnKill(bool gameOver)
	{	
		startCounting = true;
		// Counting starts one frame later, so damage in the same frame as the kill is not counted.
		startCountingFrame = Time.frameCount + 1;
	}

	private void OnDamaged(Health.OnDamagedParameters parameters)
	{
		if(startCounting && startCountingFrame <= Time.frameCount && enabled)
		{
			if(parameters.damage > 0.0f)
			{
				// Only positive damage raises the count, but every damage event while armed
				// re-checks the awards.
				hits ++;
			}

			// Array.Find returns the first entry in array order that the count has reached. Array
			// order decides the pick: with thresholds [2, 5] and 6 hits, the 2 entry is chosen.
			MultiHitAwardMessage awardMessage = System.Array.Find( awardMessages, message => message.hitThreshold <= hits );
			if(awardMessage != null)
			{
				// An award spawns only when its threshold beats the last one shown, and neither
				// hits nor lastHitMessage is ever reset, so each threshold can fire at most once.
				if(lastHitMessage == null || lastHitMessage.hitThreshold < awardMessage.hitThreshold)
				{
					lastHitMessage = awardMessage;

					if(awardMessage.awardMessage != null)
					{
						ObjectPoolManager.InstantiatePooled(awardMessage.awardMessage, spawnLocation.position + awardMessageOffset, Quaternion.identity );
					}
				}
			}
		}
	}
	
	#region MultiHitAwardMessage

	[System.Serializable]
	public class MultiHitAwardMessage
    {
		public GameObject awardMessage;
		public int hitThreshold = 1;
	}

    #endregion
}

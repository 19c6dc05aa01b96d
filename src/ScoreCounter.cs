using UnityEngine;

/// <summary>
/// The level's score counters, on the object tagged ScoreCounter.
/// </summary>
public class ScoreCounter : MonoBehaviour
{
	public StatCounter scoreCounter;
	public StatCounter accuracyCounter;

	public void ResetScore()
	{
		scoreCounter.SetCount(0);
		accuracyCounter.SetCount(0);
	}
}

using UnityEngine;

/// <summary>
/// A row of medal slots for a level: the first maxVisible slots show, and in them the medals
/// earned so far. The progress bar's x scale shows the way to the next medal (0 to 1). The tally
/// feeds SetDisplayMedalsTarget as it counts, and each medal beyond those actually displayed plays
/// the medal sound as it appears.
/// </summary>
public class MedalDisplay : MonoBehaviour
{
	public GameObject[] medalSlots;
	public GameObject[] medals;
	public Transform progressBar;
	public AudioClip medalSound;

	private int maxVisibleMedals;
	private int actuallyDisplayed;

	public void ResetActuallyDisplayed()
	{
		actuallyDisplayed = 0;
	}

	public void SetMaxVisibleMedals(int count)
	{
		maxVisibleMedals = count;
		for (int i = 0; i < medalSlots.Length; i++)
		{
			medalSlots[i].SetActive(i < maxVisibleMedals);
		}
	}

	public void DisplayMedals(int count, float progress)
	{
		actuallyDisplayed = count;
		for (int i = 0; i < medals.Length; i++)
		{
			medals[i].SetActive(i < Mathf.Min(count, maxVisibleMedals));
		}

		Vector3 scale = progressBar.localScale;
		scale.x = Mathf.Clamp(progress, 0.0f, 1.0f);
		progressBar.localScale = scale;
	}

	public void SetDisplayMedalsTarget(int count, float progress)
	{
		if (count > actuallyDisplayed && medalSound != null && audio != null)
		{
			audio.PlayOneShot(medalSound);
		}
		DisplayMedals(count, progress);
	}
}

/*
 * Fills the pop-up from an achievement and plays its single clip; GetDisplayTimeLeft estimates how
 * long the current pop-up and those still waiting will take.
 */
using UnityEngine;

/// <summary>
/// Pop-up that shows a completed achievement: its title, its description and its medal.
/// </summary>
public class InGameAchievementNotificationUI : MonoBehaviour
{
	public TextMesh uiTitle;
	public TextMesh description;
	public Renderer uiIcon;
	public Animation animationNode;
	private string animationName = string.Empty;
	private float maxTextWidth;

	void Awake()
	{
		animationName = animationNode.clip.name;
		// The description's width as set up in the scene bounds every later description, which is
		// fitted to it.
		maxTextWidth = TextBoundsHelper.GetTextMeshWidth(description);
	}

	/// <summary>
	/// For example, a 3 s clip playing at 1 s with two waiting gives 2 + 2 × 3 = 8 s.
	/// </summary>
	public float GetDisplayTimeLeft(int countLeft)
	{
		float timeLeft = 0;

		AnimationState state = animationNode[animationName];

		if (state == null)
			return 0;

		if (animationNode.isPlaying)
		{
			timeLeft += state.length - state.time;
		}

		timeLeft += countLeft * animationNode.clip.length;

		return timeLeft;
	}

	public void ShowAchievementPopup(InGameAchievement achievement)
	{
		uiTitle.text = achievement.displayTitle;
		description.text = TextBoundsHelper.GetTextInBounds(description, achievement.description, maxTextWidth);

		uiIcon.sharedMaterial = achievement.IconMaterial;

		animationNode.Play();
		// Rewinding after Play restarts a pop-up that is already showing.
		animationNode[animationName].time = 0;
	}
}

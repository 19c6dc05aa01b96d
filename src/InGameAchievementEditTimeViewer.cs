/*
 * Runs in edit mode and holds an achievement menu item and an achievement; its Update does
 * nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InGameAchievementEditTimeViewer : MonoBehaviour
{
	public InGameAchievementMenuItem menuItem;
	public InGameAchievement achievement;
	public bool updateWithSelected = true;

	public void Update()
	{
	}
}

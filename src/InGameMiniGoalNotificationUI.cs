/// <summary>
/// Pop-up that shows a completed mini goal, laid out as the achievement pop-up is.
/// </summary>
public class InGameMiniGoalNotificationUI : InGameAchievementNotificationUI
{
}

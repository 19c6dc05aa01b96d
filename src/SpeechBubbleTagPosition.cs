/// <summary>
/// Where a speech bubble's tag sits along its edge.
/// </summary>
public enum SpeechBubbleTagPosition
{
	Left,
	Center,
	Right
}

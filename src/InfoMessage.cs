using UnityEngine;

/// <summary>
/// The on-screen info message: a line of text, or a title with a subheading and a heading, slid on
/// by the SlideOnOff on this object. The two flags are the slide's own: whether it slides off by
/// itself, and whether a message already on screen slides on again.
/// </summary>
public class InfoMessage : MonoBehaviour
{
	public TextMesh messageText;
	public TextMesh titleText;
	public TextMesh subHeadingText;
	public TextMesh headingText;

	private static InfoMessage infoMessageInstance;

	public static InfoMessage GetInstance()
	{
		return infoMessageInstance;
	}

	void Awake()
	{
		infoMessageInstance = this;
	}

	public void Display(string message, bool automaticSlideOff, bool restart)
	{
		Show(message, string.Empty, string.Empty, string.Empty, automaticSlideOff, restart);
	}

	/// <summary>
	/// Returns how long the message takes to slide on, in seconds.
	/// </summary>
	public float Display(string title, string subHeading, string heading, bool automaticSlideOff, bool restart)
	{
		return Show(string.Empty, title, subHeading, heading, automaticSlideOff, restart);
	}

	private float Show(string message, string title, string subHeading, string heading, bool automaticSlideOff, bool restart)
	{
		messageText.text = message;
		titleText.text = title;
		subHeadingText.text = subHeading;
		headingText.text = heading;

		SlideOnOff slideOnOff = GetComponent<SlideOnOff>();
		slideOnOff.automaticSlideOff = automaticSlideOff;
		slideOnOff.ignoreDoubleSlides = !restart;
		return slideOnOff.SlideOn();
	}
}

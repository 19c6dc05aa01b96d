using UnityEngine;

/// <summary>
/// Shows a whole number on the TextMesh on this object or its children. Its callers set it every
/// frame, so the text is only rebuilt when the number changes.
/// </summary>
public class FastDigits : MonoBehaviour
{
	private TextMesh digitsText;
	private int digits;

	public void SetDigits(int newDigits)
	{
		if (digitsText != null && newDigits == digits)
		{
			return;
		}

		if (digitsText == null)
		{
			digitsText = GetComponentInChildren<TextMesh>();
		}
		digits = newDigits;
		digitsText.text = digits.ToString();
	}
}

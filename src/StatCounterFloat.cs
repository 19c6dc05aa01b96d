/*
 * Keeps a float stat and shows it on an optional text mesh as the float's string and on an
 * optional digit display as a rounded-up integer. Infinity makes Value and Count report their
 * type's maximum without touching the stored float, and the value resets to zero on level load
 * when resetOnLevelLoad is set.
 */
using UnityEngine;

public class StatCounterFloat : MonoBehaviour
{
    public string statName = string.Empty;
    public TextMesh hudElement = null;
    public FastDigits fastDigits = null;
    private bool infinity = false;
    private float floatValue = 0f;
    public bool resetOnLevelLoad = true;

    private void Awake()
    {
        this.SetHudText();
    }

    private void OnLevelWasLoaded(int levelIndex)
    {
        if (this.resetOnLevelLoad)
        {
            this.floatValue = 0f;
            this.SetHudText();
        }
    }

    private void SetHudText()
    {
        if (this.hudElement != null)
        {
            if (this.infinity)
            {
                this.hudElement.text = "inf";
            }
            else
            {
                this.hudElement.text = this.floatValue.ToString();
            }
        }

        if (fastDigits && !infinity)
        {
            // The digits get Count, which rounds up, so a value of 2.1 shows 2.1 on the text mesh
            // but 3 on the digits.
            fastDigits.SetDigits(Count);
        }
    }

    public bool Infinity
    {
        get
        {
            return this.infinity;
        }
        set
        {
            this.infinity = value;
            this.SetHudText();
        }
    }

    public float Value
    {
        get
        {
            if (this.infinity)
            {
                return float.MaxValue;
            }
            else
            {
                return this.floatValue;
            }
        }
        set
        {
            this.floatValue = value;
            this.SetHudText();
        }
    }

    public int Count
    {
        get
        {
            if (this.infinity)
            {
                return int.MaxValue;
            }
            else
            {
                // CeilToInt rounds toward positive infinity: 2.1 gives 3 and -2.5 gives -2.
                return Mathf.CeilToInt(floatValue);
            }
        }
        set
        {
            // Stores the whole number as a float, so setting Count to 5 makes Value 5f.
            this.floatValue = value;
            SetHudText();
        }
    }

    public void Increment()
    {
        this.Value = this.floatValue + 1f;
    }

    public void Decrement()
    {
        this.Value = this.floatValue - 1f;
    }

    public void AddCount(float addition)
    {
        this.Value = this.floatValue + addition;
    }

    public void SetCountIgnoreText(float value)
    {
        // Skips both displays; they refresh on the next Value, Count or Infinity set.
        this.floatValue = value;
    }
}

/*
 * Holds an integer stat and shows it on an optional text mesh and optional digit display whenever
 * Count or Infinity is set. Infinity makes Count report int.MaxValue and shows "inf" while the
 * stored count stays untouched; the count resets to zero on each level load when resetOnLevelLoad
 * is set.
 */
using UnityEngine;

public class StatCounter : MonoBehaviour
{
    public string statName = string.Empty;
    public TextMesh hudElement = null;
    public FastDigits fastDigits = null;
    public StatisticsManager.StatID statID = StatisticsManager.StatID.None;
    private bool infinity = false;
    private int count = 0;
    public bool resetOnLevelLoad = true;

    void Awake()
    {
        SetHudText();
    }

    void OnLevelWasLoaded(int levelIndex)
    {
        if (this.resetOnLevelLoad)
        {
            this.count = 0;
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
                this.hudElement.text = this.count.ToString();
            }
        }
        // While infinity is set the digit display is left alone and keeps its last number.
        if (fastDigits && !infinity)
        {
            fastDigits.SetDigits(count);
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
                return this.count;
            }
        }
        set
        {
            this.count = value;
            SetHudText();
        }
    }

    /// <summary>
    /// The stored count, whatever Infinity says.
    /// </summary>
    public int StoredCount
    {
        get
        {
            return this.count;
        }
    }

    public void Increment()
    {
        // Adds to the raw field, not Count, so incrementing while infinite builds on the stored
        // count rather than int.MaxValue.
        this.Count = this.count + 1;
    }

    public void Decrement()
    {
        this.Count = this.count - 1;
    }

    public void AddCount(int addition)
    {
        this.Count = this.count + addition;
    }

    public void SetCount(int newCount)
    {
        this.Count = newCount;
    }

    /// <summary>
    /// Only the field changes; both displays keep the old value until the next Count or Infinity
    /// set.
    /// </summary>
    public void SetCountIgnoreText(int value)
    {
        this.count = value;
    }
}

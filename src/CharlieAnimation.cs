using UnityEngine;

/// <summary>
/// Marks an enemy's own animation control, which is switched off when other animations take over
/// (e.g. a freed hostage's).
/// </summary>
public class CharlieAnimation : MonoBehaviour
{
}

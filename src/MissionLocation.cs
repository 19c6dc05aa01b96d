using UnityEngine;

/// <summary>
/// Where a level's mission takes place, as the level data points to it.
/// </summary>
public class MissionLocation : MonoBehaviour
{
}

/*
 * MonoBehaviour that only holds a removeMe flag, true by default.
 */
using UnityEngine;

public class LevelDataLoadedListener : MonoBehaviour
{
	public bool removeMe = true;
}

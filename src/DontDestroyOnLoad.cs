/*
 * Keeps this object across scene loads, then destroys it in the first Update that finds it has no
 * children.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	bool destroyWhenChildrenAreDead = true;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (destroyWhenChildrenAreDead)
        {
            if (transform.childCount == 0)
            {
                Destroy(gameObject);
            }
        }
    }
}

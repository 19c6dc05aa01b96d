/*
 * Tracks a single occupant of a cover point through trigger or collision enter and exit, and tells
 * the occupant and its parents through SendMessageUpwards. The cover disables itself either a
 * fixed time after each entry, when the timer is on, or after a delay once every added zone has
 * been removed. Disabling notifies the current occupant, moves the object to the "Disabled" layer
 * and fires the optional invoker.
 */
using UnityEngine;

public class Cover : MonoBehaviour
{
    public PlayerAnimationSet coverAnimations;

    public InvokerComponent onCoverDisabled;

    GameObject objectInCover = null;

    /// <summary>
    /// Counter kept by AddZone and RemoveZone; the cover is scheduled to disable when it drops to
    /// zero or below.
    /// </summary>
    int activeZones = 0;

    public float coverDisabledDelay = 0.0f;

    public bool enableCoverTimer = false;
    public float coverTimer = 0.0f;
    
    public bool HasObjectInCover()
    {
        return objectInCover != null;
    }

    void CoverEnter(GameObject subject)
    {
        if (objectInCover != null)
        {
            Debug.LogWarning("Object already in this cover point. This should not happen.");
        }

        // A new subject replaces any previous occupant after the warning.
        objectInCover = subject;

        subject.SendMessageUpwards("OnCoverEnter", this, SendMessageOptions.DontRequireReceiver);

        if(enableCoverTimer)
        {
            // A separate Disable call is scheduled for every entry while the timer is on.
            Invoke("Disable", coverTimer);
        }
    }

    void CoverExit(GameObject subject)
    {
        if (objectInCover == subject)
        {
            objectInCover = null;
        }
        else
        {
            //object left cover and it was not this object??
            Debug.LogWarning("Object leaving this cover point is not the object in cover. This should not happen.");
        }

        // The exit message is sent even when the subject was not the tracked occupant.
        subject.SendMessageUpwards("OnCoverExit", this, SendMessageOptions.DontRequireReceiver);
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        CoverEnter(otherCollider.gameObject);
    }

    void OnTriggerExit(Collider otherCollider)
    {
        CoverExit(otherCollider.gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        CoverEnter(collision.gameObject);
    }

    void OnCollisionExit(Collision collision)
    {
        CoverExit(collision.gameObject);
    }

    public void RemoveZone()
    {
        activeZones--;

        // Uses <= 0 so that extra removals also schedule the disable; each such call schedules
        // another one.
        if (activeZones <= 0)
        {
            Invoke("Disable", coverDisabledDelay);
        }
    }

    public void AddZone()
    {
        activeZones++;
    }

    public void Disable()
    {
        if(objectInCover != null)
        {
            objectInCover.SendMessageUpwards("OnCoverDisabled", this, SendMessageOptions.DontRequireReceiver);
        }

        // Putting the object on the "Disabled" layer changes how physics and cameras filter it by
        // layer.
        gameObject.layer = LayerMask.NameToLayer("Disabled");
		
		if(onCoverDisabled != null)
		{
			onCoverDisabled.Fire();	
		}
	}
}

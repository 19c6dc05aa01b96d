/*
 * Tells anything that touches this object, by trigger or by collision, that it entered or left the
 * ground. It sends OnGroundEnter or OnGroundExit with this object up the other object's hierarchy,
 * and objects without such a handler are ignored.
 */
using UnityEngine;

public class Ground : MonoBehaviour 
{
    void OnTriggerEnter(Collider otherCollider)
    {
        otherCollider.gameObject.SendMessageUpwards("OnGroundEnter", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void OnTriggerExit(Collider otherCollider)
    {
        otherCollider.gameObject.SendMessageUpwards("OnGroundExit", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void OnCollisionEnter(Collision collision)
    {
        collision.gameObject.SendMessageUpwards("OnGroundEnter", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void OnCollisionExit(Collision collision)
    {
        collision.gameObject.SendMessageUpwards("OnGroundExit", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/*
 * Pooled grenade that explodes fuseTime seconds after OnFire. With explodeOnImpact set, it instead
 * explodes at once when it hits a collider on explodeOnImpactLayers and spawns a direct-hit
 * callout. Exploding returns it to the pool and spawns explosionEffect where it was.
 */
using UnityEngine;

public class Grenade : MonoBehaviour
{
    public bool explodeOnImpact = false;
    public LayerMask explodeOnImpactLayers;
    public float fuseTime;
    public AudioClip bounceSound;
    public GameObject explosionEffect;
    public GameObject directHitCallout;

    void OnFire()
    {
        Invoke("Explode", fuseTime);
    }

    void Explode()
    {
        // Cancels the pending fuse so an impact explosion is not followed by a second Explode on a
        // recycled object. The position is read before the object goes back to the pool.
        CancelInvoke("Explode");
        Vector3 pos = transform.position;
        ObjectPoolManager.DestroyPooled(gameObject);

        if (explosionEffect != null)
        {
            ObjectPoolManager.InstantiatePooled(explosionEffect, pos, Quaternion.identity);
        }
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        if (explodeOnImpact && LayerMaskUtility.Contains(explodeOnImpactLayers, collisionInfo.collider.gameObject.layer))
        {
            ObjectPoolManager.InstantiatePooled(directHitCallout, transform.position, Quaternion.identity);
            Explode();
        }

        if (audio != null && bounceSound != null)
        {
            audio.PlayOneShot(bounceSound);
        }
    }
}

/*
 * Ballistic round that moves itself along a parabolic arc in each physics step. Rounds fired at a
 * target that has predictPositionOnShoot set home on its latest position and explode on arrival.
 * Other rounds follow their launch velocity plus the arc. Every round explodes after 30 seconds
 * alive.
 */
using UnityEngine;

public class GrenadeRound : Ballistic {

    public GrenadeRound() : base() { }

    private Vector3 lastKnownShootablePosition = Vector3.zero;
    private float arcHeight;
    public float arcHeightFactor = 1.0f;
    private float maxLifeTime = 30.0f;
    private float lifeTime;
    private bool predictPositionOnShoot = false;

    protected override void LaunchSpecific(Vector3 target, int newSprayId, PlayerGun.WeaponType newWeaponType)
    {
        lifeTime = maxLifeTime;

        // Compute arc height
        arcHeight = arcHeightFactor * (1.0f - Mathf.Abs(velocity.normalized.y)) * flightTime;

        if (shootableTarget != null)
        {
            predictPositionOnShoot = shootableTarget.predictPositionOnShoot;
        }
        else
        {
            predictPositionOnShoot = false;
        }

        UpdateSeekableVariables();
    }

    void UpdateSeekableVariables()
    {
        if (shootableTarget == null) return;

        lastKnownShootablePosition = shootableTarget.transform.position;
    }

    void FixedUpdate()
    {
        if (launched)
        {
            UpdateSeekableVariables();

            // Switches to the full collision layer once, fullCollisionBufferTime seconds before
            // the planned landing.
            if (!fullCollisionOn && launchTime + flightTime - fullCollisionBufferTime < Time.time)
            {
                gameObject.layer = fullCollisionLayer;
                fullCollisionOn = true;
            }

            float timeAlive = Time.time - launchTime;

            float normalisedTime = timeAlive / flightTime;
            // quadT runs from -1 to 1 over the flight, so 1 - quadT² is 0 at launch, 1 at the
            // midpoint and 0 at landing. For example, normalisedTime 0.25 gives quadT -0.5 and 75%
            // of arcHeight.
            float quadT = 2.0f * normalisedTime - 1.0f;

            if (predictPositionOnShoot)
            {
                if (quadT > 1.0f)
                {
                    quadT = 1.0f;
                }

                Vector3 heightOffset = new Vector3(0.0f, (1.0f - quadT * quadT) * arcHeight, 0.0f);

                // Lerps toward the target's current position, so the path bends after a moving
                // target, and it explodes with zero delay once normalised time reaches 1.
                rigidbody.MovePosition(Vector3.Lerp(launchPosition, lastKnownShootablePosition, normalisedTime) + heightOffset);

                if (normalisedTime >= 1.0f)
                {
                    collider.enabled = false;
                    Explode().InitiateExplosion(0.0f);
                }
            }
            else
            {
                // Past landing time the clamp keeps the height offset at zero, and the round
                // carries on in a straight line along velocity.
                quadT = Mathf.Min(quadT, 1.0f);
                Vector3 heightOffset = new Vector3(0.0f, (1.0f - quadT * quadT) * arcHeight, 0.0f);
                rigidbody.MovePosition(launchPosition + velocity * timeAlive + heightOffset);
            }

            // Scaled-time safety limit that starts at maxLifeTime on each launch.
            lifeTime -= Time.deltaTime;

            if (lifeTime < 0.0f)
            {
                Explode();
            }
        }
    }
}

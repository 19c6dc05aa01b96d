/*
 * Coroutines that move a Transform to a target pose over a given duration, one step per frame.
 * Each method takes a snapshot of the starting pose and advances a fraction from 0 to 1 by frame
 * time divided by duration. It then interpolates from that fixed start to the target. Nothing
 * moves until the enumerator is iterated, for example by StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public static class BlendPosition {

    public static IEnumerator BlendNodeToTargetLocalPosition(Transform subject, Vector3 targetPositon, float time)
    {

        // A zero or negative duration snaps to the target at once and ends without yielding, which
        // also avoids dividing by zero in 1f / time.
        if (time <= 0)
        {
            subject.localPosition = targetPositon;
        }
        else
        {

            // The start is captured once, so the blend is linear from a fixed origin rather than
            // easing toward the target.
            Vector3 startPosition = subject.localPosition;

            float scale = 0f;
            float timeScale = 1f / time;

            do
            {

                // With time 0.5, timeScale is 2, so at 60 fps each frame adds about 0.033 and the
                // blend takes about 30 frames.
                scale += Time.deltaTime * timeScale;
                // The clamp stops a long frame from overshooting the target and lets the loop end
                // exactly at 1.
                scale = Mathf.Clamp(scale, 0f, 1f);

                subject.localPosition = Vector3.Lerp(startPosition, targetPositon, scale);

                // The target is assigned before the final yield, so the last frame lands exactly
                // on it.
                yield return null;

            } while (scale < 1f);
        }
    }

    public static IEnumerator BlendNodeToTargetLocal(Transform subject, Vector3 targetPositon, Quaternion targetRotation, float time)
    {

        if (time <= 0)
        {
            subject.localPosition = targetPositon;
            subject.localRotation = targetRotation;
        }
        else
        {

            Vector3 startPosition = subject.localPosition;
            Quaternion startRotation = subject.localRotation;

            float scale = 0f;
            float timeScale = 1f / time;

            do
            {

                scale += Time.deltaTime * timeScale;
                scale = Mathf.Clamp(scale, 0f, 1f);

                subject.localPosition = Vector3.Lerp(startPosition, targetPositon, scale);
                // Rotation uses the same fraction as position, so both arrive together.
                subject.localRotation = Quaternion.Slerp(startRotation, targetRotation, scale);

                yield return null;

            } while (scale < 1f);
        }
    }

    public static IEnumerator BlendNodeToTargetWorld(Transform subject, Vector3 targetPositon, Quaternion targetRotation, float time)
    {

        if (time <= 0)
        {
            subject.position = targetPositon;
            subject.rotation = targetRotation;
        }
        else
        {

            // This variant reads and writes world-space position and rotation instead of local
            // values.
            Vector3 startPosition = subject.position;
            Quaternion startRotation = subject.rotation;

            float scale = 0f;
            float timeScale = 1f / time;

            do
            {

                scale += Time.deltaTime * timeScale;
                scale = Mathf.Clamp(scale, 0f, 1f);

                subject.position = Vector3.Lerp(startPosition, targetPositon, scale);
                subject.rotation = Quaternion.Slerp(startRotation, targetRotation, scale);

                yield return null;

            } while (scale < 1f);
        }
    }
}

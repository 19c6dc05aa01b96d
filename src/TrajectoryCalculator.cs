/*
 * Ballistic helpers under Physics.gravity. One solves the launch velocity that reaches a target in
 * a given flight time. The other samples positions along such a path.
 */
using UnityEngine;

public class TrajectoryCalculator : MonoBehaviour {

    public static Vector3 GetLaunchVelocity(Vector3 launchLocation, Vector3 target, float flightTime)
    {
        // target - start = 1/2 * gravity * flightTime^2 + v * flightTime
        Vector3 delta = target - launchLocation;

        if(flightTime <= 0)
        {
            Debug.LogError("TrajectoryCalculator::GetLaunchVelocity() flightTime is <= 0");
            // On a non-positive flight time it returns the raw displacement, not a velocity.
            return delta;
        }

        // return velocity vector needed to reach target from launch point
        return (delta / flightTime) - (Physics.gravity * flightTime * 0.5f);
    }

    public static void GetPointsOnTrajectory(Vector3 launchVelocity, float flightTime, ref Vector3[] points)
    {
        if (points.Length < 2)
        {
            Debug.LogError("TrajectoryCalculator::GetPointsOnTrajectory() points.Length must be at least 2");
            return;
        }

        float time = 0;
        int numPointsToGet = points.Length;

        // N points span time 0 to flightTime inclusive, so there are N-1 intervals; 5 points over
        // 2 seconds gives 0.5-second steps.
        float timeIncrement = flightTime / (numPointsToGet - 1);

        Vector3 gravity = Physics.gravity;

        for (int i = 0; i < points.Length; ++i)
        {
            // Points are offsets from the launch point; add the launch location to get world
            // positions.
            points[i] = (launchVelocity * time) + (gravity * time * time * 0.5f);
            time += timeIncrement;
        }
    }

}

// Stand-in for the Unity engine: Physics, ray queries against the scene's colliders (no simulation).
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0.0f, -9.81f, 0.0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Cast(new Ray(origin, direction), 0.0f, out hit, distance, layerMask);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray, radius, out hitInfo, distance, layerMask);
		}

		// The colliders in the mask's layers whose bounds come within the radius of the position.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider collider in Colliders(layerMask))
			{
				Bounds bounds = collider.bounds;
				Vector3 closest = Vector3.Max(bounds.min, Vector3.Min(bounds.max, position));
				if ((closest - position).sqrMagnitude <= radius * radius)
				{
					found.Add(collider);
				}
			}
			return found.ToArray();
		}

		// The enabled colliders on active scene objects in the mask's layers.
		private static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
				{
					foreach (Collider collider in go.GetComponents<Collider>())
					{
						if (collider.enabled)
						{
							yield return collider;
						}
					}
				}
			}
		}

		// The nearest collider in the mask's layers whose bounds, grown by the radius, the ray meets within the distance.
		private static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider collider in Colliders(layerMask))
			{
				Bounds bounds = collider.bounds;
				bounds.Expand(radius * 2.0f);
				float hitDistance;
				if (bounds.IntersectRay(ray, out hitDistance) && hitDistance <= distance && (!found || hitDistance < hitInfo.distance))
				{
					found = true;
					hitInfo.distance = Mathf.Max(hitDistance, 0.0f);
					hitInfo.point = ray.GetPoint(hitInfo.distance);
					hitInfo.collider = collider;
				}
			}
			return found;
		}
	}
}

// Stand-in for the Unity engine: colliders as boxes for ray queries, and the collision data the scripts receive (no simulation).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			float hitDistance;
			hitInfo = new RaycastHit();
			if (enabled && gameObject.activeInHierarchy && bounds.IntersectRay(ray, out hitDistance) && hitDistance <= distance)
			{
				hitInfo.distance = Mathf.Max(hitDistance, 0.0f);
				hitInfo.point = ray.GetPoint(hitInfo.distance);
				hitInfo.collider = this;
				return true;
			}
			return false;
		}
	}

	// A box collider: its world bounds enclose the box of the given center and size in the object's space.
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Matrix4x4 toWorld = transform.localToWorldMatrix;
				Bounds result = new Bounds(toWorld.MultiplyPoint3x4(center), Vector3.zero);
				for (int corner = 0; corner < 8; corner++)
				{
					Vector3 offset = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, (corner & 4) == 0 ? -0.5f : 0.5f);
					result.Encapsulate(toWorld.MultiplyPoint3x4(center + Vector3.Scale(offset, size)));
				}
				return result;
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
	}
}

// Stand-in for the Unity engine: Rigidbody, a point body of mass 1 that integrates gravity, drag and velocity at each fixed step.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		[NonSerialized] public Vector3 velocity;
		[NonSerialized] public Vector3 angularVelocity;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
				case ForceMode.Acceleration:
					velocity += force * Time.fixedDeltaTime;
					break;
				case ForceMode.Impulse:
				case ForceMode.VelocityChange:
					velocity += force;
					break;
			}
		}

		// The rotation is not integrated: angularVelocity only decays with angularDrag.
		internal override void FixedTick(float fixedDeltaTime)
		{
			if (isKinematic)
			{
				return;
			}
			if (useGravity)
			{
				velocity += Physics.gravity * fixedDeltaTime;
			}
			velocity *= Math.Max(0.0f, 1.0f - drag * fixedDeltaTime);
			angularVelocity *= Math.Max(0.0f, 1.0f - angularDrag * fixedDeltaTime);
			transform.position += velocity * fixedDeltaTime;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

public static class GameObjectExtensions
{
	/// <summary>
	/// Walks up the parents and returns the nearest match, or null at the root. Only the first call
	/// honours searchSelf, because each parent is searched including itself.
	/// </summary>
	public static T GetComponentInParents<T>(this GameObject gameObject, bool searchSelf = true) where T : Component
	{
		T component = null;
		
		if (searchSelf)
		{
			component = gameObject.GetComponent<T>();
			if (component != null) return component;
		}
		
		if (gameObject.transform.parent != null)
		{
			return GameObjectExtensions.GetComponentInParents<T>(gameObject.transform.parent.gameObject);
		}
		return null;
	}
	
	/// <summary>
	/// Result is ordered from this object up to the root. Recursion allocates one array per level.
	/// </summary>
	public static T[] GetComponentsInParents<T>(this GameObject gameObject) where T : Component
	{
		List<T> components = new List<T>();
		
		T component = gameObject.GetComponent<T>();
		if (component != null) components.Add(component);
		
		if (gameObject.transform.parent != null)
		{
			T[] parentComponents = GameObjectExtensions.GetComponentsInParents<T>(gameObject.transform.parent.gameObject);
			
			if (parentComponents != null && parentComponents.Length > 0)
				components.AddRange(parentComponents);
		}

		return components.ToArray();
	}
	
	/// <summary>
	/// Sets the layer on a game object and all its children (which in turn, apply it to their children if it applies...).
	/// </summary>
	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		// Recursion depth equals the hierarchy depth.
		SetLayerRecursively(gameObject.transform, layer);
	}
	
	/// <summary>
	/// Sets the layer on a transform game object and all its children (which in turn, apply it to their children if it applies...).
	/// </summary>
	public static void SetLayerRecursively(Transform transform, int layer)
	{
		transform.gameObject.layer = layer;
		for (int i = 0; i < transform.childCount; i++)
		{
			SetLayerRecursively(transform.GetChild(i), layer);
		}
	}
	
	/// <summary>
	/// Executes GameObject.SetActiveRecursively BUT without the memory allocations.
	/// Since SetActiveRecursively uses a GetComponentsInChildren it allocates memory equal to the
	/// memory usage of the object, so this is what you need if you want to optimise for GC.
	/// </summary>
	public static void SetActiveRecursivelyNoAlloc(this GameObject gameObject, bool active)
	{
		SetActiveRecursivelyNoAlloc(gameObject.transform, active);
	}
	
	/// <summary>
	/// Executes GameObject.SetActiveRecursively BUT without the memory allocations.
	/// Since SetActiveRecursively uses a GetComponentsInChildren it allocates memory equal to the
	/// memory usage of the object, so this is what you need if you want to optimise for GC.
	/// </summary>
	public static void SetActiveRecursivelyNoAlloc(Transform transform, bool active)
	{
		// The parent is set before its children. When deactivating, the children are therefore
		// already inactive in the hierarchy as they are switched off.
		transform.gameObject.SetActive(active);
		for (int i = 0; i < transform.childCount; i++)
		{
			SetActiveRecursivelyNoAlloc(transform.GetChild(i), active);
		}
	}
	
	public static Mesh Clone(this Mesh otherMesh)
	{
		// Copies only the listed channels. Normals, tangents and submeshes are not carried over.
		Mesh mesh = new Mesh();
		mesh.vertices = otherMesh.vertices;
		mesh.triangles = otherMesh.triangles;
		mesh.colors = otherMesh.colors;
		mesh.uv = otherMesh.uv;
		mesh.uv2 = otherMesh.uv2;
		mesh.uv2 = otherMesh.uv2;
		mesh.bindposes = otherMesh.bindposes;
		mesh.boneWeights = otherMesh.boneWeights;
		return mesh;
	}
	
	public static void CenterObjectOnChildrensAverage(this GameObject gameObject)
	{
		if (gameObject == null)
		{
			return;
		}
		
		if (gameObject.transform.childCount == 0)
		{
			return;
		}
		
		// Starts the bounds at the extreme int values, converted to float, so that the first child
		// replaces both min and max.
		Vector3 min = Vector3.one * int.MaxValue;
		Vector3 max = Vector3.one * int.MinValue;
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			min = Vector3.Min(min, gameObject.transform.GetChild(i).transform.position);
			max = Vector3.Max(max, gameObject.transform.GetChild(i).transform.position);
		}
		
		// Centre of the children's bounding box, not their mean. For example, children at x 0, 2
		// and 10 give 5.
		Vector3 center = (min + max) * 0.5f;
		Vector3 localCenterOffset = center - gameObject.transform.position;
		// Moving the parent drags its children with it. The offset is then subtracted from their
		// local positions to put them back in place in the world. This only matches when the
		// parent has no rotation and unit scale.
		gameObject.transform.position = center;
		
		for (int i = 0; i < gameObject.transform.childCount; i++) {
			Transform child = gameObject.transform.GetChild(i);
			child.localPosition = child.localPosition - localCenterOffset;
		}
	}
	
	public static float Duration(this AnimationCurve curve)
	{
		// An empty curve has no last key, so it is given zero length.
		if(curve.length == 0) return 0.0f;
		return curve.keys[curve.length-1].time;
	}
	
	/// <summary>
	/// Calculates the bounds of a game object from the enabled renderers (and optionally colliders)
	/// of its active children, grown by the buffer zone on every side.
	/// </summary>
	public static Bounds CalculateBounds(this GameObject instance, Space space = Space.World, Vector3 bufferZone = default(Vector3), bool includeColliders = true, bool includeDisabledLayer = true)
	{
		// Returns -1 when no layer is named Disabled. No object has that layer, so nothing is then
		// excluded by the layer test.
		int disabledLayer = LayerMask.NameToLayer("Disabled");
		Vector3 min = Vector3.one * float.MaxValue;
		Vector3 max = Vector3.one * float.MinValue;
		bool foundAny = false;
		Renderer[] renderers = instance.GetComponentsInChildren<Renderer>();
		Collider[] colliders = instance.GetComponentsInChildren<Collider>();
		
		for (int i = 0; i < renderers.Length; i++)
		{
			// activeSelf checks only the object's own flag. A child under an inactive parent still
			// counts.
			if (!renderers[i].enabled || !renderers[i].gameObject.activeSelf) continue;
			if (!includeDisabledLayer && renderers[i].gameObject.layer == disabledLayer) continue;
			
			foundAny = true;
			min = Vector3.Min(min, renderers[i].bounds.min);
			max = Vector3.Max(max, renderers[i].bounds.max);
		}
		
		if (includeColliders)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				if (!colliders[i].enabled || !colliders[i].gameObject.activeSelf) continue;
				if (!includeDisabledLayer && colliders[i].gameObject.layer == disabledLayer) continue;
				
				foundAny = true;
				min = Vector3.Min(min, colliders[i].bounds.min);
				max = Vector3.Max(max, colliders[i].bounds.max);
			}
		}
		
		// With no contributor the result is a zero-size box at the object's position, plus the
		// buffer.
		if (!foundAny)
		{
			min = max = instance.transform.position;
		}
		
		Vector3 offset = Vector3.zero;
		if (space == Space.Self)
		{
			offset = -instance.transform.position;
			// Axes with zero scale are left at zero rather than divided by, so those axes
			// collapse.
			Vector3 inverseScale = instance.transform.lossyScale;
			if (inverseScale.x != 0f) inverseScale.x = 1f / inverseScale.x;
			if (inverseScale.y != 0f) inverseScale.y = 1f / inverseScale.y;
			if (inverseScale.z != 0f) inverseScale.z = 1f / inverseScale.z;
			// The position offset is scaled too, and rotation is ignored. For example, position
			// x 10 and scale 2 turn world min x 12 into 6 - 5 = 1.
			min = Vector3.Scale(min, inverseScale);
			max = Vector3.Scale(max, inverseScale);
			offset = Vector3.Scale(offset, inverseScale);
		}
		
		min = min - bufferZone + offset;
		max = max + bufferZone + offset;
		return new Bounds((max + min) * 0.5f, max - min);
	}
}

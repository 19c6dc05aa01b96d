/*
 * Moves a target transform, by default this object's own, toward the average position of a set of
 * follow objects, axis by axis. It keeps the offset measured at Start, can clamp the result to a
 * box around the target's parent, and can blend toward it by a smoothing weight. Follow objects
 * come from the inspector or are looked up by tag after post-load, and in edit mode in Update. In
 * play mode followWhen picks which of Update, FixedUpdate or LateUpdate calls Follow. In edit mode
 * Update follows on every call when executeInEditMode is set, whatever followWhen is.
 */
using UnityEngine;

/// <summary>
/// This lets Unity call Update and LateUpdate in the editor, where executeInEditMode then decides
/// whether they follow.
/// </summary>
[ExecuteInEditMode()]
public class FollowXYZs : MonoBehaviour
{
	public bool x = true;
	public bool y = true;
	public bool z = true;
	public bool useOffset = true;
	public Transform target;
	public GameObject[] followObjects;
	public string followObjectTag;
	public string followObjectName;
	public bool smoothFollow;
	public float smoothingWeight;
	public bool executeInGameMode = true;
	public bool executeInEditMode;
	public bool useMinMax;
	public bool debugFollowXYZ;
	
	public Vector3 minVector = Vector3.zero;
	public Vector3 maxVector = Vector3.zero;
	public FollowWhen followWhen = FollowWhen.FixedUpdate;
	
	/// <summary>
	/// Stays zero unless Start found follow objects. With useOffset set, it keeps the target at its
	/// starting distance from the average.
	/// </summary>
	private Vector3 offset;
	public Vector3 Offset
	{
		get { return this.offset; }
		set { this.offset = value; }
	}
	
	/// <summary>
	/// Forces one unsmoothed follow on the given axes, whatever followWhen is, then restores the
	/// previous axis and smoothing flags.
	/// </summary>
	public void ResetPosition(bool setx, bool sety, bool setz) //WARNING: doesn't work all the time
	{
		bool oldSmoothFollow = this.smoothFollow;
		bool oldX = x;
		bool oldY = y;
		bool oldZ = z;
		
		x = setx;
		y = sety;
		z = setz;
		smoothFollow = false;
		
		// With no arguments this resolves to the private Follow that moves the target, not the
		// three-argument overload that only sets flags.
		this.Follow();
		smoothFollow = oldSmoothFollow;
		x = oldX;
		y = oldY;
		z = oldZ;
	}
	
	public void UseOffset(bool useOffset)
	{
		this.useOffset = useOffset;
	}
	
	public void SmoothFollowWeight(float followWeight)
	{
		smoothingWeight = followWeight;
	}
	
	public void SmoothFollow(bool follow)
	{
		smoothFollow = follow;
	}
	
	public void FollowX(bool follow)
	{
		x = follow;
	}
	
	public void FollowY(bool follow)
	{
		y = follow;
	}
	
	public void FollowZ(bool follow)
	{
		z = follow;
	}
	
	public void Follow(bool followX, bool followY, bool followZ)
	{
		x = followX;
		y = followY;
		z = followZ;
	}
	
	private void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	private void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		if (this.target == null)
		{
			target = gameObject.transform;
		}
		
		// The tag lookup runs only when no objects are assigned, so inspector entries take
		// precedence. FindGameObjectsWithTag throws UnityException for an undefined tag, which is
		// logged here.
		if (followObjectTag != string.Empty && (followObjects == null || followObjects.Length == 0))
		{
			try
			{
				this.followObjects = GameObject.FindGameObjectsWithTag(followObjectTag);
			}
			catch (UnityException)
			{
				Debug.LogError(GetType().Name+".Awake(): followObjectTag " + followObjectTag + " does not exist.");
			}
		}
		
		if (debugFollowXYZ && followObjects != null)
		{
			for (int i = 0; i < followObjects.Length; i++)
			{
				GameObject go = followObjects[i];
				// Warns only for an object that matches neither the tag nor the name.
				if (go.gameObject.tag != followObjectTag && go.name != followObjectName)
				Debug.LogWarning(GetType().Name+".Awake(): followObjectTag or followObjectName do not match " + go.name + ".");
			}
		}
	}
	
	private void Start()
	{   
		// Start keeps running after this, and the Update call below then returns early because
		// executeInGameMode is false.
		if (!executeInGameMode)
		{
			this.enabled = false;
		}
		
		// The offset is measured only once, here. With no follow objects at this point, the offset
		// stays zero and smoothingWeight is left unclamped.
		if (this.followObjects == null || this.followObjects.Length == 0)
		{
			return;
		}
		
		offset = target.position - GetAveragePosition();
		
		// Clamped to the range 0 to 1 so that smoothing moves part of the way: with 0.25 and a gap
		// of 4 units, one call moves the target 1 unit.
		smoothingWeight = Mathf.Clamp(smoothingWeight, 0, 1);
		// This applies the first follow at once, but in play mode only when followWhen is Update.
		this.Update();
	}
	
	public Vector3 GetAveragePosition()
	{
		if (this.followObjects == null || this.followObjects.Length == 0)
		{
			return Vector3.zero;
		}
		
		Vector3 avaragePosition = Vector3.zero;
		int count = 0;
		for (int i = 0; i < followObjects.Length; i++)
		{
			GameObject go = followObjects[i];
			if (go != null)
			{
				avaragePosition += go.transform.position;
				count++;
			}
		}
		// Null or destroyed entries are left out of the average; with none left it is the origin.
		avaragePosition /= Mathf.Max(count, 1);
		return avaragePosition;
	}

	private void FixedUpdate()
	{
		if (followWhen != FollowWhen.FixedUpdate)
		{
			return;
		}
		// FixedUpdate never follows in edit mode.
		if (!executeInGameMode || !Application.isPlaying)
		{
			return;
		}
		
		this.Follow();
	}
	
	private void Follow()
	{
		if (this.followObjects == null || this.followObjects.Length == 0)
		{
			return;
		}
		
		Vector3 newPosition = target.position;
		Vector3 followPosition = GetAveragePosition();
		
		if (x)
		{
			float followX = followPosition.x;
			if (useOffset)
			{
				followX += offset.x;
			}
			
			newPosition.x = followX;
		}
		if (y)
		{
			float followY = followPosition.y;
			if (useOffset)
			{
				followY += offset.y;
			}
			
			newPosition.y = followY;
		}
		if (z)
		{
			float followZ = followPosition.z;
			if (useOffset)
			{
				followZ += offset.z;
			}
			
			newPosition.z = followZ;
		}
		
		if (useMinMax)
		{
			Vector3 parentPos = Vector3.zero;
			if (target.parent != null)
			{
				parentPos = target.parent.position;
			}
			
			// The bounds are offsets from the parent's world position, or from the origin when
			// there is no parent. Axes that are not followed are clamped as well.
			newPosition.x = Mathf.Clamp(newPosition.x, parentPos.x + minVector.x, parentPos.x + maxVector.x);
			newPosition.y = Mathf.Clamp(newPosition.y, parentPos.y + minVector.y, parentPos.y + maxVector.y);
			newPosition.z = Mathf.Clamp(newPosition.z, parentPos.z + minVector.z, parentPos.z + maxVector.z);
		}
		
		if (smoothFollow)
		{
			// Each call closes a smoothingWeight share of the remaining gap, so 0 never moves the
			// target and 1 jumps straight to the goal.
			newPosition = target.position + (newPosition - target.position) * smoothingWeight;
		}
		
		target.position = newPosition;
	}
	
	private void Update()
	{	
		// In edit mode the target and the tag lookup are set up here, as OnPostLoad does, before
		// Follow runs.
		if (executeInEditMode && !Application.isPlaying)
		{
			if (this.target == null)
			{
				target = gameObject.transform;
			}
			
			if (followObjectTag != string.Empty && (followObjects == null || followObjects.Length == 0))
			{
				try
				{
					this.followObjects = GameObject.FindGameObjectsWithTag(followObjectTag);
				}
				catch (UnityException)
				{
					Debug.LogError(GetType().Name+".Update(): followObjectTag " + followObjectTag + " does not exist.");
				}
			}
		}
		else
		{
			if (!executeInGameMode || !Application.isPlaying || followWhen != FollowWhen.Update)
			{
				return;
			}
		}
		
		if (!executeInEditMode && !Application.isPlaying)
		{
			return;
		}

		this.Follow();
	}
	
	private void LateUpdate()
	{
		// In edit mode this follows only when executeInEditMode is set, as Update does.
		if (!executeInGameMode || followWhen != FollowWhen.LateUpdate || (!executeInEditMode && !Application.isPlaying))
		{
			return;
		}
		
		this.Follow();
	}
	
	public enum FollowWhen
	{
		Update = 0,
		FixedUpdate = 1,
		LateUpdate = 2,
	}
}

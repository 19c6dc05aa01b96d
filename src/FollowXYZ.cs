/*
 * Moves the target transform to the follow object's position on each enabled axis, optionally
 * adding an offset captured in Start and easing with SmoothDamp. SetFollowObject finds the follow
 * object on post-load and on each edit-mode Update, from the assigned reference, a tag or a name.
 * followWhen picks which callback drives Follow: Update, FixedUpdate, LateUpdate, OnEnable, or
 * LateFixedUpdate. In LateFixedUpdate mode, LateUpdate replays one Follow for each physics step
 * counted since the previous frame. attachOnAwake and attachOnStart instead parent the target to
 * the follow object and switch the component off.
 */
using System;
using UnityEngine;

#pragma warning disable 618
#pragma warning disable 168
#pragma warning disable 219


[ExecuteInEditMode]
public class FollowXYZ : MonoBehaviour
{			
	public bool x = true;//follow target x position
	public bool y = true;//follow target y position
	public bool z = true;//follow target z position
		
	public bool useOffset = true;//align follow object center with this objects center
	public Vector3 Offset
	{
		get 
		{ 
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	/// <summary>
	/// The position Follow aims for on this call; unfollowed axes hold the target's current value.
	/// </summary>
	private Vector3 targetPosition = Vector3.zero;
	/// <summary>
	/// Velocity carried between SmoothDamp calls; without smoothing it holds the displacement of
	/// the last step.
	/// </summary>
	private Vector3 velocity = Vector3.zero;	
	private Vector3 offset;

	public Transform 	target;			//object that we are moving
	public Transform	followObject;	//transform to follow
	public String		followObjectTag;	//tag of object to follow
	public String		followObjectName;	//name of object to follow
	public Transform	searchRoot;	//search this transform for an object with the name followObjectName

	public bool		smoothFollow		= false;	//smooth follow the target
	public float	smoothingWeight		= 0.0f;	//smoothing multiplier for following
	public bool		localSpace			= false;	//follow in local space or not
	public bool		executeInEditMode	= false;	//execute in edit mode
	public bool		executeInGameMode	= true;		//execute in game mode

	public bool attachOnAwake 					= false;
	public bool attachOnStart						= false;
	public bool debugFollowXYZ 					= false;

	public enum FollowWhen
	{
		Update,
		FixedUpdate,
		LateUpdate,
		LateFixedUpdate,
		OnEnable
	};
	public FollowWhen followWhen = FollowWhen.FixedUpdate;

	/// <summary>
	/// Physics steps since the last LateUpdate; it is reset only in LateFixedUpdate mode.
	/// </summary>
	private int lateFixedUpdate = 0;
	
	/// <summary>
	/// Snaps once on the given axes with smoothing off, then restores the saved flags. For example,
	/// (true, false, true) moves x and z straight to the follow object and leaves y alone.
	/// </summary>
	public void ResetPosition(bool setx, bool sety, bool setz)
	{
		bool oldSmoothFollow	= smoothFollow;
		bool oldX				= x;
		bool oldY				= y;
		bool oldZ				= z;
		
		x 				= setx;
		y 				= sety;
		z 				= setz;
		smoothFollow 	= false;
		
		Follow();
		
		smoothFollow 	= oldSmoothFollow;
		x 				= oldX;
		y 				= oldY;
		z 				= oldZ;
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

	public void DontFollowY()
	{
		FollowY(false);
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

	public void SetFollowObject()
	{
		if(executeInEditMode == false && Application.isEditor == true && Application.isPlaying == false)
		{
			return;
		}

		// Tag first, then name, each only while followObject is still null, so this method never
		// replaces an assigned reference.
		if (followObjectTag != string.Empty && followObject == null)
		{			
			try
			{
				GameObject goFollow = CachedUniqueTagObjectMap.GetObject(followObjectTag);
				if(goFollow != null)
				{
					followObject = goFollow.transform;
				}
			}
			catch (UnityException e)
			{
				Debug.LogError(GetType().Name + ".Start(): followObjectTag " + followObjectTag + " does not exist.");
			}
		}
		if (followObjectName != string.Empty && followObject == null)
		{	
			if(searchRoot != null)
			{
				followObject = searchRoot.FindChildRecursive(followObjectName);
			}
			else
			{
				GameObject goFollow = GameObject.Find(followObjectName);
				if (goFollow != null)
				{
					followObject = goFollow.transform;
				}
			}
		}
	}

	void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
		
	public void OnPostLoad()
	{
		if(target == null) 
		{
			target = transform;
		}

		SetFollowObject();
			
		if (debugFollowXYZ && followObject != null && followObject.gameObject.tag != followObjectTag && followObject.name != followObjectName)
		{
			Debug.LogWarning(GetType().Name + ".Start(): followObjectTag or followObjectName do not match " + followObject.name + ".");
		}

		// Attaching happens only in play. The message reaches this object's components before the
		// reparenting, and disabling stops all later following. Setting parent keeps the world
		// position.
		if(Application.isPlaying == true && followObject != null && attachOnAwake == true)
		{
			SendMessage("OnFollowXYZAttach", SendMessageOptions.DontRequireReceiver);
			
			target.parent	= followObject;	
			enabled			= false;
		}
	}

	void Start()
	{
		if(executeInGameMode == false && Application.isPlaying == true)
		{
			enabled = false;
		}

		if(followObject == null)
		{
			return;
		}
		
		if(Application.isPlaying == true && attachOnStart == true)
		{
			target.parent = followObject;		
			// Without an offset, the target sits at the follow object's origin with no local
			// rotation.
			if(useOffset == false)
			{
				target.localPosition 	= Vector3.zero;
				target.localRotation 	= Quaternion.identity;
			}
			
			enabled = false;
		}
		else
		{
			targetPosition = target.position;			
			CalculateOffset();
			
			// Clamping keeps the SmoothDamp smooth time between 0 and 1 seconds.
			smoothingWeight = Mathf.Clamp(smoothingWeight, 0.0f, 1.0f);
			
			// Applies the first follow at once, though Update only calls Follow in Update mode or
			// in the editor.
			Update();
		}
	}

	void OnEnable ()
	{
		if(followWhen != FollowWhen.OnEnable)
		{
			return;
		}

		if(executeInGameMode == false || Application.isPlaying == false)
		{
			return;
		}
		
		Follow();
	}
	
	public void CalculateOffset()
	{
		// Both transforms must be set. For example, target (2, 5, 0) and follow (0, 1, 0) give (2,
		// 4, 0).
		offset = target.position - followObject.position;		
	}		

	void FixedUpdate()  
	{
		// Counted on every physics step, whatever followWhen is, so LateUpdate knows how many
		// steps to replay.
		lateFixedUpdate++;

		if(followWhen != FollowWhen.FixedUpdate)
		{
			return;
		}
		
		if(executeInGameMode == false || Application.isPlaying == false)
		{
			return;
		}
		
		Follow();
	}
	
	public void Follow()
	{
		if(followObject == null || target == null)
		{
			return;
		}
		
		Vector3 currentPosition = localSpace ? target.localPosition : target.position;
		
		Vector3 followObjectPosition;
		// In local space the follow position is its world offset from its parent, without rotation
		// or scale. For example, a follow object at (10, 0, 0) under a parent at (8, 0, 0) gives
		// (2, 0, 0).
		if (localSpace && followObject.parent != null)
		{
			followObjectPosition = followObject.position - followObject.parent.position;
		}
		else
		{
			followObjectPosition = followObject.position;
		}
		
		float x_ = currentPosition.x;
		if(x == true)
		{
			x_ = followObjectPosition.x;
			if(useOffset == true)
			{
				x_ += offset.x;
			}
		}
		targetPosition.x = x_;
		
		float y_ = currentPosition.y;
		if(y == true)
		{
			y_ = followObjectPosition.y;
			if(useOffset == true)
			{
				y_ += offset.y;
			}
		}
		targetPosition.y = y_;
		
		float z_ = currentPosition.z;
		if(z == true)
		{
			z_ = followObjectPosition.z;
			if(useOffset == true)
			{
				z_ += offset.z;
			}
		}
		targetPosition.z = z_;					
		
		Vector3 newTargetPosition = targetPosition;
		// smoothingWeight is the smooth time, and the maximum speed is unbounded.
		if(smoothFollow == true)
		{
			// With LateFixedUpdate each call stands for one physics step, so it smooths over that step.
			newTargetPosition = Vector3.SmoothDamp(currentPosition, targetPosition, ref velocity, smoothingWeight, float.PositiveInfinity, followWhen == FollowWhen.LateFixedUpdate ? Time.fixedDeltaTime : Time.deltaTime);
		}
		else
		{
			velocity = newTargetPosition - currentPosition;
		}
		if(localSpace == true)
		{
			target.localPosition = newTargetPosition;
		}
		else
		{
			target.position 	= newTargetPosition;
		}
	}
	
	void Update()
	{
		// In the editor with executeInEditMode set, the lookup and Follow run every frame
		// regardless of followWhen; in play, only Update mode follows here.
		if(executeInEditMode == true && Application.isPlaying == false)
		{
			if(target == null) 
			{
				target = transform;
			}
			
			SetFollowObject();
		}
		else if(executeInGameMode == false || Application.isPlaying == false || followWhen != FollowWhen.Update)
		{
			return;
		}
		
		if(executeInEditMode == false && Application.isPlaying == false)
		{
			return;
		}
		
		Follow();
	}

	void LateUpdate() 
	{
		if(executeInGameMode == false || (followWhen != FollowWhen.LateUpdate && followWhen != FollowWhen.LateFixedUpdate))
		{
			return;
		}

		if(executeInEditMode == false && Application.isPlaying == false)
		{
			return;
		}

		if(followWhen == FollowWhen.LateFixedUpdate)
		{
			// For example, two physics steps since the last frame give two Follow calls, each
			// smoothed over fixedDeltaTime. With no steps, the target does not move this frame.
			for(int i = 0; i < lateFixedUpdate; i++)
			{
				Follow();
			}
			lateFixedUpdate = 0;
		}
		else
		{
			Follow();
		}
	}
}

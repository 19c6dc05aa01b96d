/*
 * Makes the target transform copy the follow object's world rotation on each enabled axis, and
 * keeps its own Euler value on the other axes. The follow object is found once loading finishes,
 * in OnPostLoad. It comes from the assigned reference, else by tag through
 * CachedUniqueTagObjectMap, else by name under searchRoot or in the whole scene. Start records the
 * Euler difference between the two, and useOffset adds it. During play LateUpdate applies the
 * rotation; outside play, Update looks up the follow object and applies the rotation every frame
 * when executeInEditMode is set.
 */
using System;
using UnityEngine;

#pragma warning disable 618
#pragma warning disable 168
#pragma warning disable 219


[ExecuteInEditMode]
public class FollowRotationXYZ : MonoBehaviour
{		
	public bool x = true;//follow target x rotation
	public bool y = true;//follow target y rotation
	public bool z = true;//follow target z rotation

	/// <summary>
	/// Per-axis Euler difference, target minus follow object, captured in Start. For example,
	/// target y 90 and follow y 30 give 60, so a later follow y of 45 puts the target at 105.
	/// </summary>
	private Vector3 offset;				

	public Transform target;			
	public Transform	followObject;	
	public String		followObjectTag;	
	public String		followObjectName;	
	public Transform	searchRoot;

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

	public bool		useOffset			= false;		
	public bool		executeInEditMode	= false;	
	public bool		executeInGameMode	= true;		
	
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

	void Awake()
	{
		// OnPostLoad runs only when InitialisationController raises its post-load message;
		// OnDestroy holds the matching unregister.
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
			// The target defaults to this object's own transform.
			target = transform;
		}
		// An assigned followObject is kept, and the tag is only tried when none is set. A failed
		// lookup is logged and leaves followObject null, so the name search below can still run.
		if (followObjectTag != string.Empty && followObject == null)
		{			
			try
			{
				followObject = CachedUniqueTagObjectMap.GetObject(followObjectTag).transform;
			}
			catch (UnityException e)
			{
				Debug.LogError(gameObject.name + " " + GetType().Name + ".Start(): followObjectTag " + followObjectTag + " does not exist.");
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
		if (followObject != null && followObject.gameObject.tag != followObjectTag && followObject.name != followObjectName)
		{
		}
	}

	void Start()
	{						
		if(followObject == null || target == null)
		{
			return;
		}		
		
		
		offset = target.rotation.eulerAngles - followObject.rotation.eulerAngles;		
		
		// With executeInGameMode off, the component turns itself off in play, after the offset has
		// been captured.
		if(executeInGameMode == false && Application.isPlaying == true)
		{
			enabled = false;
		}	
	}		

	void LateUpdate()
	{
		if(followObject == null || target == null)
		{
			return;
		}

		if(executeInEditMode == false && Application.isPlaying == false)
		{
			return;
		}
		
		// Starting from the target's own angles leaves the unfollowed axes unchanged.
		Vector3 newLocalEulerAngles	= target.rotation.eulerAngles;
		
		if(x == true)
		{
			float x_ = followObject.rotation.eulerAngles.x;
			if(useOffset == true)
			{
				x_ += offset.x;
			}
			newLocalEulerAngles.x = x_;
		}
		if(y == true)
		{
			float y_ = followObject.rotation.eulerAngles.y;
			if(useOffset == true)
			{
				y_ += offset.y;
			}
			newLocalEulerAngles.y = y_;
		}
		if(z == true)
		{
			float z_ = followObject.rotation.eulerAngles.z;
			if(useOffset == true)
			{
				z_ += offset.z;
			}
			newLocalEulerAngles.z = z_;
		}

		Quaternion targetRotation	= Quaternion.identity;
		// The summed angles can fall outside 0 to 360; the eulerAngles setter accepts any degrees.
		targetRotation.eulerAngles 	= newLocalEulerAngles;
		
		target.rotation = targetRotation;
	}


	void Update()
	{
		// Runs only in the editor outside play mode, and repeats the OnPostLoad lookup each frame
		// until a follow object is found.
		if(executeInEditMode == true && Application.isPlaying == false)
		{
			if(target == null) 
			{
				target = transform;
			}
			if (followObjectTag != string.Empty && followObject == null)
			{			
				try
				{
					followObject = CachedUniqueTagObjectMap.GetObject(followObjectTag).transform;
				}
				catch (UnityException e)
				{
					Debug.LogError(GetType().Name + ".Update(): followObjectTag " + followObjectTag + " does not exist.");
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
			if(followObject == null)
			{
				return;
			}
			
			Vector3 newLocalEulerAngles	= target.rotation.eulerAngles;
			
			if(x == true)
			{
				float x_ = followObject.rotation.eulerAngles.x;
				if(useOffset == true)
				{
					x_ += offset.x;
				}
				newLocalEulerAngles.x = x_;
			}
			if(y == true)
			{
				float y_ = followObject.rotation.eulerAngles.y;
				if(useOffset == true)
				{
					y_ += offset.y;
				}
				newLocalEulerAngles.y = y_;
			}
			if(z == true)
			{
				float z_ = followObject.rotation.eulerAngles.z;
				if(useOffset == true)
				{
					z_ += offset.z;
				}
				newLocalEulerAngles.z = z_;
			}
			
			Quaternion targetRotation	= Quaternion.identity;
			targetRotation.eulerAngles 	= newLocalEulerAngles;
			
			target.rotation = targetRotation;
		}
    }
}

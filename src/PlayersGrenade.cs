/*
 * Handles touch-aimed grenade throws for the player. SpawnGrenade puts the shell at the wrist node
 * and starts the throw animation, which ThrowPrepared freezes after prepareThrowTime. Update then
 * aims at the first touch with a sphere cast and shows the trajectory line when a touch begins.
 * When that touch ends, ThrowGrenade fires the shell, resumes the animation and schedules
 * GrenadeThrowOver and SwapBackToGun for the clip's remaining time. SwapBackToGun disables this
 * component, re-enables PlayerShooting and destroys any held shell; a PlayerMovement state change
 * also triggers it.
 */
using System.Collections.Generic;

using UnityEngine;





public class PlayersGrenade : MonoBehaviour
{
	public Camera cam;
	
	public enum GrenadeThrowState
	{
		//Not doing anything
		Idle,
		//Has prepared a throw, but may have a better target coming up
		ThrowPrepared,
		//Throwing the grenade
		Throwing,
	};
	
	public BallisticShellParameters grenade;
	private Transform grenadeReleaseNode;
	public float prepareThrowTime = 0.2f;
	
	public PlayerAnimation playerAnimation;
	
	public string grenadeReleaseNodeName = "Wrist_Left";
	
	public LayerMask ShootableLayers;
	
	/// <summary>
	/// Length of the aiming cast, and the distance along the touch ray used as the target when the
	/// cast misses.
	/// </summary>
	public int maxDistance = int.MaxValue;
	
	public AudioClip grenadePrepSound;
	public AudioClip grenadeThrowSound;
	
	/// <summary>
	/// Reset to Idle on every enable.
	/// </summary>
	private GrenadeThrowState state;
	
	private Ray throwRay;
	
	private Transform dynamicBin;
	
	// Use this for initialization
	void Awake()
	{
		//Grenade release node.
		grenadeReleaseNode = transform.FindChildRecursive(grenadeReleaseNodeName);
		
		//MainCamera to process the screen input.
		if (cam == null)
		{
			cam = CachedUniqueTagObjectMap.GetObject("MainCamera").GetComponent<Camera>();
			if (cam == null)
			{
				Debug.LogError(GetType() + ".Start() There is no camera set");
			}
		}
		
		//Player's animation.
		if (playerAnimation == null)
		{
			playerAnimation = gameObject.GetComponent<PlayerAnimation>();
		}
		
		var playerMovement = GetComponent<PlayerMovement>();
		if (playerMovement != null)
		{
			playerMovement.stateChanged += OnPlayerMovementStateChange;
		}
		
		dynamicBin = DynamicBin.GetInstance().transform;
	}
	
	void CalculateNadeTarget(Vector3 screenPoint)
	{
		Ray TouchRay = cam.ScreenPointToRay(screenPoint);
		RaycastHit TouchHit;
		// Uses a sphere of radius 0.1 instead of a thin ray, so touches slightly off a narrow
		// target still count; a miss aims at the point maxDistance along the ray.
		bool hit = Physics.SphereCast(TouchRay,0.1f, out TouchHit, maxDistance, ShootableLayers.value);
		
		if (!hit)
		{
			grenade.worldTarget = TouchRay.origin + TouchRay.direction.normalized * maxDistance;
		}
		else
		{
			grenade.worldTarget = TouchHit.point;
		}
	}
	
	void ReleaseGrenade()
	{
		gameObject.SendMessage("OnReleaseGrenade", SendMessageOptions.DontRequireReceiver);
		grenade.FireShell(dynamicBin);
		
		if (audio != null && grenadeThrowSound != null)
		{
			audio.PlayOneShot(grenadeThrowSound);
		}
	}
	
	void ThrowPrepared()
	{
		// Freezes the throw animation in the prepared pose only if the throw has not already
		// started.
		if (this.state == GrenadeThrowState.ThrowPrepared || this.state == GrenadeThrowState.Idle)
		{
			playerAnimation.SetAnimationSpeed(PlayerAnimation.PlayerAnimationType.Throw,0);
		}
	}
	
	public bool IsHoldingGrenade()
	{
		return grenade.ShellInstance != null;
	}
	void ThrowGrenade()
	{
		//Begin throwing sequence.
		state = GrenadeThrowState.Throwing;
		ReleaseGrenade();
		// Resumes the clip from prepareThrowTime, and the time left in it sets when the throw ends
		// and the swap back to the gun happens.
		playerAnimation.SetAnimationTime(PlayerAnimation.PlayerAnimationType.Throw,prepareThrowTime);
		playerAnimation.SetAnimationSpeed(PlayerAnimation.PlayerAnimationType.Throw,1);
		float length = playerAnimation.GetAnimationPlayTimeLeft(PlayerAnimation.PlayerAnimationType.Throw);
		this.Invoke("GrenadeThrowOver",length);
		this.Invoke("SwapBackToGun",length);
	}
	
	void GrenadeThrowOver()
	{
		state = GrenadeThrowState.Idle;
		
		gameObject.SendMessage("OnGrenadeThrowOver", SendMessageOptions.DontRequireReceiver);
	}
	
	// Update is called once per frame
	void Update ()
	{
		List<InputData> input = InputManager.inputData;
		if (grenade != null)
		{
			grenade.Update();	
		}
		
		if (input.Count > 0)
		{
			InputData iData =input[0];
			
			// Accepts the first touch as it begins while idle, or any unprocessed touch once a
			// throw is prepared or under way, so dragging keeps moving the target.
			if ( !iData.processed && iData.phase == TouchPhase.Began && state == GrenadeThrowState.Idle || (state != GrenadeThrowState.Idle && !iData.processed) )
			{
				CalculateNadeTarget(iData.position);
				if (state == GrenadeThrowState.ThrowPrepared)
				{
				}
				else if (state == GrenadeThrowState.Idle)
				{
					grenade.SpawnTrajectoryLine(grenadeReleaseNode);
					
					state = GrenadeThrowState.ThrowPrepared;
			
					gameObject.SendMessage("OnGrenadePrepareThrow", SendMessageOptions.DontRequireReceiver);
					
					if (audio != null && grenadePrepSound != null)
					{
						audio.PlayOneShot(grenadePrepSound);
					}
				}
				
				if (iData.phase == TouchPhase.Ended && state == GrenadeThrowState.ThrowPrepared )
				{
					ThrowGrenade();
				}
			}
		}
	}
	
	public void SpawnGrenade()
	{
		// Without this, a swap still pending from an earlier throw would disable this component
		// and destroy the shell spawned next.
		if(IsInvoking("SwapBackToGun"))
		{
			CancelInvoke("SwapBackToGun");
		}
		grenade.SpawnShell(grenadeReleaseNode);
		playerAnimation.PlayAnimation(PlayerAnimation.PlayerAnimationType.Throw,false);
		playerAnimation.SetAnimationSpeed(PlayerAnimation.PlayerAnimationType.Throw,1);
		this.Invoke("ThrowPrepared",prepareThrowTime);
	}
	
	void OnEnable()
	{
		state = GrenadeThrowState.Idle;
	}
	
	void OnKill(bool gameOver)
	{
		enabled = false;
	}
	
	void OnPlayerMovementStateChange(PlayerMovement.MovementState state)
	{
		SwapBackToGun();
	}
	
	void SwapBackToGun()
	{
		enabled = false;
		
		var shooting = GetComponent<PlayerShooting>();
		shooting.enabled = true;
		shooting.ShowGun();
		
		grenade.DestroyShell();
	}
}

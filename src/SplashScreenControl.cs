using UnityEngine;
using System.Collections;

//This class controls the sequence of events for the splash screen and loading of the first scene. 
public class SplashScreenControl : MonoBehaviour 
{
	//animation clip for the splash screen game object
	public AnimationClip lanriVikSplashScreenAnimation;	
	
	/// <summary>
	/// Clip used on every platform not listed in lanriVikPlatforms.
	/// </summary>
	public AnimationClip priraRiaSplashScreenAnimation;	
	
	private AnimationClip splashScreenAnimation;
	
	//the animation clip for the off animation to play after loading is complete
	public AnimationClip splashScreenOffAnimation;			
	
	//audio listener component for the splash screen
	public AudioListener splashAudioListener;				
	
	//the audio source for the splash screen music etc
	public AudioSource audioComponent;						
	
	//animation component for the splash screen
	public Animation animationComponent;	
	
	//animation component for the loading object
	public Animation loadingAnimationComponent;				
	
	//animation clip for the loading object
	public AnimationClip loadOff;	
	
	//camera used for the splash screen
	public Camera splashCamera;								
	
	//array of platforms to use the alternative splash screen instead
	public Platform[] lanriVikPlatforms;
	
	/// <summary>
	/// Seconds the splash audio keeps fading after the off animation ends; it also delays Disable.
	/// </summary>
	public float extraSoundfadeTime = 0.5f;					
	
	//record when splashOff animation began
	private float splashOffTime;							
	
	/// <summary>
	/// Set once the off animation starts. LateUpdate lowers the splash audio only while this is
	/// true.
	/// </summary>
	private bool fading;
	
	
	//startup base splash screen
	private void Start()
	{
		Platform platform = Platforms.platform;
		splashScreenAnimation = priraRiaSplashScreenAnimation;
		
		// No break, so any match picks the alternative clip, and duplicate entries change nothing.
		for(int i=0; i<lanriVikPlatforms.Length; i++)
		{
			if(lanriVikPlatforms[i] == platform)
			{
				splashScreenAnimation = lanriVikSplashScreenAnimation;
			}
		}
		// Both clips must exist on animationComponent. Indexing a missing name gives null and
		// setting layer then throws.
		animationComponent[splashScreenAnimation.name].layer = 1;
		animationComponent[splashScreenOffAnimation.name].layer = 1;
		
		StartCoroutine( SplashSequence() );
	}
	
	
	//coroutine to control all of the aniamtions of the splash
	private IEnumerator SplashSequence()
	{
		yield return null;
		
		//starts splash animation playing
		animationComponent.Play( splashScreenAnimation.name );
		
		//tell unity to not yield control back to us, always load the level whenever it has a chance
		Application.backgroundLoadingPriority = ThreadPriority.High;
		float volume = AudioVolumeControl.GetInstance().GetVolume();
		AudioVolumeControl.GetInstance().SetVolume( 0, false );
		// Mute if either preference is stored as 1. Missing keys count as unmuted. This only ever
		// sets mute, never clears it.
		bool mute = false;
		if (PlayerPrefs.HasKey("MUTE_MUSIC"))
		{
			mute |=PlayerPrefs.GetInt("MUTE_MUSIC") == 1;
		}
		if (PlayerPrefs.HasKey("MUTE_ALL_SOUND"))
		{
			mute |=PlayerPrefs.GetInt("MUTE_ALL_SOUND") == 1;
		}
		if (mute) {
			audioComponent.mute = mute;
		}
		
		//start loading first scene
		AsyncOperation async = Application.LoadLevelAdditiveAsync( 1 );
		// Resumes only after scene index 1 has fully loaded additively alongside the splash.
		yield return async;
		
		//set the volume back to what it was after BE has loaded. This will start the muisc playing properly and solve a fade down issue from display butler
		AudioVolumeControl.GetInstance().SetVolume( volume, false );
		// The volume was zeroed for the whole load and is restored before the menus are touched.
		yield return null;
		
		//disable the splash screen camera
		splashCamera.enabled = false;
		
		//tell the menu to switch to the blank scene
		UIMenuManager menuManager = UIMenuManager.GetInstance();
				
		// Leaderboards are initialised only once the loaded scene exists.
		LeaderboardManager.GetInstance().Initialise();
		menuManager.ShowMenu("StartScreenBlank", UIMenuManager.StackOptions.Pop);
		
		//disable main camera stuff
		GameObject start = GameObject.Find("Start");
		// The "Start" object must exist with a child AudioListener. Its listener is disabled while
		// the splash one is on, so only one listener is active at a time.
		AudioListener normalListener = start.GetComponentInChildren<AudioListener>();
		// Also disables this component, pausing LateUpdate's fade and Escape check. The coroutine
		// keeps running regardless.
		normalListener.enabled = this.enabled = false;
		start.SetActive(false);
		
		//enable splash audio stuff
		splashAudioListener.enabled = true;
		
		//move splash into position at blank screen so it now appears above blank screen
		transform.root.position = menuManager.transform.position;
		
		//wait for splash animation to finish
		if(animationComponent[splashScreenAnimation.name].normalizedTime<1)
			yield return new WaitForSeconds( splashScreenAnimation.length - animationComponent[splashScreenAnimation.name].time );
		
		//start making the splash screen off
		animationComponent.Play( splashScreenOffAnimation.name );
		// Start time of the fade; LateUpdate measures elapsed time from here.
		splashOffTime = Time.time;
		fading = true;
		
		//play off animation on loading meter
		loadingAnimationComponent.Play( loadOff.name );
		
		// The start screen only transitions in after the off animation has fully run.
		yield return new WaitForSeconds( splashScreenOffAnimation.length );
		
		//once splash screen off animation is finished, turn the start screen on
		menuManager.TransitionToMenu("StartScreen", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
		
		//now re-enabled the main audio listneer used in the level, the splash one is no longer needed
		splashAudioListener.enabled = false;
		// Re-enabling this component resumes the audio fade from splashOffTime, so volume jumps to
		// the matching point.
		normalListener.enabled = this.enabled = true;
		start.SetActive(true);
		
		// Start is called by hand so the setup runs again after the object is reactivated.
		AnimationSetup[] animations = start.GetComponentsInChildren<AnimationSetup>();
		for(int i=0; i<animations.Length; i++)
		{
			animations[i].Start();
		}
		
		//hides the splash screen so we dont have it floating around the scene sedning transforms etc for nothing
		gameObject.SetLayerRecursively( LayerMask.NameToLayer("Disabled") );
		// Fires 0.01 seconds after the fade period ends, so volume has reached zero before the
		// root is deactivated.
		Invoke ("Disable", extraSoundfadeTime + splashScreenOffAnimation.length+0.01f);
	}
	
	
	//updates the fading sound
	private void LateUpdate()
	{
		if( fading )
		{
			//bit of a hack here. Normally the final soundof the splash doesn't finish fading properly (no idea why) this fixes it
			float totalFadeTime = extraSoundfadeTime + splashScreenOffAnimation.length;
			float splashLifeTime = Time.time - splashOffTime;
			// Linear fade from 1 to 0 over totalFadeTime. With an off length of 2 and an extra
			// 0.5, volume is 0.5 at 1.25 seconds.
			audioComponent.volume = 1-(splashLifeTime/totalFadeTime);
		}
		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			//if the escape key is pressed quit the game.
			Application.Quit();	
		}
	}
	/// <summary>
	/// Deactivates the whole root, splash camera and audio included.
	/// </summary>
	private void Disable()
	{
		transform.root.gameObject.SetActive(false);
	}
}

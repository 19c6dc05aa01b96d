/*
 * Rank-up coroutine: slides on with the old rank's name and medal, waits up to half a second, then
 * switches to the new rank and plays the rank-up animation, sound and particles. It then waits for
 * the clip length plus 0.7 seconds and up to 1.3 seconds more before sliding off; any touch cuts
 * short each of the two capped waits.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;





public class PromotionPopup : MonoBehaviour
{
	public SlideOnOff slideOnOff;
	
	public AnimationClip rankUpAnimation;
	private string rankUpAnimationName;
	public AudioClip rankUpSound;
	
	public Renderer medalRenderer;
	public TextMesh rankTitleText;
	
	public SharedParticleEmitter emitOnce;
	
	void Awake()
	{
		rankUpAnimationName = rankUpAnimation.name;
	}

	public IEnumerator RankUp(int oldRank, int newRank)
	{
		rankTitleText.text = RankManager.GetRankName(oldRank);
		
		bool hurry = false;
		
		medalRenderer.material.SetTexture("_MainTex", RankManager.GetRankMedalTexture(oldRank));

		yield return new WaitForSeconds(slideOnOff.SlideOn());
		
		float delay = 0.5f;
		while (delay > 0 && !hurry)
		{
			// Counts down with DeltaRealtime's capped frame time instead of Time.deltaTime.
			delay -= DeltaRealtime.deltaRealtimeCapped;
			if (InputManager.inputData.Count > 0)
			{
				hurry = true;
			}
			
			yield return null;
		}
		
		rankTitleText.text = RankManager.GetRankName(newRank);
		medalRenderer.material.SetTexture("_MainTex", RankManager.GetRankMedalTexture(newRank));

		if (animation.IsPlaying(rankUpAnimationName))
		{
			// Rewinds the clip when it is already playing instead of starting it again.
			animation[rankUpAnimationName].time = 0.0f;	
		}
		else
		{
			animation.Play(rankUpAnimationName);
		}
		
		audio.PlayOneShot(rankUpSound);
		
		emitOnce.Emit();
		
		yield return new WaitForSeconds(rankUpAnimation.length + 0.7f);
		
		hurry = false;
		
		delay = 1.3f;
		while (delay > 0 && !hurry)
		{
			delay -= DeltaRealtime.deltaRealtimeCapped;
			if (InputManager.inputData.Count > 0)
			{
				hurry = true;
			}
			
			yield return null;
		}
		
		yield return new WaitForSeconds(slideOnOff.SlideOff());
	}
}

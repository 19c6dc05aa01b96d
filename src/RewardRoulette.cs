/*
 * Reward roulette popup. Awake fills a pick list with each child definition's reward repeated
 * rewardCount times, so rewards are weighted by count. StartRoulette slides the panel on and then
 * loops: it waits for other popups to close and touches to lift, cycles random rewards with
 * slowing delays, grants the last one, enables the spin-again, ad-watch and done buttons, then
 * waits until a handler sets the static chosen flag. DonePressed clears playing so the loop ends
 * and the panel slides off, while FreeSpin and SpinAgainPurchased keep it going. These flags are
 * static, and DonePressed and FreeSpin reach the last-awoken instance.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;





[ExecuteInEditMode]
public class RewardRoulette : MonoBehaviour
{
	public SlideOnOff slideOnOff;
	
	public AnimationClip spinAnimation;
	public AnimationClip rewardAnimation;
	
	public string spinAgainStoreItemID = "spin_again";
	public string coinsStoreItemID = "coins_1";
	public AudioClip promotionRewardSound;
	
	public SharedParticleEmitter emitOnce;
	
	public AudioClip promotionCycleSound;
	public int promotionRewardCycleCount = 30;
	/// <summary>
	/// The delay per cycle grows from 0.05 to 0.3 seconds as the spin runs.
	/// </summary>
	private float promotionRewardCycleSpeedStart = 0.05f;
	private float promotionRewardCycleSpeedEnd = 0.3f;
	
	public Renderer icon;
	public TextMesh rewardText;
	
	public UIElement adWatch;
	public UIElement spinAgainButton;
	public UIElement doneButton;
	
	public TextMesh spinAgainText;
	
	[Serializable]
	public class RewardDefinition
	{
		public PromotionReward reward;
		public int rewardCount = 1;
	}
	
	private List<PromotionReward> rewards = new List<PromotionReward>();
	
	public int totalRewardCount;
	
	public bool updateRewards;
	
	private string rewardAnimationName;
	private string spinAnimationName;
	
	PromotionReward currentReward;
	
	private static RewardRoulette instance;
	
	// Use this for initialization
	void Awake()
	{
		instance = this;
		
		PromotionRewardDefinition[] definitions = GetComponentsInChildren<PromotionRewardDefinition>(true);
		if (definitions != null)
		{
			for(int i = 0; i < definitions.Length; i++)
			{
    			for (int j = 0; j < definitions[i].rewardCount; j++)
				{
					rewards.Add(definitions[i].reward);
				}
			}
		}
		
		rewardAnimationName = rewardAnimation.name;
		spinAnimationName = spinAnimation.name;
	}

	StoreItem coinsStoreItem;
	StoreItem spinAgain;
	
	void Start()
	{
		coinsStoreItem = Store.GetStoreItem(coinsStoreItemID);
		spinAgain = Store.GetStoreItem(spinAgainStoreItemID);
	}
	
	void OnEnable()
	{
		adWatch.Disable(true);

		FyberManager.onRewardedVideoAdChanged += OnRewardedVideoCacheChanged;
	}

	void OnDisable()
	{
		placementActive = false;
		
		FyberManager.onRewardedVideoAdChanged -= OnRewardedVideoCacheChanged;
	}
	
	/// <summary>
	/// Reset by each StartRoulette; only the first result of a session opens the one-off free-spin
	/// offer.
	/// </summary>
	private static bool firstSpin = true;
	
	void OnRewardedVideoCacheChanged()
	{
		// Reports the placement to analytics once per enable; OnDisable resets the flag.
		if(!placementActive)
		{
			placementActive = true;
			UnityAnalyticsManager.TrackRewardedVideoPlacement(RewardRouletteAdWatchFreeSpinHelper.PlacementID);
		}
		
		// Shows the ad button only while a video is available and the free-spin offer is still
		// open.
		if(FyberManager.HasRewardedVideoAd() && canOfferSpin)
		{
			UnityAnalyticsManager.TrackRewardedVideoPresented(RewardRouletteAdWatchFreeSpinHelper.PlacementID);
			adWatch.Enable();
		}
		else
		{
			adWatch.Disable(true);
		}
	}
	
	bool placementActive = false;
	
    private static bool playing = true;

	public IEnumerator StartRoulette ()
	{
		firstSpin = true;//just incase it was called over instead of the animation finishing
		
		if (!FyberManager.HasRewardedVideoAd())
		{
			FyberManager.RequestRewardedVideoAd();//OnEnable is to early. No location set for ads yet.
		}

		rewardText.renderer.enabled = false;
		StoreItem spinAgain = Store.GetStoreItem(spinAgainStoreItemID);
		spinAgainText.text = "SPIN AGAIN " + spinAgain.GetCostText();
		
		slideOnOff.SlideOn();
		
		playing = true;
		
		while (playing)
		{
			// Waits while any other popup is showing.
			while (UIPopupMananger.GetInstance().GetCurrentMenu() != null)
			{
				yield return null;
			}
			
			//cool down so they won't accidentally press spin again
			while (InputManager.inputData.Count != 0)
			{
				yield return null;
			}
			
			rewardText.renderer.enabled = false;
			
			animation.Play(spinAnimationName);
			
			int cycleCount = 0;
			while (cycleCount < promotionRewardCycleCount)
			{
				// With 30 cycles, cycle 0 waits 0.05 s, cycle 15 waits 0.175 s and cycle 29 about
				// 0.29 s.
				float t = (float) cycleCount / promotionRewardCycleCount;
				
				currentReward = PickNewReward();
				
				icon.material.SetTexture("_MainTex", currentReward.icon);
				
				audio.PlayOneShot(promotionCycleSound);
				
				float delay = Mathf.Lerp(promotionRewardCycleSpeedStart, promotionRewardCycleSpeedEnd, t);
				while (delay > 0f)
				{
					delay -= DeltaRealtime.deltaRealtimeCapped;
					if (InputManager.inputData.Count > 0)
					{
						// A touch stops the spin at once and keeps the reward shown.
						delay = 0f;
						cycleCount = promotionRewardCycleCount;
					}
					yield return null;
				}
				
				cycleCount++;
			}

			currentReward.Reward();
			
			emitOnce.Emit();
			
			audio.PlayOneShot(promotionRewardSound);
			
			if (animation.IsPlaying(rewardAnimationName))
			{
				animation[rewardAnimationName].time = 0.0f;	
			}
			else
			{
				animation.Play(rewardAnimationName);
			}
			
			rewardText.text = currentReward.description;
			
			// Offers spin again when the item can be bought or one is held, or when the coin pack
			// is on sale to top up the coins.
			if ((spinAgain != null && (spinAgain.CanPurchase() || spinAgain.GetQuantity() > 0)) || (coinsStoreItem != null && coinsStoreItem.SaleItemValid))
			{
				spinAgainButton.Enable();
			}
			// Only the first result of a StartRoulette call opens the free-spin offer; DonePressed
			// or FreeSpin closes it.
			if (firstSpin)
			{
				canOfferSpin = true;
				firstSpin = false;
			}
			OnRewardedVideoCacheChanged();
			doneButton.Enable();
			
			// Also waits for every touch to lift, so the press that made the choice does not carry
			// into the next spin.
			while (!chosen || InputManager.inputData.Count > 0)
			{
				//Wait for user to select free coins or spin again
				yield return null;
			}
			
			chosen = false;
			
			adWatch.Disable();
			spinAgainButton.Disable();
			doneButton.Disable();
		}
		
		yield return new WaitForSeconds(slideOnOff.SlideOff());
	}

	public void DonePressed()
	{
		FyberManager.onRewardedVideoAdChanged -= instance.OnRewardedVideoCacheChanged;
		
		canOfferSpin = false;
		
		playing = false;
		chosen = true;
	}
	
	private static bool canOfferSpin = false;
	private static bool chosen = false;
	
	public static void FreeSpin()
	{
		// Does nothing unless the offer is open, so it grants at most one extra spin per offer.
		if (canOfferSpin)
		{
			FyberManager.onRewardedVideoAdChanged -= instance.OnRewardedVideoCacheChanged;
			
			playing = true;	
			chosen = true;
			canOfferSpin = false;
		}
	}

	public void SpinAgainPressed()
	{
		// When coins are short and none are held, a coin pack purchase is offered instead.
		// Once the coins are there, the next press restarts the spin through SpinAgainPurchased.
		if (spinAgain.GetCost() > Wallet.GetCoins() && spinAgain.GetQuantity() <= 0)
		{
			if (coinsStoreItem.SaleItemValid)
			{
				coinsStoreItem.StartPurchase("notSet");
			}
		}
		else
		{
			SpinAgainPurchased(spinAgain);
		}
	}
	
	public static void SpinAgainPurchased(StoreItem spinAgain)
	{
		playing = true;	
		chosen = true;
		spinAgain.UseItem();
	}
	
	PromotionReward PickNewReward()
	{
		if (rewards == null || rewards.Count == 0)
		{
			return null;	
		}
		
		// Starting from the previous pick forces at least one draw whenever another valid reward
		// exists; on the first call currentReward is null and the same holds.
		PromotionReward reward = currentReward;
		bool repeatAllowed = !rewards.Exists(r => r != currentReward && r.RewardValid());
		
		// Never repeats the previous pick while another valid reward exists, and skips invalid
		// rewards.
		while ((reward == currentReward && !repeatAllowed) || !reward.RewardValid())
		{
			int randomIndex = Mathf.Clamp(UnityEngine.Random.Range(0, rewards.Count),0,rewards.Count - 1);
			
			reward = rewards[randomIndex];
		}
		
		return reward;
	}
}

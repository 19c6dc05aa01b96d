/*
 * Holds the player's coin balance as two static running totals, coins added and coins spent, with
 * the balance being their difference. It also tracks claimed one-time awards, a coin multiplier
 * and a daily reward time. A single MonoBehaviour instance plays pickup sounds, and most mutating
 * calls silently do nothing until Awake has registered it. The static callbacks notify listeners
 * of changes. Write and Read serialize the state as tagged records, and Read can merge a saved
 * state into the current one by keeping the larger totals.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class Wallet : MonoBehaviour
{
	/// <summary>
	/// Each tag string precedes its value in the save stream; Read dispatches on these tags and
	/// stops at ID_WALLET_END.
	/// </summary>
	const string ID_COINS 								= "ID_COINS";
	const string ID_COINS_SPENT 						= "ID_COINS_SPENT";
	const string ID_AWARDS 								= "ID_AWARDS";
	const string ID_COIN_MINT							= "ID_COIN_MINT";
	const string ID_DAILY_REWARD_TIME					= "ID_DAILY_REWARD_TIME";
	const string ID_GAME_TIME_ELAPSED_SINCE_REWARDED_VIDEO = "ID_GAME_TIME_ELAPSED_SINCE_REWARDED_VIDEO";
	const string ID_WALLET_END 							= "ID_WALLET_END";
	
	public AudioClip coinsSound;
	public AudioClip coinSound;
	public AudioSource audioSource;
	public bool clearWalletData;

	public static Action<int> onCoinsAdded;
	public static Action<int> onCoinsSpent;
	public static Action<int> onCoinsSet;

	/// <summary>
	/// AddCoins, AwardCoins, SpendCoins, SaveWallet and DeactivateCoinMint return early while this
	/// is null.
	/// </summary>
	static Wallet walletInstance = null;
	
	/// <summary>
	/// Gross total ever added, including amounts set or loaded; the spendable balance is coins
	/// minus coinsSpent.
	/// </summary>
	static int coins 			= 0;
	static int coinsSpent 		= 0;
	static int coinMintValue	= 1;
	public static DateTime dailyRewardTime = new DateTime(2015, 01, 01);
	static StoreItem coinMintStoreItem;
	
	static List<string> awards 	= new List<string>( 100 );
	static string coinMintStoreItemId = "coin_mint";

	/// <summary>
	/// Returns the live list, so changes made by the caller change the wallet's award record.
	/// </summary>
	public static List<string> GetClaimedAwards()
	{
		return awards;
	}
	
	public static void SetClaimedAwards(List<string> newAwards)
	{
		awards.Clear();
		awards.AddRange(newAwards);
	}

	public static void SetCoinMintValue( int newValue )
	{
		coinMintValue = newValue;
	}

	/// <summary>
	/// Sets the gross total, not the balance; listeners receive newValue minus coinsSpent.
	/// </summary>
	public static void SetCoins(int newValue)
	{
		coins = newValue;
		if (onCoinsSet != null)
		{
			onCoinsSet(GetCoins());
		}
	}

	/// <summary>
	/// The multiplier is never below 1, or below 2 while the coin mint trial is active. For
	/// example, a stored value of 1 during a trial gives 2, and a stored value of 3 gives 3.
	/// </summary>
	public static int GetCoinMintValue()
	{
		int minValue = 1;

		if (CoinMintTrialActivated())
		{
			minValue = 2;
		}

		return Mathf.Max( coinMintValue, minValue );
	}

	public static int GetCoins()
	{
		return coins - coinsSpent;
	}

	public static bool SpendCoins(int cost)
	{
		if (walletInstance == null)
		{
			return false;
		}

		return walletInstance.SpendCoinsInternal(cost);
	}

	public static bool CoinMintTrialActivated()
	{
		if (coinMintStoreItem == null)
		{
			return false;
		}

		return coinMintStoreItem.OnTrial();
	}

	/// <summary>
	/// The value only rises: with a value of 1, level 2 gives 3 and level 0 leaves it at 1.
	/// </summary>
	public static void ActivateCoinMint(int level)
	{
		if( level >= coinMintValue )
		{
			coinMintValue = 1 + level;
		}
	}

	/// <summary>
	/// Sets the value to exactly level when level does not exceed it, for example 3 with level 1
	/// becomes 1; unlike ActivateCoinMint, this requires an instance.
	/// </summary>
	public static void DeactivateCoinMint(int level)
	{
		if (walletInstance == null)
		{
			return;
		}

		if( level <= coinMintValue )
		{
			coinMintValue = 1 + level - 1;
		}
	}

	/// <summary>
	/// The first Wallet becomes the instance; a later one removes its own component.
	/// </summary>
	void Awake()
	{
		if (walletInstance == null)
		{
			walletInstance = this;
		}
		else
		if (walletInstance != this)
		{
			Destroy(this);
		}
	}

	void Start()
	{
		// Until this lookup runs, CoinMintTrialActivated returns false and the multiplier floor
		// stays at 1.
		coinMintStoreItem = Store.GetStoreItem( coinMintStoreItemId );
	}

	public static void AddCoinWithMint(int initialValue)
	{
		AddCoinWithMint( initialValue, true );
	}

	/// <summary>
	/// Without an instance the multiplier is skipped, but AddCoins then returns early anyway; with
	/// a multiplier of 2, an initial value of 5 adds 10.
	/// </summary>
	public static void AddCoinWithMint(int initialValue, bool playSound)
	{
		int newValue = initialValue;

		if( walletInstance != null )
		{
			newValue = initialValue * GetCoinMintValue();
		}

		AddCoins(newValue, playSound);
	}
	
	public static bool ClaimedAward(string awardName)
	{
		return awards.Contains(awardName);
	}
	
	public static void AwardCoins(string awardName, int newCoins)
	{
		AwardCoins(awardName, newCoins, false);
	}
	
	/// <summary>
	/// Each award name pays out at most once; the name is recorded before the coins are added.
	/// </summary>
	public static void AwardCoins(string awardName, int newCoins, bool playSound)
	{
		if (walletInstance == null)
		{
			return;
		}
		
		if (awards.Contains(awardName))
		{
			return;
		}
		
		awards.Add(awardName);
		AddCoins(newCoins, playSound);
	}

	public static void AddCoin()
	{
		AddCoins(1, true);
	}

	public static void AddCoins(int newCoins)
	{
		AddCoins(newCoins, true);
	}
	
	/// <summary>
	/// Zero or negative amounts skip the sound but still change the total. onCoinsAdded receives
	/// the gross total, whereas the achievement report receives the balance.
	/// </summary>
	public static void AddCoins(int newCoins, bool playSound)
	{
		if (walletInstance == null)
		{
			return;
		}
		
		if (newCoins > 0 && playSound)
		{
			AudioClip clip = walletInstance.coinsSound;
			// Integer division on the current multiplier, trial included, picks the single-coin
			// clip. With a value of 2, adding 2 or 3 coins plays coinSound and 4 plays coinsSound.
			if (newCoins / GetCoinMintValue() == 1)
			{
				// successfull pickup
				clip = walletInstance.coinSound;
			}
			
			walletInstance.audioSource.Stop();
			walletInstance.audioSource.clip = clip;
			walletInstance.audioSource.Play();
		}
		
		coins += newCoins;

		InGameAchievementManager.ReportAchievement("money_bags", GetCoins());

		if (onCoinsAdded != null)
		{
			onCoinsAdded(coins);
		}
	}
	
	/// <summary>
	/// A cost equal to the balance succeeds and leaves 0. The achievement report gets the amount of
	/// this one spend, not a running total.
	/// </summary>
	bool SpendCoinsInternal(int cost)
	{
		if (GetCoins() < cost)
		{
			return false;
		}
		
		coinsSpent += cost;

		InGameAchievementManager.ReportAchievement("big_spender", cost);

		if (onCoinsSpent != null)
		{
			onCoinsSpent(GetCoins());
		}
		
		return true;
	}

	/// <summary>
	/// Only raises the store save event; the actual writing happens in whatever handles that event.
	/// </summary>
	public static void SaveWallet()
	{
		if (walletInstance == null)
		{
			return;
		}

		SaveGameManager.Trigger(SaveGameManager.onSaveStoreEvent, true);
	}
	
	/// <summary>
	/// Writes tag/value pairs in a fixed order: the reward time as ticks, the ad timer widened to
	/// double, and the awards as a count followed by the names.
	/// </summary>
	public static void Write(ref BinaryWriter writer)
	{
		writer.Write(ID_COINS);
		writer.Write(coins);
		writer.Write(ID_COINS_SPENT);
		writer.Write(coinsSpent);
		writer.Write(ID_COIN_MINT);
		writer.Write(coinMintValue);
		writer.Write(ID_DAILY_REWARD_TIME);
		writer.Write( dailyRewardTime.Ticks );
		writer.Write(ID_GAME_TIME_ELAPSED_SINCE_REWARDED_VIDEO);
		writer.Write((double)FyberManager.interstitialDelayTimer);
		writer.Write(ID_AWARDS);
		writer.Write(awards.Count);
		for (int i = 0; i < awards.Count; i++)
		{
			writer.Write(awards[i]);
		}

		writer.Write(ID_WALLET_END);
	}
	
	/// <summary>
	/// Reads tags until ID_WALLET_END, so the stream must contain that end tag. In merge mode
	/// coins, spent coins and the mint value keep the larger of the saved and current values, while
	/// the reward time and ad timer are always overwritten.
	/// </summary>
	public static void Read(ref BinaryReader reader, bool mergeLoad)
	{
		bool contentChanged = false;
		while (true)
		{
			string varName = reader.ReadString();
			switch (varName)
			{
				case ID_COINS:
					int newCoins = reader.ReadInt32();
					if (mergeLoad)
					{
						newCoins = Mathf.Max(newCoins, coins);
					}
					contentChanged = true;
					coins = newCoins;
					break;
				case ID_COINS_SPENT:
					int newCoinsSpent = reader.ReadInt32();
					if (mergeLoad)
					{
						newCoinsSpent = Mathf.Max(newCoinsSpent, coinsSpent);
					}
					contentChanged = true;
					coinsSpent = newCoinsSpent;
					break;
				case ID_COIN_MINT:
					int newMintValue = reader.ReadInt32();
					if( mergeLoad )
					{
						newMintValue = Mathf.Max(newMintValue, coinMintValue);
					}
					coinMintValue = newMintValue;
					break;
				case ID_DAILY_REWARD_TIME:
					long dayTime = reader.ReadInt64();
					dailyRewardTime = new DateTime( dayTime );
					break;
				case ID_GAME_TIME_ELAPSED_SINCE_REWARDED_VIDEO:
					FyberManager.interstitialDelayTimer = (float)reader.ReadDouble();
					break;
				// Duplicate award IDs are skipped, both against existing entries and within the
				// saved list.
				case ID_AWARDS:
					// In merge mode we do not clear out awards, just add whatever saved now.
					if (!mergeLoad)
					{
						awards.Clear();
					}
					int count = reader.ReadInt32();
					for (int i = 0; i < count; i++)
					{
						string awardId = reader.ReadString();
						if( awards.Contains( awardId ) == false )
						{
							awards.Add(awardId);
						}
					}
					break;
				case ID_WALLET_END:
					// Only when coins or spent coins were loaded, spent coins are capped at coins
					// so the balance can't go negative; a merge ending with 50 coins and 70 spent
					// sets spent to 50, for a balance of 0, before listeners are told.
					if (contentChanged)
					{
						if (coins < coinsSpent)
						{
							coinsSpent = coins;
						}

						if (onCoinsSet != null)
						{
							onCoinsSet(GetCoins());
						}
					}
					return;
			}
		}
	}
}

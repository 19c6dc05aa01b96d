using UnityEngine;

/// <summary>
/// Offers a one-time coin reward when valid legacy save data is found.
/// </summary>
public class LegacyAwardPrompt : MonoBehaviour
{
	public UIMenu promptMenu;
	
	int coinsReward = 20000;
	string legacyAwardName = "legacyAwardName";
	
	public static bool testLegacyLoadAward = false;
	public static bool testLegacyLoad = false;
	
	public void AwardCoins()
	{
		// The award name is what ClaimedAward checks later, so changing it would let players claim
		// again.
		Wallet.AwardCoins(legacyAwardName, coinsReward, true);
		// Saved straight away so the claim survives a quit before the next save.
		Wallet.SaveWallet();
	}
	
	
	private UIMenu returnMenu;
    
    public void ShowPrompt()
	{
		promptMenu.TransitionToMenu(promptMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionOnOnly);
	}
	
	
    /// <summary>
    /// Shows the prompt as a side effect and returns whether it was shown.
    /// </summary>
    public bool CheckShouldPrompt()
    {
		//don't prompt if already awarded
		if (Wallet.ClaimedAward(legacyAwardName))
		{
			return false;
		}
		bool promptShow = false;
		//look to see if we can find some legacy saved data
		if (PlayerPrefs.HasKey("LEGACY") && PlayerPrefs.HasKey("LEGACY_CRC"))
		{
			string legacy = PlayerPrefs.GetString("LEGACY");
			string crc = PlayerPrefs.GetString("LEGACY_CRC");
			//if the CRC check passes, it's sufficient to prompt.
			if (CRCCheckManager.CheckCRCValid(legacy, crc))
			{
				ShowPrompt();
				promptShow = true;
			}
		}
		return promptShow;
	}
}

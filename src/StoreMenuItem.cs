/*
 * Displays one store entry, with its title, description, cost, quantity and owned or equipped
 * state, and handles presses with an optional slide-in confirmation. StoreMenu calls Initialise
 * once per entry and UpdateStoreItem whenever coins or store data change. The static
 * currentConfirmItem lets only one entry at a time hold the confirmation. A first press shows the
 * confirmation and a second press on the same entry calls StoreItem.Selected, while LateUpdate
 * hides the confirmation after sustained input.
 */
using System;
using UnityEngine;
public class StoreMenuItem : MonoBehaviour
{
	const int frameCountThreshold = 2;	// How many frames of input before the confirmation is hidden.
	
	public TextMesh heading;
	public TextMesh description;
	public TextMesh costText;
	public TextMesh appStoreCostText;
	public TextMesh confirmationText;
	public TextMesh alternatePurchaseText;
	public Material canAffordMaterial;
	public Material cantAffordMaterial;
	public Material equippedMaterial;
	public TextMesh quantityDisplay;
	public Renderer icon;
	public Transform positionNode;
	public Renderer purchasedIcon;

    public int DefaultListIndex { get; set; }


	public UIElement uiElement;
	public SlideOnOff confirmOnOff;
	public Renderer[] confirmRenderers;

	private StoreItem storeItem;
	private StoreMenu storeMenu;
	
	/// <summary>
	/// Shared by every entry, so claiming the confirmation here takes it away from any other entry.
	/// </summary>
	private static StoreMenuItem currentConfirmItem = null;
	private float maxTextWidth;
	private int inputFrameCount;

    /// <summary>
    /// The #REQUIRED and #TARGET tokens are replaced in SetDescriptionText.
    /// </summary>
    private string lockedDescriptionText = "Buy #REQUIRED weapons to unlock!\n#TARGET to go.";
    private string rankLockedPrefixText = "OR BUY NOW FOR ";

	public StoreItem StoreItem
	{
		get { return storeItem; }
	}
	
	private void Awake()
	{
		// Measured in Awake, before any text is assigned, and used later as the wrap width for
		// descriptions.
		maxTextWidth = TextBoundsHelper.GetTextMeshWidth( description );
	}
	
	void OnEnable()
	{
		if(storeItem != null)
		{
			// Notifies components on the item's GameObject; DontRequireReceiver avoids an error
			// when none handles the message.
			storeItem.SendMessage( "OnStoreItemOnEnable", this, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	public void Initialise(StoreMenu parentMenu, StoreItem newStoreItem, Vector3 localPosition)
	{
		name = "StoreMenuItem " + newStoreItem.name;
		
		storeItem = newStoreItem;
		storeMenu = parentMenu;
		
		positionNode.localPosition = localPosition;

		// A consumable with purchaseQuantity 5 and title "Gems" gets the heading "5 X Gems"; a
		// quantity of 1 shows the bare title.
		if(storeItem.purchaseType == StoreItem.PurchaseType.Consumable && storeItem.purchaseQuantity > 1)
		{
			heading.text = storeItem.purchaseQuantity.ToString() + " X " + storeItem.displayTitle;
		}
		else
		{
			heading.text = storeItem.displayTitle;
		}
		
		SetDescriptionText();
		LoadIcon();
		
		purchasedIcon.enabled = false;
	}
	
	public void LoadIcon()
	{
		icon.material.SetTexture("_MainTex", storeItem.Icon);
	}

	void SetDescriptionText()
	{
		int requirementsLeft = storeItem.GetPrerequisitesLeft();

		// display a message about how many items until this one is unlocked
		if(requirementsLeft > 0 && storeItem.GetOwned() == false)
		{
			// With requiredPrerequisiteCount 3 and 1 left, the text becomes "Buy 3 weapons to
			// unlock!\n1 to go."
			string text = lockedDescriptionText.Replace("#REQUIRED", storeItem.requiredPrerequisiteCount.ToString());
			text = text.Replace("#TARGET", requirementsLeft.ToString());
			description.text = TextBoundsHelper.GetTextInBounds( description, text, maxTextWidth, 3 );
		}
		// just display the items description
		else
		{
			description.text = TextBoundsHelper.GetTextInBounds( description, storeItem.description, maxTextWidth, 3 );
		}
	}
	
	public void UpdateStoreItem(int totalCoins)
	{
        // Lets the item's own components update before its quantity, cost and prerequisites are
        // read below.
        storeItem.SendMessage("OnUpdateStoreItem", SendMessageOptions.DontRequireReceiver);

		bool isOwned = false;
		bool showDescriptionText = true;
		
		int quantity = storeItem.GetQuantity();

		bool prerequisitesMet = storeItem.ArePrerequisitesMet();

		// update the items description
		SetDescriptionText();

        // Both texts go back to their defaults on every update, and the locked branch below
        // overrides them.
        alternatePurchaseText.gameObject.SetActive(false);
        confirmationText.gameObject.SetActive(true);

		// check if we own this item or not
		if(storeItem.purchaseType == StoreItem.PurchaseType.OnceOff || storeItem.purchaseType == StoreItem.PurchaseType.Owned)
		{
			// we own this item?
			if(quantity > 0)
			{
				isOwned = true;
				purchasedIcon.enabled = true;
				
				if(currentConfirmItem == this)
				{
					HideCurrentConfirm();
				}
				
				// An owned item with no equipment has nothing more to do, so its element is
				// disabled.
				if(storeItem.equipment == null)
				{
					showDescriptionText = false;
				}
			}
			else
			{
				purchasedIcon.enabled = false;
			}
		}
		// consumable and we want to display a quantity?
		else if(storeItem.purchaseType == StoreItem.PurchaseType.Consumable && storeItem.showConsumableQuantity)
		{
			quantityDisplay.text = storeItem.GetQuantity().ToString();
			quantityDisplay.GetComponent<Renderer>().enabled = true;
		}
		
		// hide the quantity display?
		if(storeItem.purchaseType == StoreItem.PurchaseType.OnceOff || storeItem.showConsumableQuantity == false)
		{
			quantityDisplay.GetComponent<Renderer>().enabled = false;
		}

		// hide store cost text by default
        appStoreCostText.GetComponent<Renderer>().enabled = false;

		// prerequisites met, it has a cost and we dont own it?
		if(prerequisitesMet && storeItem.GetCost() > 0 && isOwned == false)
		{
			costText.GetComponent<Renderer>().enabled = true;
			costText.text = storeItem.GetCostText();

			// The colour follows affordability: a cost of 100 with 80 coins uses
			// cantAffordMaterial.
			costText.GetComponent<Renderer>().sharedMaterial = storeItem.GetCost() <= totalCoins ? canAffordMaterial : cantAffordMaterial;
			heading.GetComponent<Renderer>().sharedMaterial = canAffordMaterial;
		}
		// prerequisites not met and dont own
		else if(prerequisitesMet == false && isOwned == false)
		{
			if( !storeItem.AlternateCoinPurchaseAvailable() )
			{
				costText.text = storeItem.GetCostText();
				costText.GetComponent<Renderer>().sharedMaterial = cantAffordMaterial;
				
				// On iOS a locked item without an alternate coin purchase also disables its
				// element.
				if(Platforms.platform == Platform.iOS)
				{
					showDescriptionText = false;
				}
			}
			else
			{
				costText.text = storeItem.GetCostText();
			}
			
			// SaleItemValid decides whether the locked entry shows the prefix plus the store price
			// or hides both texts.
			if( !storeItem.SaleItemValid )
			{
				alternatePurchaseText.gameObject.SetActive(false);
				confirmationText.gameObject.SetActive(false);
			}
			else
			{
	            alternatePurchaseText.gameObject.SetActive(true);
	            confirmationText.gameObject.SetActive(false);
	            alternatePurchaseText.text = rankLockedPrefixText + storeItem.GetStoreCostText();
			}
        }
		// equiped
		else if(storeItem.equipment != null && storeItem.equipment.IsEquipped())
		{
			costText.text = "EQUIPPED";
			costText.GetComponent<Renderer>().enabled = true;
			showDescriptionText = false;
			
			costText.GetComponent<Renderer>().sharedMaterial = canAffordMaterial;
		}
		else if(storeItem.equipment != null)
		{
			costText.text = "EQUIP";
			costText.GetComponent<Renderer>().enabled = true;
			costText.GetComponent<Renderer>().sharedMaterial = equippedMaterial;
		}
		// otherwise show the store cost and hide the cost text
		else
		{
            appStoreCostText.GetComponent<Renderer>().enabled = true;
            appStoreCostText.text = storeItem.GetStoreCostText();

			costText.text = string.Empty;
			costText.GetComponent<Renderer>().enabled = false;
		}
		
		if(showDescriptionText)
		{
			uiElement.Enable();
		}
		else
		{
			uiElement.Disable();
		}
	}

	private void SetConfirmRenderers(bool render)
	{
		for(int i=0; i<confirmRenderers.Length; i++)
		{
			if(confirmRenderers[i] != null)
			{
				confirmRenderers[i].enabled = render;
			}
		}
	}
	
	void OnDisable()
	{
		// An entry that is disabled while holding the confirmation resets its slider and gives up
		// the claim.
		if(currentConfirmItem != null && currentConfirmItem == this)
		{
			confirmOnOff.ResetAtEndOfOff();
			currentConfirmItem = null;
		}
		
		SetConfirmRenderers( false );
		
		// Clearing the count stops stale input frames from carrying over when the entry is enabled
		// again.
		inputFrameCount = 0;
		
		if(storeItem != null)
		{
			storeItem.SendMessage( "OnStoreItemOnDisable", this, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	public void Pressed()
	{
        // Selects right away when confirmation is turned off, the item is invalid or cannot be
        // bought, it costs real-world currency and has no coin alternative, or this entry's
        // confirmation is already on screen, which makes a second press the selection.
        if( storeItem.disableConfirmation ||
            !storeItem.SaleItemValid || !storeItem.CanPurchase()
            || (!storeItem.alternativeCoinPurchaseAvailable && storeItem.currencyType == StoreItem.CurrencyType.RealWorld)
            || (confirmOnOff.OnScreen() && currentConfirmItem == this) )
		{
			// Closes another entry's open confirmation before selecting.
			if(currentConfirmItem != null && currentConfirmItem != this)
			{
				HideCurrentConfirm();
			}
			
			storeItem.Selected();
			
			// update so other store item focus changes as item purchase can have focus effects.
			if(storeMenu != null)
			{
                // Refreshes every entry, since a purchase can change the state of other items.
                storeMenu.UpdateStoreItems();
			}
		}
        else if( Platforms.platform == Platform.iOS && StoreItem.alternativeCoinPurchaseAvailable
                 && !StoreItem.AlternateCoinPurchaseAvailable() )
        {
            // On iOS, when an alternate coin purchase exists but is not available now, the press
            // is ignored.
            return; // can't afford anyway
        }
		else
		{
			// show confirm
			confirmOnOff.SlideOn();
			SetConfirmRenderers(true);
			
			// Closes whichever entry held the confirmation before this one claims it.
			HideCurrentConfirm();
			currentConfirmItem = this;
		}
	}
	
	public void LateUpdate()
	{
        // Input frames are counted only while this entry holds the confirmation and its element is
        // in the Normal state.
        if( currentConfirmItem == this && uiElement.State == UIElement.UIElementState.Normal )
		{
			// counting frames keeps input focus when changing items
			if(InputManager.inputData.Count > 0)
			{
				inputFrameCount ++;
			}
			else
			{
				inputFrameCount =0;
			}
		}
		else
		{
			inputFrameCount =0;
		}
		
		// With a threshold of 2, the confirmation closes on the third consecutive frame that has
		// input.
		if(inputFrameCount > frameCountThreshold)
		{
			HideCurrentConfirm();
			inputFrameCount =0;
		}
	}
	
	/// <summary>
	/// Static, so any caller can close the open confirmation; the claim is cleared even when the
	/// entry has no slider.
	/// </summary>
	public static void HideCurrentConfirm()
	{
		if(currentConfirmItem != null && currentConfirmItem.confirmOnOff != null)
		{
			currentConfirmItem.confirmOnOff.SlideOff();
		}
		
		currentConfirmItem = null;
	}
}

/*
 * Builds a list of achievement menu items from the achievement manager's data, keeping only those
 * that match this menu's category and type, and lays them out from a start position at a fixed
 * spacing. Setup is lazy: the first UpdateAchievementItems call runs Initialise. Initialise
 * subscribes to the manager's load, reset and completion events and starts a coroutine that adds
 * one item per frame. While the menu is initialised, those events refresh every item. FreeMenu
 * stops the coroutine, unsubscribes and destroys the items, and the next update then builds the
 * list again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InGameAchievementMenu : MonoBehaviour
{
    #region structs and enums
    [Serializable]
    public struct AchievementIcon
    {
        public InGameAchievement.AchievementDifficulty difficulty;
        public Texture icon;
    }
    #endregion

    public GameObject achievementMenuItem;
    public Vector3 startPosition = Vector3.zero;
    public Vector3 itemSpacing = Vector3.zero;
    public InGameAchievement.AchievementCategory displayCategory = InGameAchievement.AchievementCategory.All;
    public InGameAchievement.AchievementType displayType = InGameAchievement.AchievementType.BigAchievement;

    private InGameAchievement[] achievements;
    public Transform achievementItemParent;
    public UIDragScroll scroller;
    public bool startActive;
    private List<InGameAchievementMenuItem> achievementItems;
    private bool initialised;
    /// <summary>
    /// Set by the most recent Awake, so the static refresh reaches only that menu.
    /// </summary>
    private static InGameAchievementMenu instance;

    private void Awake()
    {
        instance = this;
    }	
	
    private void Initialise()
    {
        // A menu that is initialised but has no list means the data was missing last time, so
        // setup runs again to retry.
        if( initialised && achievementItems != null )
        {
            return;
        }
        initialised = true;
		
        // Removed first, so a second pass while waiting for the data does not subscribe twice.
        InGameAchievementManager.onAchievementDataLoaded -= UpdateAchievementItemsIfInitialised;
        InGameAchievementManager.onAchievementsReset -= UpdateAchievementItemsIfInitialised;
        InGameAchievementManager.onAchievementCompleted -= UpdateAchievementItemsIfInitialised;
        InGameAchievementManager.onAchievementDataLoaded += UpdateAchievementItemsIfInitialised;
        InGameAchievementManager.onAchievementsReset += UpdateAchievementItemsIfInitialised;
        InGameAchievementManager.onAchievementCompleted += UpdateAchievementItemsIfInitialised;

        achievements = InGameAchievementManager.GetAchievements();
		
        // With no achievement data the list stays null until the data-loaded event calls in again.
        if( achievements == null )
        {
            return;
        }
        // The capacity is the full achievement count, even though filtering may keep fewer.
        achievementItems = new List<InGameAchievementMenuItem>( achievements.Length );
        StartCoroutine( Generate() );
    }

    private IEnumerator Generate()
    {
        Vector3 position = startPosition;
        for( int i = 0; i < achievements.Length; ++i )
        {
            if( DisplayAchievementInThisMenu( achievements[i] ) )
            {
                // New items start active only if the scroller is active in the hierarchy at the
                // moment they are created.
                GenerateAchievementItem( position, achievements[i], scroller.gameObject.activeInHierarchy );
                position += itemSpacing;
                
                // Recalculate the scroll limits to compensate for the new items
                scroller.GenerateScrollLimit();

                // Trickle the achievements all all at once, spread over a few frames, to reduce draw-count spikes while swiping
                yield return null;
            }
        }
    }
	
    private bool DisplayAchievementInThisMenu( InGameAchievement achievement )
    {
        // All on either side counts as a match. For example, a menu that shows one category still
        // lists an achievement whose category is All, provided its type also passes.
        return( ( displayCategory == InGameAchievement.AchievementCategory.All || achievement.category == InGameAchievement.AchievementCategory.All || achievement.category == displayCategory )
			 && ( displayType == InGameAchievement.AchievementType.All || achievement.achievementType == InGameAchievement.AchievementType.All || achievement.achievementType == displayType ) );
    }

    private void GenerateAchievementItems()
    {
        Vector3 position = startPosition;
        for( int i = 0; i < achievements.Length; ++i )
        {
            if( DisplayAchievementInThisMenu( achievements[i] ) )
            {
                // Unlike Generate, this builds every item in a single call and uses startActive
                // for their visibility.
                GenerateAchievementItem( position, achievements[i], startActive );
                position += itemSpacing;
            }
        }
    }
    
    private void GenerateAchievementItem( Vector3 localPosition, InGameAchievement achievement, bool active )
    {
        // Spawned at the parent's pose and then parented; the item's own Initialise places it at
        // the given local position.
        GameObject menuItem = Instantiate( achievementMenuItem, achievementItemParent.position, achievementItemParent.rotation ) as GameObject;
        menuItem.transform.parent = achievementItemParent;
        menuItem.SetActive( active );

        InGameAchievementMenuItem item = menuItem.GetComponent<InGameAchievementMenuItem>();
        item.Initialise( achievement, localPosition );
        achievementItems.Add( item );
    }

    public void UpdateAchievementItems()
    {
        Initialise();
        // Returns while the data is missing or before the coroutine has added any item; each item
        // added later is brought up to date by its own Initialise.
        if( achievementItems == null || achievementItems.Count == 0 )
            return;
		
        for( int i = 0; i < achievementItems.Count; ++i )
        {
            achievementItems[i].UpdateAchievement();
        }
    }

    public void UpdateAchievementItemsIfInitialised()
    {
        // The event handlers go through this check, so events that arrive after FreeMenu do not
        // rebuild the menu.
        if( initialised == true )
        {
            UpdateAchievementItems();
        }
    }

    public static void UpdateAchievementItemsIfInitialisedStatic()
    {
        if( instance != null && instance.initialised == true )
        {
            instance.UpdateAchievementItems();
        }
    }

    public void FreeMenu()
    {
        // The coroutine is stopped first so that it cannot add items after the list is cleared.
        StopAllCoroutines();
        if( initialised )
        {
            InGameAchievementManager.onAchievementDataLoaded -= UpdateAchievementItemsIfInitialised;
            InGameAchievementManager.onAchievementsReset -= UpdateAchievementItemsIfInitialised;
            InGameAchievementManager.onAchievementCompleted -= UpdateAchievementItemsIfInitialised;
        }
        initialised = false;
        if( achievementItems == null )
        {
            return;
        }

        // Destroy the generated menu items
        for( int i = 0; i < achievementItems.Count; ++i )
        {
            // Each item is detached from the parent and then destroyed at once, rather than at the
            // end of the frame.
            achievementItems[i].transform.parent = null;
            DestroyImmediate( achievementItems[i].gameObject );
        }
        achievementItems.Clear();
    }
}

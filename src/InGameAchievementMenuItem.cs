/*
 * Shows one achievement as a menu row. Initialise fills in the title and the wrapped description
 * and shows the grey medal. UpdateAchievement then switches to the completed medal and background
 * once the achievement is done, or shows a whole-number percentage while it is in progress.
 */
using UnityEngine;
using System;

public class InGameAchievementMenuItem : MonoBehaviour
{
    public TextMesh heading;
    public TextMesh description;
    public TextMesh percentage;
    public Renderer medal;
    public Renderer background;
    public Transform positionNode;

    private Material completeIconMaterial;
    private Texture completedBackgroundTexture;
    private bool iconComplete;

    private InGameAchievement achievement;
    public InGameAchievement Achievement
    {
        get
        {
            return achievement;
        }
    }

    private float maxTextWidth;

    private void Awake()
    {
        // Measured in Awake from the prefab's description text, before Initialise replaces it, and
        // used as the width for wrapping.
        maxTextWidth = TextBoundsHelper.GetTextMeshWidth( description );	
    }

    public void Initialise( InGameAchievement _achievement, Vector3 localPosition )
    {
        achievement = _achievement;
        positionNode.localPosition = localPosition;
        heading.text = achievement.displayTitle;
        description.text = TextBoundsHelper.GetTextInBounds( description, achievement.description, maxTextWidth, 3 );
		
        completedBackgroundTexture = achievement.BackgroundTexture;
        medal.sharedMaterial = achievement.GreyIconMaterial;
        completeIconMaterial = achievement.IconMaterial;
		
        UpdateAchievement();
    }
	
    public void UpdateAchievement()
    {
        if( achievement.IsComplete() )
        {
            SetIconComplete();
        }

        if( achievement.GetCompletionPercentage() > 0 && !achievement.IsComplete() )
        {
            percentage.renderer.enabled = true;
            // The value is truncated, not rounded: 42.7 shows as 42%.
            percentage.text = ( (Int32)achievement.GetCompletionPercentage() ).ToString() + "%";
        }
        else
        {
            percentage.text = String.Empty;
            percentage.renderer.enabled = false;
        }
    }

    public void SetIconComplete()
    {
        // The swap happens only once; iconComplete is never cleared, so the completed look stays.
        if( !iconComplete )
        {
            iconComplete = true;
            medal.sharedMaterial = completeIconMaterial;
			
            if( completedBackgroundTexture != null )
            {
                // Renderer.material gives this renderer its own copy of the material, so other
                // rows keep their background.
                background.material.SetTexture( "_MainTex", completedBackgroundTexture );
            }
        }
    }
}

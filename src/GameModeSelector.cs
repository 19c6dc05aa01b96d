/*
 * Lets scene objects set the game mode and the starting level through GameModeManager's static
 * setters.
 */
using UnityEngine;

public class GameModeSelector : MonoBehaviour 
{
    public void SetMode(GameModes mode) 
    {
        GameModeManager.SetGameMode(mode);
    }

    public void SetInitialLevel(int level)
    {
        GameModeManager.SetInitialLevel(level);
    }
}

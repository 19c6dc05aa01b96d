/*
 * Keeps the active game mode and per-run progress in one scene instance and exposes them through
 * static accessors, so callers need no reference to it. Each accessor checks for the instance
 * first and returns a fixed fallback when there is none; the fallback differs from accessor to
 * accessor. Mode-specific values come from modeSettings, indexed by the mode's integer value.
 * Completed levels raise a difficulty counter; a used continue scales its effective value down to
 * zero, and later levels bring it back up in steps of 0.2.
 */
using System;
using UnityEngine;

public class GameModeManager : MonoBehaviour
{
	public const Int32 GameModesFirst = 1;
	public const Int32 GameModesCount = 6;
	private static GameModeManager gameModeManagerInstance = null;
	private static GameModes defaultGameMode = GameModes.Timebomb;
	public GameModes gameMode;
	public Int32 initialLevel;
	public GameModeSettings[] modeSettings;
	private Int32 levelCount = 0;
	private Int32 difficulty = 0;
	private Single continueDifficultyFactor = 1;

	public void Awake()
	{
		// The first instance to wake becomes the shared one; a later duplicate removes only this
		// component, not its GameObject.
		if( gameModeManagerInstance == null )
			gameModeManagerInstance = this;
		else if( gameModeManagerInstance != this )
			Destroy( this );
	}

	private void OnEnable()
	{
	}

	public static String GetModeName()
	{
		return GetModeName( GetGameMode() );
	}

	public static String GetModeName( GameModes mode )
	{
		if( gameModeManagerInstance == null )
			return "UNDEFINED1";
				
		Int32 modeIndex = (Int32)mode;
		// Guards the index against the array length and returns a placeholder name for modes that
		// have no settings entry.
		if( gameModeManagerInstance.modeSettings == null || gameModeManagerInstance.modeSettings.Length <= modeIndex )
			return "UNDEFINED2";
		
		return gameModeManagerInstance.modeSettings[modeIndex].displayName;
	}
	
	public static String GetModeLeaderboardID()
	{
		if( gameModeManagerInstance == null )
			return String.Empty;
		
		return GetModeLeaderboardID( gameModeManagerInstance.gameMode );
	}

	public static String GetModeLeaderboardID( GameModes mode )
	{
		if( gameModeManagerInstance == null )
			return String.Empty;
		
		return GetModeSettings( mode ).modeLeaderboardID;
	}
	
	public static String GetModeLeaderboardSuffix()
	{
		if( gameModeManagerInstance == null )
			return String.Empty;
		
		return GetModeLeaderboardSuffix( gameModeManagerInstance.gameMode );
	}

	public static String GetModeLeaderboardSuffix( GameModes mode )
	{
		if( gameModeManagerInstance == null )
			return String.Empty;
		
		return GetModeSettings( mode ).modeLeaderboardSuffix;
	}
	
	public static Int32 GetLevelCount()
	{
		if( gameModeManagerInstance == null )
			return 0;

		return gameModeManagerInstance.levelCount;
	}
	
	public static GameModeSettings.ScoringType GetScoringType()
	{
		if( gameModeManagerInstance == null )
			return GameModeSettings.ScoringType.Standard;
		
		return GetCurrentModeSettings().scoringType;
	}
	
	public static Boolean GetBuyContinues()
	{
		if( gameModeManagerInstance == null )
			return false;

		return GetCurrentModeSettings().buyContinues;
	}

	public static Boolean GetEnableContinues()
	{
		if( gameModeManagerInstance == null )
			return true;

		return GetCurrentModeSettings().enableContinues;
	}

	public static Boolean GetEnableArmourDrops()
	{
		if( gameModeManagerInstance == null )
			return true;
		
		return GetCurrentModeSettings().enableArmourDrops;
	}
	
	public static GameModeSettings.LevelsType GetLevelsType( GameModes gameMode )
	{
		if( gameModeManagerInstance == null )
			return GameModeSettings.LevelsType.Standard;

		return GetModeSettings( gameMode ).levels;
	}

	public static GameModeSettings.LevelsType GetLevelsType()
	{
		if( gameModeManagerInstance == null )
			return GameModeSettings.LevelsType.Standard;
		
		return GetCurrentModeSettings().levels;
	}
	
	public static GameModeSettings.TallyScreenEvent GetTallyScreenEvent()
	{
		if( gameModeManagerInstance == null )
			return GameModeSettings.TallyScreenEvent.LevelEnd;
		
		return GetCurrentModeSettings().tallyScreenEvent;
	}
	
	public static GameModeSettings.TallyScreenType GetTallyScreenType()
	{
		if( gameModeManagerInstance == null )
			return GameModeSettings.TallyScreenType.Score;
		
		return GetCurrentModeSettings().tallyScreenType;
	}

	public static Int32 GetDifficultyCount()
	{
		if( gameModeManagerInstance == null )
			return 0;

		// Effective difficulty is the level-based count multiplied by the continue factor, then
		// truncated. For example, difficulty 3 with factor 0.6 gives 1.8, which reads as 1; right
		// after a continue the factor is 0, so the result is 0.
		return (Int32)( gameModeManagerInstance.difficulty * gameModeManagerInstance.continueDifficultyFactor );
	}

	public static void ContinueUsed()
	{
		if( gameModeManagerInstance == null )
			return;

		// Only the factor is reset while difficulty keeps its count, so the earlier level returns
		// as the factor climbs back.
		gameModeManagerInstance.continueDifficultyFactor = 0;
	}

	public static Boolean GetWeaponDrops()
	{
		if( gameModeManagerInstance == null )
			return false;

		return GetCurrentModeSettings().weaponDrops;
	}

	public static GameModes GetGameMode()
	{
		if( gameModeManagerInstance == null )
			return defaultGameMode;

		return gameModeManagerInstance.gameMode;
	}
	
	public static void SetGameMode( GameModes newGameMode )
	{
		if( gameModeManagerInstance == null )
			return;
		
		gameModeManagerInstance.gameMode = newGameMode;
		// Changing mode always starts a fresh run through ResetMode.
		ResetMode();
	}

	public static Int32 GetInitialLevel()
	{
		if( gameModeManagerInstance == null )
			return 0;
		
		return gameModeManagerInstance.initialLevel;
	}
	
	public static void SetInitialLevel( Int32 level )
	{
		if( gameModeManagerInstance == null )
			return;
		
		gameModeManagerInstance.initialLevel = level;
	}


	private static GameModeSettings GetModeSettings( GameModes mode )
	{
		if( gameModeManagerInstance == null )
			return null;
		
		// The mode's enum value is used as the array index, so modeSettings must be ordered to
		// match GameModes.
		return gameModeManagerInstance.modeSettings[ (Int32)mode ];
	}

	private static GameModeSettings GetCurrentModeSettings()
	{
		if( gameModeManagerInstance == null )
			return null;

		return gameModeManagerInstance.modeSettings[ (Int32)gameModeManagerInstance.gameMode ];
	}

	public static void LevelAccomplished()
	{
		if( gameModeManagerInstance == null )
			return;

		gameModeManagerInstance.levelCount++;
		
		// levelCount rises in every mode, but only modes with increaseDifficulty raise the
		// difficulty count or restore the factor.
		if( GetCurrentModeSettings().increaseDifficulty )
		{
			if( gameModeManagerInstance.continueDifficultyFactor < 1f )
			{
				// Each level adds 0.2, clamped at 1, so after a continue or a reset roughly five
				// levels bring the difficulty back to full weight.
				gameModeManagerInstance.continueDifficultyFactor += 0.2f;
				if( gameModeManagerInstance.continueDifficultyFactor > 1 )
					gameModeManagerInstance.continueDifficultyFactor = 1;
			}
			
			gameModeManagerInstance.difficulty++;
		}
	}

	public static void ResetMode()
	{
		if( gameModeManagerInstance == null )
			return;

		InGameAchievementManager.ResetAchievement( "around_the_world" );
		InGameAchievementManager.ResetAchievement( "multi_weaponry" );
		gameModeManagerInstance.levelCount = 0;
		gameModeManagerInstance.difficulty = 0;
		// The factor starts at 0, so a new run reads difficulty 0 until levels raise both the
		// counter and the factor. For example, after three increasing levels the difficulty is 3
		// and the factor 0.6, giving 1.
		gameModeManagerInstance.continueDifficultyFactor = 0;
	}
}

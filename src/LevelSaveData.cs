/*
 * Per-level save record holding the unlocked flag and, for each game mode, a highscore plus a flag
 * marking whether it was set during play. WriteScores and WriteUnlocked write tagged blocks with a
 * BinaryWriter, and the static Read walks those tags back into an instance. Read either overwrites
 * values or merges them, keeping the higher score and OR-ing the flags. Each block ends with
 * ID_SCORE_END, so every Read call consumes exactly one block.
 */
using System.IO;
using System;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Level data class used to save games.
/// </summary>
[Serializable]
public class LevelSaveData
{
	/// <summary>
	/// Each tag string is written before its value, and Read switches on these strings to know what
	/// follows.
	/// </summary>
	private const string ID_UNLOCKED = "ID_UNLOCKED";
	private const string ID_MODE = "ID_MODE";
	private const string ID_MODE_END = "ID_MODE_END";
	private const string ID_MODE_SCORE_SET = "ID_MODE_SCORE_SET";
	private const string ID_MODE_SCORE = "ID_MODE_SCORE";
	private const string ID_SCORE_END = "ID_SCORE_END";
	
	public int sceneIndex;
	public string levelID = string.Empty;
	
	private int classicHighscore;
	private bool classicHighscoreSet;
	/// <summary>
	/// These Arcade and Timebomb fields are static, so one value is shared by every LevelSaveData
	/// instance, and Initialise on any instance resets them.
	/// </summary>
	private static int arcadeHighscore = 0;
	private static bool arcadeHighscoreSet;
	private int precisionHighscore;
	private bool precisionHighscoreSet;
	private int survivalHighscore;
	private bool survivalHighscoreSet;
	private static int timebombHighscore;
	private static bool timebombHighscoreSet;
	
	public bool unlocked;
	
	public void Initialise(int _sceneIndex, string _levelID, bool _unlocked)
	{
		this.sceneIndex = _sceneIndex;
		levelID = _levelID;
		unlocked = _unlocked;
		classicHighscore = 0;
		classicHighscoreSet = false;
		precisionHighscore = 0;
		precisionHighscoreSet = false;
		arcadeHighscore = 0;
		arcadeHighscoreSet = false;
		survivalHighscore = 0;
		survivalHighscoreSet = false;
		timebombHighscore = 0;
		timebombHighscoreSet = false;
	}
	
	/// <summary>
	/// Sets the highscore from ingame.
	/// </summary>
	/// <param name="newHighscore">
	/// Highscore.
	/// </param>
	/// <param name="gameMode">
	/// Game mode.
	/// </param>
	public void SetHighscore(int newHighscore, GameModes gameMode)
	{
		// Play-time path: the flag for the mode is turned on as well.
		SetHighscore(newHighscore, gameMode, true);
	}
	
	/// <summary>
	/// Sets the highscore.
	/// </summary>
	/// <param name="newHighscore">
	/// New highscore.
	/// </param>
	/// <param name="gameMode">
	/// Game mode.
	/// </param>
	public void SetHighscore(int newHighscore, GameModes gameMode, bool ingame)
	{
		// The set flag is only ever turned on here; passing ingame false, as Read does, updates
		// the score alone. A mode not listed here, such as None, is ignored.
		switch (gameMode)
		{
			case GameModes.Story:
				classicHighscore = newHighscore;
				if (ingame)
				{
					classicHighscoreSet = true;
				}
				break;
			case GameModes.Arcade:
				arcadeHighscore = newHighscore;
				if (ingame)
				{
					arcadeHighscoreSet = true;
				}
				break;
			case GameModes.Precision:
				precisionHighscore = newHighscore;
				if (ingame)
				{
					precisionHighscoreSet = true;
				}
				break;
			case GameModes.Survival:
				survivalHighscore = newHighscore;
				if (ingame)
				{
					survivalHighscoreSet = true;
				}
				break;
			case GameModes.Timebomb:
				timebombHighscore = newHighscore;
				if (ingame)
				{
					timebombHighscoreSet = true;
				}
				break;
		}
	}
	
	
	/// <summary>
	/// Sets if the highscore is set.
	/// </summary>
	/// <param name="newHighscoreSet">
	/// If set to <c>true</c> highscore set.
	/// </param>
	/// <param name="gameMode">
	/// Game mode.
	/// </param>
	private void SetHighscoreSet(bool newHighscoreSet, GameModes gameMode)
	{
		switch (gameMode)
		{
			case GameModes.Story:
				classicHighscoreSet = newHighscoreSet;
				break;
			case GameModes.Arcade:
				arcadeHighscoreSet = newHighscoreSet;
				break;
			case GameModes.Precision:
				precisionHighscoreSet = newHighscoreSet;
				break;
			case GameModes.Survival:
				survivalHighscoreSet = newHighscoreSet;
				break;
			case GameModes.Timebomb:
				timebombHighscoreSet = newHighscoreSet;
				break;		
		}
	}
	
	public int GetHighscore(GameModes gameMode)
	{
		switch (gameMode)
		{
			case GameModes.Story:
				return classicHighscore;
			case GameModes.Arcade:
				return arcadeHighscore;
			case GameModes.Precision:
				return precisionHighscore;
			case GameModes.Survival:
				return survivalHighscore;
			case GameModes.Timebomb:
				return timebombHighscore;
			default:
				return 0;
		}
	}
	
	public bool GetHighscoreSet(GameModes gameMode)
	{
		switch (gameMode)
		{
			case GameModes.Story:
				return classicHighscoreSet;
			case GameModes.Arcade:
				return arcadeHighscoreSet;
			case GameModes.Precision:
				return precisionHighscoreSet;
			case GameModes.Survival:
				return survivalHighscoreSet;
			case GameModes.Timebomb:
				return timebombHighscoreSet;
			default:
				return false;
		}
	}
	
	public void WriteScores(ref BinaryWriter writer)
	{
		// Casts each integer from 0 to GameModesCount - 1 to a mode, which relies on the enum
		// values running contiguously from 0. The mode is stored by name, so Read does not depend
		// on this order.
		for (int i = 0; i < GameModeManager.GameModesCount; i++)
		{
			GameModes mode = (GameModes)i;
			
			writer.Write(ID_MODE);
			writer.Write(mode.ToString());
			
			writer.Write(ID_MODE_SCORE_SET);
			// Each mode block is written as ID_MODE, name, ID_MODE_SCORE_SET, bool, ID_MODE_SCORE,
			// int32, ID_MODE_END.
			writer.Write(GetHighscoreSet(mode));
			
			writer.Write(ID_MODE_SCORE);
			writer.Write(GetHighscore(mode));
			
			writer.Write(ID_MODE_END);
		}
		
		writer.Write(ID_SCORE_END);
	}
	
	public void WriteUnlocked(ref BinaryWriter writer)
	{
		writer.Write(ID_UNLOCKED);
		writer.Write(unlocked);
		// Uses the same end tag as the scores block, so scores and unlocked data need separate
		// Read calls.
		writer.Write(ID_SCORE_END);
	}
	
	/// <summary>
	/// Read the specified levelData, reader and mergeLoad.
	/// </summary>
	/// <param name='levelData'>
	/// Level data.
	/// </param>
	/// <param name='reader'>
	/// Reader.
	/// </param>
	/// <param name='mergeLoad'>
	/// Merge load. If true, load only stores new data that is greater than the loaded ones, false, will overwrite with the loaded ones.
	/// </param>
	static public void Read(LevelSaveData levelData, ref BinaryReader reader, bool mergeLoad)
	{
		bool reading = true;
		while (reading)
		{
			switch(reader.ReadString())
			{
				case ID_MODE:
					// A mode name this build does not know reads as None, whose values are dropped.
					string modeName = reader.ReadString();
					GameModes mode = Enum.IsDefined(typeof(GameModes), modeName) ? (GameModes)Enum.Parse(typeof(GameModes), modeName) : GameModes.None;
					
					bool modeReading = true;
					while (modeReading)
					{
						switch (reader.ReadString())
						{
							case ID_MODE_SCORE_SET:
								bool scoreSet = reader.ReadBoolean();
								// With a null target, the value is still read so the stream stays
								// aligned, then discarded.
								if (levelData != null)
								{
									if (mergeLoad)
									{
										// When merging, a flag already set in memory is kept.
										scoreSet = (scoreSet || levelData.GetHighscoreSet(mode));
									}
									levelData.SetHighscoreSet(scoreSet, mode);
								}
								break;
							
							case ID_MODE_SCORE:
								int score = reader.ReadInt32();
								if (levelData != null)
								{
									if (mergeLoad)
									{
										// For example, saved 1200 against 1500 in memory keeps
										// 1500.
										score = Mathf.Max(score, levelData.GetHighscore(mode));
									}
									// Passing false keeps the flag untouched; it is restored only
									// through ID_MODE_SCORE_SET.
									levelData.SetHighscore(score, mode, false);
								}
								break;
							
							case ID_MODE_END:
								modeReading = false;
								break;
						}
					}
					break;
				case ID_UNLOCKED:
					bool unlocked = reader.ReadBoolean();
					if (levelData != null)
					{
						if (mergeLoad)
						{
							// When merging, a level already unlocked stays unlocked.
							unlocked = (unlocked || levelData.unlocked);
						}
						levelData.unlocked = unlocked;
					}
					break;
				case ID_SCORE_END:
					// Stops at the first end tag, leaving anything after it in the stream for the
					// next Read.
					reading = false;
					break;
			}
		}
	}
}

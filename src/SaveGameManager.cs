using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// The save hooks. Managers register their save and load handlers with the events below (through
/// RegistrationHelper, which never adds a handler twice) and the game triggers them when a level
/// ends, the rank increases, a store item is bought, an achievement is completed or the store is
/// saved. This class fires onAwakeEvent once the game has started (after InitialisationController's
/// post load), and onPlayerIDChangedEvent and onAuthenticationChangedEvent when the online game
/// service signs a player in. onCloudSyncDocumentEvent holds one event a save file, for when the
/// cloud copy of that file changes.
/// </summary>
public static class SaveGameManager
{
	public delegate void SaveGameEvent(string playerID, string deviceID, bool playerIDAuthenticated);
	public delegate void PlayerIDChangedEvent(string newPlayerID, string oldPlayerID);

	public static SaveGameEvent onAwakeEvent;
	public static SaveGameEvent onLevelEndedEvent;
	public static SaveGameEvent onRankIncreasedEvent;
	public static SaveGameEvent onStoreItemPurchasedEvent;
	public static SaveGameEvent onAchievementCompletedEvent;
	public static SaveGameEvent onSaveStoreEvent;
	public static SaveGameEvent onAuthenticationChangedEvent;
	public static PlayerIDChangedEvent onPlayerIDChangedEvent;
	public static Dictionary<string, SaveGameEvent> onCloudSyncDocumentEvent = new Dictionary<string, SaveGameEvent>();

	/// <summary>
	/// The last player the online game service signed in; empty until one is.
	/// </summary>
	static string playerID = string.Empty;

	static bool waitingForPostLoad = false;
	static bool awake = false;

	public static void RegistrationHelper(ref SaveGameEvent saveGameEvent, SaveGameEvent handler)
	{
		saveGameEvent -= handler;
		saveGameEvent += handler;

		if (Unsafe.AreSame(ref saveGameEvent, ref onAwakeEvent))
		{
			// A handler registered after the awake event loads at once, as InitialisationController
			// calls a late post load callback at once.
			if (awake)
			{
				handler(playerID, string.Empty, GameService.isAuthenticated());
			}
			else if (!waitingForPostLoad)
			{
				waitingForPostLoad = true;
				GameService.authenticationChangedEvent += AuthenticationChanged;
				InitialisationController.RegisterLatePostLoadMessageObject(OnPostLoad);
			}
		}
	}

	public static void RegistrationHelper(ref PlayerIDChangedEvent playerIDChangedEvent, PlayerIDChangedEvent handler)
	{
		playerIDChangedEvent -= handler;
		playerIDChangedEvent += handler;
	}

	public static void RegistrationHelper(ref Dictionary<string, SaveGameEvent> saveGameEvents, string fileName, SaveGameEvent handler)
	{
		if (!saveGameEvents.ContainsKey(fileName))
		{
			saveGameEvents.Add(fileName, null);
		}

		saveGameEvents[fileName] -= handler;
		saveGameEvents[fileName] += handler;
	}

	public static void Trigger(SaveGameEvent saveGameEvent)
	{
		Trigger(saveGameEvent, GameService.isAuthenticated());
	}

	/// <summary>
	/// Calls the handlers with the current player, passing playerIDAuthenticated as given: the
	/// level end passes true so that scores are saved under the known player's file, and a deletion
	/// passes false so that the player's file is kept. No handler reads the device ID.
	/// </summary>
	public static void Trigger(SaveGameEvent saveGameEvent, bool playerIDAuthenticated)
	{
		if (saveGameEvent != null)
		{
			saveGameEvent(playerID, string.Empty, playerIDAuthenticated);
		}
	}

	/// <summary>
	/// A file whose cloud copy has not finished downloading is not ready: it is read, and saved
	/// over, once the download is done.
	/// </summary>
	public static bool FileReadyToRead(string fileName, bool debug)
	{
		bool ready = !CloudFile.fileIsInCloud(fileName) || CloudFile.cloudFileDownloaded(fileName);

		if (!ready && debug)
			Debug.Log("SaveGameManager.FileReadyToRead(): cloud file not downloaded yet. " + fileName);

		return ready;
	}

	static void OnPostLoad()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
		awake = true;
		Trigger(onAwakeEvent);
	}

	/// <summary>
	/// The online game service signed a player in. A new player moves the player's files over
	/// before the handlers load them.
	/// </summary>
	static void AuthenticationChanged(string newPlayerID)
	{
		string oldPlayerID = playerID;
		playerID = newPlayerID;

		if (newPlayerID != oldPlayerID && onPlayerIDChangedEvent != null)
		{
			onPlayerIDChangedEvent(newPlayerID, oldPlayerID);
		}

		Trigger(onAuthenticationChangedEvent);
	}
}

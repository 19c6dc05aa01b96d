/*
 * Gathers integer stat counters by ID and saves or loads them as one CRC-wrapped binary file
 * through the cloud file layer. Start publishes the singleton, builds the ID map and registers
 * Load for the save manager's awake event, Save for level end and rank increase, and LoadMerge for
 * cloud sync of this file. The file is a run of records, each a marker, an enum name and an int,
 * closed by an end marker. A loaded file is applied only when its CRC is valid and differs from
 * the last one seen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StatisticsManager : MonoBehaviour
{
    /// <summary>
    /// Names are written to the save as strings. A name no longer here loads as None and is
    /// dropped, so renaming a member loses that stat from old saves.
    /// </summary>
    public enum StatID
    {
        None = 0,
        BodyCount,
        RankXP,
        TotalShots,
        TotalHits
    }

    /// <summary>
    /// Set in Start, so GetInstance returns null until then; InstanceExists lets callers check
    /// first.
    /// </summary>
    private static StatisticsManager instance = null;

    /// <summary>
    /// Save writes every entry, including ones with ID None or a repeated ID, but only the first
    /// counter for each valid ID is mapped and can receive loaded values.
    /// </summary>
    public StatCounter[] stats;

    private string saveFileName = "statistics.save";
    private const string ID_COUNTER = "ID_COUNTER";
    private const string ID_STATS_MANAGER_END = "ID_STATS_MANAGER_END";
    private Dictionary<StatID, StatCounter> intStatMap = new Dictionary<StatID, StatCounter>();
    private bool debugSave = false;
    /// <summary>
    /// Save passes this by ref to CRCData; loading compares a file's CRC with it and stores the new
    /// one once that file is applied.
    /// </summary>
    private ulong loadedCRC = 0u;

    public static StatisticsManager GetInstance()
    {
        return StatisticsManager.instance;
    }

    public static bool InstanceExists()
    {
        return StatisticsManager.instance != null;
    }

    private void Start()
    {
        instance = this;

        for (int i = 0; i < stats.Length; i++)
        {
            if (stats[i].statID == StatID.None)
            {
                Debug.LogError("StatisticsManager.Awake(): int stat id not set. Cannot use stat counter on game object: " + this.stats[i].name + " stat name: " + stats[i].statName);
            }
            else if (!this.intStatMap.ContainsKey(this.stats[i].statID))
            {
                this.intStatMap[this.stats[i].statID] = this.stats[i];
            }
            else
            {
                // On a repeated ID the first counter keeps the map slot and the second is only
                // logged.
                Debug.LogError("StatisticsManager.Awake(): Two int stats share the same ID: " + stats[i].statID.ToString() + " gameObject1: " + this.intStatMap[this.stats[i].statID].name + " gameObject2: " + this.stats[i].name);
            }
        }

        // The cloud sync event is keyed by file name, so only syncs of this save file call
        // LoadMerge.
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onCloudSyncDocumentEvent, saveFileName, this.LoadMerge);
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onAwakeEvent,                            this.Load);
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onLevelEndedEvent,                       this.Save);
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onRankIncreasedEvent,                    this.Save);
    }

    private void OnDestroy()
    {
        SaveGameManager.onCloudSyncDocumentEvent[saveFileName] -= this.LoadMerge;
        SaveGameManager.onAwakeEvent                           -= this.Load;
        SaveGameManager.onLevelEndedEvent                      -= this.Save;
        SaveGameManager.onRankIncreasedEvent                   -= this.Save;
    }

    public void Save(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        var memoryStream = new MemoryStream();
        var writer = new BinaryWriter(memoryStream);

        for (int i = 0; i < this.stats.Length; i++)
        {
            // Each record is marker, enum name, value, and the load loop reads them back in
            // exactly this order.
            writer.Write(ID_COUNTER);
            writer.Write(this.stats[i].statID.ToString());
            // An infinite counter saves its stored count, not int.MaxValue.
            writer.Write(this.stats[i].StoredCount);
        }
        // The end marker is what stops the load loop, so it must be written last.
        writer.Write(ID_STATS_MANAGER_END);

        byte[] rawData = memoryStream.ToArray();
        byte[] crcData = CRCCheckManager.CRCData(rawData, ref this.loadedCRC);

        if (debugSave)
        {
            Debug.Log("Store.Save(): saving stats data to " + this.saveFileName);
        }

        // Write failures are logged and swallowed, so callers of Save see no exception.
        try
        {
            CloudFile.writeAllBytes(this.saveFileName, crcData);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(base.GetType().ToString() + ".Save(): Error saving stats. " + ex.Message);
        }
    }

    public void Load(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        if (DebugConfigs.debugConfig == DebugConfig.TestResetSave)
        {
            return;
        }
        AttemptLoadMerge(playerID, deviceID, playerIDAuthenticed, false);
    }

    public void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        if (DebugConfigs.debugConfig == DebugConfig.TestResetSave)
        {
            return;
        }
        AttemptLoadMerge(playerID, deviceID, playerIDAuthenticed, true);
    }

    public void AttemptLoadMerge(string playerID, string deviceID, bool playerIDAuthenticed, bool mergeLoad)
    {
        if (debugSave)
        {
            Debug.Log("StatisticsManager.Load(): Attempting stats load.");
        }

        // Loading needs the save manager to report the file ready and the file to exist; otherwise
        // counters stay as they are.
        bool fileReady = SaveGameManager.FileReadyToRead(saveFileName, debugSave);
        if (fileReady && CloudFile.exists(this.saveFileName))
        {
            try
            {
                if (debugSave)
                {
                    Debug.Log("StatisticsManager.Load(): Loading data...");
                }

                var rawBytes = CloudFile.readAllBytes(saveFileName, mergeLoad);
                if (rawBytes == null)
                {
                    if (debugSave)
                    {
                        Debug.Log(base.GetType().ToString() + "StatisticsManager.Load(): No stats data to load. " + saveFileName);
                    }
                    return;
                }
                var memoryStream = new MemoryStream(rawBytes);
                var reader = new BinaryReader(memoryStream);

                ulong newCRC = 0u;
                // The reader is passed by ref, and the record loop reads on from wherever the CRC
                // check leaves it.
                bool validCRC = CRCCheckManager.CheckCRCValid(ref reader, rawBytes, ref newCRC);
                // An invalid CRC, or one equal to loadedCRC, skips the file, so the same data is
                // never applied twice in a row.
                bool crcChanged = validCRC && this.loadedCRC != newCRC;

                if (crcChanged)
                {
                    this.loadedCRC = newCRC;
                    bool readIds = true;
                    while (readIds)
                    {
                        string id = reader.ReadString();
                        switch (id)
                        {
                            case ID_COUNTER:
                                string statName = reader.ReadString();
                                // A name not defined in StatID becomes None, which is never
                                // mapped, so its value is read and dropped.
                                StatID statID = System.Enum.IsDefined(typeof(StatID), statName) ? (StatID)System.Enum.Parse(typeof(StatID), statName) : StatID.None;
                                int value = reader.ReadInt32();
                                
                                if (intStatMap.ContainsKey(statID))
                                {
                                    // Merge keeps the larger value: saved 40 against current 55
                                    // keeps 55, while a plain load would set 40.
                                    if (mergeLoad)
                                   {
                                        value = Mathf.Max(value, intStatMap[statID].StoredCount);
                                    }
                                    intStatMap[statID].Count = value;
                                }
                                break;

                            // A marker matching neither case is skipped and reading goes on; a
                            // stream ending before this marker throws EndOfStreamException, an
                            // IOException caught below.
                            case ID_STATS_MANAGER_END:
                                readIds = false;
                                break;
                        }
                    }

                    if (debugSave)
                    {
                        Debug.Log("StatisticsManager.Load(): Data Read Successfully!");
                    }
                }
                else if (this.loadedCRC == newCRC && debugSave)
                {
                    Debug.Log("StatisticsManager.Load(): Hack crc check match. Data already loaded.");
                }
                else if (debugSave)
                {
                    Debug.Log("StatisticsManager.Load(): CRC invalid for stats data.");
                }
            }
            catch (IOException ex)
            {
                Debug.Log("StatisticsManager.Load(): Something went wrong reading stats data! " + ex.Message);
            }
        }
        else if (debugSave)
        {
            Debug.Log("StatisticsManager.Load(): No stats data to load.");
        }
    }

    public void DeleteSaveData(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        // Removes the file only; counters in memory and loadedCRC stay as they are.
        CloudFile.delete(saveFileName);
    }
}

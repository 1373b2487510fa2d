/*
 * Tracks the player's treasure by index: how many of each of the 60 kinds are held, whether each
 * kind has ever been held, and a count of unopened chests. AddTreasure and RemoveTreasure change
 * the counts, and InitForGame resets everything for a new game. Save and Load write and read one
 * named chunk through SaveData, using one key per array slot.
 */
using UnityEngine;

[System.Serializable]
public class GameVars_Treasure
{
    /// <summary>
    /// Sets the length of both arrays, so every per-treasure method accepts indices 0 to 59; an
    /// index outside that range throws IndexOutOfRangeException.
    /// </summary>
    public const int totalTreasures = 60;

    public int numUnopenedChests;

    /// <summary>
    /// Save and Load both open the chunk under this name with the same second argument, 0.
    /// </summary>
    private string saveChunkName = "GameVars_Treasure";

    // Indexed - nice and simple
    public int[] ownedTreasureCounts = new int[totalTreasures];   // zero by default
    /// <summary>
    /// Only AddTreasure sets this and only InitForGame clears it, so it stays true after a count
    /// drops back to zero.
    /// </summary>
    public bool[] hasBeenOwned = new bool[totalTreasures];

    public bool HaveAnyBeenOwned()
    {
        for (int a = 0; a < hasBeenOwned.Length; a++)
        {
            if (hasBeenOwned[a] == true)
                return true;
        }

        return false;
    }

    public int GetTotalOwned()
    {
        int count = 0;
        // Adds up the counts across all kinds, so holding two of index 0 and one of index 5 gives
        // 3.
        for (int a = 0; a < ownedTreasureCounts.Length; a++)
        {
            count += ownedTreasureCounts[a];
        }

        return count;
    }

    public bool GetHasBeenOwned(int treasureIndex)
    {
        return hasBeenOwned[treasureIndex];
    }

    public int GetOwnedCount(int treasureIndex)
    {
        return ownedTreasureCounts[treasureIndex];
    }

    public void RemoveTreasure(int treasureIndex)
    {
        // Lowers only the count and leaves hasBeenOwned unchanged.
        ownedTreasureCounts[treasureIndex] -= 1;
    }

    public void AddTreasure(int treasureIndex)
    {
        ownedTreasureCounts[treasureIndex] += 1;
        hasBeenOwned[treasureIndex] = true;
    }

    public void InitForGame()
    {
        for (int a = 0; a < ownedTreasureCounts.Length; a++)
            ownedTreasureCounts[a] = 0;
        for (int b = 0; b < hasBeenOwned.Length; b++)
            hasBeenOwned[b] = false;

        numUnopenedChests = 0;
    }

    public void Save()
    {
        SaveData.StartSaveChunk(saveChunkName, 0);

        for (int a = 0; a < ownedTreasureCounts.Length; a++)
        {
            // Each slot gets its own key made of the array name and the index, so slot 3 becomes
            // ownedTreasureCounts3.
            SaveData.AddVar("ownedTreasureCounts" + a, ownedTreasureCounts[a]);
        }
        for (int a = 0; a < hasBeenOwned.Length; a++)
        {
            SaveData.AddVar("hasBeenOwned" + a, hasBeenOwned[a]);
        }

        SaveData.AddVar("numUnopenedChests", numUnopenedChests);

        SaveData.EndSaveChunk();
    }

    public void Load()
    {
        SaveData.StartLoadChunk(saveChunkName, 0);

        for (int a = 0; a < ownedTreasureCounts.Length; a++)
        {
            // Reads with the same per-index key that Save wrote, passing the current value as the
            // second argument.
            ownedTreasureCounts[a] = SaveData.GetVar("ownedTreasureCounts" + a, ownedTreasureCounts[a]);
        }
        for (int a = 0; a < hasBeenOwned.Length; a++)
        {
            hasBeenOwned[a] = SaveData.GetVar("hasBeenOwned" + a, hasBeenOwned[a]);
        }

        numUnopenedChests = SaveData.GetVar("numUnopenedChests", numUnopenedChests);

        SaveData.EndLoadChunk();
    }

}

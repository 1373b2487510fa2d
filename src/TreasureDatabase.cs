/*
 * Holds the list of treasure kinds, each with a name, sprite, coin value and gem value, in a
 * ScriptableObject. GetAsset loads it from Resources once and keeps it in a static field, and
 * callers read entries by list index.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

[System.Serializable]
public class TreasureDatabaseItem
{
    // Treasures are saved by index, so only add new types at the end

    public string name;
    public Sprite sprite;

    public int coins;
    public int gems;

    public override string ToString()
    {
        // A kind named Ruby with 30 coins and 2 gems gives "Ruby C:30 G:2".
        return name + " C:" + coins + " G:" + gems;
    }
}

[CreateAssetMenu]
public class TreasureDatabase : ScriptableObject
{
    [SerializeField]
    public List<TreasureDatabaseItem> treasureItems;

    private static TreasureDatabase asset;

    [Inspect]
    private void SetRandomValues()
    {
        // Sets some random values
        for (int a = 0; a < treasureItems.Count; a++)
        {
            TreasureDatabaseItem item = treasureItems[a];
            // Overwrites the values of every item: gems between 1 and 3 and coins between 20 and
            // 50, as drawn by TNRandom.
            item.gems = TNRandom.RandBetweenInt(1, 3);
            item.coins = TNRandom.RandBetweenInt(20, 50);
        }

        DoSetDirty();
    }

    public int GetNumItems()
    {
        return treasureItems.Count;
    }

    public TreasureDatabaseItem GetItem(int index)
    {
        return treasureItems[index];
    }

    public void DoSetDirty()
    {
    }

    public static TreasureDatabase GetAsset()
    {
        // Only the first successful call loads the asset and later calls return the cached
        // instance; if the load returns null, the next call tries again.
        if (asset == null)
        {
            asset = Resources.Load<TreasureDatabase>("TreasureDatabase");
        }

        return asset;
    }
}

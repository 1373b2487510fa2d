/*
 * A sticker catalogue held as a flat items array, where each item is tagged with a group index and
 * groups are meant to hold numPerGroup items. GetItem returns the nth item of a group in array
 * order. Verify logs how many items each group holds.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StickersDatabase {
    [SerializeField] public StickersDatabaseItem[] items;
    [SerializeField] public List<RewardGroup> rewardGroups;

    public const int numPerGroup = 9;

    public int GetNumGroups() {
        // Integer division drops any remainder. For example, 20 items give 2 groups, and the last
        // 2 items are not counted as a group.
        int groups = this.items.Length / numPerGroup;
        return groups;
    }

    public void Verify() {
        int groups = this.items.Length / numPerGroup;
        int shouldBe = groups * numPerGroup;

        Debug.Log( "Verifying Stickers" );
        Debug.Log( this.items.Length + " / " + shouldBe );

        List<int> count = new List<int>();
        for ( int i = 0; i < this.GetNumGroups(); i++ ) {
            count.Add( 0 );
        }

        foreach ( StickersDatabaseItem item in this.items ) {
            // An item whose groupIndex is at or above the group count throws
            // ArgumentOutOfRangeException here. For example, with 20 items, groupIndex 2 fails.
            count[item.groupIndex]++;
        }

        for ( int i = 0; i < this.GetNumGroups(); i++ ) {
            Debug.Log( "Group " + i + "  count:" + count[i] );
        }
    }

    public int GetNumItems() {
        return this.items.Length;
    }

    public StickersDatabaseItem GetItem( int group, int index ) {
        // Each call scans the whole array to build the group's list. index counts only items in
        // that group, and the method returns null when the index is out of range or the group has
        // no items.
        var items = new List<StickersDatabaseItem>();
        foreach ( StickersDatabaseItem sd in this.items ) {
            if ( sd.groupIndex == group ) {
                items.Add( sd );
            }
        }

        if ( index < 0 ) {
            return null;
        }

        if ( index >= items.Count ) {
            return null;
        }

        return items[index];
    }
}

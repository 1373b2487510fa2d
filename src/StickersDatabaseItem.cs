/*
 * One sticker entry with its group, name, value and sprites. The game sprite falls back to the
 * icon sprite when none is assigned.
 */
using UnityEngine;

[System.Serializable]
public class StickersDatabaseItem {
    [SerializeField] public int groupIndex;
    [SerializeField] public string name;
    [SerializeField] public int value;
    [SerializeField] public Sprite iconSprite;
    [SerializeField] public Sprite gameSprite;
    [SerializeField] public Sprite levelOverSprite;

    public Sprite GetGameSprite() {
        // Unity's overloaded != also treats a missing or destroyed sprite as null, so the fallback
        // covers those cases too.
        if ( this.gameSprite != null ) {
            return this.gameSprite;
        }
        return this.iconSprite;
    }

    public string GetDisplayName() {
        return name;

    }

    public override string ToString() {
        return this.name + " (" + this.groupIndex + ")";
    }
}

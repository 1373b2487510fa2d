/*
 * A serializable definition of one task: a task kind, a target count and a reward.
 * GetDisplayString builds an English description from them, choosing a verb and noun for each kind
 * and pluralising by count, and ToString appends the reward's text.
 */
using UnityEngine;


[System.Serializable]
public class Pop_TaskDef {
    /// <summary>
    /// Unity serializes enum fields by their integer value, so reordering or inserting members
    /// changes the kind stored in existing assets.
    /// </summary>
    public enum Type {
        PlayXRounds,
        GetXDaubs,
        GetXSingleBingos,
        GetXDoubleBingos,
        GetXTripleBingos,
        UseXPowerups,
        GetXStickers,
        GetXPuzzlePieces
    }
    [SerializeField] public Type type;
    /// <summary>
    /// The target count that a task's progress must reach.
    /// </summary>
    [SerializeField] public int value;
    [SerializeField] public RewardItem reward = new RewardItem();

    // methods
    string Plural( string s, int amt ) {
        // Adds "s" only when amt is above 1. For example, 3 gives "Play 3 rounds", while 0 gives
        // "Play 0 round".
        if ( amt > 1 ) {
            return s + "s";
        }
        return s;
    }

    /// <summary>
    /// A kind without a branch here returns an empty string, so each new enum member needs its own
    /// branch.
    /// </summary>
    public string GetDisplayString() {
        string s = string.Empty;
        string v = this.value.ToString();

        if ( this.type == Pop_TaskDef.Type.PlayXRounds ) {
            s = "Play " + v + Plural( " round", this.value );
        }
        else if ( this.type == Pop_TaskDef.Type.GetXDaubs ) {
            s = "Get " + v + Plural( " daub", this.value );
        }
        else if ( this.type == Pop_TaskDef.Type.GetXSingleBingos ) {
            s = "Get " + v + Plural( " single bingo", this.value );
        }
        else if ( this.type == Pop_TaskDef.Type.GetXDoubleBingos ) {
            s = "Get " + v + Plural( " double bingo", this.value );
        }
        else if ( this.type == Pop_TaskDef.Type.GetXTripleBingos ) {
            s = "Get " + v + Plural( " triple bingo", this.value );
        }
        else if ( this.type == Pop_TaskDef.Type.UseXPowerups ) {
            s = "Use " + v + Plural( " powerup", this.value );
        }
        else if ( this.type == Pop_TaskDef.Type.GetXStickers ) {
            s = "Get " + v + Plural( " sticker", this.value );
        }
        else if ( this.type == Pop_TaskDef.Type.GetXPuzzlePieces ) {
            s = "Get " + v + Plural( " picture token", this.value );
        }

        return s;
    }

    public override string ToString() {
        string str = this.GetDisplayString();
        return str + " : " + reward.ToString();
    }
}

/*
 * Flags that choose which sections of a spreadsheet import run, with one bool per section. A new
 * instance has every flag turned on.
 */
using UnityEngine;

[System.Serializable]
public class SpreadsheetImportOptions {
    public bool globals;
    public bool levels;
    public bool wheelOfFortune;
    public bool slots;
    public bool xp;
    public bool treasure;
    public bool shop;
    public bool stickers;
    public bool tasks;
    public bool iap;
    public bool powerups;
    public bool creatures;
    public bool megabingo;

    public SpreadsheetImportOptions() {
        this.SetAll( true );
    }

    /// <summary>
    /// A new flag must be added both here and in Clone, or SetAll and copies will skip it.
    /// </summary>
    public void SetAll( bool val ) {
        this.globals = val;
        this.levels = val;
        this.wheelOfFortune = val;
        this.slots = val;
        this.xp = val;
        this.treasure = val;
        this.shop = val;
        this.stickers = val;
        this.tasks = val;
        this.iap = val;
        this.powerups = val;
        this.creatures = val;
        this.megabingo = val;
    }

    /// <summary>
    /// The constructor sets every flag to true first, then each flag is copied, so the copy matches
    /// the source exactly. Since the fields are bools, the copy is independent of the source.
    /// </summary>
    public SpreadsheetImportOptions Clone() {
        var opts = new SpreadsheetImportOptions();
        opts.globals = this.globals;
        opts.levels = this.levels;
        opts.wheelOfFortune = this.wheelOfFortune;
        opts.slots = this.slots;
        opts.xp = this.xp;
        opts.treasure = this.treasure;
        opts.shop = this.shop;
        opts.stickers = this.stickers;
        opts.tasks = this.tasks;
        opts.iap = this.iap;
        opts.powerups = this.powerups;
        opts.creatures = this.creatures;
        opts.megabingo = this.megabingo;
        return opts;
    }

}

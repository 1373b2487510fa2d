/*
 * Tracks daily and weekly task progress by matching two lists of task definitions in this asset,
 * index by index, against two progress arrays held in GameVars.bingo. A type index of 0 selects
 * the daily list and array, and any other value selects the weekly pair. AddValue first checks
 * whether a period has expired, then adds progress to every task of the given kind in both lists,
 * capping it at the task's target. GetClaimList and GetNumUnclaimed read the same arrays to find
 * tasks whose level has reached their target.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu()]
public class Pop_TaskController : ScriptableObject {
    [SerializeField] public List<Pop_TaskDef> dailyTasks;
    [SerializeField] public List<Pop_TaskDef> weeklyTasks;

    // methods

    public void DoSetDirty() {
    }

    /// <summary>
    /// Returns true as soon as any daily or weekly level is above zero, so a -1 entry does not
    /// count as progress.
    /// </summary>
    public bool HaveAnyBeenAddedTo() {
        for ( int type = 0; type < 2; type++ ) {
            int[] levels = GetTaskLevels( type );
            for ( int i = 0; i < levels.Length; i++ ) {
                if ( levels[i] > 0 ) {
                    return true;
                }
            }
        }
        return false;
    }

    public int GetNumUnclaimed() {
        return GetClaimList().Count;
    }

    /// <summary>
    /// Collects the reward of every task whose level has reached its target. Each progress array
    /// must be at least as long as its task list, or the indexing throws.
    /// </summary>
    List<RewardItem> GetClaimList() {
        List<RewardItem> claimed = new List<RewardItem>();

        for ( int type = 0; type < 2; type++ ) {
            int[] levels = GetTaskLevels( type );
            List<Pop_TaskDef> tasks = GetTasks( type );

            for ( int i = 0; i < tasks.Count; i++ ) {
                Pop_TaskDef def = tasks[i];

                // Example: with a target of 5, a level of 5 adds the reward, while a level of 4 or
                // -1 does not.
                if ( levels[i] >= tasks[i].value ) {
                    claimed.Add( def.reward );
                }
            }
        }

        return claimed;
    }

    /// <summary>
    /// Only 0 maps to daily; every other value, including negatives, maps to weekly.
    /// </summary>
    int[] GetTaskLevels( int type ) {
        int[] levels = null;
        if ( type == 0 ) {
            levels = GameVars.bingo.dailyTaskLevels;
        }
        else {
            levels = GameVars.bingo.weeklyTaskLevels;
        }
        return levels;
    }

    List<Pop_TaskDef> GetTasks( int type ) {
        List<Pop_TaskDef> tasks = null;
        if ( type == 0 ) {
            tasks = this.dailyTasks;
        }
        else {
            tasks = this.weeklyTasks;
        }
        return tasks;
    }

    /// <summary>
    /// Daily progress resets once a full day has passed; weekly progress once 7 whole days have
    /// passed, when the week's countdown ends.
    /// </summary>
    public bool TestForReset() {
        GameVars_Bingo gameVars = GameVars.bingo;
        System.TimeSpan daySpan = gameVars.GetTimeSinceDailyTask();
        bool didReset = false;

        // TimeSpan.Days truncates, so 23h59m gives 0 and no reset. The span is re-read after each
        // reset, and the loop repeats while it still covers a whole day.
        while ( daySpan.Days > 0 ) {
            gameVars.ResetDailyBonuses();
            daySpan = gameVars.GetTimeSinceDailyTask();
            didReset = true;
        }

        System.TimeSpan weekSpan = gameVars.GetTimeSinceWeeklyTask();
        // Example: 6 days 23 hours gives Days of 6, so nothing resets until the seventh full day
        // has passed.
        while ( weekSpan.Days >= 7 ) {
            gameVars.ResetWeeklyBonuses();
            weekSpan = gameVars.GetTimeSinceWeeklyTask();
            didReset = true;
        }

        return didReset;
    }

    /// <summary>
    /// The same kind and amount go to both the daily and weekly lists, and each overload call runs
    /// TestForReset, so that check runs twice per call.
    /// </summary>
    public void AddValue( Pop_TaskDef.Type type, int amt ) {
        this.AddValue( this.dailyTasks, GameVars.bingo.dailyTaskLevels, type, amt );
        this.AddValue( this.weeklyTasks, GameVars.bingo.weeklyTaskLevels, type, amt );
    }

    public void AddValue( List<Pop_TaskDef> tasks, int[] levels, Pop_TaskDef.Type type, int amt ) {
        // Checking for a reset first means progress is added to the current period rather than to
        // one that has already expired.
        this.TestForReset();

        // loop through all the tasks
        for ( int i = 0; i < tasks.Count; i++ ) {
            Pop_TaskDef def = tasks[i];
            if ( def.type == type ) {
                if ( levels[i] >= def.value || levels[i] == -1 ) {
                    // task already done, or claimed (-1) until its reset
                    continue;
                }
                // Example: target 10, level 8, amt 5 gives 13, which is clamped back to 10 and
                // logged as complete.
                levels[i] += amt;
                if ( levels[i] >= def.value ) {
                    levels[i] = def.value;
                    Debug.Log( "task complete " + i + "   " + def.ToString() );
                }
            }
        }
    }
}

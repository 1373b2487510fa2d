/*
 * Declares a nested enum of three stat identifiers, implicitly numbered zero through two.
 */
using UnityEngine;

public class StatsEnum
{
    public enum Stat
    {
        totalWins,
        totalGoldEarned,
        totalPerfectRounds,
    }
}

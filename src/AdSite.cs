/*
 * Names of the ad placements that are passed to the native ad module and compared with the adSite
 * field of its callbacks.
 */
using UnityEngine;

public class AdSite
{
    public const string Launch = "Launch";
    public const string PerLevel = "PerLevel";
    public const string Banner = "Banner";
    public const string Upgrade = "Upgrade";
    public const string Revive = "Revive";
    public const string DoubleReward = "DoubleReward";
    public const string DoubleOffline = "DoubleOffline";
    public const string DoubleCoin = "DoubleCoin";
}

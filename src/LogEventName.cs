/*
 * Analytics event names for buying play roles and upgrades, and for entering and choosing scenes
 * and play roles, including random choices. Each value is spelled exactly like its constant, so
 * renaming a constant's value changes the logged text.
 */
using UnityEngine;

public class LogEventName
{
    public const string BuyPlayRole = "BuyPlayRole";
    public const string UpgradeSpeed = "UpgradeSpeed";
    public const string UpgradePower = "UpgradePower";
    public const string UpgradeItem = "UpgradeItem";
    public const string UpgradeCoin = "UpgradeCoin";
    public const string UpgradeOffLine = "UpgradeOffLine";

    public const string IntoScene = "IntoScene";
    public const string SelectScene = "SelectScene";
    public const string SelectRondomScene = "SelectRondomScene";

    public const string IntoPlayRole = "IntoPlayRole";
    public const string SelectPlayRole = "SelectPlayRole";
    public const string SelectRondomPlayRole = "SelectRondomPlayRole";
}

/*
 * The upgrade tabs in their order: MainView turns ad index 0 and 1 into Speed and Power.
 */
public enum UpgradeType
{
    Speed,
    Power,
    Time,
    Coin,
    OffTime,
}

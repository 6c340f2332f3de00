/*
 * Keys under which UIManager keeps the open views.
 */
public enum ViewName
{
    DoubleCoin,
    GamePlay,
    Gdpr,
    InfiniteResult,
    Language,
    Main,
    OffLine,
    Pause,
    Rank,
    Relife,
    Result,
    Skin,
    Weapon,
}

/*
 * Names of the events sent through EventMgr.
 */
public enum EventName
{
    /// <summary>
    /// DisEvent passes each name's number as the handler's first argument, so reordering these
    /// changes the numbers handlers receive.
    /// </summary>
    AdClick,
    AdClose,
    AdImpressed,
    AdMoiveEnd,
    AdRequestCallBack,
    AddLifeCallBack,
    Bomb,
    BuySubscriptionSucess,
    ChangeEnemyLife,
    DoubleCoinCallBack,
    MusicUpdate,
    UpdateActionProgress,
    UpdateBg,
    UpdateBullet,
    UpdateCoin,
    UpdateGameCoin,
    UpdateGameScore,
    UpdateIce,
    UpdateLanguage,
    UpdatePlayer,
}

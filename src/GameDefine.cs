/*
 * Holds shared numeric constants; for example, GetWeaponLevelUpCoins multiplies coinCardinalNumber
 * by 10 to get the base upgrade cost of 50.
 */
using UnityEngine;


/// <summary>
/// 游戏定义
/// </summary>
public class GameDefine
{
    /// <summary>
    /// 金币换算成距离系数
    /// </summary>
    public const float coinCardinalNumber = 5;

    /// <summary>
    /// 看广告获得的金币数量
    /// </summary>
    public const int AddAdsCoin = 200;

    public const float bannerRepeatTime = 20.0f;

    public const int AddSubCoin = 1000;

    public const int AdDoubleCount = 2;

    public const int GameShowAdsRepeatCount = 3;

    public const long DoubleCoinAddHour = 2;

    public const int DoubleCoinCount = 4;

}

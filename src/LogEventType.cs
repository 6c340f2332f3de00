/*
 * Labels for analytics event types; each value is spelled exactly like its constant, so the logged
 * text matches the code.
 */
using UnityEngine;

public class LogEventType
{
    public const string GameAction = "GameAction";

    public const string PlayAction = "PlayAction";

    public const string WinAction = "WinAction";

    public const string SpendCoins = "SpendCoins";

    public const string IntoInterface = "IntoInterface";
}

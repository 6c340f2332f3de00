/*
 * Colours of the coins that balls drop.
 */
public enum CoinColor
{
    Yellow,
    Green,
    Blue,
    Purpl,
    Red,
}

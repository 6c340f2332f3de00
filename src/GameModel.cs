/*
 * The two ways to play: levels (Action) and the endless mode (Infinite).
 */
public enum GameModel
{
    Action,
    Infinite,
}

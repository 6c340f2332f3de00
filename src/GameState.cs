/*
 * States of a round, held by GameMgr. Begin is the first, so GameMgr starts in it. Relife is
 * the revive screen's wait, Relive the revive itself.
 */
public enum GameState
{
    Begin,
    Ready,
    Wait,
    Gaming,
    Pause,
    Relife,
    Relive,
    Result,
    Sucess,
}

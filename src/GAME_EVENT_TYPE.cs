/// <summary>
/// Blocks can only be dragged in PLAY; WATING covers a move that is still resolving.
/// </summary>
public enum GAME_EVENT_TYPE
{
    NONE,
    PLAY,
    WATING,
    FINISH
}

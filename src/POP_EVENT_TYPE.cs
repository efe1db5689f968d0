/// <summary>
/// Indexes UIPop.PopupObjs. PAUSE and RATE_US stop dragging while open; ALERT_2 is the magnet
/// notice.
/// </summary>
public enum POP_EVENT_TYPE
{
    PAUSE = 0,
    TITLE_EXIT = 1,
    GAME_EXIT = 2,
    RANKING = 3,
    RATE_US = 4,
    CREDIT = 5,
    SCORE_GUARD = 6,
    ALERT_2 = 7
}

/// <summary>
/// The first three values index ScreenManager.ResultObjs.
/// </summary>
public enum SCREEN_EVENT_TYPE
{
    PLAY = 0,
    GAMEOVER = 1,
    NEW_RECORD = 2,
    MAIN,
    NONE
}

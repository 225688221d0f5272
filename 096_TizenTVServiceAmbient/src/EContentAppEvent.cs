namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Explicit values; keep them stable if they cross a process boundary.
    /// </summary>
    public enum EContentAppEvent
    {
        E_EVENT_BG_MUSIC_START = 0,
        E_EVENT_BG_MUSIC_END = 1,
        E_EVENT_FONT_COLOR_CHANGED = 2,
        E_EVENT_KEY_RECEIVED = 3,
        E_EVENT_INTENSITY_CHANGED = 4,
        E_EVENT_REQUEST_MUSIC_PLAY = 5,
        E_EVENT_REQUEST_MUSIC_STOP = 6,

        // The names the three app bases give the background music starting and ending.
        E_EVENT_MUSIC_PLAY = E_EVENT_BG_MUSIC_START,
        E_EVENT_MUSIC_STOP = E_EVENT_BG_MUSIC_END,
        E_EVENT_MUSIC_STATUS_PLAYED = E_EVENT_BG_MUSIC_START,
        E_EVENT_MUSIC_STATUS_STOPPED = E_EVENT_BG_MUSIC_END,
        E_EVENT_MUSIC_WILL_PLAY = E_EVENT_BG_MUSIC_START,
        E_EVENT_MUSIC_WILL_STOP = E_EVENT_BG_MUSIC_END,

        // The names the LCC app bases (041) give a key from the host and a font colour change.
        Key = E_EVENT_KEY_RECEIVED,
        Color = E_EVENT_FONT_COLOR_CHANGED,
        CONTENT_APP_EVENT_KEY_SELECTED = E_EVENT_KEY_RECEIVED,
        CONTENT_APP_EVENT_FONT_COLOR_CHANGED = E_EVENT_FONT_COLOR_CHANGED,
    }
}

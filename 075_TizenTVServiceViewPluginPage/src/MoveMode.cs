namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>A page's moving (edit) mode: off, on (a tile picked up), moving it.</summary>
    public enum MoveMode
    {
        Off,
        On,
        Move,
        // Names the Edenview home (034) uses.
        KEY_NOT_ARRIVED,
        OFF = Off,
        ON = On,
        // Names the PC-on-screen page plug-in (130) uses: a tile picked up, its move done (it
        // leaves move mode as Move does), the move cancelled.
        Start = On,
        Finish = Move,
        Cancel = Off,
        // Names the Edenview page plug-in (036) uses.
        MOVE_START = On,
        MOVE_DONE = Move,
        MOVE_CANCEL = Off,
    }
}

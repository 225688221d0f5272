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
    }
}

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// How a FLUX window grabs remote keys (<see cref="TVWindow.GrabAllKey"/>): alone (Exclusive,
    /// OverrideExclusive), before the other grabbers (TopPosition), or together with them (Shared).
    /// The upper-case names are the same modes under the names callers use.
    /// </summary>
    public enum TVKeyGrabModes
    {
        Exclusive = 1,
        OverrideExclusive,
        TopPosition,
        Shared,

        SHARED = Shared,
        // The name the PC-on-screen presentation (045) uses.
        TVGRAB_KEY_EXCLUSIVE_GRAB = Exclusive,
        // Names the account app (100 and its modules) uses.
        SharedOvr = Shared,
        OvrBottom = OverrideExclusive,
        EXCLUSIVE = Exclusive,
        // Names the voice assistant setup app (073) uses.
        GRAB_SHARED = Shared,
        GRAB_TOP_POSITION = TopPosition,
        // Names the ambient walkthrough (152) uses.
        KeyTopExclusive = Exclusive,
        // Names the ambient content app base (096) uses.
        TopmostPositionGrab = TopPosition,
        SharedGrab = Shared,
        // Name the visual controller (212) uses.
        TopmostPosition = TopPosition,
        // Names the voice music player (068) uses.
        HardExclusive = Exclusive,
        GrabAndSink = Exclusive,
        OnDemand = Shared,
        // Name the remote guide (160) uses.
        Top = TopPosition,
        // names the art UI (067) uses
        SharedTopmost = 2,
        // Name the multi-view plug-in (037) uses.
        TOP_EXCLUSIVE = TopPosition,
        // Name the multi-view plug-in (037) uses: the window and the others both get the key.
        BOTH_KEYEVENTS_EVAS = Shared,
        // Name the wizard (204) uses.
        TOPMOST = TopPosition,
        // The name the contents browser widget (112) grabs the PIN digits with: shared with the other grabbers.
        SIDE_TAP_KEY = Shared,
        // Names the Edenview home (034) uses.
        ExclusiveGrab = Exclusive,
    }
}

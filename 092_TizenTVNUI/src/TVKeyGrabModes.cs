namespace Tizen.TV.NUI
{
    /// <summary>
    /// How a window grabs a remote key from the key router: the mode is handed to the router as
    /// its integer value (Interop.KeyRouter.AddKey).
    /// </summary>
    [global::System.Flags]
    public enum TVKeyGrabModes
    {
        /// <summary>Only this window gets the key.</summary>
        GRAB_EXCLUSIVE = 0x1,

        /// <summary>The window gets the key ahead of the other grabbers.</summary>
        TopAndGet = 0x2,

        /// <summary>The key is shared with the other grabbers.</summary>
        SharedExclusive = 0x4,

        /// <summary>The grab overrides an earlier exclusive grab.</summary>
        OverridePreGrab = 0x8,

        /// <summary>The window gets the key after the other grabbers.</summary>
        BackgroundPosition = 0x10,

        // The names the shortcut overlay (176) uses.
        Exclusive = GRAB_EXCLUSIVE,
        TopmostPosition = TopAndGet,
        // The names the voice music player (068) uses.
        EXCLUSIVE = GRAB_EXCLUSIVE,
        TOP_POSITION = TopAndGet,
        OVERRIDE_EXCLUSIVE = OverridePreGrab,
        BACKGROUND_POSITION = BackgroundPosition,
        // The name the panel service app (175) uses.
        Top = TopAndGet,
        // The name the multi-view plug-in (037) uses.
        TOP_EXCLUSIVE = TopAndGet,
    }
}

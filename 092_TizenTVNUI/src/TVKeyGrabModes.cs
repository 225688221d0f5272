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
    }
}

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Source state types.
    /// </summary>
#pragma warning restore SA1402 // File may only contain a single class
    public enum SourceStateType
    {
        /// <summary>
        /// Cable is not used.
        /// </summary>
        NotUse = -1,

        /// <summary>
        /// Cable is plugged, but power is off.
        /// </summary>
        PlugedCableButPowerOff,

        /// <summary>
        /// Cable is plugged and power is on.
        /// </summary>
        PlugedCableButPowerOn,

        /// <summary>
        /// Cable is unplugged.
        /// </summary>
        UnPlugedCable,
        // names the art UI (067) uses
        Active = 0,
    }
}

namespace Tizen.TV.Network.P2PLegacy
{
    /// <summary>
    /// P2PLegacy State
    /// </summary>
    public enum P2PLegacyState
    {
        /// <summary>
        /// De activated state
        /// </summary>
        Deactivated = 0,
        /// <summary>
        /// De-activating
        /// </summary>
        Deactivating = 1,
        /// <summary>
        /// Failure
        /// </summary>
        Failure = 2,
        /// <summary>
        /// Activating state
        /// </summary>
        Activating = 3,
        /// <summary>
        /// activated state
        /// </summary>
        Activated = 4,
        /// <summary>
        /// Disconnect state
        /// </summary>
        Disconnect = 5,
        /// <summary>
        /// Connecting state
        /// </summary>
        Connecting = 6,
        /// <summary>
        /// Associate state
        /// </summary>
        Association = 7,
        /// <summary>
        /// Configuration state
        /// </summary>
        Configuration = 8,
        /// <summary>
        /// Ready state.
        /// </summary>
        Ready = 9,
        /// <summary>
        /// IP Assigned
        /// </summary>
        IPAssigned = 10,
    }
}

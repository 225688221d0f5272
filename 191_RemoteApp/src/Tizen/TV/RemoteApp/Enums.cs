namespace Tizen.TV.RemoteApp
{
    /// <summary>
    /// Enumeration for type of incompleted connection.
    /// </summary>
    public enum IncompletedConnectionReason
    {
        /// <summary>
        /// These values must match Interop.RemoteAppClient.IncompletedConnectionReason, because the
        /// callback casts one to the other.
        /// </summary>
        CONNECTION_CANCELLED = 0, //!< Host cancelled the connection
        CONNECTION_FAILED = -1 //!< Host rejected the connection
    }

    /// <summary>
    /// Enumeration for host online presence.
    /// </summary>
    public enum HostOnlinePresenceStatus
    {
        /// <summary>
        /// These values must match the interop enum of the same name.
        /// </summary>
        HOST_OFFLINE = 0, //!< Host offline
        HOST_ONLINE = 1 //!< Host online
    }
}

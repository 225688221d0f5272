namespace Tizen.TV.RemotePC
{
    /// <summary>
    /// The Protocol enumeration.
    /// </summary>
    public enum Protocol
    {
        /// <summary>
        /// RDP.
        /// </summary>
        RDP = (int)Interop.RemotePCClient.Protocol.RDP,
        /// <summary>
        /// VNC.
        /// </summary>
        VNC = (int)Interop.RemotePCClient.Protocol.VNC,
        /// <summary>
        /// A Windows PC (reached by RDP); the name the workspace components (018) use.
        /// </summary>
        Windows = RDP
    }

    /// <summary>
    /// The Profile class is profile information.
    /// </summary>
    public sealed class Profile
    {
        /// <summary>
        /// The name of profile.
        /// </summary>
        public string Name { get; private set; } = "";
        /// <summary>
        /// The host of profile.
        /// </summary>
        public string Host { get; private set; } = "";
        /// <summary>
        /// The user of profile.
        /// </summary>
        public string User { get; private set; } = "";
        /// <summary>
        /// The protocol of profile.
        /// </summary>
        public Protocol Protocol { get; private set; } = Protocol.RDP;

        /// <summary>
        /// The constructor to Profile class.
        /// </summary>
        internal Profile(in Interop.RemotePCClient.Profile profile)
        {
            // Copies each native string into a managed string here, because the native buffers are
            // freed by ReleaseProfiles once the Profiles getter has read every entry. A null
            // pointer gives a null property, not the empty default.
            Name = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(profile.name);
            Host = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(profile.host);
            User = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(profile.user);
            // A plain cast with no range check, so a native value other than 1 or 2 becomes an
            // undefined Protocol value instead of throwing.
            Protocol = (Protocol)profile.protocol;
        }
    }
}

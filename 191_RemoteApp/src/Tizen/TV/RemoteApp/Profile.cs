using System;

namespace Tizen.TV.RemoteApp
{
    /// <summary>
    /// This class is representation of stored profiles.
    /// </summary>
    public sealed class Profile
    {
        /// <summary>
        /// Id of profile.
        /// </summary>
        public int Id { get; private set; } = 0;

        /// <summary>
        /// PCName of profile.
        /// </summary>
        public string PCName { get; private set; } = "";

        /// <summary>
        /// Initilizes object of type Profile passing some values.
        /// </summary>
        /// <param name="profile">remoteapp object to host RemoteApp sessions and to query on the status of existing ones.</param>
        /// <exception cref="Exception"> Throw exception if RemoteAppClient.Profile == Zero. </exception>
        internal Profile(IntPtr profile)
        {
            // A zero pointer is rejected before any native getter is called on it.
            if (IntPtr.Zero == profile) throw new Exception("Profile.Profile(): SessionProfile.Zero == profile");

            Id = Interop.RemoteAppClient.Profile.GetId(profile);
            // The name is copied into a managed string right away, so the Profile stays valid
            // after the native profile is freed.
            PCName = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Interop.RemoteAppClient.Profile.GetPCName(profile));
        }
    }
}

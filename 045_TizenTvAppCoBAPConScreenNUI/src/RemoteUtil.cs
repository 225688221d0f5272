using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// Utilities for remote control
    /// </summary>
    internal class RemoteUtil
    {
        /// <summary>
        /// Set the last input's {RemoteType}
        /// </summary>
        public static RemoteType LastInputRemoteType { get; set; }

        /// <summary>
        /// Set the last input's {RemoteType} by remote name
        /// </summary>
        /// <param name="remoteName">remote name</param>
        public static void SetLastInputRemoteType(string remoteName)
        {
            // The prefix match is case-sensitive. A null name throws before LastInputRemoteType is
            // changed.
            if (remoteName.StartsWith("Smart"))
            {
                LastInputRemoteType = RemoteType.SmartTouch;
            }
            else
            {
                // Any name without the "Smart" prefix, including an empty one, counts as a
                // standard remote.
                LastInputRemoteType = RemoteType.Standard;
            }

            FSLogger.Debug($"Remote type for {remoteName} is {LastInputRemoteType}");
        }
    }
}

/*
 * Keeps in one static property the kind of remote behind the latest input, and logs each change.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Common
{
    class RemoteUtil
    {
        public static RemoteType LastInputRemoteType { get; set; }

        public static void SetLastInputRemoteType(string remoteName)
        {
            // Names beginning with "Smart" map to RemoteCommander. All others, including empty,
            // map to RemoteControl. A null name throws.
            if (remoteName.StartsWith("Smart"))
            {
                LastInputRemoteType = RemoteType.RemoteCommander;
            }
            else
            {
                LastInputRemoteType = RemoteType.RemoteControl;
            }
            FSLogger.Info($"Remote type for {remoteName} is {LastInputRemoteType}");
        }
    }
}

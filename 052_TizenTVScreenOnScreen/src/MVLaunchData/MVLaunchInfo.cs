/*
 * Pairs a launch origin with its payload string. The parameterless constructor marks the origin
 * Invalid, and neither constructor sets LaunchData, so it starts null.
 */
using System;

namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    public class MVLaunchInfo
    {
        public MVLaunchBy LaunchBy { get; set; }

        public String LaunchData { get; set; }

        public MVLaunchInfo()
        {
            LaunchBy = MVLaunchBy.Invalid;
        }

        public MVLaunchInfo(MVLaunchBy launchBy)
        {
            LaunchBy = launchBy;
        }
    }
}

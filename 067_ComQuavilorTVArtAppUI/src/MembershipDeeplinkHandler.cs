/*
 * Opens the membership screen from a deep link. It throws when the main control reports that the
 * screen could not be launched, so the caller sees the failure.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class MembershipDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E("MembershipDeeplinkHandler");

            if (!mainControl.StartWithLaunchMembership())
            {
                throw new Exception("Failed to launch membership");
            }
        }
    }
}

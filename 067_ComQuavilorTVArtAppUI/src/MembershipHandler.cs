/*
 * Launch-mode handler that opens the membership screen, ignoring the app-control extras and the
 * launch result.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class MembershipHandler : LaunchModeHandlerBase
    {
        public override void Invoke(Tizen.Applications.ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.I("");

            mainControl.StartWithLaunchMembership();
        }
    }
}

/*
 * Launch-mode handler that passes the received app control straight to the test mode entry point.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class TestHandler : LaunchModeHandlerBase
    {
        public override void Invoke(Tizen.Applications.ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.I("");

            Test.TestMode(receivedAppControl);
        }
    }
}

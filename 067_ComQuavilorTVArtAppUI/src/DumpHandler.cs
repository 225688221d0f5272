/*
 * Responds to a dump launch by showing ObjectTraverse's help menu; no art content is started.
 */
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class DumpHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.I();
            ObjectTraverse.Instance.ShowHelpMenu();
        }
    }
}

/*
 * Handles a Bixby close request: saves the focused zone, requests a voice-reason multiview exit
 * and answers with success JSON.
 */
using MSView.Controls.Layout;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Models.Multiview;
using Newtonsoft.Json.Linq;
using Tizen.Bixby;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.Bixby
{
    internal class BixbyCloseCommand : BixbyCommandBase
    {
        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error("");
            // Focus is saved before the exit is requested, and success is returned without
            // checking any outcome of that request.
            Singleton<VirtualScreenContext>.GetInstance().VoiceExitZone = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
            Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.VOICE, false);
            return MakeSuccessJson();
        }
    }
}

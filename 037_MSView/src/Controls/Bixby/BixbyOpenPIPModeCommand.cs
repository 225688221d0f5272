/*
 * Handles a voice request to switch the multiview into picture-in-picture mode with the small
 * window at top-left, and returns a success or failure JSON string. It checks in order that both
 * the LEFT and RIGHT screens hold content, that a current state exists, and that the state is a
 * two-screen layout or already PIP. Only then does it ask the state-change facade for the change,
 * and only a Success result gives success.
 */
using Tizen.Bixby;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.MVLayout;
using MSView.Controls.StateChange;
using MSView.Models.Multiview;
using MSView.Models.Layout;
using MSView.Controls.Layout;
using MSView.Common;
using MSView.Controls.Screen;
using MSView.Controls.VirtualScreen;

namespace MSView.Controls.Bixby
{
    class BixbyOpenPIPModeCommand : BixbyCommandBase
    {
        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error();
            if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.LEFT) ||
                Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.RIGHT))
            {
                return MakeFailureJson();
            }
            MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            if (curState == null)
            {
                FSLogger.Error("curState is null");
                return MakeFailureJson();
            }
            if(!(curState.GetScreenType() == ScreenType.Screen2 || curState.IsPIPMode()))
            {
                return MakeFailureJson();
            }
            // Any result other than Success is reported as failure, and the log treats that case
            // as PIP already being on.
            if(!(Singleton<StateChangeFacade>.GetInstance().ChangePIPMode(PIPPositionType.TopLeft) == ChangeLayoutResult.Success))
            {
                FSLogger.Error("Alraey PIP Mode. This bixby is ignored.");
                return MakeFailureJson();
            }
            return MakeSuccessJson();
        }
    }
}

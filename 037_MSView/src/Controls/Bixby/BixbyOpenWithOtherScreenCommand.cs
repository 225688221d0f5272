/*
 * Handles a voice request to open a camera or mobile item beside the current content, and works
 * only in a two-screen layout. For either of those two item values it puts focus on the RIGHT
 * screen. If the mode is Normal, it also stores a voice move category on the virtual screen
 * context and requests Edit mode. Any other item value, including a missing one, and any state
 * that is not two-screen returns failure.
 */
using Tizen.Bixby;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Models.MVLayout;
using MSView.Controls.Layout;
using MSView.Models.Layout;
using MSView.Common;
using MSView.Controls.StateChange;
using MSView.Models.Multiview;
using MSView.Controls.VirtualScreen;

namespace MSView.Controls.Bixby
{
    class BixbyOpenWithOtherScreenCommand : BixbyCommandBase
    {
        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error();

            string otherScreenItem = e.Parameters?.GetItem<string>(BIXBY_PARAM_OTHERSCREENITEM);
            FSLogger.Error(otherScreenItem ?? "");
            MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            if (curState == null)
            {
                FSLogger.Error("curState is null");
                return MakeFailureJson();
            }
            if(!(curState.GetScreenType() == ScreenType.Screen2))
            {
                return MakeFailureJson();
            }

            if (otherScreenItem == BIXBY_VALUE_CAMERA || otherScreenItem == BIXBY_VALUE_MOBILE)
            {
                // Focus is moved only when it is not already on RIGHT, so a repeated request
                // leaves focus where it is.
                if (Singleton<FocusControl>.GetInstance().GetCurrentFocus() != MVScreenPosition.RIGHT)
                {
                    Singleton<FocusControl>.GetInstance().MoveFocus(MVScreenPosition.RIGHT);
                }
                // The category is stored before the Edit request. When the mode is already
                // something other than Normal, neither step runs and the command still reports
                // success.
                if (Singleton<ModeControl>.GetInstance().GetCurrentMode() == MVMode.Normal)
                {
                    Singleton<VirtualScreenContext>.GetInstance().VoiceCategoryMove
                        = "s/mvcontents@Left";
                    Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Edit);
                }
            }
            else
            {
                return MakeFailureJson();
            }

            return MakeSuccessJson();
        }
    }
}

/*
 * Moves focus to a named multi-view zone by voice and then switches to Viewing mode. It works on
 * the pending next state when there is one, otherwise on the current state. It refuses in control
 * or PIP mode. Relative left/right requests are honoured only in landscape when focus is on the
 * opposite side. Any other request must name one of five zone values.
 */
using Tizen.Bixby;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Controls.Screen;
using Newtonsoft.Json.Linq;
using MSView.Models.Layout;
using MSView.Controls.Layout;
using MSView.Controls.StateChange;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;

namespace MSView.Controls.Bixby
{
    class BixbyMoveFocusCommand : BixbyCommandBase
    {
        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error();

            string screenPosition = e.Parameters?.GetItem<string>(BIXBY_PARAM_SCREENPOSITION);
            FSLogger.Error("screenPosition " + screenPosition);

            MVState nextState = null;

            // A pending next state is preferred, so a request made during a transition is checked
            // against the layout being entered.
            nextState = StateMachineControl.GetInstance().GetNextMVState();
            if (nextState == null)
            {
                nextState = StateMachineControl.GetInstance().GetCurMVState();
            }

            if (nextState == null)
            {
                return MakeFailureJson("FAILURE");
            }

            FSLogger.Error(screenPosition + " " + nextState.Name.ToString() + " ");

            // Focus moves are rejected in control and PIP modes. Neither the focus nor the mode is
            // changed then.
            if ( nextState.IsControlMode() || nextState.IsPIPMode() ) {
                FSLogger.Error("Now Control Mode or PIP");
                return MakeFailureJson("FAILURE");
            }

            MVScreenPosition currentPosition = FocusControl.GetInstance().GetCurrentFocus();
            MVScreenPosition desiredPosition = MVScreenPosition.MV_NONE;

            // Example: "left" while focus is on MV_RIGHT in landscape gives MV_LEFT. The same
            // "left" while focus is already on MV_LEFT falls to the zone branch and fails, because
            // it is not a zone value.
            if ( screenPosition == BIXBY_VALUE_LEFT && currentPosition == MVScreenPosition.MV_RIGHT && nextState.GetDeviceRotationType() == DeviceRotationType.Landscape ) {
                desiredPosition = MVScreenPosition.MV_LEFT;
            }
            else if ( screenPosition == BIXBY_VALUE_RIGHT && currentPosition == MVScreenPosition.MV_LEFT && nextState.GetDeviceRotationType() == DeviceRotationType.Landscape ) {
                desiredPosition = MVScreenPosition.MV_RIGHT;
            }
            else {
                // Each zone value maps to a fixed screen position; any unrecognised value fails
                // here.
                if ( screenPosition == BIXBY_VALUE_ZONE1 ) {
                    desiredPosition = MVScreenPosition.MV_LEFT;
                } else if ( screenPosition == BIXBY_VALUE_ZONE2 ) {
                    desiredPosition = MVScreenPosition.MV_RIGHT;
                } else if ( screenPosition == BIXBY_VALUE_ZONE3 ) {
                    desiredPosition = MVScreenPosition.MV_EXPLORER;
                } else if ( screenPosition == BIXBY_VALUE_ZONE4 ) {
                    desiredPosition = MVScreenPosition.MV_SOURCE;
                } else if ( screenPosition == BIXBY_VALUE_ZONE5 ) {
                    desiredPosition = MVScreenPosition.MV_MENU;
                } else {
                    return MakeFailureJson("FAILURE");
                }
            }

            if ( desiredPosition != MVScreenPosition.MV_NONE) {
                FocusControl.GetInstance().MoveFocus(desiredPosition);
            }
            else {
                return MakeFailureJson("FAILURE");
            }
            // Runs only after a successful focus move, so a failed request never changes the mode.
            ModeControl.GetInstance().RequestChangeMode(MVMode.Viewing, null, MVScreenPosition.MV_NONE);

            return MakeSuccessJson();
        }
    }
}

/*
 * Handles a voice request to make a screen larger, smaller, or equal in size. It rejects states
 * beyond two screens and picks the target screen from an app id, a source type, or a left/right
 * position in landscape. The requested action becomes a layout change action, which is sent to the
 * state-change facade with a voice reason. When that change fails, the screen's two-step size
 * actions are checked to tell the caller whether it is already at maximum or minimum.
 */
using System;
using Tizen.Bixby;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.ContextualMenu;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Controls.MVLayout;
using MSView.Controls.StateChange;
using MSView.Models.Layout;
using MSView.Models.MVLayout;

namespace MSView.Controls.Bixby
{
    class BixbyScreenSizeCommand : BixbyCommandBase
    {
        /// <summary>
        /// Reason codes go into the failure JSON by name through ToString, so renaming a member
        /// changes the reply text.
        /// </summary>
        private enum ScreenSizeResoutCode
        {
            MORE_THAN_3_SCREEN,
            ScreenSizeAdjustable_NO,
            CurrentScreenSize_MAX,
            CurrentScreenSize_MIN
         }


        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error();
            string action = e.Parameters?.GetItem<string>(BIXBY_PARAM_ACTION);

            string screenApp = "";
            string screenType = "";
            string screenPosition = "";
            // When the action is BIXBY_VALUE_SAME the target parameters are not read, and that
            // branch does not use pos to choose its action.
            if (action != BIXBY_VALUE_SAME)
            {
                e.Parameters?.TryGetItem(BIXBY_PARAM_SCREEN_APP_ID, out screenApp);
                e.Parameters?.TryGetItem(BIXBY_PARAM_SCREEN_SOURCE_TYPE, out screenType);
                e.Parameters?.TryGetItem(BIXBY_PARAM_SCREENPOSITION, out screenPosition);
            }
            MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();

            // FIXED_PIP is the no-target value when no parameter resolves a screen, and it is
            // still passed to the large/small action lookup.
            MVScreenPosition pos = MVScreenPosition.FIXED_PIP;
            FSLogger.Error("m_ProcessScreenSize screeApp " + screenApp + " screenType "
                + screenType + ", screenPosition[" + screenPosition + "]");

            // Screen types ordered above Screen2 are rejected at once with the MORE_THAN_3_SCREEN
            // code.
            if (curState.GetScreenType() > ScreenType.Screen2)
            {
                return MakeFailureJson(ScreenSizeResoutCode.MORE_THAN_3_SCREEN.ToString());
            }

            if (curState.GetScreenType() != ScreenType.Screen2)
            {
                if (!curState.IsPIPMode() && (curState.IsPIPMode() && (action != BIXBY_VALUE_SAME)))
                    return MakeFailureJson(ScreenSizeResoutCode.ScreenSizeAdjustable_NO.ToString());
            }

            // Priority is app id, then source type, then explicit position; left and right are
            // honoured only in landscape rotation.
            if (!string.IsNullOrEmpty(screenApp))
            {
                pos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(screenApp);
            }
            else if (!string.IsNullOrEmpty(screenType))
            {
                pos = GetSourcePosition(curState, screenType);//  sourceType Convert Position().
            }
            else
            {
                if (curState.GetDeviceRotationType() == DeviceRotationType.Landscape)
                {
                    if (screenPosition == BIXBY_VALUE_LEFT)
                    {
                        pos = MVScreenPosition.LEFT;
                    }
                    else if (screenPosition == BIXBY_VALUE_RIGHT)
                    {
                        pos = MVScreenPosition.RIGHT;
                    }
                }
            }

            LayoutChangeAction changeAction = LayoutChangeAction.Invalid;
            // For the same action, a PIP layout is first turned off. The equal-size two-screen
            // layout is requested only if that fails or the state is not PIP.
            if (action == BIXBY_VALUE_SAME)
            {
                if (curState.IsPIPMode())
                {
                    if (Singleton<StateChangeFacade>.GetInstance().ChangePIPModeOff())
                    {
                        return MakeSuccessJson();
                    }
                }
                changeAction = LayoutChangeAction.Screen2_ToMedium;
            }
            else if (action == BIXBY_VALUE_UP)
            {
                changeAction = MVLayoutUtil.GetLargeActionByMVScreenPosition(pos);
            }
            else if (action == BIXBY_VALUE_DOWN)
            {
                changeAction = MVLayoutUtil.GetSmallActionByMVScreenPosition(pos);
            }
            else
            {
                return MakeFailureJson(ScreenSizeResoutCode.ScreenSizeAdjustable_NO.ToString());
            }
            if (Singleton<StateChangeFacade>.GetInstance().ChangeScreenSize(changeAction, Tizen.TV.ScreenOnScreen.StateMachine.RequestReason.VOICE_GUIDE) == ChangeLayoutResult.Success)
            {
                return MakeSuccessJson();
            }

            // After a failed change, the target screen's two-step actions give the cause: an
            // invalid first step reports MAX, otherwise an invalid second step reports MIN. If the
            // lookup returns false or neither step is invalid, the generic not-adjustable code is
            // returned.
            MVScreenPosition curFocus = pos;
            ScreenSizeAction actionResult1, actionResult2;
            if (Singleton<ContentActionListControl>.GetInstance().GetTwoStepScreenSizeActions(curFocus, out actionResult1, out actionResult2))
            {
                if (actionResult1 == ScreenSizeAction.UpInvalid)
                {
                    return MakeFailureJson(ScreenSizeResoutCode.CurrentScreenSize_MAX.ToString());
                }
                else if (actionResult2 == ScreenSizeAction.DownInvalid)
                {                    
                    return MakeFailureJson(ScreenSizeResoutCode.CurrentScreenSize_MIN.ToString());
                }
            }

            return MakeFailureJson(ScreenSizeResoutCode.ScreenSizeAdjustable_NO.ToString());
        }
    }

}

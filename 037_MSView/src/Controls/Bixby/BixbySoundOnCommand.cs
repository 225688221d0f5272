/*
 * Handles a voice request to turn sound on for a screen, which the code carries out by moving
 * focus to that screen. It prefers the pending next state over the current one and refuses while
 * in control mode. The target comes from an app id, a source type, or a position word judged
 * against the current focus and layout. When nothing resolves, including a position word that
 * names the screen already in focus, it returns failure instead of moving focus.
 */
using System;
using Tizen.Bixby;
using MSView.Common;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.MVLayout;
using MSView.Models.Layout;
using MSView.Controls.Layout;
using MSView.Controls.Screen;

namespace MSView.Controls.Bixby
{
    class BixbySoundOnCommand : BixbyCommandBase
    {
        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error();
            string screenApp = "";
            string screenType = "";
            string screenPosition = "";

            e.Parameters?.TryGetItem(BIXBY_PARAM_SCREEN_APP_ID, out screenApp);
            e.Parameters?.TryGetItem(BIXBY_PARAM_SCREEN_SOURCE_TYPE, out screenType);
            e.Parameters?.TryGetItem(BIXBY_PARAM_SCREENPOSITION, out screenPosition);

            FSLogger.Error("m_ProcessSoundOn : screenApp[" + screenApp + "], screenType[" + screenType + "], screenPosition[" + screenPosition + "]");

            MVState curState = null;
            // The next state, when one exists, is used in place of the current one, so position
            // words are judged against the layout being entered.
            curState = Singleton<StateMachineControl>.GetInstance().GetNextMVState();
            if (curState == null)
            {
                curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            }


            FSLogger.Error(screenPosition + " " + curState.Name.ToString() + " ");
            if (curState.IsControlMode())
            {
                FSLogger.Error("Now Control Mode");
                return MakeFailureJson();
            }

            // Focus is read once and is the reference for every relative position word below.
            MVScreenPosition curFocus = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
            FSLogger.Error("m_ProcessSoundOn screenPosition " + screenPosition + " curState " + curState.Name.ToString());

            MVScreenPosition pos = MVScreenPosition.FIXED_PIP;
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
                // In PIP, big means the main screen and small means the sub screen. pos changes
                // only when focus is on the other one, e.g. big with focus on the sub screen
                // yields the main position.
                if (curState.IsPIPMode())
                {
                    if (screenPosition == BIXBY_VALUE_BIG)
                    {
                        if (curState.GetPIPSubPosition() == curFocus)
                        {
                            pos = curState.GetPIPMainPosition();
                        }                       
                    }
                    else if (screenPosition == BIXBY_VALUE_SMALL)
                    {
                        if (curState.GetPIPMainPosition() == curFocus)
                        {
                            pos = curState.GetPIPSubPosition();
                        }
                    }
                }
                else if (curState.GetScreenType() == ScreenType.Screen2)
                {
                    if (screenPosition == BIXBY_VALUE_LEFT && curFocus == MVScreenPosition.RIGHT
                        && curState.GetDeviceRotationType() == DeviceRotationType.Landscape)
                    {
                        pos = MVScreenPosition.LEFT;
                    }
                    else if (screenPosition == BIXBY_VALUE_RIGHT && curFocus == MVScreenPosition.LEFT
                        && curState.GetDeviceRotationType() == DeviceRotationType.Landscape)

                    {
                        pos = MVScreenPosition.RIGHT;
                    }
                    else if (screenPosition == BIXBY_VALUE_BIG)
                    {
                        if ((curState.GetLayoutSizeType() == LayoutSizeType.LS) && (curFocus == MVScreenPosition.RIGHT))
                        {
                            pos = MVScreenPosition.LEFT;
                        }
                        else
                        if ((curState.GetLayoutSizeType() == LayoutSizeType.SL) && (curFocus == MVScreenPosition.LEFT))
                        {
                            pos = MVScreenPosition.RIGHT;
                        }
                    }
                    else if (screenPosition == BIXBY_VALUE_SMALL)
                    {
                        if ((curState.GetLayoutSizeType() == LayoutSizeType.LS) &&
                            (curFocus == MVScreenPosition.LEFT))
                        {
                            pos = MVScreenPosition.RIGHT;
                        }
                        else if ((curState.GetLayoutSizeType() == LayoutSizeType.SL) &&
                            (curFocus == MVScreenPosition.RIGHT))
                        {
                            pos = MVScreenPosition.LEFT;
                        }
                    }
                }
            }
            // FIXED_PIP here means no target was resolved, so focus is left alone and failure is
            // returned.
            if (pos != MVScreenPosition.FIXED_PIP)
            {
                Singleton<FocusControl>.GetInstance().MoveFocus(pos);
            }
            else
            {
                return MakeFailureJson();
            }

            return MakeSuccessJson();
        }
    }

}

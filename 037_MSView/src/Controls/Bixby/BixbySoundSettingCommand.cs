/*
 * Handles a voice request to open sound settings for a screen. It resolves the target from an app
 * id, a source type, or a left/right position in landscape, moves focus there, and then requests
 * Edit mode with FIXED_PIP as the position argument. If no target resolves, it returns failure
 * before any focus move or mode change.
 */
using System;
using Tizen.Bixby;
using MSView.Common;
using MSView.Controls.StateChange;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Screen;
using MSView.Models.MVLayout;
using MSView.Controls.Layout;
using MSView.Controls.VirtualScreen;
using MSView.Models.Layout;
using MSView.Models.Multiview;

namespace MSView.Controls.Bixby
{
    class BixbySoundSettingCommand : BixbyCommandBase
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

            FSLogger.Error("m_ProcessSoundSetting : screenApp[" + screenApp + "], screenType[" + screenType + "], screenPosition[" + screenPosition + "]");


            MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            if (curState == null)
            {
                FSLogger.Error("curState is null");
                return MakeFailureJson();
            }

            // FIXED_PIP marks an unresolved target. It stays so when the position is neither left
            // nor right or the rotation is not landscape.
            MVScreenPosition posNoise = MVScreenPosition.FIXED_PIP;

            // An app id wins over a source type, and either one wins over the position word.
            if (!string.IsNullOrEmpty(screenApp))
            {
                posNoise = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(screenApp);
            }
            else if (!string.IsNullOrEmpty(screenType))
            {
                posNoise = GetSourcePosition(curState, screenType);//  sourceType Convert Position().
            }
            else
            {
                if (curState.GetDeviceRotationType() == DeviceRotationType.Landscape)
                {
                    if (screenPosition == BIXBY_VALUE_LEFT)
                    {
                        posNoise = MVScreenPosition.LEFT;
                    }
                    else if (screenPosition == BIXBY_VALUE_RIGHT)
                    {
                        posNoise = MVScreenPosition.RIGHT;
                    }
                }
            }
            if (posNoise != MVScreenPosition.FIXED_PIP)
            {
                Singleton<FocusControl>.GetInstance().MoveFocus(posNoise);
            }
            else
            {
                return MakeFailureJson();
            }

            // The Edit request is made only after focus has been moved to the resolved screen.
            Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Edit, null, MVScreenPosition.FIXED_PIP);
            return MakeSuccessJson();
        }
    }

}

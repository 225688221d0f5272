/*
 * Answers whether the TV is in ambient mode. A None ambient screen state gives NOT_AMBIENT_MODE.
 * Any other state gives SUCCESS with the app id and the music player status read from vconf.
 */
using System.Collections.Generic;
using Tizen.Bixby;
using Tizen.TV.System.Screen;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionIsAmbientMode : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            // Because the value starts at None, the request is answered as not ambient if the
            // screen manager call leaves it unchanged.
            ScreenManagerAmbientScreenState ambientState = ScreenManagerAmbientScreenState.None;
            ScreenAPI.ScreenManagerGetAmbientScreenState(ref ambientState);
            if (ambientState == ScreenManagerAmbientScreenState.None)
            {
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_NOT_AMBIENT_MODE));
                return;
            }

            // The status string goes into the reply exactly as read, with no check.
            VconfKeyUtil.GetVconfString("memory/voiceassistant-music/status", out string musicPlayerStatus);

            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "app_id", "org.tizen.ambientapp" },
                { "music_player_status", musicPlayerStatus }
            };

            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS, null, dic));
        }
    }
}

/*
 * Forwards a key name to the content-continuity app as an app-control launch request with the name
 * in a "cmd" extra. Any failure is logged and swallowed.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Application.Window;
using JLinq = Newtonsoft.Json.Linq;
using TTS = Tizen.TV.System.Information;

namespace VoiceMusic
{
    public class ContentContinuity
    {
        public const string ContinuityAppId = "com.quavilor.tizen.content-continuity";

        /// <summary>
        /// keyName is sent as given, without the empty check, "LongPlay" filter or lowercasing that
        /// BmPlayer.SendKey applies.
        /// </summary>
        public static void SendKey(string keyName)
        {
            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = ContinuityAppId;
                appControl.ExtraData.Add("cmd", keyName);
                Dbg.Info($"cmd:[{Dbg.ToString(appControl)}]");
                AppControl.SendLaunchRequest(appControl);
                Dbg.Info($"SendLaunchRequest() done");
            }
            catch (System.Exception e)
            {
                Dbg.Error($"exception:{e}");
            }
        }
    }
}

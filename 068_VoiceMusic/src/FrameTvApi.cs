/*
 * Queries a custom boolean feature flag for frame-TV support and launches the ambient app. Neither
 * method throws: a failed read yields false, and a failed launch is only logged.
 */
using System;
using Tizen;
using Tizen.TV.System;

namespace VoiceMusic
{
    public class FrameTvApi
    {
        public static bool IsFrameSupportedTv()
        {
            string confStr = "com.quavilor/featureconf/frame_tv";
            bool bIsFrameSupportedTv = false;
            try
            {
                bIsFrameSupportedTv = Tizen.TV.System.Config.system_info.GetCustomBoolean(confStr);
            }
            catch (Exception)
            {
                // Any exception from the read leaves the default false, which is also logged
                // below.
                Log.Warn("VOICEMUSIC", "failed to read:" + confStr);
            }
            Log.Info("VOICEMUSIC", "bIsFrameSupportedTv:" + bIsFrameSupportedTv.ToString());
            return bIsFrameSupportedTv;
        }

        public static void LaunchArtMode()
        {
            Log.Info("VOICEMUSIC", "");
            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
            // The target id comes from AmbientModeApi, not from a literal in this class.
            appControl.ApplicationId = AmbientModeApi.AmbientAppId;
            try
            {
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                Log.Info("VOICEMUSIC", "done");
            }
            catch (Exception e)
            {
                Log.Warn("VOICEMUSIC", "exception:" + e);
            }
        }
    }
}

/*
 * Reads a widget access token for a content provider. The provider id is mapped to its app id
 * prefix through CpInfoMap. The token comes from a native widget data call, and "error" is
 * returned whenever the token comes back empty.
 */
using Tizen;
using VoiceMusic;
using System;
using VoiceAssistantMusicTextResources;

namespace VoiceMusic
{
    internal class WidgetDataReader
    {

        /// <summary>
        /// Non-BUGS ids are only logged, and the read still goes ahead for them. An exception from
        /// CpInfoMap.GetByCpId is outside the try, so it reaches the caller.
        /// </summary>
        public string ReadWidgetData(CPId cpId)
        {
            Log.Info(Globals.LogTag, "cpId:" + cpId);
            String accessToken = "error";
            String appId = CpInfoMap.GetByCpId(cpId).GetAppIdPrefix();
            if(cpId != CPId.CP_ID_BUGS)
            {
                Log.Info(Globals.LogTag, "Not supported for cpId:" + cpId);
            }

            try
            {
                Interop.WidgetDataReader.AppGetWidgetData(appId, out accessToken);
                Log.Debug(Globals.LogTag, "accessToken received:" + !String.IsNullOrEmpty(accessToken));
                // A null or empty token is turned into "error", so callers check for that text
                // rather than for null.
                if (String.IsNullOrEmpty(accessToken))
                {
                    accessToken = "error";
                    return accessToken;
                }
            }
            catch( Exception getAccessTokenException)
            {
                // If the native call throws, the exception is logged and accessToken is returned
                // as it stands.
                Log.Error(Globals.LogTag, "exception:" + getAccessTokenException);
            }

            return accessToken;
        }
    }
}

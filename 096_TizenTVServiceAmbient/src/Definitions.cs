using System.Collections.Generic;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// What a content app and the ambient host app say to each other over the "AmbientMessage"
    /// port: the item each message to the host carries (the host reads its "Event" item), and the
    /// orientation names both use.
    /// </summary>
    internal static class Definitions
    {
        private const string Event = "Event";

        /// <summary>
        /// The item sent for each message; a message without an entry is sent with only its extra
        /// items.
        /// </summary>
        internal static readonly Dictionary<EMessageToAmbientApp, KeyValuePair<string, string>> MessageMap = new Dictionary<EMessageToAmbientApp, KeyValuePair<string, string>>()
        {
            { EMessageToAmbientApp.E_MESSAGE_PREPARED_LAUNCH, new KeyValuePair<string, string>(Event, "PrepareContent") },
            { EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_STOP, new KeyValuePair<string, string>(Event, "MusicStop") },
            { EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_PLAY, new KeyValuePair<string, string>(Event, "MusicPlay") },
            { EMessageToAmbientApp.E_MESSAGE_FIRST_RENDERING_FINISH, new KeyValuePair<string, string>(Event, "FirstRenderingFinish") },
            { EMessageToAmbientApp.E_MESSAGE_NEED_DOWNLOAD, new KeyValuePair<string, string>(Event, "NeedToDownload") },
            { EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_FAIL, new KeyValuePair<string, string>(Event, "DownloadFail") },
            { EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_SUCCESS, new KeyValuePair<string, string>(Event, "DownloadSuccess") },
            { EMessageToAmbientApp.E_MESSAGE_SUCCEED_CHANGING_INTENSITY, new KeyValuePair<string, string>(Event, "ChangeIntensitySuccess") },
            { EMessageToAmbientApp.E_MESSAGE_INTENSITY_MAX, new KeyValuePair<string, string>(Event, "ChangeIntensityFailMax") },
            { EMessageToAmbientApp.E_MESSAGE_INTENSITY_MIN, new KeyValuePair<string, string>(Event, "ChangeIntensityFailMin") },
            { EMessageToAmbientApp.E_MESSAGE_CONFIG_CHANGED, new KeyValuePair<string, string>(Event, "ConfigChanged") },
            { EMessageToAmbientApp.E_MESSAGE_UNKNOWN, new KeyValuePair<string, string>(Event, "ContentPlayFail") },
            { EMessageToAmbientApp.E_MESSAGE_UNIPICTURE_PLAY_FAIL, new KeyValuePair<string, string>(Event, "ContentPlayFail") },
            { EMessageToAmbientApp.E_MESSAGE_ARTCRYPTO_FAIL, new KeyValuePair<string, string>(Event, "ContentPlayFail") },
            { EMessageToAmbientApp.E_MESSAGE_INVALID_PARAMETER, new KeyValuePair<string, string>(Event, "ContentPlayFail") },
            { EMessageToAmbientApp.E_MESSAGE_PRISM_PLAY_FAIL, new KeyValuePair<string, string>(Event, "ContentPlayFail") },
        };

        /// <summary>The screen's orientations by name.</summary>
        internal static class Orientaiotn
        {
            internal const string Landscape = "Landscape";
            internal const string Portrait = "Portrait";
            internal const string LandscapeInverse = "LandscapeInverse";
            internal const string PortraitInverse = "PortraitInverse";
        }
    }
}

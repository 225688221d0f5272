/*
 * Holds the provider's identifiers, IoT channel name, command names and paths. BASE_PATH is
 * resolved lazily from the package manager.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Provider;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public class Define
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coss.provider.d2d";
        public static readonly string CACHE_FOLDER_PREFIX = "d2d";
        public static readonly string CONTENT_PROVIDER_ID = "d2d-provider";

        /// <summary>
        /// CommandCommon.GetCommandData rejects any message whose channel name differs from this
        /// value.
        /// </summary>
        public static readonly string IOT_CHANNEL_NAME = "coss";

        public static readonly string COMMAND_GET_D2D_MODE = "get_d2d_mode";
        public static readonly string COMMAND_GET_D2D_CONNECTION = "get_d2d_connection";

        public static readonly string COMMAND_MODE_SOCKET = "socket";

        static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // The path is looked up on first access and cached. Later reads return the stored
                // value, so a later change to the package path is not seen. The result always ends
                // with the shared resource subfolder, for example "<package path>/shared/res/".
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug("[" + PACKAGE_ID + "] Resource Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        public static string UPLOAD_PATH = "";
    }
}

using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class ResourceLiveTV
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.livetv";
        public static string BASE_PATH
        {
            get
            {
                // Resolved lazily on first read and cached; a null result from Path is not cached,
                // so it is retried.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug($"[{PACKAGE_ID}] Base Path : [{basePath}]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so this reads BASE_PATH while basePath is
        /// still null and the getter resolves the package path here; the later basePath = null
        /// initializer then clears it, so the next BASE_PATH read resolves it again.
        /// </summary>
        public static readonly string RESOURCE_BASE_PATH = BASE_PATH + "/shared/res/";

        private static string basePath = null;

        public static void Prepare()
        {
            FSLogger.Debug("ResourceLiveTV : " + BASE_PATH);
        }

        /// <summary>
        /// The live-TV launcher tile's (CompLiveTVElement) subtitles: the antenna, cable or
        /// satellite, or the satellite's service (operator) name. Each is the text of the same name
        /// in the live-TV text resource.
        /// </summary>
        public enum TextType
        {
            ANTENNA, DServiceName, CABLE, SATELLITE, Radio, DATA, Teletext, DPGO, OVIVISION, CAS, Numeric, RTP,
            Videocon, Nagra, nCAS, Conax, Verimatrix, Mediaguard, Cryptoworks, Irdeto,
            DATACAST, EPG, SUPERLIST, WISDOMOFCROWDSOURCING, DOWNLOAD, PUSH_MESSENGER, ACCESSRIGHT, ACCESSRIGHTVERSION,
            ACCESSRIGHTZAPPING, ACCESSRIGHTINTERNET, PVR_UPLOAD, REC_UPLOAD, RESIDENT, DRMAGENT, XAIT, Satellite, Wireless,
            SecureExt1, SecureExt2, SecureExt3, SecureExt4, SecureExt5, SecureExt6, SecureExt7,
        }

        public static string Text(TextType type)
        {
            return ResourceHelper.Text(type.ToString());
        }

        /// <summary>
        /// The live-TV launcher tile's UIJson: its launcher data with the tile's type, the movable
        /// look while the tile is moved, else the icon-and-title launcher (a tile without an icon
        /// shows the launcher's default image).
        /// </summary>
        public static string GenerateLauncherIcon(UIDataLauncher launcherData)
        {
            var uiJson = JObject.FromObject(launcherData);
            uiJson["type"] = launcherData.is_moveable ? "SourceLauncherMovable" : "IconTitleLauncher";
            return uiJson.ToString(Formatting.None);
        }

    }



}

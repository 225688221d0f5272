using Tizen.TV.System;

namespace AppInfoViewer
{
    static class ComUtils
    {
        /// <summary>The infolink (server firmware) version the common server service keeps.</summary>
        public static string GetInfoLink()
        {
            return Vconf.GetString("db/comss/infolinkversion");
        }

        /// <summary>The C# framework's API version.</summary>
        public static string GetFwVersion()
        {
            return Vconf.GetString(ComDef.VCONF_TIZEN_API_VERSION);
        }
    }
}

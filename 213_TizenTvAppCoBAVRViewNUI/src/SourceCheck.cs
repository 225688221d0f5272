/*
 * Reads broadcast-application flags and the current source string straight from vconf on every
 * call, with no cached state.
 */
using Tizen.TV.System;
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    internal class SourceCheck
    {
        public static bool IsMhegRunning()
        {
            var ret = Vconf.GetBool("memory/org.tizen.ug-mheg/running", out bool active);
            if ((ret == 0) && (active == true))
            {
                CommLogger.Error("mheg is running!");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks MHEG numeric-key capture first, then HbbTV numeric-key registration. Each counts
        /// only when the read succeeds and the flag is true, and an exception gives false.
        /// </summary>
        public static bool CheckMhegOrHbbtv()
        {
            try
            {

                var ret = Vconf.GetBool("memory/org.tizen.ug-mheg/numeric-key-active", out bool numerickeyActive);
                if ((ret == 0) && (numerickeyActive == true))
                {
                    CommLogger.Error("MHEG enabled");
                    return true;
                }

                ret = Vconf.GetBool("memory/hbbtv/numerical-keys-registered", out bool hbbtvnumerickeyActive);
                if ((ret == 0) && (hbbtvnumerickeyActive == true))
                {
                    CommLogger.Error("HBBTV enabled");
                    return true;
                }

            }
            catch (Exception e)
            {
                CommLogger.Error(String.Format("Exception: {0}", e));
            }

            return false;
        }

        /// <summary>
        /// Returns the raw current-source string, the same key that MbrCheck scans for an RVU
        /// source type.
        /// </summary>
        public static string GetSourceType()
        {

            return Vconf.GetString("memory/eden/source/current_source");
        }

    }
}

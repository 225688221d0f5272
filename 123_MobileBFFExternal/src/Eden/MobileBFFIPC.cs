/*
 * Chooses the target app id for the main IPC link from the device. When the firmware version
 * string is exactly "7.0" or the home sidebar package is installed, the id is read from a vconf
 * key; otherwise a fixed id is used. Connection and request handling come from IPCBase, and
 * reconnectIPC only tears the link down.
 */
using Tizen;
using Tizen.Applications;
using Tizen.TV.System;

namespace MobileBFF.External.Eden
{
    public class MobileBFFIPC : IPCBase, System.IDisposable
    {
        /// <summary>
        /// vconf key that supplies APP_ID in the first constructor branch.
        /// </summary>
        private static readonly string DB_ADDTOHOME_TYPE = "db/first_screen/add_to_home_type";
        private const string PKG_HOME_SIDEBAR = "com.quavilor.tv.home.sidebar";
        private Tizen.Applications.Package pkgHomeSideBar;
        /// <summary>
        /// Returns the installed package, or null when the lookup yields none or throws, so the
        /// caller needs only a null check.
        /// </summary>
        private static Tizen.Applications.Package IsPkgAvailable(string pkgID)
        {
            Package package = null;
            try
            {
                package = PackageManager.GetPackage(pkgID);

                if (package == null)
                {
                    Log.Fatal(Tag, pkgID + " Not Available ");
                }
                else
                {
                    Log.Fatal(Tag, pkgID + " Available ");
                }
            }
            catch (System.Exception e)
            {
                Log.Fatal(Tag, $"exception {e} pkgMultiScreen {pkgID}");
                package = null;
            }
            return package;
        }


        public MobileBFFIPC() : base()
        {
            APP_ID = PKG_HOME_SIDEBAR;
            pkgHomeSideBar = IsPkgAvailable(PKG_HOME_SIDEBAR);
            // The version string is compared as-is, so a value such as "7.0.1" does not match and
            // the choice falls to the package check.
            string tizenversion = Tizen.TV.System.Config.system_info.GetString(Config.SystemInfoKeye.FIRMWARE_VERSION_NUMBER);
            Log.Fatal(Tag, "Tizen version :: " + tizenversion);

            /* For NX2023 USE THE AddToHome Type */
            if ((tizenversion == "7.0") || (pkgHomeSideBar != null))
            {
                // Whatever the key holds becomes APP_ID, replacing the sidebar id set above.
                APP_ID = Tizen.TV.System.Vconf.GetString(DB_ADDTOHOME_TYPE);
                Log.Fatal(Tag, "APP_ID :: " + APP_ID);
            }

            else
            {
                APP_ID = "com.quavilor.tv.csfs";
                Log.Fatal(Tag, "APP_ID :: " + APP_ID);
            }

            Log.Fatal(Tag, "APP_ID :: " + APP_ID);
            Log.Info(Tag, $"MobileBFFIPC - Constructor : {GetHashCode()}");
        }

        /// <summary>
        /// Only disposes the proxy and sets the state to 0; the caller must call Connect again to
        /// get a new link.
        /// </summary>
        public void reconnectIPC() {
            Dispose();
        }

    }
}

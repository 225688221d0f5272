/*
 * Holds the package id, resource paths and vconf key names shared by the visual controller
 * component, and decides from two vconf string values whether flex move is enabled.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.VisualController
{
    public static class Globals
    {
        private static string basePath = null;
        public static readonly string PACKAGE_ID = "com.quavilor.tv.visualcontroller";
        /// <summary>
        /// Resolved on first read and cached; the static SHARED_LIB_PATH initializer reads it
        /// during type initialization, so the package lookup happens then.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug($"[{PACKAGE_ID}] Base Path : [{basePath}]");
                }
                return basePath;
            }
        }
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourcesVisualController.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourcesVisualController.resources.dll";
        public static readonly string VCONF_FLEX_MOVE_MENU = "memory/visualcontroller/flex_move_screen";
        public static readonly string VCONF_RUNNING_STATE = "memory/visualcontroller/running_state";

        public static bool IsEnabledFlexMove
        {
            get
            {
                // A "conflict" running state overrides the menu key: running_state "conflict" with
                // menu "enable" still yields false.
                if (GetVconfString(VCONF_RUNNING_STATE) == "conflict")
                {
                    return false;
                }

                switch (GetVconfString(VCONF_FLEX_MOVE_MENU))
                {
                    case "enable":
                        return true;
                    case "dim":
                    // "dim", an empty string from a failed read and any unrecognized value all
                    // count as disabled.
                    default:
                        return false;
                }
            }
        }

        public static string GetVconfString(string key)
        {
            // Returned unchanged when Vconf.GetString throws, so callers see "" instead of an
            // exception.
            var result = "";
            try
            {
                result = Vconf.GetString(key);
                FSLogger.Debug($"[VC] GetVconf: {key}, result: {result}");
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
            return result;
        }
    }
}

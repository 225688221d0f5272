/*
 * Describes an app placed on a virtual screen and picks the virtual screen it belongs to from the
 * app lists. GetVirtualScreenIdForAssign checks the foreground, background and AOV lists in that
 * order, where the AOV result also depends on the device power state, and returns MAIN when
 * nothing matches. Two static lists exclude apps from normal or top handling.
 */
using System.Collections.Generic;
using Tizen.TV.System;

namespace VisualController
{
    public class VirtualScreenApplication
    {
        public string appId;
        public int resId;
        public int depth;
        public int pid;
        /// <summary>
        /// Holds this package's own name and the multi-screen app; List.Contains matches with
        /// case-sensitive string equality.
        /// </summary>
        public static readonly List<string> NotSupportedNormalAppList = new List<string>()
        {
            DEFINE.PACKAGE_NAME,
            AppId.MULTI_SCREEN,
        };

        public static readonly List<string> NotTopAppList = new List<string>()
        {
        };

        public VirtualScreenApplication(string appId, int resId, int depth, int pid)
        {
            this.appId = appId;
            this.resId = resId;
            this.depth = depth;
            this.pid = pid;
        }

        /// <summary>
        /// The first match wins: an app on both the foreground and background lists gets
        /// FOREGROUND.
        /// </summary>
        public int GetVirtualScreenIdForAssign()
        {
            if(IsForeGroundApp())
            {
                return VirtualScreenId.FOREGROUND;
            }
            else if (IsBackgroundApp())
            {
                return VirtualScreenId.BACKGROUND;
            }
            else if (IsAovApp())
            {
                return VirtualScreenId.AOV;
            }
            else
                return VirtualScreenId.MAIN;
        }

        private bool IsBackgroundApp()
        {
             if (AppList.BackGround.Contains(appId))
                return  true;
             else
                return false;
        }

        /// <summary>
        /// An AOV-listed app counts as AOV only while the power state is anything other than
        /// Normal; in Normal power it falls through to MAIN.
        /// </summary>
        private bool IsAovApp()
        {
            if(!AppList.Aov.Contains(appId))
                return false;

            Manager.PowerState powerState = Manager.Deviced.DevicePowerGetState();
            LOG.E($"AppId: {appId}, PowerState: {powerState}");
            if (Manager.Deviced.DevicePowerGetState() == Manager.PowerState.Normal)
                return false;
            else
                return true;
        }

        private bool IsForeGroundApp()
        {
            if (AppList.ForeGround.Contains(appId))
                return true;
            else
                return false;
        }

        public bool IsSupportedApp()
        {
            if (NotSupportedNormalAppList.Contains(appId))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Requires both absence from NotTopAppList and IsSupportedApp; while NotTopAppList is
        /// empty this gives the same answer as IsSupportedApp.
        /// </summary>
        public bool IsSupportTopApp()
        {
            if (NotTopAppList.Contains(appId))
                return false;
            else if (IsSupportedApp() == false)
                return false;
            else
                return true;
        }
    }
}

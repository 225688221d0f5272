using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// The source component's side of the multi view (the multi screen app): the features a
    /// source layer's instance id names ("noapp+tvplus+msLayer"), whether a multi view, its set-up
    /// or the multi-HDMI view is on, and the launches that hand a source to the multi screen.
    /// </summary>
    public static class CompSourceMultiviewCommon
    {
        /// <summary>Whether the instance id (features joined by '+') names the feature.</summary>
        public static bool HasSupportFeature(string instanceID, string feature)
        {
            if (string.IsNullOrEmpty(instanceID) || string.IsNullOrEmpty(feature))
            {
                return false;
            }
            return instanceID.Split('+').Contains(feature);
        }

        /// <summary>The multi screen's state ("memory/multiscreen/state": {"end":{"style":...}}) ends in a style other than none.</summary>
        public static bool IsMultiViewOn
        {
            get
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MultiScreenStateInfo, out string state);
                string style = null;
                try
                {
                    style = string.IsNullOrEmpty(state) ? null : (string)JObject.Parse(state)["end"]?["style"];
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"Exception: {e.Message}");
                }
                return !string.IsNullOrEmpty(style) && !string.Equals(style, "NONE", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The multi view set-up ("make my own", "memory/mledmultiview/makemyown_status") is running.</summary>
        public static bool IsMultiViewSetupOn
        {
            get
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MultiViewSetupStatus, out string status);
                return IsOn(status);
            }
        }

        /// <summary>The MLED multi view of several HDMI inputs is on ("memory/mledmultiview/status").</summary>
        public static bool IsMultiHdmiOn
        {
            get
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MledMultiViewStatus, out string status);
                return IsOn(status);
            }
        }

        private static bool IsOn(string value)
        {
            return value == "1" || string.Equals(value, "on", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Hands the source of a multi-screen layer tile to the multi screen; false when it cannot be launched.</summary>
        public static bool LaunchMultiScreenForSero(string sourceID)
        {
            try
            {
                var payload = new Dictionary<string, string> { { "launch_by", "source" }, { "sourceId", sourceID } };
                LaunchMultiScreenForSourceChange(payload);
                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Exception: {e.Message}");
                return false;
            }
        }

        /// <summary>Launches the multi screen with the source change payload.</summary>
        public static void LaunchMultiScreenForSourceChange(Dictionary<string, string> payload)
        {
            FSLogger.InfoC($"{Globals.APP_ID_MULTISCREEN}: {string.Join(",", (payload ?? new Dictionary<string, string>()).Select(p => p.Key + "=" + p.Value))}");
            AppLauncher.LaunchApp(Globals.APP_ID_MULTISCREEN, payload ?? new Dictionary<string, string>(), false);
        }

        /// <summary>
        /// Asks the multi screen to focus the screen of the app about to be launched; only while a
        /// multi view is on.
        /// </summary>
        public static void RequestToSetFocusedVSID(string appID)
        {
            if (!IsMultiViewOn)
            {
                return;
            }
            FSLogger.InfoC($"[{appID}]");
        }
    }
}

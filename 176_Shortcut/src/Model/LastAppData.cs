/*
 * Finds the app last shown full screen when the single instance is created, by reading the current
 * fullscreen app id once. If that id is the multiscreen app, the app of the resource zone holding
 * audio focus is used instead. lastAppID stays empty if the read throws; the focus lookup can give
 * null when no zone list exists or an empty string when no zone matches.
 */
using Shortcut.Service;
using System;
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.TV.System.RscManCenter;

namespace Shortcut.Model
{
    class LastAppData
    {
        static public LastAppData Instance { get; } = new LastAppData();

        public string lastAppID { get; set; } = "";

        private readonly string VCONF_APPFW_APPID = "memory/appfw/current_fullscreen_appid";

        private LastAppData()
        {
            InitMultiScreenData();
        }

        private void InitMultiScreenData()
        {
            InitLastAppID();
        }

        // FYI: vconf_current_fullscreen_appid return multiscreen appid.
        private void InitLastAppID()
        {
            try
            {
                string appId = Vconf.GetString(VCONF_APPFW_APPID);
                Logger.Info("current app id: " + appId);
                // A null id throws on Equals, and the catch below leaves lastAppID as the empty
                // string.
                lastAppID = appId.Equals("com.quavilor.tv.multiscreen") ? GetFocusAppId() : appId;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Returns the app id of the zone whose id equals the audio focus zone id.
        /// </summary>
        private string GetFocusAppId()
        {
            RscCenter.GetAudioFocus(out int audioZoneid);
            Logger.Debug($"Audio Focus Id: {audioZoneid}");

            List<RscZone> zoneList = RscCenter.GetZoneList();
            if (zoneList == null)
            {
                return null;
            }
            foreach (RscZone zone in zoneList)
            {
                if (zone.GetZoneId() == audioZoneid)
                {
                    Logger.Debug("focus App Id: " + zone.GetAppId());
                    return zone.GetAppId();
                }
            }

            Logger.Debug("Can not get Audio focus, Checked by resourceCenter!!");
            return "";
        }
    }
}

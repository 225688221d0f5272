/*
 * Holds the fields that describe a tile launch as settable properties. Both constructors call
 * FSPrivilegeUtil.PrivilegeChecker before doing anything else.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core
{
    public class WebAppTileLaunchData
    {
        public string stored_id { get; set; }
        public string action_play_url { get; set; }
        public string action_type { get; set; }
        public string extra_app_id { get; set; }
        public Int64 tile_id { get; set; }
        public string section_title { get; set; }
        public string title { get; set; }

        public WebAppTileLaunchData()
        {
            FSPrivilegeUtil.PrivilegeChecker();
        }

        /// <summary>
        /// Copies each property one by one. A null argument fails on the first read, after the
        /// privilege check.
        /// </summary>
        public WebAppTileLaunchData(WebAppTileLaunchData data)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            stored_id = data.stored_id;
            action_play_url = data.action_play_url;
            action_type = data.action_type;
            extra_app_id = data.extra_app_id;
            tile_id = data.tile_id;
            section_title = data.section_title;
            title = data.title;
        }
    }
}

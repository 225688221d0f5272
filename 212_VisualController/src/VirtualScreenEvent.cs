/*
 * Holds virtual screen client data with every value kept as a string, plus emptiness checks. A
 * client list counts as empty without an id or without stack entries, and new-client data counts
 * as empty without pid or res_id, a case it logs as an error.
 */
using System.Collections.Generic;

namespace VisualController
{
    class VirtualScreenClientList
    {
        /// <summary>
        /// Default values mean IsEmpty can read Count without a null check, unless null is assigned
        /// later.
        /// </summary>
        public string virtualScreenId { get; set; } = string.Empty;
        public List<VirtualScreenStackInfo> virtualScreenStackInfo { get; set; } = new List<VirtualScreenStackInfo>();

        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(virtualScreenId) || virtualScreenStackInfo.Count == 0)
                return true;
            else
                return false;
        }
    }

    class VirtualScreenNewClientData
    {
        public string timeout { get; set; } = string.Empty;
        public string virtual_screen_id { get; set; } = string.Empty;
        public string pid { get; set; } = string.Empty;
        public string res_id { get; set; } = string.Empty;
        public string depth { get; set; } = string.Empty;
        public string app_type { get; set; } = string.Empty;
        public string extra { get; set; } = string.Empty;

        /// <summary>
        /// Only pid and res_id are checked; timeout, depth, app_type and the other fields may stay
        /// empty.
        /// </summary>
        public bool IsEmpty()
        {
            if(string.IsNullOrEmpty(pid) || string.IsNullOrEmpty(res_id))
            {
                LOG.E("VirtualScreenNewClientData is empty");
                return true;
            }
            else
                return false;
        }
    }

    class VirtualScreenStackInfo
    {
        public string pid { get; set; } = string.Empty;
        public string res_id { get; set; } = string.Empty;
        public string depth { get; set; } = string.Empty;
        public string width { get; set; } = string.Empty;
        public string height { get; set; } = string.Empty;
    }

    /// <summary>
    /// Pairs an app id with a flexmove value, both held as strings defaulting to empty.
    /// </summary>
    class AppExtraInfo
    {
        public string appid = "";
        public string flexmove = "";
    }
}

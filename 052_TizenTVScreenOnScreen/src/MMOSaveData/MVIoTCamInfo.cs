/*
 * Describes a saved camera device and flattens it into a three-entry string map.
 */
using System.Collections.Generic;

namespace Tizen.TV.ScreenOnScreen.MMOSaveData
{
    public class MVIoTCamInfo
    {
        public string deviceID { get; set; } = string.Empty;
        public string deviceName { get; set; } = string.Empty;
        public string mode { get; } = "saved-camera";

        public MVIoTCamInfo(string deviceID, string deviceName)
        {
            this.deviceID = deviceID;
            this.deviceName = deviceName;
        }

        /// <summary>
        /// Converts to dictionary.
        /// </summary>
        /// <returns> The dictionary.</returns>
        public Dictionary<string, string> ToDictionary()
        {
            // Keys are id, name and mode. A null deviceID or deviceName becomes an empty string,
            // while mode is always saved-camera because it has only a getter with an initialiser.
            return new Dictionary<string, string>()
            {
                { "id", this.deviceID ?? "" },
                { "name", this.deviceName ?? "" },
                { "mode", this.mode }
            };
        }

    }
}

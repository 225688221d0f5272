/*
 * Data shapes for a preset server reply. RSP wraps rsp, which holds stat, title, guide and a list
 * of layouts. Each layout lists its sources, and each source carries a detail record. No member
 * has a default, so fields left unset stay null, 0 or false.
 */
using System.Collections.Generic;
namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    internal class RSP
    {
        public MVPresetServerResponse rsp { get; set; }
    }
    internal class MVPresetServerResponse
    {
        public string stat { get; set; }
        public string title { get; set; }
        public string guide { get; set; }
        public List<MVPresetServerResponseLayout> layouts { get; set; }
    }
    internal class MVPresetServerResponseLayout
    {
        public int layoutId { get; set; }
        public string order { get; set; }
        public string description { get; set; }
        public bool equalScreen { get; set; }
        /// <summary>
        /// This list stays null, not empty, when it is not filled.
        /// </summary>
        public List<MVPresetServerResponseSource> sources { get; set; }
    }
    internal class MVPresetServerResponseSource
    {
        public string order { get; set; }
        public string id { get; set; }
        public MVPresetServerResponseDetail detail { get; set; }
    }
    internal class MVPresetServerResponseDetail
    {
        public string id { get; set; }
        public string title { get; set; }
        public string icon { get; set; }
        public string updated { get; set; }
        public string iconUpdated { get; set; }
        public bool deeplink { get; set; }
        public string keyword { get; set; }
    }
} 

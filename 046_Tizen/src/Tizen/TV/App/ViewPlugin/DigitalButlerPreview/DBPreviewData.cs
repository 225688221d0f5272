/*
 * Holds one card's JSON payload, filled by Newtonsoft's ToObject in the device and scene views;
 * properties missing from the JSON leave null strings, activeState 0 (read as inactive) and
 * runningState false.
 */
using Tizen.NUI;
using Tizen.NUI.Binding;
using Newtonsoft.Json;
using Tizen.System;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;
using Tizen.TV.FLUX.Component;
using ViewPluginDigitalButlerPreview.Animation;
using ViewPluginDigitalButlerPreview.Enum;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    public class DBPreviewData
    {
        public string title;
        public string subtitle;
        public string iconImageUrl;
        public string actionImageUrl;
        public string type;
        public string room;
        public DeviceCloudState cloudState;
        public int activeState;
        public bool runningState;
        /// <summary>
        /// Scene cards read this as the animation state to show: ready, progress, success or fail.
        /// </summary>
        public string marker;
        public string info;
    }
}

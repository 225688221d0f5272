/*
 * Bundles what is needed to open a camera stream: the device id, an access token, flags for
 * two-way talk and WebRTC support, the URL pair and a WebRTC status. Both nested objects start out
 * non-null. Clone copies them through their own Clone methods, so the copy can be edited on its
 * own.
 */
using Newtonsoft.Json;
using System;

namespace ZenlaLix.AppCoreData
{
    public class CameraStreamingUrlInfo : ICloneable
    {
        public string DeviceId { get; set; }
        [JsonProperty("AccessToken")]
        public string AccessToken { get; set; }
        public bool Is2WayTalkSupported { get; set; }
        public bool IsWebRTCSupported { get; set; }

        public CameraStreamingUrl CameraStreamingUrl { get; set; } = new CameraStreamingUrl();
        public WebRTCStatus WebRTCStatus { get; set; } = new WebRTCStatus();
        /// <summary>
        /// Resolves to the in-home URL. It falls back to an empty string when either the URL object
        /// or the URL itself is null.
        /// </summary>
        public string StreamingUrl => CameraStreamingUrl?.InHomeUrl ?? string.Empty;

        public object Clone()
        {
            return new CameraStreamingUrlInfo()
            {
                DeviceId = this.DeviceId,
                AccessToken = this.AccessToken,
                Is2WayTalkSupported = this.Is2WayTalkSupported,
                CameraStreamingUrl = this.CameraStreamingUrl?.Clone() as CameraStreamingUrl,
                IsWebRTCSupported = this.IsWebRTCSupported,
                WebRTCStatus = this.WebRTCStatus?.Clone() as WebRTCStatus
            };
        }

        public override string ToString()
        {
            return $"{{DeviceId:{DeviceId}, AccessToken:{AccessToken}, Is2WayTalkSupported:{Is2WayTalkSupported}, " +
                $"IsWebRTCSupported:{IsWebRTCSupported}, WebRTCStatus:{WebRTCStatus}, CameraStreamingUrl:{CameraStreamingUrl}}}";
        }

    }
}

/*
 * Holds an rgb value and an offset, both RGB. The parameterless constructor creates both, so Dump
 * works on a fresh object. The other constructor stores whatever references it receives.
 */
using Newtonsoft.Json;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace EzcalApp.Models
{
    class WhiteBalance2P
    {
        [JsonProperty("rgb")] public RGB rgb;
        [JsonProperty("offset")] public RGB offset;

        public WhiteBalance2P()
        {
            rgb = new RGB();
            offset = new RGB();
        }

        public WhiteBalance2P(RGB _rgb, RGB _offset)
        {
            rgb = _rgb;
            offset = _offset;
        }

        public void Dump()
        {
            Error(string.Format("[WhiteBalance2P] RGB[{0}, {1}, {2}] | offset[{3}, {4}, {5}]", rgb.R, rgb.G, rgb.B, offset.R, offset.G, offset.B));
        }
    }
}

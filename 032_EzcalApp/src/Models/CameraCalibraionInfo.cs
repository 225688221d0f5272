/*
 * Carries a camera calibration record read from JSON: an identifier, CIE x, y, Y samples for red,
 * green, blue, a white and a gray patch, RGB readings for the same patches plus slow and fast
 * shutter captures, and a shutter speed group. Dump writes every value to the error log in three
 * titled sections by calling each member's ToString. A CIE or RGB member missing from the JSON
 * stays null, so Dump throws a NullReferenceException when it reaches that member.
 */
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using EzcalTextResources;

namespace EzcalApp.Models
{
    class CameraCalibraionInfo
    {
        /// <summary>
        /// The JsonProperty names on these fields are the keys expected in the JSON. Renaming a C#
        /// field is harmless, but changing a key breaks reading data already in that format.
        /// </summary>
        [JsonProperty("uuid")]
        public string Uuid;
        [JsonProperty("cie_red")]
        public CIE CIE_Red;
        [JsonProperty("cie_green")]
        public CIE CIE_Green;
        [JsonProperty("cie_blue")]
        public CIE CIE_Blue;
        [JsonProperty("cie_cwhite")]
        public CIE CIE_CWhite;
        [JsonProperty("cie_gray")]
        public CIE CIE_Gray;
        [JsonProperty("rgb_red")]
        public RGB RGB_Red;
        [JsonProperty("rgb_green")]
        public RGB RGB_Green;
        [JsonProperty("rgb_blue")]
        public RGB RGB_Blue;
        [JsonProperty("rgb_cwhite")]
        public RGB RGB_CWhite;
        [JsonProperty("rgb_gray")]
        public RGB RGB_Gray;
        [JsonProperty("rgb_slowshutter")]
        public RGB RGB_SlowShutter;
        [JsonProperty("rgb_fastshutter")]
        public RGB RGB_FastShutter;
        [JsonProperty("shutterspeed")]
        public ShutterSpeed ShutterSpeed;

        /// <summary>
        /// Leaves every member at its default (null for the CIE and RGB members) until Newtonsoft
        /// fills the fields from JSON.
        /// </summary>
        public CameraCalibraionInfo() { }

        /// <summary>
        /// Logs at error level so the dump shows up however the log filter is set. It assumes every
        /// member has been populated.
        /// </summary>
        public void Dump()
        {
            FSLogger.Error("==========================");
            FSLogger.Error("== CameraCalibraionInfo ==");
            FSLogger.Error("==========================");
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("CIE info");
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("RED     : " + CIE_Red.ToString());
            FSLogger.Error("GREEN   : " + CIE_Green.ToString());
            FSLogger.Error("BLUE    : " + CIE_Blue.ToString());
            FSLogger.Error("C WHITE : " + CIE_CWhite.ToString());
            FSLogger.Error("GRAY    : " + CIE_Gray.ToString());
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("RGB info");
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("RED     : " + RGB_Red.ToString());
            FSLogger.Error("GREEN   : " + RGB_Green.ToString());
            FSLogger.Error("BLUE    : " + RGB_Blue.ToString());
            FSLogger.Error("C WHITE : " + RGB_CWhite.ToString());
            FSLogger.Error("GRAY    : " + RGB_Gray.ToString());
            FSLogger.Error("SLOW    : " + RGB_SlowShutter.ToString());
            FSLogger.Error("FAST    : " + RGB_FastShutter.ToString());
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("Shutter Speed");
            FSLogger.Error("-----------------------------------------------------------------");
            // Normal, Fast and Slow are read from the ShutterSpeed member, so it must be set
            // before Dump is called.
            FSLogger.Error("NORMAL  : " + this.ShutterSpeed.Normal.ToString());
            FSLogger.Error("FAST    : " + this.ShutterSpeed.Fast.ToString());
            FSLogger.Error("SLOW    : " + this.ShutterSpeed.Slow.ToString());
        }
    }
}

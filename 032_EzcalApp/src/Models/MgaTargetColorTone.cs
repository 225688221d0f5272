/*
 * JSON model holding three strings, rgb, white and gray, with a Dump that logs all three on one
 * line.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    internal class MgaTargetColorTone
    {
        [JsonProperty("rgb")]
        public string rgb;

        [JsonProperty("white")]
        public string white;

        [JsonProperty("gray")]
        public string gray;

        public MgaTargetColorTone()
        {

        }

        public MgaTargetColorTone(string rgb, string white, string gray)
        {
            this.rgb = rgb;
            this.white = white;
            this.gray = gray;
        }

        /// <summary>
        /// A null prefix interpolates as nothing, and Dump("[X]") starts the line with
        /// "[X][MgaTargetColorTone]".
        /// </summary>
        public void Dump(string prefix = null)
        {
            FSLogger.Error($"{ prefix }[MgaTargetColorTone] rgb: { this.rgb }, white: { this.white }, gray: { this.gray }");
        }
    }
}

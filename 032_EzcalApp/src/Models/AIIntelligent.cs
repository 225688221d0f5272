/*
 * Holds a set of AI picture and sound settings and maps each one to a fixed JSON key for
 * Newtonsoft.Json. The field-by-field constructor fills an instance directly. The parameterless
 * constructor leaves aiTech false and every int at 0, and Json.NET uses it by default before it
 * fills fields from JSON. Dump writes each field through FSLogger.Error as its own line.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    internal class AIIntelligent
    {
        [JsonProperty("aiTech")]
        public bool aiTech = false;

        [JsonProperty("aiBrightness")]
        public int aiBrightness;

        [JsonProperty("aiSound")]
        public int aiSound;

        [JsonProperty("avaOnOff")]
        public int avaOnOff;

        [JsonProperty("activeVoiceAmpifier")]
        public int activeVoiceAmpifier;

        [JsonProperty("aiVolume")]
        public int aiVolume;

        [JsonProperty("volumeSetting")]
        public int volumeSetting;

        public AIIntelligent()
        {
        }

        /// <summary>
        /// Copies each argument into the field of the same name, in declaration order, and does no
        /// checks.
        /// </summary>
        public AIIntelligent(bool aiTech, int aiBrightness, int aiSound, int avaOnOff, int activeVoiceAmpifier, int aiVolume, int volumeSetting)
        {
            this.aiTech = aiTech;
            this.aiBrightness = aiBrightness;
            this.aiSound = aiSound;
            this.avaOnOff = avaOnOff;
            this.activeVoiceAmpifier = activeVoiceAmpifier;
            this.aiVolume = aiVolume;
            this.volumeSetting = volumeSetting;

        }
        /// <summary>
        /// The prefix goes in front of every line, and a null prefix becomes empty text. For
        /// example, Dump("A:") logs "A:[AI_INTELLIGENT] aiTech: False".
        /// </summary>
        public void Dump(string prefix = null)
        {
            FSLogger.Error($"{prefix}[AI_INTELLIGENT] aiTech: {aiTech}");
            FSLogger.Error($"{prefix}[AI_INTELLIGENT] aiBrightness: {aiBrightness}");
            FSLogger.Error($"{prefix}[AI_INTELLIGENT] aiSound: {aiSound}");
            FSLogger.Error($"{prefix}[AI_INTELLIGENT] avaOnOff: {avaOnOff}");
            FSLogger.Error($"{prefix}[AI_INTELLIGENT] activeVoiceAmpifier: {activeVoiceAmpifier}");
            FSLogger.Error($"{prefix}[AI_INTELLIGENT] aiVolume: {aiVolume}");
            FSLogger.Error($"{prefix}[AI_INTELLIGENT] volumeSetting: {volumeSetting}");
        }
    }
}

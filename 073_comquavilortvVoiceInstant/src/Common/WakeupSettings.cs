/*
 * Reads and writes the voice assistant's far-field state and picks the wake-up word text.
 * WakeupSettings is one shared instance that keeps one FarfieldOnOff and one BixbySettings object
 * and passes them by ref to LoadConfig before use. Each far-field call branches on the active
 * assistant, Alexa or Bixby, and changes only that assistant's field.
 */
using Newtonsoft.Json;
using Tizen.TV.Logger;
using Tizen.TV.VoiceAppConfig;
using Tizen.Applications;
using com.quavilor.tv.VoiceInstant.Control;

namespace com.quavilor.tv.VoiceInstant.Common
{
    /// <summary>
    /// JSON shape of the far-field setting: one "on" or "off" string per assistant, keyed by the
    /// app ids given as property names.
    /// </summary>
    internal class FarfieldOnOff
    {
        [JsonProperty(PropertyName = "org.tizen.voice-app")]
        public string VoiceApp { get; set; }
        [JsonProperty(PropertyName = "com.quavilor.tv.alexa-client")]
        public string Alexa { get; set; }
    }

    /// <summary>
    /// Settings read from the Bixby config key; GetWakeUpWord reads only WakeupWord from it.
    /// </summary>
    public class BixbySettings
    {
        public string Sensitivity { get; set; }
        public bool NormalBOS { get; set; }
        public bool NormalEOS { get; set; }
        public bool FarfieldBOS { get; set; }
        public bool FarfieldEOS { get; set; }
        public string VoiceLanguage { get; set; }
        public bool AudioSaving { get; set; }
        public bool MDW { get; set; }
        public string WakeupWord { get; set; } //Wakeup word settings
        public BixbySettings()
        {
        }
    }
    
    internal class WakeupSettings : BaseSettings
    {
        /// <summary>
        /// The single instance, created once when the class is first used.
        /// </summary>
        public static WakeupSettings Instance => _instance;
        static readonly WakeupSettings _instance = new WakeupSettings();


        FarfieldOnOff farfieldData = new FarfieldOnOff();
        BixbySettings bixbySettings = new BixbySettings();
        /// <summary>
        /// Loads the stored state into farfieldData, then returns true only when the active
        /// assistant's value is exactly "on". "off", null or any other text gives false, and so
        /// does having neither Alexa nor Bixby active.
        /// </summary>
        public bool IsFarfieldOn()
        {
            LoadConfig<FarfieldOnOff>(VConfKeyControl.ASSISTANT_FARFIELD, ref farfieldData);

            VoiceInstantLogger.E("GetVoiceAppFarfieldState:" + farfieldData.VoiceApp);
            VoiceInstantLogger.E("GetAlexaFarfieldState:" + farfieldData.Alexa);


            if (VConfKeyControl.IsVAAlexa())
            {
                if (farfieldData.Alexa == "on")
                    return true;
                else
                    return false;
            }
            else if(VConfKeyControl.IsVABixby())
            { 
                if (farfieldData.VoiceApp == "on")
                    return true;
                else
                    return false;
            }
            return false;
        }

        public void SetFarfield(bool state)
        {
            // Loading first refreshes farfieldData, so the other assistant's stored value is saved
            // back unchanged along with this one.
            var ret = IsFarfieldOn();
            VoiceInstantLogger.E("GetFarfieldState:" + ret.ToString());

            VoiceInstantLogger.E("SetFarfieldState : " + state.ToString());

            if (VConfKeyControl.IsVAAlexa())
            {
                if (state)
                    farfieldData.Alexa = "on";
                else
                    farfieldData.Alexa = "off";
            }
            else if (VConfKeyControl.IsVABixby())
            { 
                if (state)
                    farfieldData.VoiceApp = "on";
                else
                    farfieldData.VoiceApp = "off";
            }
            // When neither assistant is active, the loaded data is saved back as it was.
            SaveConfig(VConfKeyControl.ASSISTANT_FARFIELD, farfieldData);
        }

        /// <summary>
        /// China AI mode wins over the active assistant. The stored wake-up word is read only for
        /// Bixby, and only the exact value "bixby" picks the Bixby text; anything else gives the
        /// other Bixby resource.
        /// </summary>
        public string GetWakeUpWord()
        {             
            if (FMSInfoControl.IsChinaAIMode() == true)
            {
                return VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_FOR_CHI_SSSP;
            }
            else if (VConfKeyControl.IsVAAlexa())
            {
                return VoiceInstantTextResources.TextResources.Resources.TV_SID_ASSISTANT_ALEXA;
            }
            else
            {
                LoadConfig<BixbySettings>(VConfKeyControl.KEY_BIXBY_SETTING_CONFIG, ref bixbySettings);
                if (!string.IsNullOrEmpty(bixbySettings.WakeupWord) && bixbySettings.WakeupWord == "bixby")
                {
                    return VoiceInstantTextResources.TextResources.Resources.COM_TV_SID_VOICE_BIXBY;
                }
                else
                {
                    return VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CAJAN_HI_BXY;
                }
            }            
        }
    }
}

/*
 * Reads device feature flags, integers and strings by translating adapter key enums into custom
 * system-info key strings. The constructor fills three lookup tables once. Each getter checks its
 * table, calls the matching system_info custom getter with the mapped string, logs the key and
 * value, and returns true. A key with no table entry leaves the out value at its default and
 * returns false.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.FirstScreen.Hotel.Common.Config
{
    public sealed class HotelFMSConfig
    {
        /// <summary>
        /// These tables map adapter keys to custom system-info key strings. They are assigned in
        /// the constructor and never replaced, and the getters index them without null checks.
        /// </summary>
        private Dictionary<HotelConfigAdapter.BoolKey, string> fmsBoolKey = null;
        private Dictionary<HotelConfigAdapter.IntKey, string> fmsIntKey = null;
        private Dictionary<HotelConfigAdapter.StrKey, string> fmsStrKey = null;

        public HotelFMSConfig()
        {
            // All three tables must be built here, because the getters call ContainsKey on them
            // directly.
            InitializeBoolKey();
            InitializeIntKey();
            InitializeStrKey();
        }

        #region Initialize
        /// <summary>
        /// The null check keeps an existing table. Since only the constructor calls this method,
        /// the table is built once per instance.
        /// </summary>
        private void InitializeBoolKey()
        {
            if (fmsBoolKey == null)
            {
                fmsBoolKey = new Dictionary<HotelConfigAdapter.BoolKey, string>()
                {
                    {HotelConfigAdapter.BoolKey.MobileConnectionSupport,              "com.quavilor/featureconf/ep_coba_hotel.mobile_connection_guide_support"},
                    {HotelConfigAdapter.BoolKey.SoundMirroringSupport,                "com.quavilor/featureconf/sound_mirroring_supported" },
                    {HotelConfigAdapter.BoolKey.TapViewSupport,                       "com.quavilor/featureconf/sensor.accelerometer_supported"},
                    {HotelConfigAdapter.BoolKey.CastSupport,                          "com.quavilor/featureconf/network.menuitem.b2b_softap_support"},
                    {HotelConfigAdapter.BoolKey.BizTVSupport,                         "com.quavilor/featureconf/biz_tv"},
                    {HotelConfigAdapter.BoolKey.OnTimerSupport,                       "com.quavilor/featureconf/ep.settings.ontimer_support"},
                    {HotelConfigAdapter.BoolKey.IsGameScreenMonitor,                  "com.quavilor/featureconf/product.is_game_screen_monitor"},
                    {HotelConfigAdapter.BoolKey.UltraWideGameViewSupport,             "com.quavilor/featureconf/setting.menuitem.game.ultrawide_game_view_support"},
                    {HotelConfigAdapter.BoolKey.VisualControllerSupport,              "com.quavilor/featureconf/multiview.visual_controller_support"},
                    {HotelConfigAdapter.BoolKey.ProfessionalMonitor,                  "com.quavilor/featureconf/product.professional_monitor"},
                    {HotelConfigAdapter.BoolKey.ColorToneSupport,                     "com.quavilor/featureconf/product.color_tone_support"},
                    {HotelConfigAdapter.BoolKey.DigitalOutputAudioFormatSupport,      "com.quavilor/featureconf/setting.menuitem.digital_output_audio_format_support"}
                };
            }
        }

        /// <summary>
        /// Eight int keys are mapped here. Any other FMS-range int key is absent, so GetConfigInt
        /// returns false for it.
        /// </summary>
        private void InitializeIntKey()
        {
            if (fmsIntKey == null)
            {
                fmsIntKey = new Dictionary<HotelConfigAdapter.IntKey, string>()
                {
                    {HotelConfigAdapter.IntKey.ScreenMirroringSupport,            "com.quavilor/featureconf/screen_mirroring_supported"},
                    {HotelConfigAdapter.IntKey.SmartMonitorHdmiPortForUsbC,       "com.quavilor/featureconf/product.smart_monitor_hdmi_port_for_usb_type_c"},
                    {HotelConfigAdapter.IntKey.PanelType,                         "com.quavilor/featureconf/product.mrt_resolution_sel"},
                    {HotelConfigAdapter.IntKey.PanelWidth,                        "com.quavilor/featureconf/panel_resolution_width"},
                    {HotelConfigAdapter.IntKey.PanelHeight,                       "com.quavilor/featureconf/panel_resolution_height"},
                    {HotelConfigAdapter.IntKey.UsbHubCount,                       "com.quavilor/featureconf/product.usb_hub_count"},
                    {HotelConfigAdapter.IntKey.NumOfUsbTypeC,                     "com.quavilor/featureconf/product.num_of_usb_type_c"},
                    {HotelConfigAdapter.IntKey.ThunderboltPort,                   "com.quavilor/featureconf/hdmi.replace_with_thunderbolt_by_port"}
                };
            }
        }

        /// <summary>
        /// Only AiTechStatus is mapped among the string keys.
        /// </summary>
        private void InitializeStrKey()
        {
            if (fmsStrKey == null)
            {
                fmsStrKey = new Dictionary<HotelConfigAdapter.StrKey, string>()
                {
                    {HotelConfigAdapter.StrKey.AiTechStatus,                       "com.quavilor/featureconf/ai_tech.support"}
                };
            }
        }

        #endregion Initialize

        #region Get Config

        /// <summary>
        /// Returns true whenever the key is mapped, whatever boolean the platform call yields. A
        /// false return means only that no mapping exists, in which case value stays false.
        /// </summary>
        public bool GetConfigBool(HotelConfigAdapter.BoolKey key, out bool value)
        {
            value = false;
            if (!fmsBoolKey.ContainsKey(key))
            {
                FSLogger.Debug($"Can't find the fmsBoolKey: {key}");
                return false;
            }


            // system_info receives the mapped string, not the enum value.
            value = system_info.GetCustomBoolean(fmsBoolKey[key]);
            FSLogger.Debug($"GetConfigBool key: {fmsBoolKey[key]} / value: {value}");

            return true;
        }

        /// <summary>
        /// Follows the same pattern for integers: an unmapped key gives 0 and false.
        /// </summary>
        public bool GetConfigInt(HotelConfigAdapter.IntKey key, out int value)
        {
            value = 0;

            if (!fmsIntKey.ContainsKey(key))
            {
                FSLogger.Debug($"Can't find the fmsIntKey: {key}");
                return false;
            }

            value = system_info.GetCustomInt(fmsIntKey[key]);
            FSLogger.Debug($"GetConfigInt key: {fmsIntKey[key]} / value: {value}");

            return true;
        }

        public bool GetConfigStr(HotelConfigAdapter.StrKey key, out string value)
        {
            // Starting from an empty string means an unmapped key yields "" rather than null.
            value = "";

            if (!fmsStrKey.ContainsKey(key))
            {
                FSLogger.Debug($"Can't find the fmsStrKey: {key}");
                return false;
            }

            value = system_info.GetCustomString(fmsStrKey[key]);
            FSLogger.Debug("GetConfigStr key: " + fmsStrKey[key] + " / value: " + value);

            return true;
        }

        #endregion Get Config
    }
}

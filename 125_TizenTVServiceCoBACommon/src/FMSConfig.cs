/*
 * Maps the adapter's bool, int and string key enums to custom system-info key strings and reads
 * their values through the Tizen system_info custom getters. The constructor fills four lookup
 * tables once. Each Get method checks its table, returns false with a default value when the key
 * is absent, and otherwise queries system_info with the mapped string and logs the result. Two int
 * keys are redirected to bool keys, so their boolean setting comes back as 1 or 0. The IsFMSKey
 * overloads let callers test whether a key is covered before reading it.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    internal sealed class FMSConfig
    {
        /// <summary>
        /// Enum-to-key-string tables. They stay null until the constructor runs and are only read
        /// afterwards in the code shown.
        /// </summary>
        private Dictionary<FSConfigAdapter.BoolKey, string> fmsBoolKey = null;
        private Dictionary<FSConfigAdapter.IntKey, string> fmsIntKey = null;
        private Dictionary<FSConfigAdapter.StrKey, string> fmsStrKey = null;

        /// <summary>
        /// Int keys that are answered by reading a bool key instead. GetConfigInt checks this table
        /// before fmsIntKey, so an entry here decides the result even if the same int key also
        /// appeared in fmsIntKey.
        /// </summary>
        private Dictionary<FSConfigAdapter.IntKey, FSConfigAdapter.BoolKey> convertIntToBoolKey = null;

        /// <summary>
        /// Each initializer touches only its own table, so their order here does not matter.
        /// </summary>
        public FMSConfig()
        {
            InitializeBoolKey();
            InitializeIntKey();
            InitializeStrKey();
            InitializeConvertIntToBoolKey();
        }

        public bool IsFMSKey(FSConfigAdapter.BoolKey key)
        {
            return fmsBoolKey.ContainsKey(key);
        }

        public bool IsFMSKey(FSConfigAdapter.IntKey key)
        {
            // Covers both routes GetConfigInt can take, so an int key counts as known if either
            // table holds it.
            return fmsIntKey.ContainsKey(key) || convertIntToBoolKey.ContainsKey(key);
        }

        public bool IsFMSKey(FSConfigAdapter.StrKey key)
        {
            return fmsStrKey.ContainsKey(key);
        }

        public bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value)
        {
            // The out value is set first so it is assigned on the failure path; callers must check
            // the return value rather than trust false here.
            value = false;
            if (!fmsBoolKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the fmsBoolKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }

            // The key is known to be present, so the indexer cannot throw KeyNotFoundException at
            // this point.
            value = Tizen.TV.System.Config.system_info.GetCustomBoolean(fmsBoolKey[key]);
            FSLogger.DebugC("GetConfigBool key: %s1 / value: %s2", s1: fmsBoolKey[key], s2: value ? "T" : "F");
            return true;
        }

        public bool GetConfigInt(FSConfigAdapter.IntKey key, out int value)
        {
            value = 0;
            // Conversion example: IntKey.PvrSupported maps to BoolKey.PvrSupported and is read
            // through GetConfigBool; a true setting yields 1 and false yields 0.
            if(convertIntToBoolKey.ContainsKey(key)){
                FSLogger.DebugC("Find the convertIntToBoolKey: %s1", s1: FSLogger.GetEnumName(key));
                bool ret;
                if(GetConfigBool(convertIntToBoolKey[key], out ret))
                {
                    value = ret ? 1 : 0;
                    // Indexing fmsBoolKey here cannot fail, because GetConfigBool returns true
                    // only when the bool key is in fmsBoolKey.
                    FSLogger.DebugC("GetConfigInt key: %s1(%s2) / value: %d1", d1: value, s1: FSLogger.GetEnumName(key), s2: fmsBoolKey[convertIntToBoolKey[key]]);
                    return true;
                }
                else{
                    // A failed bool read ends the call with value still 0; it does not fall
                    // through to the fmsIntKey lookup.
                    return false;
                }
                
            }

            // Reached only for int keys that have no bool redirect.
            if (!fmsIntKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the fmsIntKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }

            value = Tizen.TV.System.Config.system_info.GetCustomInt(fmsIntKey[key]);
            FSLogger.DebugC("GetConfigInt key: %s1 / value: %d1", d1: value, s1: fmsIntKey[key]);
            return true;
        }

        public bool GetConfigStr(FSConfigAdapter.StrKey key, out string value)
        {
            // On a missing key the caller gets an empty string and false, not null.
            value = "";
            if (!fmsStrKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the fmsStrKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }

            value = Tizen.TV.System.Config.system_info.GetCustomString(fmsStrKey[key]);
            FSLogger.DebugC("GetConfigStr key: %s1 / value: %s2", s1: fmsStrKey[key], s2: value);
            return true;
        }

        private void InitializeBoolKey()
        {
            // The null guard makes the initializer a no-op on repeat calls. Without it,
            // Dictionary.Add would throw ArgumentException on the first duplicate key.
            if (fmsBoolKey != null)
                return;

            fmsBoolKey = new Dictionary<FSConfigAdapter.BoolKey, string>();

            // Every BoolKey target used by convertIntToBoolKey must have an entry in this table,
            // or the redirected int read returns false.
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.VoiceRecognitionSupported, "com.quavilor/featureconf/voice.voice_recognition_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.PvrSupported, "com.quavilor/featureconf/pvr.pvr_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.AutoMotionPlusSupport, "com.quavilor/featureconf/product.motion_plus_supported");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.ColorSpaceSupport, "com.quavilor/featureconf/color_space_supported");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.MultiTaskingSupport, "com.quavilor/featureconf/multitasking_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.MbrSupport, "com.quavilor/featureconf/mbr_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.OneConnectMiniSupport, "com.quavilor/featureconf/one_connect_mini_supported");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.BtProfileBtSmartRc, "com.quavilor/featureconf/bt_profile_bt_smart_control");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.HotPlugAutoDetectSupport, "com.quavilor/featureconf/hot_plug_auto_detect_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.SpdifSupport, "com.quavilor/featureconf/spdif_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.CxCoreIrBlasting, "com.quavilor/featureconf/cx_core_ir_blasting");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.FrameTv, "com.quavilor/featureconf/frame_tv");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.HdrSupport, "com.quavilor/featureconf/hdr_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.AmbientScreenSupport, "com.quavilor/featureconf/ambient_screen_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.TheWallSupport, "com.quavilor/featureconf/the_wall_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.CxCoreIrOneRemote, "com.quavilor/featureconf/cx_core_ir_one_remote");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.AnimationSupport, "com.quavilor/featureconf/uifw.support_animation");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.ConnectionGuideIconSupport, "com.quavilor/featureconf/connectionguide.first_screen_icon_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.B2bOptionSupport, "com.quavilor/featureconf/product.b2b_option_support");
        }

        private void InitializeConvertIntToBoolKey()
        {
            // Same repeat-call guard as the other initializers; the table is filled only once.
            if (convertIntToBoolKey != null)
                return;
            
            convertIntToBoolKey = new Dictionary<FSConfigAdapter.IntKey, FSConfigAdapter.BoolKey>();

            // Both target bool keys, VoiceRecognitionSupported and PvrSupported, are registered in
            // InitializeBoolKey, so these redirects resolve.
            convertIntToBoolKey.Add(FSConfigAdapter.IntKey.VoiceRecognitionSupported, FSConfigAdapter.BoolKey.VoiceRecognitionSupported);
            convertIntToBoolKey.Add(FSConfigAdapter.IntKey.PvrSupported, FSConfigAdapter.BoolKey.PvrSupported);            
        }

        private void InitializeIntKey()
        {
            if (fmsIntKey != null)
                return;

            // These values are read with GetCustomInt; a key listed here must not also need the
            // bool redirect, since the redirect is checked first.
            fmsIntKey = new Dictionary<FSConfigAdapter.IntKey, string>();

            fmsIntKey.Add(FSConfigAdapter.IntKey.PanelResolutionHeight, "com.quavilor/featureconf/panel_resolution_height");
            fmsIntKey.Add(FSConfigAdapter.IntKey.TizenYear, "com.quavilor/featureconf/product.tv_year");
            fmsIntKey.Add(FSConfigAdapter.IntKey.DdrMemorySize, "com.quavilor/featureconf/ddr_memory_size");
            fmsIntKey.Add(FSConfigAdapter.IntKey.NumberOfPreloading, "com.quavilor/featureconf/num_of_preloading");
            fmsIntKey.Add(FSConfigAdapter.IntKey.EdenQuickSetting, "com.quavilor/featureconf/eden_quick_setting");
            fmsIntKey.Add(FSConfigAdapter.IntKey.MrtHpLine, "com.quavilor/featureconf/product.mrt_hp_line");
            fmsIntKey.Add(FSConfigAdapter.IntKey.TvModelType, "com.quavilor/featureconf/tv_model_type");
            fmsIntKey.Add(FSConfigAdapter.IntKey.PerfMode, "com.quavilor/featureconf/bootservice.perf_mode");
            fmsIntKey.Add(FSConfigAdapter.IntKey.TheWallVersion, "com.quavilor/featureconf/the_wall_version");
        }

        private void InitializeStrKey()
        {
            if (fmsStrKey != null)
                return;

            // These values are returned as read from GetCustomString, with no trimming or
            // validation.
            fmsStrKey = new Dictionary<FSConfigAdapter.StrKey, string>();

            fmsStrKey.Add(FSConfigAdapter.StrKey.Manufacturer, "com.quavilor/featureconf/product.manufacturer");
            fmsStrKey.Add(FSConfigAdapter.StrKey.ThemeType, "com.quavilor/featureconf/uifw.theme_type");
            fmsStrKey.Add(FSConfigAdapter.StrKey.ChipSet, "com.quavilor/featureconf/product.chipset");
        }
    }
}

/*
 * Binds four functions of the native voice control settings library. Each returns the native int
 * result code unchanged, so callers must check it themselves; SetAutoLanguage's bool is marshaled
 * as a 4-byte int by default.
 */
using System.Runtime.InteropServices;

namespace com.quavilor.tv.VoiceInstant.Common
{
    internal static class VoiceSetting
    {
        internal const string VoiceControl = "/usr/lib/libvc_setting.so";

        [DllImport(VoiceControl, EntryPoint = "vc_setting_initialize")]
        internal static extern int Initialize();

        [DllImport(VoiceControl, EntryPoint = "vc_setting_deinitialize")]
        internal static extern int Deinitialize();

        [DllImport(VoiceControl, EntryPoint = "vc_setting_set_language")]
        internal static extern int SetLanguage(string name);

        [DllImport(VoiceControl, EntryPoint = "vc_setting_set_auto_language")]
        internal static extern int SetAutoLanguage(bool auto);
    }
}

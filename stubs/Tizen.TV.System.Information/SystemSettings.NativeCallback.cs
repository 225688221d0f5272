// Stand-in for the TV's system settings change callback under its native name
// (Tizen.TV.System.Information.system_settings_changed_cb): a callback of that type is kept and
// called like SystemSettingsChangedCallback (see SystemSettings.cs).
using System;

namespace Tizen.TV.System.Information
{
    public delegate void system_settings_changed_cb(SystemSettingsKey key, IntPtr userData);

    public static partial class SystemSettings
    {
        public static int SetChangedCb(SystemSettingsKey key, system_settings_changed_cb callback, IntPtr userData)
        {
            return SetChangedCb(key, callback == null ? null : new SystemSettingsChangedCallback(callback), userData);
        }
    }
}

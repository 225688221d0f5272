// Stand-in for the platform's system information (features and platform keys): values come from
// the run's settings, by key (e.g. `com.quavilor/featureconf/wizard.has_multi_oobe_path=true`,
// `http://tizen.org/feature/screen.width=1920`).
using System;
using System.Globalization;
using StubHost;

namespace Tizen.System
{
    public static class Information
    {
        public static bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            string text = key == null ? null : Host.Setting(key);
            if (text == null)
            {
                return false;
            }
            try
            {
                value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}

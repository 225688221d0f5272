/*
 * Fixed unit size for the settings header, shared as a static field.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Settings.Style
{
    public class SettingsHeader
    {
        public static readonly UnitSize HeaderSize = new UnitSize(240, 16);
    }
}

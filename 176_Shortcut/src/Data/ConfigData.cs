/*
 * Loads accessibility and region settings from system settings into static properties and sets the
 * culture used by the shortcut text resources from the menu language. Init calls SetLocale first
 * and then reads the remaining values in order. Any exception in Init is only logged and stops the
 * reads that follow it, so properties before the failure keep their new values and later ones keep
 * their previous values.
 */
using Shortcut.Service;
using System;
using System.Globalization;
using Tizen.TV.Application.Utility;
using Tizen.TV.NUI;
using Tizen.TV.System;
using Tizen.TV.System.Information;
namespace Shortcut.Data
{
    static class ConfigData
    {
        static public bool HighContrast { get; set; }
        static public bool TTS { get; set; }
        static public bool RTL { get; set; }
        static public bool Enlarge { get; set; }
        static public bool Pip { get; set; }
        static public SystemSettingsCountry Country { get; set; }

        static public readonly string VCONF_MENU_LANGUAGE = "db/menu_widget/language";

        static public void Init()
        {
            try
            {
                // SetLocale catches its own errors, so a bad language value falls back to en-US
                // and does not stop the reads below.
                SetLocale();
                SystemSettings.GetValueBool(SystemSettingsKey.AccessibilityTts, out bool val);
                TTS = val;
                HighContrast = SystemProperty.Instance.HighContrast;
                Enlarge = SystemProperty.Instance.Enlarge;
                var uiDirection = SystemProperty.Instance.UIDirection;
                // Every direction other than LEFT_TO_RIGHT is treated as right-to-left.
                if (uiDirection == Tizen.TV.NUI.UIDirection.LEFT_TO_RIGHT)
                    RTL = false;
                else
                    RTL = true;
                SystemSettings.GetValueInt(SystemSettingsKey.SocialSupportPinupInUse, out int val2);
                // Any nonzero setting counts as on, so 2 gives true and 0 gives false.
                Pip = Convert.ToBoolean(val2);

                SystemSettings.GetValueInt(SystemSettingsKey.FlipCountryCode, out int val3);
                // The raw integer is cast without a range check, so an unknown code becomes an
                // unnamed enum value and logs as its number.
                Country = (SystemSettingsCountry)val3;

                Logger.Debug("TTS: " + TTS.ToString());
                Logger.Debug("HighContrast: " + HighContrast.ToString());
                Logger.Debug("Enlarge: " + Enlarge.ToString());
                Logger.Debug("RTL: " + RTL.ToString());
                Logger.Debug("PIP: " + Pip.ToString());
                Logger.Debug("Country: " + Country.ToString());
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        static public void SetLocale()
        {
            // The stored language uses the underscore form and must be converted before
            // CultureInfo accepts it.
            try
            {
                // Tizen Locale XX_XX
                string locale = Vconf.GetString(VCONF_MENU_LANGUAGE);
                // DotNet Locale XX-XX
                TextResourcesShortcut.Resources.Culture = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(locale));
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                // Reached when the vconf read, the conversion or CultureInfo fails, so the
                // resources always end up with a culture.
                TextResourcesShortcut.Resources.Culture = new CultureInfo("en-US");
            }
            Logger.Info("Locale: " + TextResourcesShortcut.Resources.Culture?.ToString());
        }
    }
}

using System;
using System.Globalization;
using Tizen.TV.System;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The UI-wide settings the TV's views follow, read from the system settings: the UI direction
    /// (right to left for the right-to-left menu languages, db/menu_widget/language), high contrast
    /// (db/menu/system/accessibility/highcontrast) and enlarged text
    /// (db/menu/system/accessibility/enlarge), non-zero meaning on.
    /// </summary>
    public class SystemProperty
    {
        static SystemProperty instance;

        SystemProperty()
        {
        }

        public static SystemProperty Instance => instance ??= new SystemProperty();

        public UIDirection UIDirection
        {
            get
            {
                string language = Vconf.GetString("db/menu_widget/language");
                if (string.IsNullOrEmpty(language))
                {
                    return UIDirection.Ltr;
                }
                try
                {
                    var culture = new CultureInfo(language.Split('.')[0].Replace('_', '-'));
                    return culture.TextInfo.IsRightToLeft ? UIDirection.Rtl : UIDirection.Ltr;
                }
                catch (CultureNotFoundException)
                {
                    return UIDirection.Ltr;
                }
            }
        }

        public bool HighContrast => ReadFlag("db/menu/system/accessibility/highcontrast");

        public bool Enlarge => ReadFlag("db/menu/system/accessibility/enlarge");

        static bool ReadFlag(string key)
        {
            Vconf.GetInt(key, out int value);
            return value != 0;
        }
    }
}

using System.Globalization;
using Tizen.Applications;
using Tizen.TV.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The application of a FLUX program: the TV's UI application (same lifecycle: OnPreCreate,
    /// OnCreate, app controls, OnResume/OnPause, OnTerminate) with FLUX set up before OnCreate: the
    /// UI direction follows the language (mirrored for right-to-left ones) and is updated when the
    /// locale changes.
    /// </summary>
    public partial class FluxApplication : TVUIApplication
    {
        public FluxApplication()
        {
        }

        public FluxApplication(WindowMode windowMode) : base(windowMode)
        {
        }

        public FluxApplication(string styleSheet, WindowMode windowMode) : base(styleSheet, windowMode)
        {
        }

        protected override void OnPreCreate()
        {
            base.OnPreCreate();
            ApplyDirection(CultureInfo.CurrentUICulture);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            try
            {
                ApplyDirection(CultureInfo.GetCultureInfo((e.Locale ?? "").Split('.')[0].Replace('_', '-')));
            }
            catch (CultureNotFoundException)
            {
                ApplyDirection(CultureInfo.CurrentUICulture);
            }
        }

        static void ApplyDirection(CultureInfo culture)
        {
            SystemProperty.Instance.UIDirection = culture.TextInfo.IsRightToLeft ? UIDirection.RTL : UIDirection.LTR;
        }
    }
}

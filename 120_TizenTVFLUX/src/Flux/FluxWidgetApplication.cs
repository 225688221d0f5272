using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The application of a FLUX widget program: the UI toolkit's widget application (it makes an
    /// instance of each given widget class, keyed by its widget id, when a viewer asks for it) with
    /// FLUX's UI direction set from the language when it is created, as FluxApplication does.
    /// </summary>
    public partial class FluxWidgetApplication : NUIWidgetApplication
    {
        public FluxWidgetApplication(Dictionary<Type, string> widgetTypes) : base(widgetTypes)
        {
        }

        protected override void OnCreate()
        {
            SystemProperty.Instance.UIDirection = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? UIDirection.RTL : UIDirection.LTR;
            base.OnCreate();
        }
    }
}

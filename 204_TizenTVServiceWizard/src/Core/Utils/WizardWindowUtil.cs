/*
 * Wraps the NUI singleton Window.Instance to show, hide, activate and lower the wizard window and
 * to set whether it accepts focus. Each call is logged at error level just before and just after
 * it, so the pair of log lines brackets the window operation.
 */
using Tizen.NUI;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    internal class WizardWindowUtil
    {
        public static void Show()
        {
            FSLogger.Error();
            Window.Instance.Show();
            FSLogger.Error();
        }

        public static void Hide()
        {
            FSLogger.Error();
            Window.Instance.Hide();
            FSLogger.Error();
        }

        public static void Activate()
        {
            FSLogger.Error();
            Window.Instance.Activate();
            FSLogger.Error();
        }

        public static void SetAcceptFocus(bool accept)
        {
            // accept + "" turns the bool into the text "True" or "False" for the log.
            FSLogger.Error(accept + "");
            Window.Instance.SetAcceptFocus(accept);
            FSLogger.Error();
        }

        public static void Lower()
        {
            FSLogger.Error();
            Window.Instance.Lower();
            FSLogger.Error();
        }
    }
}

/*
 * Grabs and releases the panel-rotation and home keys for the NUI main window through TVWindow in
 * topmost mode, so that while a key is grabbed it is delivered to this window ahead of others.
 * Each grab is undone by the matching ungrab call with the same key name and mode.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    internal class WizardKeyUtil
    {
        /// <summary>
        /// These are key-name strings handed unchanged to TVWindow.GrabKey and UnGrabKey. A grab
        /// and its release must use the same name.
        /// </summary>
        private static readonly string KEY_ROTATEPANEL = "XF86KeyRotatePanel";
        private static readonly string KEY_HOME = "XF86Home";

        public static void GrabRotationKey()
        {
            FSLogger.Info();
            TVWindow.GrabKey(Window.Instance, KEY_ROTATEPANEL, TVKeyGrabModes.TOPMOST);
        }

        public static void UngrabRotationKey()
        {
            FSLogger.Info();
            TVWindow.UnGrabKey(Window.Instance, KEY_ROTATEPANEL, TVKeyGrabModes.TOPMOST);
        }

        public static void GrabHomeKey()
        {
            FSLogger.Info();
            TVWindow.GrabKey(Window.Instance, KEY_HOME, TVKeyGrabModes.TOPMOST);
        }

        public static void UngrabHomeKey()
        {
            FSLogger.Info();
            TVWindow.UnGrabKey(Window.Instance, KEY_HOME, TVKeyGrabModes.TOPMOST);
        }

        public static void BlockAllKeys()
        {
            FSLogger.Info();
        }

        public static void UnblockAllKeys()
        {
            FSLogger.Info();
        }
    }
}

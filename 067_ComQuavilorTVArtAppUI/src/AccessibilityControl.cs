/*
 * Watches three vconf keys (high contrast, focus zoom, language) through one shared callback. On
 * any change it pushes the current RTL, high-contrast and enlarge flags to IAccessibilityUpdatable
 * views under the window's default layer, then reshows the wallpaper unless the display is off.
 * Instance is built eagerly, so the subscriptions are registered once, on first use of the class.
 */
using System;
using System.Runtime.InteropServices;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using static Tizen.TV.NUI.SystemProperty;
using Window = Tizen.NUI.Window;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    sealed class AccessibilityControl
    {
        private readonly string vconfKeyHighContrast = "db/menu/system/accessibility/highcontrast";
        private readonly string vconfKeyEnlarge = "db/menu/system/accessibility/focuszoom";
        private readonly string vconfKeyLanguage = "db/menu_widget/language";
        private AccessibilityControl()
        {
            Vconf.NotifyKeyChanged(vconfKeyHighContrast, OnValueChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(vconfKeyEnlarge, OnValueChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(vconfKeyLanguage, OnValueChanged, IntPtr.Zero);
        }

        public static AccessibilityControl Instance { private set; get; } = new AccessibilityControl();

        public bool IsRTL()
        {
            return Tizen.TV.FLUX.SystemProperty.Instance.UIDirection == UIDirection.RTL;
        }

        public bool IsHighContrast()
        {
            return Tizen.TV.NUI.SystemProperty.Instance.HighContrast;
        }

        public bool IsEnlarge()
        {
            return Tizen.TV.NUI.SystemProperty.Instance.Enlarge;
        }

        /// <summary>
        /// node points to a native VconfKeyNode, and the key name is read only for the log, so
        /// every key takes the same path.
        /// </summary>
        private void OnValueChanged(IntPtr node, IntPtr userData)
        {
            VconfKeyNode vconfNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            ArtLog.Error("changed " + Marshal.PtrToStringAnsi(vconfNode.keyname));

            if (Window.Instance.GetDefaultLayer() != null && Window.Instance.GetDefaultLayer().Children != null)
            {
               foreach (View current in Window.Instance.GetDefaultLayer().Children)
                {
                    // Top-level views of the layer are not updated themselves, because Traverse
                    // only calls UpdateAccessibilityUI on their descendants.
                    Traverse(current, IsRTL(), IsHighContrast(), IsEnlarge());
                }
            }

            if (BGControl.Instance.GetCurrentBGState() != Tizen.TV.System.PAM.DisplayState.PAM_DISPLAY_STATUS_OFF)
            {
                DataAPI.GetFullScreenInfo(out SaveFullScreen info);
                // info may be null here, in which case ShowProperWallpaper receives null content.
                BGControl.Instance.ShowProperWallpaper(info?.Content);
            }
        }

        private void Traverse(View obj, bool isRTL, bool isHC, bool isEnlarge)
        {
            if (obj != null && obj.Children != null)
            {
                foreach (View child in obj.Children)
                {
                    // Recursing before the update makes the walk post-order: a view's descendants
                    // are updated before the view itself.
                    Traverse(child, isRTL, isHC, isEnlarge);
                    if (child is IAccessibilityUpdatable)
                    {
                        (child as IAccessibilityUpdatable).UpdateAccessibilityUI(isRTL, isHC, isEnlarge);
                    }
                }
            }
        }
    }
}

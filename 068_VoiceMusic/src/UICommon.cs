/*
 * Static helpers for the application window: they build and hold one root layout on the default
 * layer, grab and release remote-control keys in several sets, show or hide the window, and change
 * its input region. Each Subscribe method is paired with an Unsubscribe method that releases keys
 * by grab mode. CreateRootLayout must run before GetRootLayout returns a layout, and all three
 * layout methods share the layout field.
 */
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;

namespace VoiceMusic
{
    internal class UICommon
    {
        private const string LOG_TAG = "VOICEMUSIC";

        /// <summary>
        /// Set by CreateRootLayout and handed to DestroyRootLayout; it is null before creation.
        /// </summary>
        private static RootLayout m_rootLayout;

        static public void CreateRootLayout()
        {
            // Attached to the window's default layer and centered with zero padding and zero item
            // gap. UpdateLayout applies these parameters after they are set.
            m_rootLayout = new RootLayout(Window.Instance.GetDefaultLayer())
            {
                Name = "RootLayout",
            };
            m_rootLayout.LayoutParam.Align = Aligns.CENTER;
            m_rootLayout.LayoutParam.Padding.All = 0;
            m_rootLayout.LayoutParam.ItemGap = 0;
            m_rootLayout.UpdateLayout();
        }

        static public void DestroyRootLayout()
        {
            // Passed by reference, so the helper can reassign the stored field itself.
            UIUtils.destroyView(ref m_rootLayout);
        }

        static public RootLayout GetRootLayout()
        {
            return m_rootLayout;
        }

        static public void SubscribeKey()
        {
            Log.Debug(LOG_TAG, "");
            // Media, chapter and info keys are grabbed at TOP_POSITION, while XF86PlayBack and
            // XF86Exit use BACKGROUND_POSITION.
            TVWindow.GrabKey(Window.Instance, "XF86AudioPlay", TVKeyGrabModes.TOP_POSITION);
            TVWindow.GrabKey(Window.Instance, "XF86AudioStop", TVKeyGrabModes.TOP_POSITION);
            TVWindow.GrabKey(Window.Instance, "XF86AudioPause", TVKeyGrabModes.TOP_POSITION);
            TVWindow.GrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.BACKGROUND_POSITION);
            TVWindow.GrabKey(Window.Instance, "XF86NextChapter", TVKeyGrabModes.TOP_POSITION);
            TVWindow.GrabKey(Window.Instance, "XF86PreviousChapter", TVKeyGrabModes.TOP_POSITION);
            TVWindow.GrabKey(Window.Instance, "XF86Info", TVKeyGrabModes.TOP_POSITION);
            TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.BACKGROUND_POSITION);

            // The power key is taken with OVERRIDE_EXCLUSIVE only when FrameTvApi reports support.
            if (FrameTvApi.IsFrameSupportedTv())
                TVWindow.GrabKey(Window.Instance, "XF86PowerOff", TVKeyGrabModes.OVERRIDE_EXCLUSIVE);

        }

        static public void UnsubscribeKey()
        {
            Log.Debug(LOG_TAG, "");
            // Releases by mode rather than by key, covering the three modes SubscribeKey uses.
            // Keys grabbed in these modes by SubscribeKeyHMP or SubscribeKeyAov, such as XF86Home
            // under OVERRIDE_EXCLUSIVE, fall under the same calls.
            TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.TOP_POSITION);
            TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.BACKGROUND_POSITION);
            TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.OVERRIDE_EXCLUSIVE);
        }

        static public void SubscribeKeyHMP()
        {
            Log.Info(LOG_TAG, "GrabKey : XF86Home, XF86PlayBackGame");
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Home", TVKeyGrabModes.OVERRIDE_EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86PlayBackGame", TVKeyGrabModes.BACKGROUND_POSITION);
        }

        static public void UnsubscribeKeyHMP()
        {
            Log.Info(LOG_TAG, "UnGrabKey : XF86Home, XF86PlayBackGame");
            Tizen.TV.NUI.TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Home", TVKeyGrabModes.OVERRIDE_EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86PlayBackGame", TVKeyGrabModes.BACKGROUND_POSITION);
        }

        static public void SubscribeKeyAov()
        {
            Log.Info(LOG_TAG, "");
            // Unlike SubscribeKey, this set takes the media keys with EXCLUSIVE instead of
            // TOP_POSITION, and it takes the power key with OVERRIDE_EXCLUSIVE without any support
            // check.
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86AudioPlay", TVKeyGrabModes.EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86AudioStop", TVKeyGrabModes.EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86AudioPause", TVKeyGrabModes.EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86NextChapter", TVKeyGrabModes.EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86PreviousChapter", TVKeyGrabModes.EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86PlayBack", TVKeyGrabModes.EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86PowerOff", TVKeyGrabModes.OVERRIDE_EXCLUSIVE);
        }

        static public void UnsubscribeKeyAov()
        {
            Log.Info(LOG_TAG, "");
            // BACKGROUND_POSITION is released here as well, although SubscribeKeyAov grabs nothing
            // in that mode, so the XF86PlayBackGame grab from SubscribeKeyHMP falls under this
            // call too.
            TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.EXCLUSIVE);
            TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.BACKGROUND_POSITION);
            TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.OVERRIDE_EXCLUSIVE);
        }

        static public void WindowHide()
        {
            Log.Info(LOG_TAG, "");
            Window.Instance.Hide();
        }

        static public void WindowShow()
        {
            Log.Info(LOG_TAG, "");
            Window.Instance.Show();
        }

        static public void SetMouseInputRegionHmpMode()
        {
            // Spans the whole window from the origin, for example 1920 by 1080 for a window of
            // that size.
            Rectangle rect = new Rectangle(0, 0, Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
            Log.Info(LOG_TAG, "rect.X:" + rect.X + "  rect.Y:" + rect.Y + "  rect.Width:" + rect.Width + "  rect.Height:" + rect.Height);
            Window.Instance.IncludeInputRegion(rect);
            // Including and then excluding the same full-window rectangle ends with the whole
            // window excluded from input. ResetMouseInputRegionHmpMode reverses this by including
            // the rectangle again.
            Window.Instance.ExcludeInputRegion(rect);
        }

        static public void ResetMouseInputRegionHmpMode()
        {
            Rectangle rect = new Rectangle(0, 0, Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
            Log.Info(LOG_TAG, "rect.X:" + rect.X + "  rect.Y:" + rect.Y + "  rect.Width:" + rect.Width + "  rect.Height:" + rect.Height);
            Window.Instance.IncludeInputRegion(rect);
        }
    }
}

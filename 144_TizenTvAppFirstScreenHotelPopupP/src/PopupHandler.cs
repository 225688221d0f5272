/*
 * Shows one hotel guide popup at a time over a full-screen backdrop that tints the screen behind
 * it. A lazily created single handler owns both views: its constructor puts the backdrop on the
 * window's default layer, ShowPopupWindow builds the requested popup, tints the backdrop and adds
 * the popup, and the popup's closing event is passed on to AppMain. Deinitialize tears both views
 * down and clears the shared instance.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Views;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage
{
    internal class PopupHandler
    {
        /// <summary>
        /// Holds the popup last built by ShowPopupWindow, and is null after Deinitialize.
        /// </summary>
        private PopupWindow currentView;
        private View bgView;

        private static PopupHandler instance;
        public static PopupHandler Instance
        {
            get
            {
                // Built on first access, and again after Deinitialize clears it, which also
                // creates a new backdrop.
                if (instance == null)
                {
                    instance = new PopupHandler();
                }
                return instance;
            }
        }

        private PopupHandler()
        {
            bgView = new View()
            {
                ParentOrigin = ParentOrigin.TopLeft,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                BackgroundColor = Color.Transparent,
            };

            // The backdrop is added here, before any popup, so each popup is added after it in the
            // default layer.
            Window.Instance.GetDefaultLayer().Add(bgView);
        }

        public void ShowPopupWindow(PopupType hotelPopup, BackgroundOpacity dimType)
        {
            switch (hotelPopup)
            {
                case PopupType.SoundMirroringGuide:
                    currentView = new SoundMirroringGuide();
                    break;
                case PopupType.CastGuide:
                    currentView = new CastGuide();
                    break;
                default:
                    Logger.Debug("Invalid PopupType");
                    break;
            }

            // The type is checked again because an unknown type leaves currentView unset or still
            // holding an earlier popup.
            if (hotelPopup.Equals(PopupType.SoundMirroringGuide) || hotelPopup.Equals(PopupType.CastGuide))
            {
                currentView.PopupWindowClosing += OnPopupWindowClosing;

                // Other opacity values keep the backdrop's current color, while Gray and Dim use
                // the same color at 0.8 and 0.40 alpha.
                switch (dimType)
                {
                    case BackgroundOpacity.Transparent:
                        bgView.BackgroundColor = Color.Transparent;
                        break;
                    case BackgroundOpacity.Gray:
                        bgView.BackgroundColor = Utility.Hex2Color(0x262626, 0.8f);
                        break;
                    case BackgroundOpacity.Dim:
                        bgView.BackgroundColor = Utility.Hex2Color(0x262626, 0.40f);
                        break;
                }
                Window.Instance.GetDefaultLayer().Add(currentView);
            }
        }

        public void Deinitialize()
        {
            if (currentView != null)
            {
                // Unsubscribing before disposal stops this popup's closing event from calling back
                // into the handler.
                currentView.PopupWindowClosing -= OnPopupWindowClosing;
                Window.Instance.GetDefaultLayer().Remove(currentView);
                currentView.Dispose();
                currentView = null;
            }

            if (bgView != null)
            {
                bgView.Hide();
                Window.Instance.GetDefaultLayer().Remove(bgView);
                bgView.Dispose();
                bgView = null;
            }

            instance = null;
        }

        private void OnPopupWindowClosing(ButtonType btnType)
        {
            // Logs which button closed the popup, then lets AppMain react, because this method
            // does not remove the popup itself.
            Logger.Info(string.Format("ButtonType: {0}", btnType));
            AppMain.OnPopupWindowClosed();
        }
    }
}

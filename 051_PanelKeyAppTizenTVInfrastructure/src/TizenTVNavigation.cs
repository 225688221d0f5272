/*
 * Runs the app's single transparent overlay window: it configures the window, grabs the panel
 * keys, shows one content page at a time and displays toasts on a separate popup layer. Create
 * must run before any page is switched in, since it sets up Flux, the window and _mainLayer;
 * Destroy undoes that work. Window key events are turned into PanelKeyId values and handed to
 * _currentPage. The page factory receives this instance so pages can call back into navigation.
 * Touching a page's root view exits the application.
 */
using System;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.TizenTV.ContentPages;
using PanelKeyApp.TizenTV.Utils;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using PanelKeyApp.TizenTV.Views;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    public class TizenTVNavigation : INavigation
    {
        private readonly ILogger _logger;
        private readonly ISystemInfoManager _sysMgr;
        private readonly TizenTVTtsService _tts;
        private readonly ContentPageFactory _pageFactory;

        /// <summary>
        /// The only page shown; null until the first SwitchTo, then replaced by each later
        /// SwitchTo.
        /// </summary>
        private ContentPage _currentPage;

        private Layer _mainLayer;
        private Layer _popupLayer;
        private ToastView _toastView;

        private readonly PanelKeyIdConverter _keyConverter;

        public TizenTVNavigation(ILogger logger, ISystemInfoManager sysMgr)
        {
            _logger = logger;
            _sysMgr = sysMgr;

            _tts = new TizenTVTtsService(_logger);
            _keyConverter = new PanelKeyIdConverter(_sysMgr);
            // The factory gets this navigation and the shared TTS service, so the pages it creates
            // can drive navigation and speech.
            _pageFactory = new ContentPageFactory(_logger, _sysMgr, this, _tts);
        }

        /// <summary>
        /// Flux modules are initialized here.
        /// </summary>
        public void Create()
        {
            _logger.TraceBegin();
            _tts.Create();
            // Flux is initialized before the window is configured and before any page exists;
            // Destroy calls CleanUp near its end, after the layers are gone.
            ComponentEntry.Initialize();

            ConfigWindow();

            _mainLayer = Window.Instance.GetDefaultLayer();

            Window.Instance.KeyEvent += WindowInstance_KeyEvent;
            Window.Instance.Resized += WindowInstance_Resized;

            // Keys are grabbed only when not flipped; Destroy checks the same flag to ungrab, so
            // the two stay paired as long as IsFlip returns the same value at both times.
            if (!_sysMgr.IsFlip())
            {
                GrabKeys();
            }

            _logger.TraceEnd();
        }

        /// <summary>
        /// Flux modules are destroyed and its related resources are released here.
        /// Services are also destroyed (if any)
        /// </summary>
        public void Destroy()
        {
            _logger.TraceBegin();
            // The toast view is disposed before the popup layer it was built on.
            DestroyToastView();
            DestroyPopupLayer();

            if (!_sysMgr.IsFlip())
            {
                UngrabKeys();
            }
            Window.Instance.Resized -= WindowInstance_Resized;
            Window.Instance.KeyEvent -= WindowInstance_KeyEvent;

            ComponentEntry.CleanUp();
            _tts.Destroy();
            _logger.TraceEnd();
        }

        public void OnWindowShow()
        {
            _currentPage?.StartDurationTimer();
        }

        public void OnWindowHide()
        {
            _currentPage.StopDurationTimer();
        }

        public void OpenToast(string text, uint durationInSeconds)
        {
            // The popup layer and toast view are created on the first toast and reused afterwards;
            // the layer must exist first because the toast view is built on it.
            CreatePopupLayer();

            CreateToastView();

            _toastView.ShowToast(text, durationInSeconds);
        }

        public void CloseToast()
        {
            _toastView?.HideToast();
        }

        public void SwitchTo(string pageName)
        {
            // Pop does nothing when no page is shown yet, so the first SwitchTo only pushes.
            Pop();
            Push(pageName);
        }

        private void Push(string pageName)
        {
            _logger.TraceBegin();

            _currentPage = _pageFactory.CreateContentPage(pageName);
            (_currentPage.GetLayout() as RootLayout).TouchEvent += OnRootViewTouched;
            _currentPage.Show();

            _logger.TraceEnd();
        }

        private void Pop()
        {
            _logger.TraceBegin();

            if (_currentPage != null)
            {
                // The touch handler is detached before the page is destroyed, so the old layout
                // can no longer exit the app.
                _currentPage.Hide();
                (_currentPage.GetLayout() as RootLayout).TouchEvent -= OnRootViewTouched;
                _mainLayer.Remove((RootLayout)_currentPage.GetLayout());
                _currentPage.Destroy();
            }

            _logger.TraceEnd();
        }

        private void ConfigWindow()
        {
            _logger.TraceBegin();

            // As a notification window that accepts no focus and has a transparent background, it
            // sits over other content without taking input focus.
            Window.Instance.Type = WindowType.Notification;
            Window.Instance.SetNotificationLevel(NotificationLevel.Base);

            var layout_mode_hint = Window.Instance.AddAuxiliaryHint("wm.policy.win.zone.desk.layout.mode", "fullscreen");
            // AddAuxiliaryHint returns an id, which is used here to set a new value on the hint
            // just added.
            Window.Instance.SetAuxiliaryHintValue(layout_mode_hint, "id_startup_by");
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "overlay");

            Window.Instance.SetAcceptFocus(false);
            Window.Instance.SetTransparency(true);
            Window.Instance.BackgroundColor = Color.Transparent;

            Window.Instance.Title = "PanelKeyApp";

            _logger.TraceEnd();
        }

        private void WindowInstance_KeyEvent(object sender, Window.KeyEventArgs e)
        {
            _logger.TraceBegin();

            _logger.Info(string.Format("{0} {1} {2}",e.Key.KeyPressedName,e.Key.KeyCode,e.Key.State));

            // Keys the converter does not recognize are logged and otherwise ignored.
            if (_keyConverter.TryConvert((uint)e.Key.KeyCode, out PanelKeyId panelKeyId))
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    // On key down, the page is first swapped between the two invisible guidance
                    // variants to match whether an OSD is showing. The key then goes to whichever
                    // page is current after the swap. Example:
                    // FiveWayUIGuidanceInvisibleContentPage is shown and no OSD is up, so
                    // FiveWayGuidanceInvisibleContentPage replaces it and receives the press.
                    if (_pageFactory.GetCurrentPagename == "FiveWayUIGuidanceInvisibleContentPage" && !_sysMgr.IsOsdDisplaying())
                    {
                        SwitchTo("FiveWayGuidanceInvisibleContentPage");
                    }
                    else if (_pageFactory.GetCurrentPagename == "FiveWayGuidanceInvisibleContentPage" && _sysMgr.IsOsdDisplaying())
                    {
                        SwitchTo("FiveWayUIGuidanceInvisibleContentPage");
                    }
                    _currentPage?.ProcessKeyPressed(panelKeyId);
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    // Key up is passed on without any page swap.
                    _currentPage?.ProcessKeyReleased(panelKeyId);
                }
            }

            _logger.TraceEnd();
        }

        public void HandleKeyOnContentPage(string KeyName)
        {
            // Simulates a full key press by sending press and then release back to back, without
            // the page swap done for real key events.
            if (_keyConverter.TryConvert(KeyName, out PanelKeyId panelKeyId))
            {
                _currentPage?.ProcessKeyPressed(panelKeyId);
                _currentPage?.ProcessKeyReleased(panelKeyId);
            }
        }

        private void WindowInstance_Resized(object sender, Window.ResizedEventArgs e)
        {
            _logger.TraceBegin();

            _logger.Info($"width:{e.WindowSize.Width}, height:{e.WindowSize.Height}");

            var orient = Window.Instance.GetCurrentOrientation();
            _logger.Info($"{orient}");

            // Every resize is forwarded to the current page, if any, as a rotation.
            _currentPage?.OnWindowRotated();

            _logger.TraceEnd();
        }

        private void GrabKeys()
        {
            _logger.TraceBegin();
            // Grabbed in Shared mode; UngrabKeys releases the same six key names in the same mode.
            TVWindow.GrabKey(Window.Instance, "XF86PanelEnter", TVKeyGrabModes.Shared);
            TVWindow.GrabKey(Window.Instance, "XF86PanelExit", TVKeyGrabModes.Shared);
            TVWindow.GrabKey(Window.Instance, "XF86PanelUp", TVKeyGrabModes.Shared);
            TVWindow.GrabKey(Window.Instance, "XF86PanelDown", TVKeyGrabModes.Shared);
            TVWindow.GrabKey(Window.Instance, "XF86PanelMinus", TVKeyGrabModes.Shared);
            TVWindow.GrabKey(Window.Instance, "XF86PanelPlus", TVKeyGrabModes.Shared);

            _logger.TraceEnd();
        }

        private void UngrabKeys()
        {
            _logger.TraceBegin();
            TVWindow.UnGrabKey(Window.Instance, "XF86PanelEnter", TVKeyGrabModes.Shared);
            TVWindow.UnGrabKey(Window.Instance, "XF86PanelExit", TVKeyGrabModes.Shared);
            TVWindow.UnGrabKey(Window.Instance, "XF86PanelUp", TVKeyGrabModes.Shared);
            TVWindow.UnGrabKey(Window.Instance, "XF86PanelDown", TVKeyGrabModes.Shared);
            TVWindow.UnGrabKey(Window.Instance, "XF86PanelMinus", TVKeyGrabModes.Shared);
            TVWindow.UnGrabKey(Window.Instance, "XF86PanelPlus", TVKeyGrabModes.Shared);

            _logger.TraceEnd();
        }

        private void CreatePopupLayer()
        {
            if (_popupLayer == null)
            {
                _popupLayer = new Layer
                {
                    Name = "popupLayer",
                };
                Window.Instance.AddLayer(_popupLayer);
            }
        }

        private void DestroyPopupLayer()
        {
            if (_popupLayer != null)
            {
                Window.Instance.RemoveLayer(_popupLayer);
                _popupLayer.Dispose();
                _popupLayer = null;
            }
        }

        private void CreateToastView()
        {
            if (_toastView == null)
            {
                // Bound to the popup layer, which CreatePopupLayer must have created first.
                _toastView = new ToastView(_popupLayer);
            }
        }

        private void DestroyToastView()
        {
            if (_toastView != null)
            {
                _toastView.Dispose();
                _toastView = null;
            }
        }

        private bool OnRootViewTouched(object source, View.TouchEventArgs e)
        {
            // Only the press of the first touch point exits the app, and returning true consumes
            // it; other touch states are left unhandled.
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                _logger.Info($"OnRootViewTouched");
                Tizen.Applications.Application.Current.Exit();
                return true;
            }
            return false;
        }


    }
}

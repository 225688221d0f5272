/*
 * Shows a full-screen image toast on its own NUI layer and closes it after 15 seconds or when
 * Return, Back or Home is pressed. Show builds the layer and a focusable ImageBox if they are
 * missing, sets the image URL, raises VisibleChangeHandler with true, attaches the layer and moves
 * focus to the image so its key handler gets input. The timer tick and the key handler both tear
 * the popup down and raise VisibleChangeHandler with false plus RESET_CONTENT_FOCUS; Hide on its
 * own tears down without notifying.
 */
using System;
using System.Collections.Generic;
using Tizen.Tv.App;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    internal class ToastImagePopupView : IDisposable
    {
        private static ToastImagePopupView instance;
        public static ToastImagePopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastImagePopupView();
                }
                return instance;
            }
        }

        Tizen.NUI.Timer timer = null;
        Tizen.NUI.Layer layer = null;

        ImageBox image = null;

        /// <summary>
        /// Listeners learn when the overlay appears (true, OVERLAY) and when it goes away (false,
        /// OVERLAY | RESET_CONTENT_FOCUS).
        /// </summary>
        public event WidgetManager.WidgetVisibleChangeHandler VisibleChangeHandler = null;

        private ToastImagePopupView()
        {
            timer = new Tizen.NUI.Timer(15000);
            timer.Tick += OnToastPopupTimerTick;
        }

        public void Show(ToastPopup toastPopup)
        {
            FSLogger.Debug("url: " + toastPopup.ImageUrl());

            CreateImagePopup();
            image.ResourceUrl = toastPopup.ImageUrl();

            // visible change
            VisibleChangeHandler?.Invoke(true, DimType.OVERLAY);

            Window.Instance.AddLayer(layer);
            layer.RaiseToTop();

            // Do not use FocusGroup because this image does not need support checkbox
            FocusManager.Instance.SetCurrentFocusView(image);

            // Starts the 15000 ms countdown set in the constructor.
            timer.Start();
        }

        public void Hide()
        {
            // Stops the timer so a pending tick does not fire after a manual hide. No visibility
            // event is raised here; the key handler raises it after calling Hide.
            timer?.Stop();
            DestroyImagePopup();
        }

        private bool m_KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e == null || e.Key == null)
            {
                FSLogger.Debug("Received null key event");
                return false;
            }

            FSLogger.Debug("e.Key.KeyPressedName: " + e.Key.KeyPressedName);
            // Only key-down is handled. Key-up events and other keys return false so they are not
            // consumed.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                    case "XF86Back":
                    case "XF86Home":
                        // Hide runs before the notification, so listeners see the popup already
                        // gone; returning true consumes the key.
                        Hide();
                        VisibleChangeHandler?.Invoke(false, DimType.OVERLAY | DimType.RESET_CONTENT_FOCUS);
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        public void Dispose()
        {
            FSLogger.Debug("Dispose");
            DestroyImagePopup();
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastPopupTimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        private void DestroyImagePopup()
        {
            if (image != null)
            {
                layer?.Remove(image);
                // The key handler is unsubscribed before disposal so it does not stay attached to
                // the discarded view.
                image.KeyEvent -= m_KeyEventHandler;
                image.Dispose();
                image = null;
            }

            if (layer != null)
            {
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }

        private void CreateImagePopup()
        {
            if (layer == null)
            {
                layer = new Tizen.NUI.Layer();
            }

            if (image == null)
            {
                image = new ImageBox();

                image.PositionUsesPivotPoint = true;
                image.ParentOrigin = ParentOrigin.TopLeft;
                image.PivotPoint = PivotPoint.TopLeft;

                // FUL-8194 //
                // QA resquested
                image.UnitSize = new UnitSize(GUIDef.WINDOW_WIDTH_WORKSPACE, GUIDef.WINDOW_HEIGHT_WORKSPACE);
                // Key handling depends on focus: Show makes this view the current focus, which
                // needs Focusable set.
                image.KeyEvent += m_KeyEventHandler;
                image.Focusable = true;
                layer.Add(image);
                image.UpdateLayout();        // NUI에서 이미지 다운로드 실패 시 SetSize(480, 270) 하지 않도록 하기 위해
            }
        }

        private bool OnToastPopupTimerTick(object o, Tizen.NUI.Timer.TickEventArgs args)
        {
            FSLogger.Debug("OnToastPopupTimerTick");
            DestroyImagePopup();

            // visibility change
            VisibleChangeHandler?.Invoke(false, DimType.OVERLAY | DimType.RESET_CONTENT_FOCUS);

            // Returning false stops the timer after this single tick.
            return false;
        }
    }
}

/*
 * Shows one toast popup at a time on its own window layer, speaks its text and removes it after
 * three seconds. Callers reach the single shared object through Instance. ShowView builds the
 * popup, adds a fresh layer raised to the top and starts the timer, while the timer callback,
 * HideView and DestroyView detach the layer and dispose the popup. The toastPopup, layer and timer
 * fields are shared by these paths, and the null checks on them decide whether a show or hide does
 * anything.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using System.Collections.Generic;
namespace Tizen.TV.Service.MyContents
{
    class MCToastPopupView
    {
        public static MCToastPopupView Instance
        {
            get
            {
                return ToastInstance;
            }
        }
        static MCToastPopupView ToastInstance = new MCToastPopupView();

        Layer layer = null;
        PopupToast toastPopup = null;
        Timer timer;

        private MCToastPopupView()
        {
            MCLogger.D("constuctor");
        }

        public void ShowView(string toastType, string text)
        {
            MCLogger.E("");

            // While a toast is still showing, further calls are ignored, including their type and
            // text.
            if (toastPopup == null)
            {
                toastPopup = new PopupToast(toastType);
                toastPopup.PositionUsesPivotPoint = true;
                toastPopup.ParentOrigin = ParentOrigin.Center;
                toastPopup.PivotPoint = PivotPoint.Center;
                toastPopup.UnitSizeWidth = 70;
                toastPopup.UnitSizeHeight = 10;
                toastPopup.MessageText = text;

                AddPopupToLayer(toastPopup);
                MCTts.Play(toastPopup.MessageText, false);
                StartTimer();
            }
        }

        public void HideView()
        {
            MCLogger.E("");

            if (toastPopup != null && layer != null)
            {
                StopTimer();
                RemovePopupFromLayer(toastPopup);
                MCUtility.GetInstance().ComponentDispose(toastPopup);
                toastPopup = null;
            }
        }

        public void DestroyView()
        {
            MCLogger.E("");

            if (toastPopup != null && layer != null)
            {
                StopTimer();
                RemovePopupFromLayer(toastPopup);
                MCUtility.GetInstance().ComponentDispose(toastPopup);
                toastPopup = null;
            }
        }

        void StartTimer()
        {
            MCLogger.E("");

            StopTimer();

            // Tizen NUI timer intervals are in milliseconds, so this hides the toast after 3
            // seconds.
            timer = new Timer(3000);
            timer.Tick += AutoHideToastPopupTimer;
            timer.Start();
        }

        private void AddPopupToLayer(PopupToast toastPopup)
        {
            layer = new Layer();
            Window.Instance.AddLayer(layer);
            layer.Add(toastPopup);
            layer.RaiseToTop();
        }

        private void RemovePopupFromLayer(PopupToast toastPopup)
        {
            // Each shown toast gets a new layer, so after every removal the layer is dropped from
            // the window and the field is cleared.
            Window.Instance.RemoveLayer(layer);
            layer.Remove(toastPopup);
            layer = null;
        }

        void StopTimer()
        {
            MCLogger.E("");

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= AutoHideToastPopupTimer;
                timer.Dispose();
                timer = null;
            }
        }

        bool AutoHideToastPopupTimer(object source, EventArgs e)
        {
            MCLogger.E("");

            RemovePopupFromLayer(toastPopup);
            MCUtility.GetInstance().ComponentDispose(toastPopup);
            toastPopup = null;
            // Returning false stops the timer after this one tick; the timer object itself is
            // released by the next StopTimer call.
            return false;
        }
    }//End MCToastPopupView
}

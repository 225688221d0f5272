/*
 * Shows a delete-selection popup centred in a translucent full-window layout on the default layer,
 * and passes the popup's result to OnFinish subscribers. The constructor builds and lays out the
 * view, and Show then hooks PresetSaver's SaveListUpdated while Hide unhooks it, so the two calls
 * should be paired. While hooked, any change to the saved list ends the popup through
 * OnFinish(false). Dispose(true) detaches the popup handler and releases the popup and the layout.
 * The finalizer path only detaches the handler.
 */
using System;
using MultiViewSetupApp.Utils;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using NUI = Tizen.NUI;

namespace MultiViewSetupApp
{
    internal class DeletePopupView : IDisposable
    {
        public delegate void onFinish(bool deleted);
        /// <summary>
        /// Starting with an empty delegate lets OnFinish be invoked without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event onFinish OnFinish = delegate { };
        private bool disposedValue = false;
        private RootLayout rootLayout = null;
        private DeleteListSelectPopup popupBase = null;

        public DeletePopupView()
        {
            rootLayout = new RootLayout(NUI.Window.Instance.GetDefaultLayer(), LayoutTypes.DEFAULT)
            {
                Name = "PopupRootLayout",
                BackgroundColor = Utility.Hex2Color(0x132f42, 0.4f),
                ClippingMode = NUI.ClippingModeType.ClipToBoundingBox,
                Focusable = true,
            };
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.CENTER;

            popupBase = new DeleteListSelectPopup();
            popupBase.OnPopupHide += OnHidePopup;
            popupBase.ShowWithAppearAnimation();
            rootLayout.Add(popupBase);
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Runs only when Dispose() was never called, because Dispose() suppresses finalization. It
        /// unhooks the popup handler but leaves the NUI objects undisposed.
        /// </summary>
        ~DeletePopupView()
        {
            FSLogger.Error($"[{rootLayout?.Name}] Destruct");
            Dispose(false);
            popupBase = null;
        }

        private void OnHidePopup(bool deleted)
        {
            OnFinish(deleted);
        }

        public void Show()
        {
            FSLogger.Error($"[{rootLayout?.Name}] Show popup");
            // Each Show adds one more subscription. Two Shows without a Hide would make one list
            // update report OnFinish(false) twice.
            Singleton<PresetSaver>.GetInstance().SaveListUpdated += OnSavedListUpdated;
            rootLayout?.Show();
            if (popupBase != null)
            {
                NUI.FocusManager.Instance.SetCurrentFocusView(popupBase);
                // Focus moves to the popup first, and the button with index 1 is then marked as
                // focused and redrawn.
                popupBase.FocusedButtonIndex = 1;
                popupBase.UpdateButton();
            }
        }

        public void Hide()
        {
            FSLogger.Error($"[{rootLayout?.Name}] Hide popup");
            Singleton<PresetSaver>.GetInstance().SaveListUpdated -= OnSavedListUpdated;
            rootLayout?.Hide();
        }

        private void OnSavedListUpdated()
        {
            // The finish call goes through FSEventManager, tagged with this view and a NORMAL
            // priority, and is not made directly from the PresetSaver callback. It always reports
            // false, meaning nothing was deleted.
            FSEventManager.Send(obj => {
                FSLogger.Error("OnSavedListUpdated");
                OnFinish(false);
            }, new FSEventManager.Object(this), FSEventManager.Priority.NORMAL, "OnSavedListUpdated");
        }

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            FSLogger.Error(string.Format("[{0}] Dispose PopupView disposedValue : {1}, disposing : {2}", rootLayout?.Name, disposedValue, disposing));
            // The guard makes every Dispose after the first a no-op, apart from its log line.
            if (!disposedValue)
            {
                if (popupBase != null)
                {
                    popupBase.OnPopupHide -= OnHidePopup;
                }
                // Child objects are released only on the explicit Dispose path, never from the
                // finalizer. The popup is released before the layout that holds it.
                if (disposing)
                {
                    EraseUtil.DisposeAndErase(ref popupBase);
                    EraseUtil.DisposeAndErase(ref rootLayout);
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            FSLogger.Error($"[{rootLayout?.Name}] Dispose");
            Dispose(true);
            // Stops the finalizer from running Dispose(false) again on an object that has already
            // been cleaned up.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}

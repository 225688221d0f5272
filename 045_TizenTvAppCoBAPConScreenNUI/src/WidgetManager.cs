/*
 * Tracks registered external widgets and drives the app's popup views, which are singletons
 * reached through Instance. InitWidget subscribes ChangeVisible to three popup views so that their
 * visibility changes become UPDATE_DIMMED view events. DisposeWidget removes those subscriptions
 * and then disposes the views. HideAll closes the built-in popups first and then calls OnHide on
 * each registered widget. Toast popups are queued through FSEventManager.Send, while message boxes
 * are shown directly and only while CurrentState.Shown is true.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using System.Collections.Generic;
using System; 

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
	internal class WidgetManager
	{
        /// <summary>
        /// Holds each widget at most once, because RegisterWidget rejects duplicates.
        /// </summary>
        private List<ExternalWidget> listWidget = new List<ExternalWidget>();

		internal void RegisterWidget(ExternalWidget widget)
		{
            FSLogger.Debug();
            // Registering a widget that Contains already matches throws instead of adding it a
            // second time.
            if (listWidget.Contains(widget))
            {
                throw new Exception(string.Format("Widget({0}) is already registered in BPI", widget));
            }

            listWidget.Add(widget);
		}

        internal void UnregisterWidget(ExternalWidget widget)
        {
            FSLogger.Debug();
            // Unregistering a widget that is not in the list throws rather than being ignored.
            if (!listWidget.Contains(widget))
            {
                throw new Exception(string.Format("Widget({0}) isn't in BPI", widget));
            }

            listWidget.Remove(widget);
        }

        /// <summary>
        /// Has the same signature and default dim type as ChangeVisible.
        /// </summary>
        public delegate void WidgetVisibleChangeHandler(bool bVisible, DimType dimType = DimType.Black20Per);

        internal void ChangeVisible(bool visible, DimType type = DimType.Black20Per)
        {
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UPDATE_DIMMED, new ViewEventArgs(visible, type));
        }

        internal void HideExternalWidget()
        {
            // The loop runs over a copy, so an OnHide call that unregisters its own widget does
            // not change the list being iterated.
            List<ExternalWidget> temp = new List<ExternalWidget>(listWidget);
            temp.ForEach(delegate (ExternalWidget item) { item.OnHide(); });
        }

        internal void InitWidget()
        {
            // ToastPopupView and ToastDebugPopupView are not subscribed, so showing them changes
            // no dimming.
            MessageBoxView.Instance.VisibleChangeHandler += ChangeVisible;
            ToastImagePopupView.Instance.VisibleChangeHandler += ChangeVisible;
            ToastInputTextPopupView.Instance.VisibleChangeHandler += ChangeVisible;
        }

        internal void DisposeWidget()
        {
            // Each handler is removed before its view is disposed.
            MessageBoxView.Instance.VisibleChangeHandler -= ChangeVisible;
            MessageBoxView.Instance.Dispose();

            ToastPopupView.Instance.Dispose();
            ToastImagePopupView.Instance.VisibleChangeHandler -= ChangeVisible;
            ToastImagePopupView.Instance.Dispose();
            ToastDebugPopupView.Instance.Dispose();

            ToastInputTextPopupView.Instance.VisibleChangeHandler -= ChangeVisible;
            ToastInputTextPopupView.Instance.Dispose();
        }

        internal void HideWidget()
        {
            MessageBoxView.Instance?.Hide();
            ToastImagePopupView.Instance?.Hide();
            ToastInputTextPopupView.Instance?.Hide();
        }

        internal void HideAll()
        {
            HideWidget();
            HideExternalWidget();
        }

        internal void ShowMessageBox(MessageBox msgBox)
        {
            FSLogger.Debug();
            // When the screen is not shown, the message box is dropped and not queued.
            if(CurrentState.Shown)
                MessageBoxView.Instance.Show(msgBox);
        }

        internal void ShowToastPopup(ToastPopup toastPopup)
        {
            FSLogger.Debug();
            // Set show toast to the UI thread.
            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                ToastPopupView.Instance.Show(toastPopup);
            });
        }

        internal void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            FSLogger.Debug();
            // Outside develop mode the popup is never shown and its message only goes to the error
            // log.
            if (FSSystemProperty.IsDevelopMode)
            {
                FSEventManager.Send(delegate (FSEventManager.Object o)
                {
                    // A popup with no image URL uses the debug text view, and one with an image
                    // uses the image popup view.
                    if (toastPopup.ImageUrl() == null)
                    {
                        ToastDebugPopupView.Instance.Show(toastPopup);
                    }
                    else
                    {
                        ToastImagePopupView.Instance.Show(toastPopup);
                    }
                });
            }
            else
            {
                FSLogger.Debug("It is not develope mode. Do not show error pop up");
                FSLogger.Error("Error msg: " + toastPopup.Message());
            }
        }


        internal void ShowPopupForAppRecorveryAtBoot()
        {
            using (new CheckTime("ShowPopupForAppRecorveryAtBoot"))
            {
                try
                {
                    int perfMode;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PERF_MODE, out perfMode);
                    bool isFile = global::System.IO.File.Exists("/tmp/app_recovery_at_boot");
                    FSLogger.Info(String.Format("perfmode = {0}, isFile = {1}", perfMode, isFile));
                    // The popup appears only when both the recovery perf mode and the marker file
                    // are present.
                    if (perfMode == (int)FSConfigAdapter.PerfMode.APP_RECOVERY_MODE && isFile)
                    {
                        var buttonList = new List<MessageBox.Button>() { new MessageBox.Button("Check", null) };
                        MessageBox msgbox = new MessageBox("App Recovery Mode Run", "", buttonList, 0);
                        // Goes through ShowMessageBox, so the CurrentState.Shown check still
                        // applies here.
                        ShowMessageBox(msgbox);
                    }
                }
                catch (Exception e)
                {
                    // Any failure is logged and swallowed, so the caller carries on without the
                    // popup.
                    FSLogger.Error(e);
                }
            }
        }
	}
}

/*
 * Keeps a list of registered external widgets and drives the built-in popup views: message box,
 * toast, image toast, input-text toast and debug toast. Popup requests arrive either through the
 * public Show methods or over IPC through Received, which parses string fields from a Bundle into
 * a MessageBox or ToastPopup and hands it to the same Show path. A message box requested while the
 * app is not shown is held in a single delayed slot until CheckDelayedMessageBox runs. InitWidget
 * and DisposeWidget form a pair that subscribes and unsubscribes popup visibility changes, and
 * button presses on IPC message boxes go back to the process that last requested one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using System.IO;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class WidgetManager : IReceived
    {
        public delegate void WidgetVisibleChangeHandler(bool bVisible, DimType dimType = DimType.DarkTuning);
        /// <summary>
        /// Kept in registration order; RegisterWidget rejects duplicates, so each widget appears at
        /// most once.
        /// </summary>
        private List<ExternalWidget> listWidget = new List<ExternalWidget>();
        /// <summary>
        /// Only one slot: a second request while hidden replaces the first, so only the latest
        /// delayed box is ever shown.
        /// </summary>
        private MessageBox delayedMessageBox = null;
        private WidgetLoader instanceLoader = null;
        /// <summary>
        /// Process name of the most recent IPC ShowMessageBox caller. ButtonHandler reports every
        /// button press to this process, including presses on a box that an earlier caller
        /// requested.
        /// </summary>
        private string stubId = null;

        public WidgetManager()
        {
            // Registering with the IPC stub is what makes Received get called for incoming
            // requests.
            Singleton<IPC_Stub>.GetInstance().RegisterListener(this);
        }

        public void RegisterWidget(ExternalWidget widget)
        {
            FSLogger.Debug("");

            // Registering the same instance twice throws instead of being ignored.
            if (listWidget.Contains(widget))
            {
                throw new Exception(string.Format("Widget({0}) is already registered in BPI", widget));
            }
            listWidget.Add(widget);
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            FSLogger.Debug("");

            // Unregistering an unknown widget does not just return: it drops every registered
            // widget first.
            if (!listWidget.Contains(widget))
            {
                FSLogger.Error("Widget isn't registered -> clear all widget list!");
                if (listWidget.Count > 0)
                {
                    listWidget.Clear();
                }
                return;
            }
            listWidget.Remove(widget);
        }
        #region internal functions
        internal void ChangeVisible(bool visible, DimType type = DimType.DarkTuning)
        {
            // Turns a popup's visibility callback into a WidgetVisibleChange view event carrying
            // the visible flag and dim type.
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.WidgetVisibleChange, new ViewEventArgs(visible, type));
        }

        internal void HideExternalWidget()
        {
            // Iterates a snapshot, so OnHide callbacks that register or unregister widgets do not
            // change the list being walked.
            List<ExternalWidget> copy = new List<ExternalWidget>(listWidget);
            copy.ForEach((item) => item.OnHide());
        }

        internal void InitWidget()
        {
            // Only these three views are subscribed; ToastPopupView and ToastDebugPopupView never
            // report visibility. Calling this twice adds ChangeVisible twice.
            MessageBoxView.Instance.VisibleChangeHandler += ChangeVisible;
            ToastImagePopupView.Instance.VisibleChangeHandler += ChangeVisible;
            ToastInputTextPopupView.Instance.VisibleChangeHandler += ChangeVisible;
        }

        internal void InitWidgetLoader()
        {
            // The loader is fetched once and cached; the CheckTime scope wraps only that first
            // fetch.
            if (instanceLoader is null)
            {
                using (var timer = new CheckTime("Init WidgetLoader"))
                {
                    instanceLoader = Singleton<WidgetLoader>.GetInstance();
                }
            }
        }

        internal void DisposeWidget()
        {
            // Each handler is removed before its view is disposed, mirroring InitWidget.
            MessageBoxView.Instance.VisibleChangeHandler -= ChangeVisible;
            MessageBoxView.Instance.Dispose();
            ToastPopupView.Instance.Dispose();
            ToastImagePopupView.Instance.VisibleChangeHandler -= ChangeVisible;
            ToastImagePopupView.Instance.Dispose();
            ToastDebugPopupView.Instance.Dispose();
            ToastInputTextPopupView.Instance.VisibleChangeHandler -= ChangeVisible;
            ToastInputTextPopupView.Instance.Dispose();
        }

        public void HideWidget()
        {
            MessageBoxView.Instance.Hide();
            ToastImagePopupView.Instance.Hide();
            ToastInputTextPopupView.Instance.Hide();
            // Releases the exit key that ShowMessageBox registers when it shows a box.
            KeyRegistrant.GetInstance().UnregisterExitKey();
        }

        internal void HideAll()
        {
            // Built-in popups are hidden before external widgets get OnHide.
            HideWidget();
            HideExternalWidget();
        }
        #endregion

        #region public functions
        public void ShowMessageBox(MessageBox msgBox)
        {
            FSLogger.Debug("");
            // When the app is shown, the box is displayed on the next event-loop pass. Otherwise
            // it is parked in delayedMessageBox and nothing is queued.
            if (CurrentState.Shown)
            {
                FSEventManager.Send(delegate (FSEventManager.Object o)
                {
                    FSLogger.Debug("next loop");
                    // The exit key is registered before the box appears, so the first key press
                    // can reach it.
                    KeyRegistrant.GetInstance().RegisterExitKey();
                    MessageBoxView.Instance.Show(msgBox);
                });
            }
            else
            {
                delayedMessageBox = msgBox;
                FSLogger.Info("now not shown. Delay message box");
            }
        }

        public void ShowToastPopup(ToastPopup toastPopup)
        {
            FSLogger.Debug("");
            // Unlike message boxes, toasts are always queued, whether or not the app is shown.
            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                ToastPopupView.Instance.Show(toastPopup);
            });
        }

        internal void HideImageToastPopup()
        {
            ToastPopupView.Instance.HideImageToastPopup();
        }

        internal void UpdateImageToastPopup(bool isPartial)
        {
            ToastPopupView.Instance.UpdateImageToastPopup(isPartial);
        }

        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            FSLogger.Debug("");
            // Debug toasts appear only in develop mode. A null image URL selects the text-only
            // debug view; any other value selects the image view.
            if (FSSystemProperty.IsDevelopMode is true)
            {
                FSEventManager.Send(delegate (FSEventManager.Object o)
                {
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
                // Outside develop mode the popup is dropped and only its message is logged.
                FSLogger.Error("Error msg: %s1", toastPopup.Message());
            }
        }
        #endregion

        #region private functions
        public void CheckDelayedMessageBox()
        {
            // Shows the parked box immediately, without the event queue and without registering
            // the exit key, then clears the slot so it is shown once.
            if (delayedMessageBox != null)
            {
                MessageBoxView.Instance.Show(delayedMessageBox);
                delayedMessageBox = null;
            }
        }

        internal void ShowPopupForAppRecorveryAtBoot()
        {
            using (var timer = new CheckTime("ShowPopupForAppRecorveryAtBoot"))
            {
                try
                {
                    int perfMode;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EDEN_PERFORMANCE_MODE, out perfMode);
                    var isFile = File.Exists("/tmp/app_recovery_at_boot");

                    FSLogger.Info("perfmode = %d1, isFile = %s1",
                                    perfMode,
                                    (isFile == true ? "T" : "F"));

                    // Both conditions are needed. For example, perfMode 1 with the marker file
                    // present produces one "Check" button with a null handler, focus index 0 and
                    // empty content; perfMode 0 with the file present shows nothing.
                    if (perfMode == 1 && isFile == true)
                    {
                        List<MessageBox.Button> buttons = new List<MessageBox.Button>{
                            new MessageBox.Button("Check", null)
                        };

                        var body = "App Recovery Mode Run";
                        var content = "";

                        var msgBox = new MessageBox(body, content, buttons, 0, DimType.DarkTuning);
                        ShowMessageBox(msgBox);
                    }
                }
                catch (Exception e)
                {
                    // Any failure, such as a config read or file check error, is only logged, so
                    // boot continues without the popup.
                    FSLogger.Error(e);
                }
            }
        }

        internal bool IsExternalMangoWidgetExist()
        {
            foreach (var item in listWidget)
            {
                FSLogger.Debug("%s1", item.GetType().Name);
                // Matches on the runtime type's simple name string, so any class with that name
                // counts, whatever its namespace.
                if (item.GetType().Name == "MangoAuthWidget")
                {
                    FSLogger.Error("mango exists.");
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region IReceived
        public void Received(string process, string funcName, Tizen.Applications.Bundle data)
        {
            FSLogger.Debug("%s1, %s2", funcName, process);

            // Only these two function names are handled; any other name is ignored silently.
            switch (funcName)
            {
                case "ShowMessageBox":
                    {
                        // The caller is recorded before the bundle is parsed, so it is updated
                        // even when parsing fails and no box appears.
                        this.stubId = process;
                        ShowMessageBox(data);
                        break;
                    }
                case "ShowToastPopup":
                    {
                        ShowToastPopup(data);
                        break;
                    }
            }
        }
        #endregion 

        #region project dependent functions

        private void ButtonHandler()
        {
            int selectedIndex = MessageBoxView.Instance.SelectedButtonIndex;
            int currentMsgBoxID = MessageBoxView.Instance.CurrentMsgBoxID;

            FSLogger.Debug("%d1 : ", selectedIndex);
            // A negative index means no valid button is selected, and nothing is sent back.
            if (selectedIndex < 0)
            {
                FSLogger.Error("Wrong selected index");
                return;
            }

            // Sends the box ID and chosen index to the stored caller so that process can run its
            // own button callback.
            Singleton<IPCManager>.GetInstance().InvokeMsgBoxButtonCB(currentMsgBoxID, selectedIndex, this.stubId);
        }

        private void ShowMessageBox(Tizen.Applications.Bundle data)
        {
            try
            {
                /* (String)                 MSGTITLE */
                data.TryGetItem("MSGTITLE", out string sTitle);

                /* (String)                 MSGCONTENTS */
                data.TryGetItem("MSGCONTENTS", out string sContents);

                /* (int)                    MSGFOCUSINDEX */
                data.TryGetItem("MSGFOCUSINDEX", out string sFocusIndex);
                // If a required numeric key is missing or malformed, Parse throws and the catch
                // below logs it, so no box is shown. NumberStyles.Any also accepts forms such as
                // surrounding spaces or thousands separators.
                int focusIndex = Int32.Parse(sFocusIndex, NumberStyles.Any, CultureInfo.InvariantCulture);

                /* (String)                 MSGIMG */
                data.TryGetItem("MSGIMG", out string sImage);

                /* (String / Null)          MSGICON */
                data.TryGetItem("MSGICON", out string sIcon);

                /* (DimType)                MSGDIMTYPE */
                data.TryGetItem("MSGDIMTYPE", out string sDimType);
                // The cast is not range-checked: any integer becomes a DimType value.
                DimType dimType = (DimType)Int32.Parse(sDimType, NumberStyles.Any, CultureInfo.InvariantCulture);

                /* (int)                     MSGBUTTONNUM */
                data.TryGetItem("MSGBUTTONNUM", out string sButtonNum);
                // Buttons are read from keys BUTTON0 to BUTTON<n-1>. For example, MSGBUTTONNUM "2"
                // reads BUTTON0 and BUTTON1, and "0" yields a box with no buttons. A missing label
                // is still added as a button.
                int buttonNum = Int32.Parse(sButtonNum, NumberStyles.Any, CultureInfo.InvariantCulture);

                /* (String(Button Label)[])  BUTTON0 => BUTTON<nn> */
                List<MessageBox.Button> buttons = new List<MessageBox.Button>();
                for (int i = 0; i < buttonNum; i++)
                {
                    var singleButtonKey = "BUTTON" + i.ToString();
                    data.TryGetItem(singleButtonKey, out string button);
                    // Every IPC button shares ButtonHandler, which reads the selection back from
                    // MessageBoxView rather than from the button.
                    buttons.Add(new MessageBox.Button(button, ButtonHandler));
                }

                MessageBox msgBox = new MessageBox(sTitle, sContents, buttons, focusIndex, dimType);

                /* MsgBoxID */
                data.TryGetItem("MsgBoxId", out string sId);
                // The ID is required; it is what ButtonHandler later reports as CurrentMsgBoxID.
                int id = Int32.Parse(sId, NumberStyles.Any, CultureInfo.InvariantCulture);
                msgBox.ID = id;

                /* MsgBoxType 0 : NORMAL, 1 : EXTRA */
                data.TryGetItem("MsgBoxType", out string msgBoxType);
                var type = (MessageBox.MsgType)Int32.Parse(msgBoxType, NumberStyles.Any, CultureInfo.InvariantCulture);
                msgBox.SetType(type);

                /* MsgExtraNum */
                if (data.TryGetItem("MsgExtraNum", out sButtonNum))
                {
                    int extraNum = Int32.Parse(sButtonNum, NumberStyles.Any, CultureInfo.InvariantCulture);
                    if (extraNum > 0)
                    {
                        List<string> contents = new List<string>();
                        for (int i = 0; i < extraNum; i++)
                        {
                            // Read from MsgExtraContent0 to MsgExtraContent<n-1>; with a count of
                            // 0 or less, SetExtraContents is not called.
                            var singleContentKey = "MsgExtraContent" + i.ToString();
                            data.TryGetItem(singleContentKey, out string content);
                            contents.Add(content);
                        }
                        msgBox.SetExtraContents(contents);
                    }
                }

                // Empty or missing image and icon strings leave the box's defaults untouched.
                if (!string.IsNullOrEmpty(sImage))
                {
                    msgBox.SetImage(sImage);
                }
                if (!string.IsNullOrEmpty(sIcon))
                {
                    msgBox.SetIconImage(sIcon);
                }

                // Uses the same shown or delayed path as direct callers.
                ShowMessageBox(msgBox);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void ShowToastPopup(Tizen.Applications.Bundle data)
        {
            try
            {
                /* (String)                 TOASTMSG */
                data.TryGetItem("TOASTMSG", out string sMessage);

                /* (String)                 TOASTIMG */
                data.TryGetItem("TOASTIMG", out string sImage);

                /* (String)                 TOASTBGIMG */
                data.TryGetItem("TOASTBGIMG", out string sBGImage);

                /* (ToastPopup.Type)        TOASTTYPE */
                data.TryGetItem("TOASTTYPE", out string sType);
                ToastPopup.Type popupType = (ToastPopup.Type)Int32.Parse(sType, NumberStyles.Any, CultureInfo.InvariantCulture);

                /* (ToastPopup.Position)    TOASTPOS */
                data.TryGetItem("TOASTPOS", out string sPosition);
                ToastPopup.Position popupPostion = (ToastPopup.Position)Int32.Parse(sPosition, NumberStyles.Any, CultureInfo.InvariantCulture);

                /* (uint(ms))               TOASTTIME */
                data.TryGetItem("TOASTTIME", out string sTimeout);
                // Timeout is in milliseconds and parsed as unsigned, so a negative value throws
                // and the toast is dropped by the catch.
                uint timeout = UInt32.Parse(sTimeout, NumberStyles.Any, CultureInfo.InvariantCulture);

                // Message, type, position and timeout are fixed here; the optional images are
                // applied afterwards only when non-empty.
                ToastPopup toastPopup = new ToastPopup(sMessage, popupType, popupPostion, timeout);
                if (!string.IsNullOrEmpty(sImage))
                {
                    toastPopup.SetImageUrl(sImage);
                }
                if (!string.IsNullOrEmpty(sBGImage))
                {
                    toastPopup.SetBGImageUrl(sBGImage);
                }

                ShowToastPopup(toastPopup);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        #endregion
    }
}

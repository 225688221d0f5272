/*
 * Shows a PIN entry popup through a UI plug-in when the "CBShowPinPopup" widget command arrives,
 * and reports back through a reply callback once the right PIN is entered. PinPopupInfo subscribes
 * PinPopup.Show to its OnShow event. Show loads the plug-in, sets the text culture, builds a root
 * layout, hands the popup data to the plug-in, grabs the digit keys and registers itself as a
 * visible widget. The plug-in then sends JSON events to PinPopupCallback, which speaks text aloud,
 * swaps the message after a wrong PIN, or replies and tears down after a correct one. Destroy is
 * guarded by bShowing, so its teardown runs at most once per Show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using ContentsBrowser.Common;

namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    public class PinPopup: Singleton<PinPopup>, ExternalWidget
    {
        /// <summary>
        /// Stored by setObject; being static, it is shared by every instance.
        /// </summary>
        private static object TileObj = null;
        /// <summary>
        /// Taken from the "callbackId" entry passed to Show and echoed back unchanged in the reply.
        /// </summary>
        private static string callbackId = "";

        /// <summary>
        /// Set once the plug-in has been created; InitPlugin also checks the plug-in for null
        /// before deciding to create it again.
        /// </summary>
        private bool bInit;
        /// <summary>
        /// Set by Show and cleared by Destroy, so a second Destroy is a no-op, for example when the
        /// hidden event and OnHide both arrive.
        /// </summary>
        private bool bShowing;
        protected RootLayout popupRootLayout;
        private UIPlugIn pinPopupPlugIn;

        /// <summary>
        /// Each value is compared against the "eventType" field of the JSON the plug-in sends to
        /// PinPopupCallback.
        /// </summary>
        private const string EVENT_PIN_POPUP_HIDDEN                 = "event_pin_popup_hidden";
        private const string EVENT_PIN_POPUP_SHOWN                  = "event_pin_popup_shown";
        private const string EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED   = "event_pin_popup_button_focus_changed";
        private const string EVENT_PIN_POPUP_BUTTON_CLICKED         = "event_pin_popup_button_clicked";
        private const string EVENT_PIN_POPUP_PINS_CORRECT           = "event_pin_popup_pins_correct";
        private const string EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN = "event_pin_popup_pins_incorrect_try_again";

        /// <summary>
        /// Reply callback from the latest Show; it is invoked only after a correct PIN.
        /// </summary>
        ServiceManager.ReplyCallback callbackHandler;
        /// <summary>
        /// Holds the "tileID" from Show and is sent back under the same key in the reply.
        /// </summary>
        private string launchData = "";

        public void setObject(Object obj)
        {
            FSLogger.InfoC("[CBHome] setObject");
            TileObj = obj;
        }

        /// <summary>
        /// Order matters here: the plug-in must exist before CreatePinPopup uses it, and the
        /// culture must be set before CreatePinPopup reads the localized strings. The param must
        /// hold "callbackId" and "tileID", because the indexer throws for a missing key and the
        /// catch below only logs the exception.
        /// </summary>
        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback replyCallback)
        {
            try
            {
                if (!InitPlugin())
                {
                    FSLogger.InfoC("[CBHome] Create pin plugin error!!! can not find plugin dll!!!");
                    return;
                }
                string menuLanguage = Vconf.GetString("db/menu_widget/language");
                FSLogger.InfoC("[CBHome] menu language = %s1, TizenToDotnetLocale(menuLanguage) = %s2",menuLanguage, CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage));

                // Localized resources read after this line, including the popup texts and the
                // spoken button word, come out in the TV menu language.
                CBTextResources.Resources.Culture = new CultureInfo(CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage));
                bShowing = true;
                CreatePopupRootLayout();
                CreatePinPopup();
                SetGrabKey();

                foreach (KeyValuePair<string, string> pair in param)
                {
                    FSLogger.DebugC("[CBHome] ########## key = %s1, value = %s2",pair.Key, pair.Value);
                }

                callbackId = param["callbackId"]?.ToString();
                launchData = param["tileID"];
                callbackHandler = replyCallback;

                // The widget is registered before it is made visible, and Destroy undoes both
                // steps in reverse.
                BPIFactory.GetInstance().RegisterWidget(this);
                BPIFactory.GetInstance().VisibleChange(true, true, DimType.FULL, false);
            }
            catch(Exception ex)
            {
                FSLogger.InfoC("[CBHome] ShowPinPopup exception = %s1", ex.Message);
            }
        }

        /// <summary>
        /// Creates the plug-in only when it has not been created yet, so later shows reuse it.
        /// Returns true when a plug-in is available, and false when creation returns null or
        /// throws.
        /// </summary>
        private bool InitPlugin()
        {
            try
            {
                FSLogger.ErrorC("[CBHome] InitPlugin");
                if (!bInit || pinPopupPlugIn == null)
                {
                    FSLogger.InfoC("[CBHome] InitPlugin");

                    pinPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("PinPopupPlugin");
                    if (null == pinPopupPlugIn)
                    {
                        FSLogger.InfoC("[CBHome] Create pinPopupPlugIn failed.");
                        bInit = false;
                        return false;
                    }
                    else
                    {
                        FSLogger.InfoC("[CBHome] Create pinPopupPlugIn success.");
                        bInit = true;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] Exception = %s1", ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Builds the transparent, centered, focusable root layout at most once; later calls keep
        /// the existing one, so every show uses the same layout.
        /// </summary>
        public void CreatePopupRootLayout()
        {
            if (popupRootLayout == null)
            {
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
                popupRootLayout.BackgroundColor = Color.Transparent;
                popupRootLayout.Name = "PopupRoot";
                popupRootLayout.RaiseToTop();
                popupRootLayout.LayoutParam.Align = Aligns.CENTER;
                popupRootLayout.Focusable = true;
            }
        }

        /// <summary>
        /// Packs the popup texts, a timer value and the stored PIN into a dictionary sent as JSON.
        /// The stored PIN is passed to the plug-in, which reports the outcome as the correct or
        /// incorrect events handled in PinPopupCallback.
        /// </summary>
        public void CreatePinPopup()
        {
            try
            {
                Dictionary<string, object> pinPopupInfo = new Dictionary<string, object>();

                pinPopupInfo.Add("title", CBTextResources.Resources.COM_SID_PIN);
                pinPopupInfo.Add("message", CBTextResources.Resources.TV_SID_ENTER_PIN_UNLOCK_SELECTED_ITEM);
                pinPopupInfo.Add("buttonText", CBTextResources.Resources.COM_SID_CANCEL);
                pinPopupInfo.Add("pinCode", Vconf.GetString("db/menu/system/change_pin"));
                pinPopupInfo.Add("timer", 30000);

                // Init runs on every show, before the plug-in's Show, and routes the plug-in's
                // events to PinPopupCallback.
                pinPopupPlugIn.Init(popupRootLayout, "com.quavilor.tv.ContentsBrowser", new UIPlugInEventHandler(PinPopupCallback));
                pinPopupPlugIn.Show(pinPopupInfo.ToJsonString());
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] CreatePinPopup exception = %s1",ex.Message);
            }
        }

        /// <summary>
        /// Parses each plug-in event as JSON and returns quietly when the JSON or its eventType is
        /// missing. Optional fields fall back to an empty string, or to 0 for the button index.
        /// Example: for eventType shown with title "PIN", message "Enter\nPIN" and buttonText
        /// "Cancel", the text spoken is "PIN, Enter PIN, Cancel " followed by the localized button
        /// word.
        /// </summary>
        private void PinPopupCallback(object sender, object obj)
        {
            try
            {
                FSLogger.InfoC("[CBHome] obj : %s1",obj?.ToString());
                SafeJsonElement objJson = JsonMapper.ToObject(obj?.ToString());
                if (objJson == null || objJson["eventType"] == null)
                {
                    return;
                }

                string eventType = objJson["eventType"];
                FSLogger.InfoC("[CBHome] eventType = %s1",eventType);

                string popupType = "";
                if (objJson["popupType"] != null)
                {
                    popupType = objJson["popupType"];
                }

                string title = "";
                if (objJson["title"] != null)
                {
                    title = objJson["title"];
                }

                string message = "";
                if (objJson["message"] != null)
                {
                    message = objJson["message"];
                }

                string buttonText = "";
                if (objJson["buttonText"] != null)
                {
                    buttonText = objJson["buttonText"];
                }

                // With no FocusButtonIndex the value stays 0, so a focus change is still
                // announced.
                int buttonIndex = 0;
                if (objJson["FocusButtonIndex"] != null)
                {
                    buttonIndex = (int)objJson["FocusButtonIndex"];
                    FSLogger.InfoC("[CBHome] buttonIndex = %d1",buttonIndex);
                }

                switch (eventType)
                {
                    // The popup closed by itself: tear down without calling the reply callback.
                    case EVENT_PIN_POPUP_HIDDEN:
                        FSLogger.InfoC("[CBHome] PIN_POPUP_HIDDEN");
                        Destroy();
                    break;

                    case EVENT_PIN_POPUP_SHOWN:
                        FSLogger.InfoC("[CBHome] PIN_POPUP_SHOWN");
                        StringBuilder strBuilder = new StringBuilder();
                        // Newlines in the message become spaces so the spoken text reads as one
                        // line.
                        strBuilder.Append(title).Append(", ")
                            .Append(message.Replace("\n", " ")).Append(", ")
                            .Append(buttonText).Append(" ")
                            .Append(CBTextResources.Resources.TV_SID_BUTTON);
                        CBTtsWrapper.Play(strBuilder.ToString(), false);
                        FSLogger.InfoC("[CBHome] VoiceGuide: %s1", strBuilder.ToString());
                    break;

                    case EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED:
                        FSLogger.InfoC("[CBHome] buttonIndex = %d1",buttonIndex);
                        // A negative index means no button has focus, so nothing is spoken.
                        if (buttonIndex < 0)
                        {
                            break;
                        }
                        CBTtsWrapper.Play(buttonText + " " + CBTextResources.Resources.TV_SID_BUTTON);
                    break;

                    // A button press, such as Cancel, closes the popup without replying, so the
                    // caller gets no callback.
                    case EVENT_PIN_POPUP_BUTTON_CLICKED:
                        FSLogger.InfoC("[CBHome] [StoreMessageBox] ButtonClicked index : %d1",buttonIndex);
                        Destroy();
                    break;

                    // The reply is sent with an empty detail before Destroy, while callbackHandler
                    // and launchData still hold this show's values.
                    case EVENT_PIN_POPUP_PINS_CORRECT:
                        FSLogger.InfoC("[CBHome] PINS_CORRECT !!!");
                        CBTtsWrapper.Play(CBTextResources.Resources.TV_SID_PIN_ACCEPTED);
                        InvokeReplyCallback("");
                        Destroy();
                    break;

                    // The popup stays open; only its message is replaced through SetData, and the
                    // same text is spoken.
                    case EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN:
                        FSLogger.InfoC("[CBHome] PINS_INCORRECT");
                        Dictionary<string, object> newPopupInfo = new Dictionary<string, object>();
                        newPopupInfo.Add("message", CBTextResources.Resources.COM_TV_SID_INCORRECT_PIN_TRY_MSG);
                        if (pinPopupPlugIn != null)
                        {
                            pinPopupPlugIn.SetData(newPopupInfo.ToJsonString());
                        }
                        CBTtsWrapper.Play(CBTextResources.Resources.COM_TV_SID_INCORRECT_PIN_TRY_MSG);
                    break;
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] %s1", ex.Message);
            }
        }

        /// <summary>
        /// Builds the reply from the stored tileID, the given detail and the stored callbackId.
        /// Nothing is sent when no reply callback was given to Show.
        /// </summary>
        private void InvokeReplyCallback(string detail = "")
        {
            FSLogger.InfoC("[CBHome] ########## callbackId : %s1", callbackId);

            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                {"tileID", launchData},
                {"detail", detail},
                {"callbackId", callbackId}
            };

            callbackHandler?.Invoke(param);
        }

        /// <summary>
        /// Hides the plug-in, removes the full dim, unregisters the widget and releases the digit
        /// keys. It does nothing when the popup is not showing.
        /// </summary>
        public void Destroy()
        {
            if (bShowing)
            {
                bShowing = false;
                if (pinPopupPlugIn != null)
                {
                    pinPopupPlugIn.Hide();
                }

                BPIFactory.GetInstance().VisibleChange(false, true, DimType.FULL, false);
                BPIFactory.GetInstance().UnregisterWidget(this);
                SetUnGrabKey();
            }
        }

        public void OnShow()
        {
        }

        /// <summary>
        /// When the widget framework hides this widget, it goes through the same teardown.
        /// </summary>
        public void OnHide()
        {
            Destroy();
        }

        /// <summary>
        /// Grabs the ten digit keys "0" through "9" in side-tap mode while the popup is open;
        /// SetUnGrabKey must release exactly the same set.
        /// </summary>
        public static void SetGrabKey()
        {
            TVWindow.GrabKey(Window.Instance, "0", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.GrabKey(Window.Instance, "1", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.GrabKey(Window.Instance, "2", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.GrabKey(Window.Instance, "3", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.GrabKey(Window.Instance, "4", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.GrabKey(Window.Instance, "5", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.GrabKey(Window.Instance, "6", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.GrabKey(Window.Instance, "7", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.GrabKey(Window.Instance, "8", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.GrabKey(Window.Instance, "9", TVKeyGrabModes.SIDE_TAP_KEY);
        }

        public static void SetUnGrabKey()
        {
            TVWindow.UnGrabKey(Window.Instance, "0", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.UnGrabKey(Window.Instance, "1", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.UnGrabKey(Window.Instance, "2", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.UnGrabKey(Window.Instance, "3", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.UnGrabKey(Window.Instance, "4", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.UnGrabKey(Window.Instance, "5", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.UnGrabKey(Window.Instance, "6", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.UnGrabKey(Window.Instance, "7", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.UnGrabKey(Window.Instance, "8", TVKeyGrabModes.SIDE_TAP_KEY);
            TVWindow.UnGrabKey(Window.Instance, "9", TVKeyGrabModes.SIDE_TAP_KEY);
        }
    }

    public class PinPopupInfo : WidgetInfo
    {
        /// <summary>
        /// Created during type initialization, so the constructor subscribes PinPopup.Show before
        /// any caller reaches GetInstance.
        /// </summary>
        public static PinPopupInfo instance = new PinPopupInfo();

        public static PinPopupInfo GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Binds the "CBShowPinPopup" command to PinPopup.Show; the Doxygen string describes the
        /// expected input.
        /// </summary>
        public PinPopupInfo()
        {
            Command = "CBShowPinPopup";
            Doxygen = "key: uiJson, value: {title, comp, number}";

            OnShow += Singleton<PinPopup>.GetInstance().Show;
        }
    }
}

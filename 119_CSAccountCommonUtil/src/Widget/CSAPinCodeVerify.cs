/*
 * Shows a bottom popup that asks for a PIN, puts an SSOPin1Line in the popup's custom area, and
 * reports every outcome through ActionAfterPinVerify. The constructor builds the PIN line and
 * subscribes the key and button handlers. ShowPinCodeEnter sets the text and buttons and calls
 * RenderPin, which hooks up the digit-input and focus callbacks. When the last box is filled,
 * PinInputValied judges the PIN: success unlocks OK and moves focus to it, and failure either
 * clears the boxes for a retry or exits once CurrentPinInputCount reaches the limit. Dispose
 * removes the handlers.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using MyAccountTextResources;

namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    ///  common pin enter popup
    /// </summary>
    public class CSAPinCodeVerify : SSOPopupBottom
    {
        /// <summary>
        /// Popup dimensions come from OSDDefines and are applied once, as WidgetSize, in the
        /// constructor.
        /// </summary>
        public static readonly int COMMON_PIN_POPUP_W = CSAccount.Common_Util.Views.OSDDefines.PIN_COMMON_W;
        public static readonly int COMMON_PIN_POPUP_H = CSAccount.Common_Util.Views.OSDDefines.PIN_POPUP_H;
        public static readonly int FEEDBACK_ACTION_CODE_EXIT = 0;
        public static readonly int FEEDBACK_ACTION_CODE_STAY = 1;

        /// <summary>
        /// callback function to check if PIN input valid or not 
        /// </summary>
        public CheckPinInput PinInputValied { get; set; }

        /// <summary>
        /// get current PIN check count
        /// </summary>
        public GetPinCodeCheckCount CurrentPinInputCount { get; set; }

        /// <summary>
        /// This is the popup's only way to report an exit: every key, button and lockout path
        /// invokes it with an ExitType and an empty string. When it is null, those paths do nothing
        /// beyond logging.
        /// </summary>
        public PageManager.PageExitCB ActionAfterPinVerify;

        private readonly SSOPin1Line pin1Line;

        /// <summary>
        /// Holds the count of filled PIN boxes seen at the previous input event. Comparing it with
        /// the new count tells a typed digit from a deletion.
        /// </summary>
        private int preInputPINIndex;
        /// <summary>
        /// Set after a correct PIN so that the next focus on OK announces acceptance once. The
        /// focus handler clears it again.
        /// </summary>
        private bool isVerified = false;
        private bool hasChangeAccountBtn = false;
        /// <summary>
        /// True until the PIN line is first focused, so the full title, message and length hint are
        /// spoken only once.
        /// </summary>
        private bool isFirstIn = true;

        /// <summary>
        /// The PIN line is built here with PIN_MSIZE boxes but is not shown until RenderPin adds it
        /// to the custom area.
        /// </summary>
        public CSAPinCodeVerify() : base("P_PopupBasicBottom_01")
        {
            KeyEvent += OnKeyPressedEvent;
            ButtonEvent += OnButtonClickedEvent;

            WidgetSize = new WidgetSize(COMMON_PIN_POPUP_W, COMMON_PIN_POPUP_H);

            pin1Line = new SSOPin1Line(
                SSOResizePolicy.MatchParent,
                SSOResizePolicy.MatchParent,
                MyAccountTextResources.MyAccountTextResources.Resources.COM_ENTER_YOUR_PIN,
                true,
                (uint)Common_Data.PIN_MSIZE);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Start();
            // Release your own managed resources here.
            // You should release all of your own disposable objects here.
            KeyEvent -= OnKeyPressedEvent;
            ButtonEvent -= OnButtonClickedEvent;
            pin1Line.PinInputEvent -= PinEnter_PinInputEvent;
            pin1Line.Dispose();
            base.Dispose(type);
            SSOLogger.End();
        }

        /// <summary>
        /// Closes the popup by disposing it, which also removes the handlers in Dispose. Any
        /// exception is logged rather than thrown to the caller.
        /// </summary>
        public void HidePinEnter()
        {
            SSOLogger.Info($"Hide Pin Enter");
            try
            {
                Dispose();
            }
            catch (Exception e)
            {
                SSOLogger.Err($"Exception: {e.Message}");
            }
            SSOLogger.End();
        }

        /// <summary>
        /// Must run after construction for the popup to contain the PIN line. isFromMyAccount
        /// selects the change-PIN wording, strGivenName fills the message placeholder, and
        /// hasChangeAccount selects the two-button or three-button layout.
        /// </summary>
        public void ShowPinCodeEnter(bool isFromMyAccount, bool hasChangeAccount, string strGivenName)
        {
            SSOLogger.Info($"ShowPinCodeEnter");

            var strOK = MyAccountTextResources.MyAccountTextResources.Resources.SID_OK;
            var strChangeAccount = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_NOTIFI_CHANGE_ACCOUNT;
            var strCancel = MyAccountTextResources.MyAccountTextResources.Resources.SID_CANCEL;
            var strPopupMsg = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_CBSEP_ENTER_PIN_TO_VERIFY_IDENTITY;
            if (isFromMyAccount) //switch to here from MyAccount app ==> use different popup message, change Pin from here
                strPopupMsg = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_CBSEP_CHANGE_PIN_ENTER_CURRENT_PIN;

            MessageText = String.Format(strPopupMsg, strGivenName);

            hasChangeAccountBtn = hasChangeAccount;
            TitleText = MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_STR_ENTER_PIN_KR_PIN;

            // In the two-button layout Button2 is Cancel; in the three-button layout Button2 is
            // Change Account and Button3 is Cancel. OnButtonClickedEvent relies on
            // hasChangeAccountBtn to tell these apart.
            if (!hasChangeAccountBtn)
            {
                ButtonCount = 2;
                SetButtonText((int)PopupButtonType.Button1, strOK);
                SetButtonText((int)PopupButtonType.Button2, strCancel);
            }
            else
            {
                ButtonCount = 3;
                SetButtonText((int)PopupButtonType.Button1, strOK);
                SetButtonText((int)PopupButtonType.Button2, strChangeAccount);
                SetButtonText((int)PopupButtonType.Button3, strCancel);
                Focusable = false;//focus button next to this pin popup firstly
                FocusedButtonIndex = (int)PopupButtonType.Button1;
            }

            this.UpdateLayout();

            RenderPin();
            // OK starts in the state set with true. It is switched with false only after a correct
            // PIN, and the click handler ignores OK while it is disabled.
            SetStateOfButtonByName(PopupButtonType.Button1, true);

            SetCurrentFocusView(pin1Line);
        }

        private void RenderPin()
        {
            SSOLogger.Info($"RenderPin");

            pin1Line.UpdateLayout();
            pin1Line.SSOPinInputEvent += PinEnter_PinInputEvent;

            pin1Line.FocusAction = (view) => {
                SSOLogger.Info("Pin1Line focused cb");
                string readText = pin1Line.MessageText;
                string ttsString = string.Empty;
                // On the first focus the TTS string joins title, message and the length hint, for
                // example "Title, Message, Hint, ". Later focuses read only the PIN line's current
                // message, which may be the incorrect-PIN text.
                if (isFirstIn)
                {
                    string ttsTitle = base.TitleText;
                    readText = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_MIX_ENTER_PIN_MUST_DIGITS_LENGTH;
                    readText = string.Format(readText, Common_Data.PIN_MSIZE);
                    ttsString = ttsTitle + ", ";
                    ttsString += MessageText + ", ";
                    ttsString += readText + ", ";
                    isFirstIn = false;
                }
                else
                    ttsString += readText + ", ";

                TtsReader(ttsString);
            };
            AddToCustom(pin1Line);
            // Clears the background of the custom element so that the PIN line sits on the popup's
            // own background.
            GetElement("Custom").ClearBackground();
            this.UpdateLayout();
        }

        /// <summary>
        /// Runs on each digit change that the PIN line reports. It speaks feedback by comparing
        /// filled counts, and it verifies only when the event's index equals PIN_MSIZE.
        /// </summary>
        public void PinEnter_PinInputEvent(object sender, int index)
        {
            SSOLogger.Start("PinEnter_PinInputEvent");

            ///each input digit
            SSOPin1Line pin = sender as SSOPin1Line;
            if (pin != null)
            {
                int[] pinArray = pin.GetPinsList();
                if (pinArray != null)
                {
                    int current = pin.GetVaildNumber(pinArray);
                    SSOLogger.Info("current valid number of Pin" + current);

                    // Example: with preInputPINIndex 2 and current 3 a star is announced; with 3
                    // and 2, "deleted" is spoken; with 1 and 0, the message says all digits are
                    // deleted and states the required length.
                    if (preInputPINIndex < current)
                    {
                        TtsReader(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_STAR);
                    }
                    else if (preInputPINIndex > current)
                    {
                        if (current == 0)
                            TtsReader(string.Format(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_PRINCIPLE_MIX_CDJUN_PIN_ENTERED_DELETED_PIN_MUST_DIGITS_LENGTH, Common_Data.PIN_MSIZE));
                        else
                            TtsReader(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CMS_DELETED);
                    }
                    // Updated on every event, including ones that do not reach verification, so
                    // the next comparison uses the latest count.
                    preInputPINIndex = current;
                    if (index == Common_Data.PIN_MSIZE) {
                        string sPin = "";
                        if (pinArray != null && pinArray.Length > 0)
                            sPin = String.Join("", pinArray);

                        // A null PinInputValied yields false, so without a validator every
                        // complete PIN takes the incorrect path.
                        if (PinInputValied?.Invoke(sPin) ?? false)
                        {
                            SSOLogger.Info("Correct pin");
                            SetStateOfButtonByName(PopupButtonType.Button1, false);
                            isVerified = true;
                            // After a correct PIN, focus moves from the PIN line to the
                            // now-enabled OK button. The message reverts to the default prompt,
                            // and each of the three buttons is passed to SetUpFocusableViewToSelf.
                            SetCurrentFocusView(GetButtonByName(PopupButtonType.Button1));
                            pin.MessageText = MyAccountTextResources.MyAccountTextResources.Resources.COM_ENTER_YOUR_PIN; //"Enter your PIN"
                            SetUpFocusableViewToSelf(GetButtonByName(PopupButtonType.Button1));
                            SetUpFocusableViewToSelf(GetButtonByName(PopupButtonType.Button2));
                            SetUpFocusableViewToSelf(GetButtonByName(PopupButtonType.Button3));
                        }
                        else
                        {
                            SSOLogger.Info("input Incorrect pin");
                            SSOKPILog.Instance.SendEventLog(KPIEventCategory.EnterPin);

                            // A null CurrentPinInputCount counts as 0, which always leads to the
                            // retry branch. The count is read after the failure, so the owner's
                            // counter decides when the PINCODE_CHECK_7_TIMES limit applies.
                            var currentCheckPinCount = CurrentPinInputCount?.Invoke() ?? 0;
                            if (currentCheckPinCount < Common_Data.PINCODE_CHECK_7_TIMES)
                            {
                                SSOLogger.Info("Incorrect PIN. Try again.");
                                var message = $"{MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBSEP_INCORRECT_PIN} {MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CBSEP_TRY_AGAIN}";
                                pin.MessageText = message;
                                TtsReader(message);
                                //reset pin
                                pin.ResetPins();
                                preInputPINIndex = 0;
                            }
                            else
                            {
                                // Once the limit is reached the popup does not retry. It logs the
                                // leave event and hands control back with Click_None_Exit, leaving
                                // the owner to show the lockout.
                                SSOKPILog.Instance.SendEventLog(KPIEventCategory.PreloadLeavePage, $"button_name={SSOKPILog.KPIButtonCode.NA}");

                                SSOLogger.Info("show more than 7 times error popup");
                                ActionAfterPinVerify?.Invoke(ExitType.Click_None_Exit, "");
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only key-down events are handled. Back, Home and Exit return true to consume the key,
        /// and any other key returns false so it propagates. Home reports Key_Back_Pressed but logs
        /// the CL code, and Back logs EX.
        /// </summary>
        private bool OnKeyPressedEvent(object source, KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info($"OnKeyPressedEvent, key name: {e.Key.KeyPressedName}");
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.PreloadLeavePage, $"button_name={SSOKPILog.KPIButtonCode.EX}");

                    ActionAfterPinVerify?.Invoke(ExitType.Key_Back_Pressed, "");
                    return true;
                }
                if (e.Key.KeyPressedName == "XF86Home")
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.PreloadLeavePage, $"button_name={SSOKPILog.KPIButtonCode.CL}");

                    ActionAfterPinVerify?.Invoke(ExitType.Key_Back_Pressed, "");
                    return true;
                }
                if (e.Key.KeyPressedName == "XF86Exit")
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.PreloadLeavePage, $"button_name={SSOKPILog.KPIButtonCode.EX}");
                    ActionAfterPinVerify?.Invoke(ExitType.Key_Exit_Pressed, "");
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Clicks map buttons to exit types. OK is honoured only while enabled, Button2 depends on
        /// the layout, and Button3 is Cancel and exists only in the three-button layout. Focus
        /// events speak the button text together with its disabled state.
        /// </summary>
        private void OnButtonClickedEvent(object o, PopupBase.ButtonEventArgs e)
        {
            SSOLogger.Info($"OnButtonClickedEvent, button index: {e.ButtonIndex}, event type: {e.EventType.ToString()}");
            if (e.EventType == PopupBase.EventTypes.Click)
            {
                if (e.ButtonIndex == (int)PopupButtonType.Button1)
                {
                    if (GetButtonByName(PopupButtonType.Button1)?.Disabled == false)
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.PreloadLeavePage, $"button_name={SSOKPILog.KPIButtonCode.OK}");

                        ActionAfterPinVerify?.Invoke(ExitType.Click_Ok_Exit, "");
                    }
                }
                if (e.ButtonIndex == (int)PopupButtonType.Button2)
                {
                    if (!hasChangeAccountBtn)
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.PreloadLeavePage, $"button_name={SSOKPILog.KPIButtonCode.CL}");
                        
                        ActionAfterPinVerify?.Invoke(ExitType.Key_Back_Pressed, "");
                    }
                    else
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.PreloadLeavePage, $"button_name={SSOKPILog.KPIButtonCode.NA}");

                        ActionAfterPinVerify?.Invoke(ExitType.Click_Account_Switch_Exit, "");
                    }
                }
                if (e.ButtonIndex == (int)PopupButtonType.Button3)
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.PreloadLeavePage, $"button_name={SSOKPILog.KPIButtonCode.CL}");

                    ActionAfterPinVerify?.Invoke(ExitType.Key_Back_Pressed, "");
                }
            }
            else if (e.EventType == PopupBase.EventTypes.Focus)
            {
                if (e.ButtonIndex == (int)PopupButtonType.Button1)
                {
                    // The "PIN accepted" prefix is spoken on the first focus of OK after
                    // verification only, because isVerified is cleared right after it.
                    if (isVerified == false)
                    {
                        if (GetButtonByName(PopupButtonType.Button1) != null)
                            ButtonTtsReader(GetButtonText(e.ButtonIndex), GetButtonByName(PopupButtonType.Button1).Disabled);
                    }
                    else
                    {
                        if (GetButtonByName(PopupButtonType.Button1) != null)
                        {
                            ButtonTtsReader(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_PIN_ACCEPTED + ". " + GetButtonText(e.ButtonIndex), GetButtonByName(PopupButtonType.Button1).Disabled);
                            isVerified = false;
                        }
                    }
                }
                else
                {
                    // Other buttons are looked up by casting the event's index to PopupButtonType,
                    // which assumes the indexes and enum values match.
                    if (GetButtonByName((PopupButtonType)e.ButtonIndex) != null)
                        ButtonTtsReader(GetButtonText(e.ButtonIndex), GetButtonByName((PopupButtonType)e.ButtonIndex).Disabled);
                }
            }
        }
    }
}

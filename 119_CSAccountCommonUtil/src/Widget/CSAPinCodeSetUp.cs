/*
 * Shows a bottom popup in which the user types a new PIN twice across the two lines of an
 * SSOPin2Line, voices each step through text-to-speech, and reports the outcome through
 * ActionAfterPinSetup. ShowPinSetUpPopup fills in the title, message and buttons, then RenderPin
 * hooks the pin widget's input event and focus callback. Each input event recounts the entered
 * digits. When both lines are full, the halves are compared and a short timer applies the result
 * later, which either enables OK or clears the entry. OK, Cancel, Skip and the Back, Home and Exit
 * keys all end in ActionAfterPinSetup, and only OK passes the first PIN_MSIZE digits.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Animation;
using static Tizen.TV.FLUX.Component.PopupBase;
using static Tizen.TV.FLUX.Component.PopupToastBase;
using MyAccountTextResources.MyAccountTextResources;
using CSAccount.Common_Util.Views;

namespace CSAccount.Common_Util.Widget
{
    public class CSAPinCodeSetUp : SSOPopupBottom
    {
        /// <summary>
        /// True until the pin widget first gains focus. That first focus reads the title, the
        /// message and the digit-length rule; later focuses read only the prompt of the line being
        /// filled.
        /// </summary>
        private bool isFirstIn = true;

        private readonly SSOPin2Line pin2Line;

        /// <summary>
        /// Count of valid digits across both lines, refreshed on every input event. Values below
        /// PIN_MSIZE mean the first line is being filled; values from PIN_MSIZE up to twice that
        /// mean the confirmation line is being filled.
        /// </summary>
        private int validNumberOfPin;
        /// <summary>
        /// Set when both lines are full, and read by SetUpPinTimerTick to choose the matched or the
        /// mismatched branch.
        /// </summary>
        private bool pinSetUpMatch = false;

        /// <summary>
        /// Digit count from the previous input event; a count below it marks the current event as a
        /// deletion.
        /// </summary>
        private int preInputPINIndex = 0;

        /// <summary>
        /// Null when no delayed comparison is pending; StartTimer and StopTimer keep at most one
        /// live timer.
        /// </summary>
        private SSOTimer pinTimer;

        /// <summary>
        /// Read by ShowPinSetUpPopup to add a third Skip button and by SetUpPinTimerTick to fix
        /// that button's focus, so it must be set before the popup is shown.
        /// </summary>
        public bool IsSkipBtnVisible { get; set; }

        /// <summary>
        /// Receives every exit path as an ExitType plus a PIN string, which is empty except for
        /// AddPinOk. It is invoked directly, so it must be assigned before the popup takes input.
        /// </summary>
        public PageManager.PageExitCB ActionAfterPinSetup { get; set; }

        public int PopupButtonCount
        {
            get
            {
                return ButtonCount;
            }
        }

        /// <summary>
        /// Uses the P_PopupBasicBottom_01 layout and passes PIN_MSIZE to the pin widget; the popup
        /// content itself is built only in ShowPinSetUpPopup.
        /// </summary>
        public CSAPinCodeSetUp()
            : base("P_PopupBasicBottom_01")
        {
            KeyEvent += OnKeyPressedEvent;
            ButtonEvent += OnButtonClickedEvent;

            uint pinSize = (uint)Common_Data.PIN_MSIZE;
            pin2Line = new SSOPin2Line(
                SSOResizePolicy.MatchParent,
                SSOResizePolicy.MatchParent,
                Resources.TV_SID_ENTER_A_NEW_PIN,
                Resources.TV_SID_ENTER_THE_PIN_AGAIN, true, pinSize);
        }

        public void SetDefaultFocusView()
        {
            FocusManager.Instance.SetCurrentFocusView(pin2Line);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Start();
            KeyEvent -= OnKeyPressedEvent;
            ButtonEvent -= OnButtonClickedEvent;
            pin2Line.PinInputEvent -= PinSetUp_PinInputEvent;
            pin2Line.Dispose();

            validNumberOfPin = 0;
            preInputPINIndex = 0;
            base.Dispose(type);

            // Stops any pending comparison timer as part of teardown, so SetUpPinTimerTick does
            // not run on the disposed widget.
            StopTimer();

            SSOLogger.End();
        }

        /// <summary>
        /// Builds and shows the popup; strGivenName fills the title's placeholder. IsSkipBtnVisible
        /// and ActionAfterPinSetup should be set beforehand.
        /// </summary>
        public void ShowPinSetUpPopup(string strGivenName)
        {
            SSOLogger.Start($"ShowPinSetUpPopup");

            //info
            string titleMessage = Resources.TV_SID_ACCOUNT_MIX_CBSEP_SETUP_PIN;
            string btn1 = Resources.SID_OK;
            string btn2 = Resources.SID_CANCEL;
            string btn3 = Resources.SID_SKIP;
            string name =
                Resources.TV_SID_ACCOUNT_CBSEP_MY_ACCOUNT_PINSETTING;

            // Popup
            MessageText =
                Resources.COM_TV_SID_ACCOUNT_CBSEP_WITH_PIN_VERIFY_IDENTITY_ACCOUNT;
            MessageText += $" ";
            MessageText += Resources.TV_SID_ACCOUNT_MIX_CBSEP_CAN_CHANGE_AT_NAME;
            // Any {0} placeholder in either of the two joined message parts receives the
            // PIN-setting name.
            MessageText = string.Format(MessageText, name);

            //set title
            TitleText = string.Format(titleMessage, strGivenName);

            //2 button
            ButtonCount = 2;
            SetButtonText(0, btn1);
            SetButtonText(1, btn2);

            //3 button
            if (IsSkipBtnVisible)
            {
                SSOLogger.Info("Pin Setup, skip visible");
                ButtonCount = 3;
                SetButtonText(2, btn3);
            }

            // Layout is refreshed once the button count is final and before the pin widget is
            // added.
            UpdateLayout();

            RenderPin();

            FocusManager.Instance.SetCurrentFocusView(this);
            Focusable = false; //Set false to make the focused state of custom content

            // Focus index 1 is Cancel. Button1 (OK) is disabled here and becomes enabled only
            // after both lines match in SetUpPinTimerTick.
            FocusedButtonIndex = 1;
            SetStateOfButtonByName(PopupButtonType.Button1, true);
            UpdateLayout();

            // Focus finally lands on the pin widget, so digit entry can start at once.
            FocusManager.Instance.SetCurrentFocusView(pin2Line);

            SSOLogger.End();
        }

        /// <summary>
        /// Styles the enter-message text box, subscribes to pin input, installs the focus TTS
        /// callback and places the widget in the popup's Custom area.
        /// </summary>
        private void RenderPin()
        {
            SSOLogger.Start("RenderPin2Line");

            pin2Line.SetAttributeOfEnterMessage(pin2Line.GetTextBoxByName("EnterMessage"),
                new WidgetSize(OSDDefines.PIN_COMMON_W, OSDDefines.PIN_COMMON_W_MIN), HorizontalAlignment.Center);

            pin2Line.UpdateLayout();

            pin2Line.SSOPinInputEvent += PinSetUp_PinInputEvent;

            pin2Line.FocusAction = (o) =>
            {
                SSOLogger.Info("Pin2Line focused cb");
                string info1 = string.Empty;
                string info2 = string.Empty;
                string total = string.Empty;
                // The first focus gives the full introduction. After that, fewer than PIN_MSIZE
                // digits means the first line is active and its prompt is read; otherwise the
                // confirmation prompt is read.
                if (isFirstIn)
                {
                    info1 = Resources.COM_SID_MIX_NEW_PIN_MUST_DIGITS_LENGTH;
                    info1 = string.Format(info1, Common_Data.PIN_MSIZE);
                    total = TitleText + ", ";
                    total = total + MessageText + ", ";
                    total = total + info1 + ", ";
                    isFirstIn = false;
                }
                else
                {
                    info1 = pin2Line.EnterMessageText;
                    info2 = pin2Line.ConfirmMessageText;
                    if (validNumberOfPin < Common_Data.PIN_MSIZE)
                    {
                        total = total + info1 + ", ";
                    }
                    else
                    {
                        total = total + info2 + ", ";
                    }
                }
                SSOPopupBottom.TtsReader(total);
            };
            AddToCustom(pin2Line);
            // Clears the Custom element's own background so the pin widget sits directly on the
            // popup.
            GetElement("Custom").ClearBackground();
            UpdateLayout();
            SSOLogger.End();
        }

        /// <summary>
        /// Handles every digit added or removed. It recounts the valid digits, voices a star, a
        /// deletion notice or a prompt, and compares the two lines once both are full.
        /// </summary>
        private void PinSetUp_PinInputEvent(object sender, int index)
        {
            SSOLogger.Start("PinSetUp_PinInputEvent");
            var pinObject = sender as SSOPin2Line;
            if (pinObject != null)
            {
                // check pin root length
                int[] pins = pinObject.GetPinsList();
                if (pins != null)
                {
                    int pinMaxLength = Common_Data.PIN_MSIZE;
                    validNumberOfPin = pinObject.GetVaildNumber(pins);
                    SSOLogger.Info($"current valid number of Pin{validNumberOfPin}");

                    // A count below the previous one means a digit was removed; an equal or larger
                    // count is treated as an addition.
                    bool isDeleted =
                        preInputPINIndex > validNumberOfPin ? true : false;
                    preInputPINIndex = validNumberOfPin;

                    // Additions read the COM_SID_STAR text rather than the digit itself.
                    if (!isDeleted)
                    {
                        SSOPopupBottom.TtsReader(Resources.COM_SID_STAR);
                    }
                    else if (validNumberOfPin == 0)
                    {
                        SSOPopupBottom.TtsReader(string.Format(
                            Resources.COM_SID_PRINCIPLE_MIX_CDJUN_PIN_ENTERED_DELETED_NEW_PIN_MUST_DIGITS_LENGTH,
                            Common_Data.PIN_MSIZE));
                    }
                    else if (validNumberOfPin != pinMaxLength)
                    {
                        // deleted
                        SSOPopupBottom.TtsReader(Resources.TV_SID_CMS_DELETED);
                    }

                    // Reaching exactly PIN_MSIZE either completes the first line, which reads the
                    // confirmation prompt, or, after a deletion, means the confirmation line was
                    // emptied. With PIN_MSIZE 4, typing the fourth digit gives 4 with no deletion,
                    // while deleting from 5 down to 4 takes the second branch.
                    if (validNumberOfPin == pinMaxLength)
                    {
                        if (!isDeleted)
                        {
                            SSOLogger.Info("Switch to second line, tts read one time");
                            SSOPopupBottom.TtsReader(pin2Line.ConfirmMessageText);
                        }
                        else
                        {
                            SSOLogger.Info("All the pin in second line have been deleted, read new tts");
                            // read new tts
                            SSOPopupBottom.TtsReader(Resources.COM_SID_PRINCIPLE_CDJUN_PIN_ENTERED_DELETED_ENTER_THE_PIN_AGAIN);
                        }
                    }
                    else if (validNumberOfPin == 2 * pinMaxLength)
                    {
                        // Compares only when the list holds exactly the valid entries. With
                        // PIN_MSIZE 4 and pins 1,2,3,4,1,2,3,4, the joined string is 12341234, and
                        // the halves 1234 and 1234 match.
                        if (pins != null && pins.Length == validNumberOfPin)
                        {
                            string pinAll = string.Join("", pins);
                            string pinFir = pinAll.Substring(0, pinMaxLength);
                            string pinSec = pinAll.Substring(pinMaxLength, pinMaxLength);
                            SSOLogger.Info($"pins inputted, length: {pinAll.Length}");

                            pinSetUpMatch = pinFir == pinSec;

                            // The result is applied after a short delay by SetUpPinTimerTick
                            // rather than at once.
                            StartTimer();
                        }
                        else
                        {
                            SSOLogger.Info("GetInputtedPins res is null ");
                        }
                    }
                }
            }
            SSOLogger.End();
        }

        /// <summary>
        /// Cancels any pending timer first, so only the latest full entry is evaluated.
        /// </summary>
        private void StartTimer()
        {
            StopTimer();
            pinTimer = new SSOTimer();
            pinTimer.Start(500, SetUpPinTimerTick);
        }

        private void StopTimer()
        {
            if (pinTimer != null)
            {
                pinTimer.Stop();
                pinTimer = null;
            }
        }

        /// <summary>
        /// Applies the comparison result once. On a match it enables OK, moves focus there and
        /// points each button's Up focus at itself, so pressing Up keeps focus on the buttons. On a
        /// mismatch it shows and reads the mismatch text, clears both lines and the counters, and
        /// keeps OK disabled. It returns false in both cases.
        /// </summary>
        private bool SetUpPinTimerTick(object source, System.EventArgs e)
        {
            SSOLogger.Start();
            StopTimer();

            bool res = false;
            if (pinSetUpMatch)
            {
                SSOLogger.Info("Two line input pin matched");
                // Restores the normal prompt, which an earlier mismatch may have replaced.
                pin2Line.EnterMessageText = Resources.TV_SID_ENTER_A_NEW_PIN;
                SetStateOfButtonByName(PopupButtonType.Button1, false);
                SetCurrentFocusView(GetButtonByName(PopupButtonType.Button1));
                SetUpFocusableViewToSelf(GetButtonByName(PopupButtonType.Button1));
                SetUpFocusableViewToSelf(GetButtonByName(PopupButtonType.Button2));
                if (IsSkipBtnVisible)
                {
                    SetUpFocusableViewToSelf(GetButtonByName(PopupButtonType.Button3));
                }
                pin2Line.UpdateLayout();
                return res;
            }
            else
            {
                SSOLogger.Info("Two line input pin un-matched");
                pin2Line.EnterMessageText = Resources.TV_SID_WEBBROWSER_PIN_ENTERED_NOT_MATCH_TRY_KR_17_ABBR_CASEPW35;

                SSOPopupBottom.TtsReader(pin2Line.EnterMessageText);

                // The counters are zeroed together with ResetPins, so the next digit counts as a
                // fresh addition and not as a deletion.
                validNumberOfPin = 0;
                preInputPINIndex = 0;

                pin2Line.ResetPins();
                pin2Line.UpdateLayout();

                SetStateOfButtonByName(PopupButtonType.Button1, true);
            }

            SSOLogger.End();

            return res;
        }

        /// <summary>
        /// Only key-down presses are handled. Back and Home both report ManualExitByKeyBack but are
        /// logged differently. Exit is consumed yet ignored when the app is launched by the wizard.
        /// Returning true claims these keys; all other keys return false.
        /// </summary>
        private bool OnKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info($"OnKeyPressedEvent, key name: {e.Key.KeyPressedName}");
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.PAGE_EXIT, "button_name=" + "EX", null);
                    ActionAfterPinSetup(ExitType.ManualExitByKeyBack, "");
                    return true;
                }
                else if (e.Key.KeyPressedName == "XF86Home")
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.PAGE_EXIT, "button_name=" + "CL", null);
                    ActionAfterPinSetup(ExitType.ManualExitByKeyBack, "");
                    return true;
                }
                else if (e.Key.KeyPressedName == "XF86Exit")
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.PAGE_EXIT, "button_name=" + "EX", null);
                    if (SSOUtil.IsLaunchByWizard())
                    {
                        SSOLogger.Err("OOBE Wizard mode, ignore XF86Exit key");
                    }
                    else
                    {
                        ActionAfterPinSetup(ExitType.ManualExitByKeyExit, "");
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ignores events whose sender is not a CSAPinCodeSetUp. OK acts only while Button1 is
        /// enabled, that is, after a confirmed match.
        /// </summary>
        private void OnButtonClickedEvent(object o, PopupBase.ButtonEventArgs e)
        {
            SSOLogger.Start($"OnButtonClickedEvent, button index: {e.ButtonIndex}, event type: {e.EventType}, {o}");
            var pinSetup = o as CSAPinCodeSetUp;
            if (pinSetup != null)
            {
                if (e.EventType == EventTypes.Clicked)
                {
                    if (e.ButtonIndex == 0 && GetButtonByName(PopupButtonType.Button1)?.Disabled == false)
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.PAGE_EXIT, "button_name=" + "OK", null);
                        string res = "";
                        int[] pins1 = pinSetup.pin2Line.GetInputtedPins();
                        if (pins1 != null && pins1.Length != 0)
                        {
                            res = string.Join("", pins1);
                        }
                        // The joined string holds both lines, so keeping the first PIN_MSIZE
                        // characters returns the first line's PIN, which equals the second after
                        // the match.
                        res = res.Substring(0, Common_Data.PIN_MSIZE);
                        ActionAfterPinSetup(ExitType.AddPinOk, res);
                    }
                    else if (e.ButtonIndex == 1)
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.PAGE_EXIT, "button_name=" + "CL", null);
                        ActionAfterPinSetup(ExitType.ManualExitByKeyBack, "");
                    }
                    else if (e.ButtonIndex == 2)
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.PAGE_EXIT, "button_name=" + "SK", null);
                        ActionAfterPinSetup(ExitType.ManualExitByKeySkip, "");
                    }
                }
                else if (e.EventType == EventTypes.FocusIn)
                {
                    // The button index is cast to PopupButtonType to look up the element, and the
                    // button's label is read together with its disabled state.
                    if (GetButtonByName((PopupButtonType)e.ButtonIndex) != null)
                    {
                        SSOPopupBottom.ButtonTtsReader(GetButtonText(e.ButtonIndex), GetButtonByName((PopupButtonType)e.ButtonIndex).Disabled);
                    }
                }
            }
            SSOLogger.End();
        }
    }

}

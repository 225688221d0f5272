/*
 * Implements a text input field that, on the return key or a click, opens one of three editors
 * chosen by the constructor's ImeType: a number pad, an entry view or a date picker popup.
 * ShowImeView and DestroyImeView create and tear down the pad or entry view, and isImeShow records
 * whether one is open so repeated calls do not stack editors. Results come back through the
 * editors' events. The entry view's done and input-panel callbacks share isSelectDone and
 * isIMEShow, so the view is destroyed and OnInputDoneEvent raised once the panel reports its
 * state. The date picker's close event writes the chosen date and disposes the popup. Every text
 * edit passes through OnTextChanged, which can clear a disabled field or reject non-digit text by
 * restoring lastText.
 */
using System;
using System.Text.RegularExpressions;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MyAccountTextResources;

namespace CSAccount.Common_Util.Widget
{
    public class SSOInputFieldS : InputFieldStack, IWidget
    {
        /// <summary>
        /// True while a number pad or entry view created by ShowImeView is alive. ShowImeView does
        /// nothing when it is true, and DestroyImeView does nothing when it is false.
        /// </summary>
        private bool isImeShow = false;
        private EntryView normalImeView = null;
        private NumberPadView numberPadView = null;
        /// <summary>
        /// Fixed at construction. ShowImeView, ActionByReturnKeyOrMouseClick, OnKeyEvent and the
        /// date picker close handler all branch on it.
        /// </summary>
        private readonly ImeType imeType;
        /// <summary>
        /// Non-null only while a date picker popup is open. OnFocusGained hands focus back to the
        /// popup instead of running FocusAction.
        /// </summary>
        private SSODatePickerPopup pickerPopup;
        /// <summary>
        /// Passed to the EntryView only when the view is created, so changing it later does not
        /// affect an entry view that is already open.
        /// </summary>
        private int maximumLengthOfText;

        /// <summary>
        /// Last accepted text. OnTextChanged restores it when DigitOnly rejects an edit, and the
        /// InputFiledText setter keeps it in step with text set from code.
        /// </summary>
        private string lastText = "";
        /// <summary>
        /// Set by Normal_SelectDone so that InputPanelShowStateChange can destroy the view and
        /// raise OnInputDoneEvent after done was pressed while the input panel was still visible.
        /// </summary>
        private bool isSelectDone = false;
        /// <summary>
        /// Latest input panel visibility reported by the entry view. It is separate from isImeShow,
        /// which tracks whether this widget owns an open editor view.
        /// </summary>
        private bool isIMEShow = false;
        private string imeTitle = "";

        public event EventHandler<OnInputFinishEventArgs> OnInputCancelEvent;
        public event EventHandler<OnInputFinishEventArgs> OnInputDoneEvent;
        public event EventHandler<OnInputFinishEventArgs> OnDatePickerPopupShowEvent;

        private readonly WidgetMouseSupport mouseSupport = new WidgetMouseSupport();

        /// <summary>
        /// When true, the text must match ^\d*$, so an empty string is also accepted.
        /// </summary>
        public bool DigitOnly { get; set; } = false;

        public bool SelectToInputOnly { get; set; } = false;

        public ActionHandler.ClickHandler ClickAction { get; set; } = null;

        /// <summary>
        /// Setting text through this property, unlike setting Text directly, also updates lastText,
        /// so a later DigitOnly rejection reverts to this value.
        /// </summary>
        public string InputFiledText
        {
            get
            {
                return Text;
            }
            set
            {
                lastText = value;
                Text = value;
            }
        }

        public ActionHandler.FocusHandler FocusAction { get; set; } = null;

        public ActionHandler.FocusHandler TextChangeAction { get; set; } = null;

        public bool NeedToShowIME { get; set; } = false;

        /// <summary>
        /// These size setters are write-only and convert the given WidgetSize into the base class's
        /// UnitSize limits.
        /// </summary>
        public WidgetSize WidgetSize { set => UnitSize = new UnitSize(value.Width, value.Height); }

        public WidgetSize MinWidgetSize { set => MinimumUnitSize = new UnitSize(value.Width, value.Height); }

        public WidgetSize MaxWidgetSize { set => MaximumUnitSize = new UnitSize(value.Width, value.Height); }

        public string ImeTitle { get => imeTitle; set => imeTitle = value; }

        public bool IsImeShow { get => isImeShow; set => isImeShow = value; }

        public int MaximumLengthOfText { get => maximumLengthOfText; set => maximumLengthOfText = value; }
        public bool IsFocused => HasFocus();

        public WidgetSize StartPoint { get; set; }
        /// <summary>
        /// When false, Normal_SelectDone keeps the current text if the entry view returns null or
        /// empty. When true, an empty result replaces it.
        /// </summary>
        public bool CanBeEmpty { get; set; } = false;

        /**
         * 팝업에서 Input field를 보여 주기만 하고 ime은 표시하지 않음
         */
        public bool JustShowText { get; set; } = false;

        /// <summary>
        /// Automatic focused-to-selected state change is turned off, so selection is driven by
        /// ActionByReturnKeyOrMouseClick and ShowKeyboardAndSelect. The label is hidden when
        /// labelText is null or empty, and always for password fields.
        /// </summary>
        public SSOInputFieldS(WidgetSize size, string labelText, string text, ImeType type = ImeType.eImeNormal, string style = "C_InputFieldS_01") : base(style)
        {
            EnableChangeStateFromFocusedToSelectedAutomatically = false;
            Focusable = true;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLose;

            StateLabelEnabled = true;
            LabelText = labelText;
            if (string.IsNullOrEmpty(labelText))
            {
                var label = GetElement("Label") as TextBox;
                if (label != null)
                {
                    label.Hide();
                }
            }
            // Assigned before TextChanged is subscribed, so the initial text does not pass through
            // OnTextChanged's checks and lastText stays empty.
            Text = text;

            UnitSize = new UnitSize(size.Width, size.Height);

            /**
             * 이벤트 핸들러 등록하기.
             * Return key 처리및 text가 숫자인지 확인하는데 사용한다.
             */
            KeyEvent += OnKeyEvent;
            TextChanged += OnTextChanged;

            imeType = type;
            WidgetSize = size;
            JustShowText = false;

            TextBox label_t = GetElement("Label") as TextBox;
            if (label_t != null)
            {
                label_t.UnitSizeWidth = size.Width;
            }
            // Registers mouse handling on this widget; Dispose removes it. Number-pad fields also
            // route the return key through its ReturnClickSafeHandler.
            mouseSupport.SetMouseEvent(this, this);

            if (type == ImeType.eImeNormalPwd)
            {
                InputMethodType = InputBox.InputMethodTypes.EntPassword;
                var label = GetElement("Label") as TextBox;
                if (label != null)
                {
                    label.Hide();
                }
            }
            // Sets the member named TTSEnabled on this widget to false through SSOUtil's
            // reflection helper.
            SSOUtil.ReflectFileldSet(this, "TTSEnabled", false);
        }

        /// <summary>
        /// Returns this widget so the call can be chained after construction.
        /// </summary>
        public SSOInputFieldS SetFocusAction(ActionHandler.FocusHandler action)
        {
            FocusAction = action;
            return this;
        }

        private void OnTextChanged(Object obj, string text)
        {
            SSOLogger.Info($"text changed, length {text?.Length ?? 0}, is disabled {Disabled}");
            // A disabled field discards any text unless JustShowText marks it as display-only.
            // Example: with Disabled true and JustShowText false, typing "12" sets Text back to
            // empty.
            if (Disabled && !JustShowText)
            {
                Text = "";
            }
            else if (DigitOnly)
            {
                // Example: "123" matches and becomes lastText. "12a" fails, so Text reverts to
                // lastText and TextChangeAction is not called for the rejected edit.
                var r = new Regex("^\\d*$");
                if (!r.IsMatch(text))
                {
                    Text = lastText;
                    return;
                }
                else
                {
                    lastText = text;
                }
            }
            // Runs after validation, including after a disabled field has been cleared.
            TextChangeAction?.Invoke(this);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Info("");
            // Handlers and owned views are released only on explicit disposal. Every subscriber is
            // removed from the three public events so this widget stops referencing their targets.
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                mouseSupport.RemoveMouseEvent(this);
                if (OnInputCancelEvent != null)
                {
                    foreach (var del in OnInputCancelEvent.GetInvocationList())
                    {
                        OnInputCancelEvent -= del as EventHandler<OnInputFinishEventArgs>;
                    }
                }
                if (OnInputDoneEvent != null)
                {
                    foreach (var del in OnInputDoneEvent.GetInvocationList())
                    {
                        OnInputDoneEvent -= del as EventHandler<OnInputFinishEventArgs>;
                    }
                }

                if (OnDatePickerPopupShowEvent != null)
                {
                    foreach (var del in OnDatePickerPopupShowEvent.GetInvocationList())
                    {
                        OnDatePickerPopupShowEvent -= del as EventHandler<OnInputFinishEventArgs>;
                    }
                }
                if (null != normalImeView)
                {
                    normalImeView.Dispose();
                    normalImeView = null;
                }
                // The close handler is detached before the popup is disposed.
                if (pickerPopup != null)
                {
                    pickerPopup.DatePickerPopupClose -= DatePickerCloseEvent;
                    pickerPopup.Dispose();
                    pickerPopup = null;
                }
            }
            base.Dispose(type);
        }

        public void ShowImeView()
        {
            SSOLogger.Start($"isImeShow {isImeShow}");
            // Guarded by isImeShow, so a second call while an editor is open does nothing.
            if (!isImeShow)
            {
                if (imeType == ImeType.eImeNumberPad)
                {
                    // The number pad renders onto this widget, and its back event ends input
                    // through NumberPad_InputBack.
                    numberPadView = new NumberPadView();
                    numberPadView.InputBackEvent += NumberPad_InputBack;
                    numberPadView.RenderView(this);
                }
                else
                {
                    // The entry view starts with the type, title, length limit, hint and current
                    // text. It reports back through its cancel, done and panel-state events.
                    normalImeView = new EntryView(imeType, imeTitle, maximumLengthOfText, HintText, Text);
                    normalImeView.SelectCancelAndPressReturnKeyEvent += Normal_SelectCancel;
                    normalImeView.SelectDoneBtnEvent += Normal_SelectDone;
                    normalImeView.InputPanelShowStateChangeEvent += InputPanelShowStateChange;
                    normalImeView.RenderView(ImeTitle);
                    // Clears any done flag from an earlier session so InputPanelShowStateChange
                    // does not act on it.
                    isSelectDone = false;
                    NeedToShowIME = false;
                }
                isImeShow = true;
            }

            SSOLogger.End();
        }

        public void DestroyImeView()
        {
            SSOLogger.Start();
            // With no editor open there is nothing to tear down. Otherwise both views are checked,
            // because either one may be the open editor.
            if (!isImeShow)
            {
                return;
            }
            if (null != normalImeView)
            {
                normalImeView.Dispose();
                normalImeView = null;
            }
            if (null != numberPadView)
            {
                numberPadView.Dispose();
                numberPadView = null;
            }

            isImeShow = false;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start();
            RaiseToTop();
            // Focus that returns while a date picker or entry view is open is passed back to that
            // editor. FocusAction runs only when neither is open.
            if (pickerPopup != null)
            {
                pickerPopup.ResumeFocus();
                return;
            }
            if (normalImeView != null)
            {
                normalImeView.ResetFocus();
                return;
            }
            FocusAction?.Invoke(this);
        }

        private void OnFocusLose(object sender, EventArgs e)
        {
            SSOLogger.Start();
        }

        public bool ActionByReturnKeyOrMouseClick()
        {
            SSOLogger.Start($"Selected/{Selected}, Disabled/{Disabled}");
            // Acts only when the field is focused or selected and not disabled. It returns true
            // once an editor is opened, so the caller can treat the key as consumed. Example:
            // eImeDatePickerY builds the popup from Text alone, while eImeDatePickerYMD also
            // passes the display date format.
            if (HasFocus() || Selected)
            {
                if (!Disabled)
                {
                    if (imeType == ImeType.eImeDatePickerYMD || imeType == ImeType.eImeDatePickerY)
                    {
                        if (imeType == ImeType.eImeDatePickerYMD)
                        {
                            pickerPopup = new SSODatePickerPopup(Text, SSOUtil.DATE_FORMATE_SHOW);
                        }
                        else
                        {
                            pickerPopup = new SSODatePickerPopup(Text);
                        }
                        pickerPopup.DatePickerPopupClose += DatePickerCloseEvent;
                        // The popup is added as a child here and removed again in
                        // DatePickerCloseEvent.
                        Add(pickerPopup);
                        pickerPopup.ShowDatePickerPopup();
                    }
                    else
                    {
                        ShowImeView();
                    }
                    return true;
                }                
            }
            SSOLogger.End();
            return false;
        }

        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            Tizen.TV.FLUX.TVWindow.GrabKey(Window.Instance, "XF86Color", TVKeyGrabModes.Shared);
            
            // Only key-down events are handled. Key-up events and unmatched keys return false, so
            // the event continues past this widget.
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                if (ActionHandler.IsClickReturn(e.Key.KeyPressedName))
                {
                    // Number-pad fields send the return key to the mouse support's handler; every
                    // other type opens its editor.
                    if (imeType == ImeType.eImeNumberPad)
                    {
                        return mouseSupport.ReturnClickSafeHandler();
                    }
                    else
                    {
                        return ActionByReturnKeyOrMouseClick();
                    }
                }
                else if (e.Key.KeyPressedName.Equals("BackSpace"))
                {
                    // BackSpace is always consumed, but only number-pad fields edit Text, dropping
                    // the last character. Example: "123" becomes "12", "1" becomes empty, and an
                    // empty text stays empty.
                    if (imeType == ImeType.eImeNumberPad)
                    {
                        if (!string.IsNullOrEmpty(Text))
                        {
                            if (Text.Length > 1)
                            {
                                string text = Text.Substring(0, Text.Length - 1);
                                Text = text;
                            }
                            else
                            {
                                Text = "";
                            }
                        }
                    }
                    return true;
                }
                else if (SSOUtil.IsDigitKey(e.Key.KeyPressedName))
                {
                    // For number-pad fields the key name itself is appended. Example: Text "12"
                    // and a key named "4" give "124". The method still returns false for these
                    // keys.
                    if (imeType == ImeType.eImeNumberPad)
                    {
                        Text += e.Key.KeyPressedName;
                    }
                }
            }           
            return false;
        }

        private void NumberPad_InputBack(object obj, InputBackEventArgs e)
        {
            SSOLogger.Info("");
            // Destroys the pad, then always returns focus to this field and raises
            // OnInputDoneEvent.
            if (imeType == ImeType.eImeNumberPad)
            {
                if (null != numberPadView)
                {
                    DestroyImeView();
                }
            }
            FocusManager.Instance.SetCurrentFocusView(this);
            OnInputDoneEvent?.Invoke(this, new OnInputFinishEventArgs());
        }

        private void DatePickerCloseEvent(object obj, string dt)
        {
            SSOLogger.Start(dt ?? "");
            // The popup is removed and disposed first, so OnFocusGained no longer redirects focus
            // to it when focus is set back at the end.
            if (pickerPopup != null)
            {
                Remove(pickerPopup);
                pickerPopup.DatePickerPopupClose -= DatePickerCloseEvent;
                pickerPopup.Dispose();
                pickerPopup = null;
            }
            // Year-month-day results pass through SSOUtil.DateFormatChange with the display format
            // on both sides. Year-only results are used as returned.
            if (imeType == ImeType.eImeDatePickerYMD)
            {
                Text = SSOUtil.DateFormatChange(dt, SSOUtil.DATE_FORMATE_SHOW, SSOUtil.DATE_FORMATE_SHOW);
            }
            else
            {
                Text = dt;
            }

            UpdateLayout();
            FocusManager.Instance.SetCurrentFocusView(this);
        }

        public void ShowKeyboardAndSelect()
        {
            SSOLogger.Start();
            // Marks the field selected and focuses its inner InputText element before opening the
            // editor.
            Selected = true;
            FocusManager.Instance.SetCurrentFocusView(GetElement("InputText") as InputBox);
            ShowImeView();
        }

        private void InputPanelShowStateChange(object obj, InputPanelShowStateArgs e)
        {
            SSOLogger.Start($"{e?.IsIMEShow}");
            // A null argument leaves both flags untouched.
            if (e is null)
            {
                return;
            }
            isIMEShow = e.IsIMEShow;
            /**
             * Ime Panel hide 시에 2016 IME 의 crash 처리를 위해
             * Entry view는 None 프로세스에서는 Ime Panel hide 될 당시 소멸

             * selectDone(Confirm key), eEventInputPanelHide
             * OnMouseEnter, 
             * selectDone 은 return key를 누르지만 eEventInputPanelHide시에는 창을 빠져나갈 때(OnMouseLeft)
             * 프로세스가 재초기화 된다.
             */
            if (isSelectDone)
            {
                // Matters only after Normal_SelectDone ran while the panel was visible. The view
                // is destroyed once the panel reports hidden. Either way the flag is cleared,
                // focus returns here and OnInputDoneEvent carries the reported visibility.
                if (!isIMEShow)
                {
                    SSOLogger.Info("select done IME hide, then try to DestroyImeView");
                    DestroyImeView();
                }
                isSelectDone = false;
                FocusManager.Instance.SetCurrentFocusView(this);
                OnInputDoneEvent?.Invoke(this, new OnInputFinishEventArgs(e.IsIMEShow));
            }
        }

        private void Normal_SelectDone(object obj, SelectDoneBtnEventArgs e)
        {
            SSOLogger.Start("Normal select done, length: " + (e.InputString?.Length ?? 0));
            // Example: with CanBeEmpty false and Text "abc", an InputString of "" keeps "abc" and
            // "xyz" gives "xyz". With CanBeEmpty true, "" replaces "abc".
            Text = CanBeEmpty ? e.InputString : string.IsNullOrEmpty(e.InputString) ? Text : e.InputString;
            isSelectDone = true;
            // If the panel is already hidden, input finishes now. Otherwise isSelectDone defers
            // destruction and OnInputDoneEvent to InputPanelShowStateChange.
            if (!isIMEShow)
            {
                DestroyImeView();
                FocusManager.Instance.SetCurrentFocusView(this);
                OnInputDoneEvent?.Invoke(this, new OnInputFinishEventArgs(isIMEShow));
            }
        }

        private void Normal_SelectCancel(object obj, SelectCancelAndPressReturnKeyEventArgs e)
        {
            SSOLogger.Start("Normal select cancel ");
            // Cancel discards the editor and returns focus to the field, leaving Text as it was
            // before editing.
            DestroyImeView();
            FocusManager.Instance.SetCurrentFocusView(this);
        }
    }
}

/*
 * Shows a bottom popup with a numeric text field for entering an ID, and on OK writes the typed
 * text to a fixed file. Show builds the layer, popup and input field when they are missing and
 * wires their events. Hide and Dispose tear all three down, so every Show after a Hide starts with
 * a fresh field and no stored text. The field's TextChanged handler keeps the latest text in a
 * member that the button handler reads. Visibility changes are reported to listeners through
 * VisibleChangeHandler.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.PConScreen.NUI.WidgetManager;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    class ToastInputTextPopupView
    {
        private static ToastInputTextPopupView instance = null;
        public bool IsWaitToastPopup { get; set; } = false;
        /// <summary>
        /// Created on first access and reused afterwards; the private constructor leaves every
        /// popup member null until Show runs.
        /// </summary>
        public static ToastInputTextPopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastInputTextPopupView();
                }
                return instance;
            }
        }
        /// <summary>
        /// Target file for the OK button; its whole content is replaced with the entered text on
        /// each write.
        /// </summary>
        private static string testerIDFilePath = "/home/owner/share/testerid";
        /// <summary>
        /// Unit size given to the popup when CreateToastPopup builds it.
        /// </summary>
        private UnitSize popupSize = new UnitSize(119, 50);
        private UnitSize popupSizeWithImage = new UnitSize(139, 70);

        public event WidgetVisibleChangeHandler VisibleChangeHandler = null;
        private Layer layer = null;
        private PopupBottom popup = null;
        private InputFieldWide inputField = null;
        /// <summary>
        /// Latest text from the field's TextChanged event. It stays null until the user types, and
        /// while it is null nothing is written on OK.
        /// </summary>
        private string inputText = null;

        private ToastInputTextPopupView()
        {
        }

        /// <summary>
        /// Buttons are set up on every call: index 1 is OK and index 0 is Cancel, matching the
        /// index checks in OnStateChangeEvent, and focus starts on Cancel. Focus is handed to the
        /// popup after it is shown so that its key events reach KeyEventHandler.
        /// </summary>
        public void Show()
        {
            FSLogger.Debug("start");
            CreateToastPopup();

            popup.ButtonCount = 2;
            popup.TitleText = "Input Your Single ID";
            popup.FocusedButtonIndex = 0;
            popup.SetButtonText(1, "OK");
            popup.SetButtonText(0, "Cancle");
            popup.DisableButton(1, false);
            popup.DisableButton(0, false);

            popup.UpdateLayout();
            popup.Show();
            VisibleChangeHandler?.Invoke(true, DimType.None);
            FocusManager.Instance.SetCurrentFocusView(popup);
            FSLogger.Debug("end");
        }
        public void Hide()
        {
            DestroyToastPopup();
        }

        /// <summary>
        /// Only a Back key press closes the popup; it notifies listeners with DimType.Fast and
        /// returns true to consume the key. Other keys and key releases return false.
        /// </summary>
        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.Error("e.Key is null");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Debug("ToastInputTextPopupView " + e.Key.KeyPressedName + " is pressed");
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Hide();
                    VisibleChangeHandler?.Invoke(false, DimType.Fast);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Each part is built only when its member is null, so a second call reuses what exists.
        /// The popup is hidden right after it is added to the layer so that Show can set the
        /// buttons and title before it appears.
        /// </summary>
        private void CreateToastPopup()
        {
            if (layer == null)
            {
                layer = new Layer();
                Window.Instance.AddLayer(layer);
            }
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01")
                {
                    UnitSize = popupSize,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = PivotPoint.Center,
                    UnitPositionY = -20,
                };
                layer.Add(popup);
                popup.Hide();
                popup.ButtonEvent += OnStateChangeEvent;
                popup.KeyEvent += KeyEventHandler;
            }

            if (inputField == null)
            {
                // A new field starts empty, so text from an earlier session is cleared with it.
                inputText = null;
                CreateInputField();
                popup.AddToCustom(inputField);
                popup.UpdateLayout();
            }
        }

        /// <summary>
        /// Releases parts in reverse order of creation. The field is detached from the popup and
        /// its handlers removed before the popup is disposed, and the layer is removed from the
        /// window last. Members are set to null so a later Show rebuilds them; when nothing has
        /// been created the call does nothing.
        /// </summary>
        private void DestroyToastPopup()
        {
            if (inputField != null)
            {
                popup?.RemoveFromCustom(inputField);
                inputField.FocusChanged -= InputFieldFocusChanged;
                inputField.KeyEvent -= InputFieldKey;
                inputField.InputPanelKey -= InputPanelKey;
                inputField.TextChanged -= InputPanelTextChanged;
                inputField.MaxLengthReached -= InputPanelMaxLengthReached;
                inputField.InputPanelAreaInfoChanged -= InputPanelAreaInfoChanged;
                inputField.InputPanelVisibilityChanged -= InputPanelVisibilityChanged;
                inputField.InputPanelSpecificCommandReceived -= InputPanelSpecificCommandReceived;
                inputField.Dispose();
                inputField = null;
            }

            if (popup != null)
            {
                popup.ButtonEvent -= OnStateChangeEvent;
                popup.KeyEvent -= KeyEventHandler;
                layer?.Remove(popup);
                popup.Dispose();
                popup = null;
            }

            if (layer != null)
            {
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }

        /// <summary>
        /// Builds the field with a 30 character limit and subscribes eight handlers that
        /// DestroyToastPopup later removes; any handler added here must also be removed there.
        /// </summary>
        private void CreateInputField()
        {
            inputField = new InputFieldWide("C_InputFieldW_01")
            {
                Name = "InputFieldW",
                UnitSize = new UnitSize(90, 10),
                HintText = "Input the your SingleID",
                StateLabelEnabled = false,
                PositionUsesPivotPoint = true,
                MaximumInputtedTextLength = 30,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            inputField.FocusChanged += InputFieldFocusChanged;
            inputField.KeyEvent += InputFieldKey;
            inputField.InputPanelKey += InputPanelKey;
            inputField.TextChanged += InputPanelTextChanged;
            inputField.MaxLengthReached += InputPanelMaxLengthReached;
            inputField.InputPanelAreaInfoChanged += InputPanelAreaInfoChanged;
            inputField.InputPanelVisibilityChanged += InputPanelVisibilityChanged;
            inputField.InputPanelSpecificCommandReceived += InputPanelSpecificCommandReceived;

            // The entry limit sent to the input panel matches MaximumInputtedTextLength of 30.
            inputField.SendSpecificDataToInputPanel("layouttype=1&entrylimit=30");
            inputField.UpdateLayout();

            inputField.InputMethodType = InputBox.InputMethodTypes.NUMBER;
            inputField.AutoCapitalType = InputBox.AutoCapitalTypes.INPUTSTRFIRST;
            return;
        }

        private bool InputFieldKey(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.Error("key is null");
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Debug("TV.FLUX.Example", "InputField receive key event, key name = " + e.Key.KeyPressedName);
            }

            return false;
        }

        /// <summary>
        /// When the on-screen panel reports Cancel or Select, the panel closes and focus moves to
        /// the OK button, so one more press confirms the entry.
        /// </summary>
        private void InputPanelKey(object sender, string keyName)
        {
            FSLogger.Debug("TV.FLUX.Example", "Receive InputPanedKey, keyName = " + keyName);
            if (keyName == "Cancel" || keyName == "Select")
            {
                inputField.HideInputPanel();
                popup.FocusedButtonIndex = 1;
                FocusManager.Instance.SetCurrentFocusView(popup);
            }
        }

        /// <summary>
        /// Only record of the entered text; OnStateChangeEvent writes this value.
        /// </summary>
        private void InputPanelTextChanged(object sender, string text)
        {
            FSLogger.Debug("TV.FLUX.Example", "Text changed, text = " + text);
            inputText = text;
        }

        private void InputPanelMaxLengthReached(object sender, int currentLength)
        {
            FSLogger.Debug("TV.FLUX.Example", "Reached max length, current length = " + currentLength);
        }

        private void InputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            FSLogger.Debug("TV.FLUX.Example", "InputPanel rectangle, w = " + rectangle.Width + ", h = " + rectangle.Height + ", x = " + rectangle.X + ", y = " + rectangle.Y);
        }

        private void InputPanelVisibilityChanged(object sender, bool visibility)
        {
            FSLogger.Debug("TV.FLUX.Example", "InputPanel visibility = " + visibility);
        }

        private void InputPanelSpecificCommandReceived(object sender, string command)
        {
            FSLogger.Debug("TV.FLUX.Example", "InputPanel specific command = " + command);
        }

        /// <summary>
        /// Gaining focus opens the input panel; losing focus leaves the panel as it is.
        /// </summary>
        private void InputFieldFocusChanged(object sender, bool isFocused)
        {
            FSLogger.Debug("TV.FLUX.Example", "InputPanel focus changed, isFocused = " + isFocused);
            if (isFocused)
            {
                inputField.ShowInputPanel();
            }
        }
        /// <summary>
        /// On a button click the focused index is read before Hide, because Hide disposes the
        /// popup. Example: with focus on index 1 and inputText "123", the file is created if it is
        /// absent and then holds "123"; index 0 only logs. Both indexes close the popup and notify
        /// listeners that it is hidden. A HardkeyBack event is ignored here.
        /// </summary>
        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            PopupBase popup = sender as PopupBase;
            switch (e.EventType)
            {
                case PopupBase.EventTypes.LeftButtonClicked:
                    int num = popup != null ? popup.FocusedButtonIndex : 0;
                    Hide();
                    if (num == 0)
                    {
                        FSLogger.Debug("Cancle Button Click");
                    }
                    if (num == 1)
                    {
                        FSLogger.Debug("OK Button Click");

                        if (inputText != null)
                        {
                            if (!global::System.IO.File.Exists(testerIDFilePath))
                            {
                                global::System.IO.FileStream sw = global::System.IO.File.Create(testerIDFilePath);
                                sw.Close();
                            }
                            global::System.IO.File.WriteAllText(testerIDFilePath, inputText);
                        }
                    }
                    VisibleChangeHandler?.Invoke(false, DimType.Fast);
                    break;
                case PopupBase.EventTypes.HardkeyBack:
                    break;
            }
        }

        /// <summary>
        /// Same teardown as Hide, without notifying listeners.
        /// </summary>
        public void Dispose()
        {
            DestroyToastPopup();
        }
    }
}

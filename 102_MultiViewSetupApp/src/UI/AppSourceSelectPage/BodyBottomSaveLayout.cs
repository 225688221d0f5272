/*
 * Lets the user rename a saved composition through two input fields: one shown in this layout, and
 * one inside a container that is attached to the window's default layer only while the input panel
 * is open. Return or Execute on the visible field calls ShowInputPanel, which copies the current
 * name into the panel field, sizes the layouts for the current rotation and places the container
 * at the bottom of the window. Panel keys or Back then lead to HideInputPanel, which detaches the
 * container, passes the name to PresetSaver and puts focus back on the visible field. The
 * isShowingIME flag and the saveName snapshot are shared by all these handlers.
 */
using MultiScreen.Controls;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Uix.Tts;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    class BodyBottomSaveLayout : Layout
    {
        /// <summary>
        /// Caps the length of both fields, is sent to the input panel as entrylimit, and is the
        /// denominator of the counter text, as in " 5/30".
        /// </summary>
        private const int maxInputTextLength = 30;

        /// <summary>
        /// Never added to this layout; ShowInputPanel adds it to the window's default layer and
        /// HideInputPanel removes it again.
        /// </summary>
        private Layout inputFieldContainerLayout = null;

        private Layout inputFieldLayout = null;

        /// <summary>
        /// inputField is the field shown in the page; imeInputField takes the typing while the
        /// panel is open, and its text is copied to inputField only on Select or Return.
        /// </summary>
        private InputFieldStack inputField = null;
        private InputFieldStack imeInputField = null;

        private TextBox inputFieldLengthTextBox = null;

        /// <summary>
        /// True from ShowInputPanel until HideInputPanel; it decides whether Return opens or closes
        /// the panel, and whether rotation and panel-area events do anything.
        /// </summary>
        private bool isShowingIME = false;

        /// <summary>
        /// Text of inputField taken when the panel opens; Back and Cancel write it back so the edit
        /// is discarded.
        /// </summary>
        private string saveName = string.Empty;

        public BodyBottomSaveLayout() : base(LayoutTypes.Horizontal)
        {
            Name = "BodyBottomSaveLayout";
            Initialize();
            this.UpdateLayout();
        }

        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize()
        {
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.HorizontalCenter;
            LayoutParam.Padding.Top = 8;
            LayoutParam.ItemGap = 0;

            inputFieldContainerLayout = new Layout(LayoutTypes.Vertical);
            inputFieldContainerLayout.Name = " inputFieldContainerLayout";
            // Width is fixed by the rotation at construction (135 units in portrait, full window
            // width otherwise); the height of 18 matches inputFieldLayout.
            inputFieldContainerLayout.UnitSize = new UnitSize(GetInputFieldContainerLayoutWidth(), 18);
            inputFieldContainerLayout.LayoutParam.Align = Aligns.VerticalAndHorizontalCenter;

            //wrap content정렬
            inputFieldContainerLayout.LayoutParam.Rearrange = RearrangeRules.Balance;

            inputFieldLayout = new Layout(LayoutTypes.Vertical);
            inputFieldLayout.Name = " inputFieldLayout";
            inputFieldLayout.UnitSize = new UnitSize(GetInputFieldLayoutWidth(), 18);

            //wrap content정렬
            inputFieldLayout.LayoutParam.Rearrange = RearrangeRules.Balance;
            inputFieldLayout.LayoutParam.Align = Aligns.VerticalAndHorizontalCenter;
            inputFieldLayout.BackgroundColor = Utility.Hex2Color(0x1728, 0.95f);
            inputFieldLayout.LayoutParam.ItemGap = 4;

            //CurSorInputField 추가
            CreateInputField(out inputField);
            //IMEInputField 추가
            CreateInputField(out imeInputField);

            //이벤트 등록
            inputField.FocusGained += OnFocusGained;
            // Key and execute handlers go only on the visible field, while panel keys and text
            // changes come from imeInputField, so the counter follows the panel field's text.
            inputField.KeyEvent += OnInputFieldKeyEvent;
            inputField.Execute += OnInputFieldExecute;
            imeInputField.InputPanelKey += OnInputPanelKey;
            imeInputField.InputPanelAreaInfoChanged += OnInputPanelAreaInfoChanged;
            imeInputField.TextChanged += OnInputFieldTextChanged;

            // InputFieldTextLength
            inputFieldLengthTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "inputFieldLength",
                UnitSize = new UnitSize(12, 18),
                Focusable = false,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Bottom,
                PointSize = Constant.T24,
                OverflowOption = 3,
                ThemeTextColorPreset = "CP_Info180",
                TextWeight = "QuavilorOneUI_400",
                Text = $" {inputField?.Text?.Length ?? 0}/{maxInputTextLength}"
            };

            // inputField is the only child of this layout; the panel field and counter live inside
            // the detached container.
            Add(inputField);
            inputFieldLayout.Add(imeInputField);
            inputFieldLayout.Add(inputFieldLengthTextBox);

            inputFieldContainerLayout.Add(inputFieldLayout);

            // The container is laid out here but stays off screen until ShowInputPanel attaches
            // it.
            inputFieldContainerLayout.UpdateLayout();
            AddRotationCallBack();
        }

        /// <summary>
        /// Always opens the panel, whereas Return on the same field toggles it.
        /// </summary>
        private void OnInputFieldExecute(object sender, Component.ExecuteEventArgs e)
        {
            FSLogger.Error("OnInputFieldExecute");
            ShowInputPanel();
        }

        /// <summary>
        /// CreateInputField
        /// </summary>
        /// <param name="inputFieldStack"></param>
        private void CreateInputField(out InputFieldStack inputFieldStack)
        {
            inputFieldStack = new InputFieldStack("C_InputFieldS_01");
            inputFieldStack.Name = "InputFieldS";
            inputFieldStack.UnitSize = new UnitSize(78, 16);
            inputFieldStack.MaximumInputtedTextLength = maxInputTextLength;
            // The entry limit in this string comes from maxInputTextLength, so the panel and the
            // field enforce the same cap.
            inputFieldStack.SendSpecificDataToInputPanel($"layouttype=1&entrylimit={maxInputTextLength}"); //InputMode - EmailMode, EntryLimit 저장
            // ShowInputPanel turns this back on for imeInputField only; the visible field keeps it
            // off.
            inputFieldStack.EnableChangeStateFromFocusedToSelectedAutomatically = false; //IME Show상태이므로 IME가 사라질 경우 Focused상태로 변경해준다.
            inputFieldStack.GetElement("UIPlate").InheritScale = false;
            inputFieldStack.GetElement("InputBox").InheritScale = false;
            inputFieldStack.StateLabelEnabled = true;
            inputFieldStack.Focusable = true;
            inputFieldStack.InputMethodType = InputBox.InputMethodTypes.UseButtonPanel; //IME의 InputMode type을 지정해준다.
            inputFieldStack.LabelText = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTIVIEW_CAJAN_CHANGE_NAME;

            //Label
            if (inputFieldStack.GetElement("Label") is TextBox label)
            {
                label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChild;
                label.PointSize = Constant.T24;
                label.UnitSizeHeight = 5;
            }

            if (inputFieldStack.GetElement("InputBox") is InputBox inputBox)
            {
                inputBox.Ellipsis = true;
            }

            inputFieldStack.UpdateLayout();
        }

        /// <summary>
        /// Loads the stored name before showing, and focuses the visible field so that Return and
        /// Execute reach its handlers.
        /// </summary>
        internal void ShowLayout()
        {
            inputField.Text = Singleton<PresetSaver>.GetInstance().GetName();
            Show();
            FocusManager.Instance.SetCurrentFocusView(inputField);
        }

        /// <summary>
        /// Joins the prompt, the label, the current name, the save label with a trailing comma and
        /// the button role into one string for speech.
        /// </summary>
        internal string GetFirstEnterTTSText()
        {
            string text = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MVIEW_CBJUL_SAVE_THIS_COMPOSITION;
            text +=  Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTIVIEW_CAJAN_CHANGE_NAME;
            text += inputField.Text;
            text += Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_SID_SAVE + ",";
            text +=  Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_TV_SID_BUTTON;

            return text;
        }

        /// <summary>
        /// AddRotationCallBack
        /// </summary>
        private void AddRotationCallBack()
        {
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
        }

        /// <summary>
        /// OnChangeRotationState
        /// </summary>
        /// <param name="CurrentStateSensorAPI"></param>
        private void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            // Rotation while the panel is closed changes nothing here, because ShowInputPanel
            // reads the rotation again each time it opens.
            if (!isShowingIME)
            {
                FSLogger.Error("OnChangeRotationState IME is not showing.");
                return;
            }

            // Resizes from the innermost field outward with the same width helpers ShowInputPanel
            // uses.
            imeInputField.UnitSizeWidth = GetInputFieldWidth();
            imeInputField.UpdateLayout();

            //inputFieldContainer        
            inputFieldLayout.UnitSizeWidth = GetInputFieldLayoutWidth();
            inputFieldLayout.UpdateLayout();

            //inputFieldContainer        
            inputFieldContainerLayout.UnitSizeWidth = GetInputFieldContainerLayoutWidth();
            inputFieldContainerLayout.UpdateLayout();
        }

        private int GetInputFieldContainerLayoutWidth()
        {
            // In landscape the window width in pixels is converted to units, so the container
            // spans the whole window.
            return Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait ? 135 : DisplayMetrics.Instance.PixelToUnit(Window.Instance.Size.Width);
        }

        private int GetInputFieldLayoutWidth()
        {
            // Portrait 135 and landscape 240 units.
            return Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait ? 135 : 240;
        }

        private int GetInputFieldWidth()
        {
            // Portrait 78 matches the width CreateInputField gives; landscape is 150.
            return Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait ? 78 : 150;
        }

        private void ShowInputPanel()
        {
            FSLogger.Error("ShowInputPanel");
            //IME을 띄우려면 Raise때문에 Work Area의 Parent를 바꿔줌
            Window.Instance.GetDefaultLayer().Add(inputFieldContainerLayout);
            // Set before the panel is requested, so that area events it raises are handled by
            // OnInputPanelAreaInfoChanged.
            isShowingIME = true;

            // Snapshot for Back or Cancel to restore.
            saveName = inputField.Text;

            imeInputField.TextPredictionEnabled = false;
            imeInputField.Text = inputField.Text;

            // Only the panel field changes state automatically; the visible field keeps it
            // disabled.
            imeInputField.EnableChangeStateFromFocusedToSelectedAutomatically = true;
            imeInputField.ShowInputPanel();
            imeInputField.LabelText = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTIVIEW_CAJAN_CHANGE_NAME;
            imeInputField.UnitSizeWidth = GetInputFieldWidth();
            imeInputField.UnitSizeHeight = 16;
            imeInputField.UpdateLayout();

            inputFieldLayout.UnitSizeWidth = GetInputFieldLayoutWidth();
            inputFieldLayout.UpdateLayout();

            // Puts the container's bottom on the window's bottom: if the height converts to 60
            // units, Y = 60 - 18 = 42. Later panel-area events move it above the panel.
            inputFieldContainerLayout.UnitPositionY = DisplayMetrics.Instance.PixelToUnit(Window.Instance.Size.Height) - inputFieldContainerLayout.UnitSizeHeight;
            inputFieldContainerLayout.UnitSizeWidth = GetInputFieldContainerLayoutWidth();
            inputFieldContainerLayout.UpdateLayout();

            inputFieldLayout.Show();
            inputFieldContainerLayout.Show();

            FocusManager.Instance.SetCurrentFocusView(imeInputField);
        }

        private void HideInputPanel()
        {
            FSLogger.Error("HideInputPanel");
            // Cleared first so that panel-area events raised while hiding are ignored.
            isShowingIME = false;
            // inputField holds either the accepted text or the restored snapshot by now, so the
            // snapshot follows it.
            saveName = inputField.Text;

            inputFieldLayout.Hide();

            //정상종료
            inputFieldContainerLayout.Hide();
            Window.Instance.GetDefaultLayer().Remove(inputFieldContainerLayout);

            // Must come before UpdateLabelText, which asks PresetSaver whether this name already
            // exists.
            Singleton<PresetSaver>.GetInstance().UpdateSaveDataName(inputField.Text);

            UpdateLabelText();

            imeInputField.HideInputPanel();

            this.UpdateLayout();

            // Returns focus to the visible field so the next Return reopens the panel.
            FocusManager.Instance.SetCurrentFocusView(inputField);
        }

        /// <summary>
        /// UpdateLabelText
        /// </summary>
        private void UpdateLabelText()
        {
            // The label turns into the duplicate-name warning whenever PresetSaver reports the
            // name exists, and back to the normal label otherwise.
            if (Singleton<PresetSaver>.GetInstance().IsExistName())
            {
                inputField.LabelText = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTIVIEW_CAJAN_THIS_NAME_EXIST_PLZ_ANOTHER_W28; // "해당 이름이 이미 존재합니다.다른 이름을 입력하세요.";
            }
            else
            {
                inputField.LabelText = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTIVIEW_CAJAN_CHANGE_NAME;
            }
        }

        private void OnFocusGained(object sender, System.EventArgs e)
        {
            // Speaks the hint text followed by the text-box role.
            string item = inputField.HintText + ", " + Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_TV_SID_TEXT_BOX;

            Singleton<TTSWraper>.GetInstance().Play(item , TTSWraper.ContentPosition.Total);
        }

        private void OnInputFieldTextChanged(object sender, string e)
        {
            // Guards against a change arriving before the counter exists, since this handler is
            // attached earlier in Initialize.
            if (inputFieldLengthTextBox != null)
            {
                // e is the new text, so "Living room" (11 characters) gives " 11/30".
                inputFieldLengthTextBox.Text = $" {e.Length}/{maxInputTextLength}";
            }
        }

        private void OnInputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            FSLogger.Error("InputPanel rectange," + isShowingIME.ToString() + " w = " + rectangle.Width.ToString() + ", h = " + rectangle.Height.ToString() + ", x = " + rectangle.X.ToString() + ", y = " + rectangle.Y.ToString());

            if (isShowingIME)
            {
                // A zero-size rectangle hides the container but leaves isShowingIME true, so a
                // later non-zero rectangle shows it again.
                if (rectangle.Width == 0 && rectangle.Height == 0)
                {
                    FSLogger.Error("something shows on the IME.");
                    inputFieldLayout.Hide();
                    inputFieldContainerLayout.Hide();
                }
                else
                {
                    // Places the container's bottom on the panel's top: a top edge converting to
                    // 40 units gives Y = 40 - 18 = 22.
                    inputFieldContainerLayout.UnitPositionY = DisplayMetrics.Instance.PixelToUnit(rectangle.Y) - inputFieldContainerLayout.UnitSizeHeight;
                    inputFieldContainerLayout.UpdateLayout();
                    inputFieldLayout.Show();
                    inputFieldContainerLayout.Show();
                }
            }
        }

        /// <summary>
        /// Returns true only for Back while the panel is open, which consumes the key; Return is
        /// handled but still reported as not consumed.
        /// </summary>
        private bool OnInputFieldKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Error(string.Format("InputFieldKey {0} : {1}", e.Key.State, e.Key.KeyPressedName));
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                        if (!isShowingIME)
                        {
                            ShowInputPanel();
                        }
                        else
                        {
                            HideInputPanel();
                        }
                        break;
                    case "XF86Back":
                        if (isShowingIME)
                        {
                            // The snapshot is restored before hiding, so HideInputPanel stores and
                            // checks the old name.
                            inputField.Text = saveName;
                            HideInputPanel();
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Cancel, Back and Caption discard the edit. Select and Return copy the panel text to the
        /// visible field first, so that HideInputPanel passes the new name to PresetSaver. Other
        /// keys are ignored.
        /// </summary>
        private void OnInputPanelKey(object sender, string keyName)
        {
            FSLogger.Error("Receive InputPanedKey, keyName = " + keyName);

            switch (keyName)
            {
                case "Cancel":
                case "XF86Back":
                case "XF86Caption":
                    inputField.Text = saveName;
                    HideInputPanel();
                    break;
                case "Select":
                case "Return":
                    inputField.Text = imeInputField.Text; //CurSor에 입력한 값을 출력시킴.
                    HideInputPanel();
                    break;
            }
        }
    }
}

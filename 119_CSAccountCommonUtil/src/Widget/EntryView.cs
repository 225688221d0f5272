/*
 * Shows a text entry panel above the system input panel. The panel holds a title, an input field,
 * a character counter and, for password entry, a check box that reveals the text. The constructor
 * builds the layout tree and wires handlers. RenderView then adds the tree, arranges it for the
 * ImeType, adds the shared full-screen layer and opens the input panel. When the input panel area
 * changes or the screen rotates, the background grows by the panel height and the touch offset
 * follows it. Results go out through three events, and Dispose undoes the wiring, fully only on
 * explicit disposal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Device.Terms;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using CSAccount.Common_Util.Views;

namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    /// Root layout built on the shared full-screen layer; as an IPartialView it is registered with
    /// PartialView for focus-lost handling while it is shown.
    /// </summary>
    public class EntryView : RootLayout, IPartialView
    {
        // 全局layer，用于控制所有触摸event
        private static readonly Layer full_screen_layer = new Layer();
        /// <summary>
        /// Outer background row whose height is IME_ENTRY_H plus the input panel height in units;
        /// EntryViewSlide and OnAngleChangeEvent rewrite it.
        /// </summary>
        private readonly SSOLayout entryBgLayout;                // Input field 背景
        private readonly SSOLayout entryBgRPLayout;              // Right Padding
        private readonly SSOLayout entryBgContentLayout;         // Entry Layout (gray 부분)
        /// <summary>
        /// Row that RenderLayouts fills with the input field, spacers, counter and, for passwords,
        /// the check box.
        /// </summary>
        private readonly SSOLayout entryBgV2Layout;              // Entry Background
        /// <summary>
        /// Spacer with layout weight 1, placed between the input field and the counter.
        /// </summary>
        private readonly SSOLayout entryBgV2G1Layout;            // Entry Input Field + Input Character Count
        /// <summary>
        /// Spacer with layout weight 2, added only for password entry, between the counter and the
        /// check box.
        /// </summary>
        private readonly SSOLayout entryBgV2G2Layout;            // Input Character Count
        /// <summary>
        /// Shows the title from the constructor or RenderView; for email entry
        /// InputField_TextChanged swaps it between two prompts.
        /// </summary>
        private readonly SSOTextBox titleText;
        private readonly SSOTextBox inputCharCount;              // 입력된 글자 수.
        /// <summary>
        /// The single text input; its events drive validation, autocomplete, sliding and
        /// completion.
        /// </summary>
        private readonly InputFieldWide inputField;
        /// <summary>
        /// Toggles the input field between Password and Normal input method; it is placed in the
        /// row only for eImeNormalPwd.
        /// </summary>
        private readonly TextTileSingleLineWithTouch checkBoxTile;

        /// <summary>
        /// Raised with null args on Cancel or Back keys, and with FOCUSOUT when a touch dismisses
        /// the view.
        /// </summary>
        public event EventHandler<SelectCancelAndPressReturnKeyEventArgs> SelectCancelAndPressReturnKeyEvent;
        /// <summary>
        /// Raised with the current input text when the input panel reports Select, Return or
        /// KP_Enter.
        /// </summary>
        public event EventHandler<SelectDoneBtnEventArgs> SelectDoneBtnEvent;
        /// <summary>
        /// Raised only when the panel visibility really flips, as tracked by isIMEShow; repeated
        /// reports of the same state are dropped.
        /// </summary>
        public event EventHandler<InputPanelShowStateArgs> InputPanelShowStateChangeEvent;

        /// <summary>
        /// Set by the focus-gained handlers of the input field and the check box; ResetFocus
        /// restores focus only when this is the input field.
        /// </summary>
        protected View lastFocusObj = null;

        /// <summary>
        /// Last known input panel visibility; it filters duplicate visibility callbacks and decides
        /// whether Back or a focus gain reopens the panel.
        /// </summary>
        private bool isIMEShow = false;

        /// <summary>
        /// Static flag: false from construction until RenderView, then cleared again by HideView,
        /// OnAutoHideView and Dispose.
        /// </summary>
        public static bool IsEntryShow { get; set; }
        /// <summary>
        /// Chooses the layout sizes in RenderLayouts, the input method type, the Return-key
        /// validator and the email autocomplete path.
        /// </summary>
        private readonly ImeType imeType;
        /// <summary>
        /// Used for the counter text "n/max" and for the entrylimit value sent to the input panel.
        /// </summary>
        private int maxTextLength;

        /// <summary>
        /// Sets the ActionButton property through reflection; nothing happens when input is null or
        /// the InputFieldWide type has no public property by that name.
        /// </summary>
        public void SetActionButton(InputFieldWide input, Tizen.NUI.InputMethod.ActionButtonTitleType button)
        {
            SSOLogger.Start();
            if (null != input)
            {
                // GetProperty returns null when no public property with this name exists, which
                // the next check guards against.
                System.Reflection.PropertyInfo propertyInfo = typeof(InputFieldWide).GetProperty("ActionButton");

                if (propertyInfo != null)
                {
                    SSOLogger.Info(string.Format("Set ActionButton : {0}", button));
                    propertyInfo.SetValue(input, button);
                }
            }
        }

        /// <summary>
        /// Builds the views and wires handlers but adds nothing to the screen; RenderView must be
        /// called to display the entry.
        /// </summary>
        public  EntryView(ImeType imeType, string imeTitle, int maximumLengthOfText, string hintText = "", string initText = "") : base(full_screen_layer)
        {
            
            // Calls Layer.SetTouchConsumed(true) on the shared layer by reflection, so touches
            // landing on the layer are consumed by it.
            SSOUtil.ReflectMethodInvoke("Tizen.NUI", "Tizen.NUI.Layer", "SetTouchConsumed", full_screen_layer, new object[] { true });

            this.imeType = imeType;
            maxTextLength = maximumLengthOfText;

            // The smallest allowed unit size, so the root can shrink freely while its children
            // fit.
            MinimumUnitSize = new UnitSize(1, 1);
            KeyEvent += OnKeyEvent;
            AngleChangeEventHandler += OnAngleChangeEvent;

            // Reset here because the flag is static and may still hold the state of an earlier
            // instance.
            IsEntryShow = false;

            // Input field 背景
            entryBgLayout = new SSOLayout(LayoutTypes.LayoutLinear)
            {
                Name = "entryBgLayout",
                BackgroundImage = SSOUtil.GetImageResourceURL(DeviceInfo.IsHighContrast ? "ime_bg_input_hc.9.png" : "ime_depth_bg.9.png"),
                UnitSizeHeight = OSDDefines.IME_ENTRY_H,
                LayoutParam = {
                    ExpandWidthToUIArea = true,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                    Rearrange = RearrangeRules.Middle,
                    Align = Aligns.Center,
                    ItemGap = 0,
                },
                ["entryBgLPLayout"] = new SSOLayout(LayoutTypes.LayoutLinear)
                {
                    UnitSize = new UnitSize(OSDDefinesSub.EntryBgLPLayout_W, OSDDefines.IME_ENTRY_H),
                    MinimumUnitSize = new UnitSize(OSDDefinesSub.EntryBgLPLayout_W_MIN, OSDDefines.IME_ENTRY_H),
                    MaximumUnitSize = new UnitSize(OSDDefinesSub.EntryBgLPLayout_W, OSDDefines.IME_ENTRY_H),
                    LayoutParam = {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.SameAsParent
                    }
                },
                ["entryBgContentLayout"] = entryBgContentLayout = new SSOLayout(LayoutTypes.LayoutVertical)
                {
                    UnitSize = new UnitSize(OSDDefines.IME_ENTRY_W, OSDDefines.IME_ENTRY_H), //139
                    MinimumUnitSize = new UnitSize(89, OSDDefines.IME_ENTRY_H), //89
                    MaximumUnitSize = new UnitSize(OSDDefines.IME_ENTRY_W, OSDDefines.IME_ENTRY_H), //139
                    LayoutParam = {
                        WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                        HeightResizePolicy = ResizePolicyTypes.SameAsParent,
                        Padding =
                        {
                            Top = 2
                        }
                    },
                    ["titleText"] = titleText = new SSOTextBox("C_TextBoxSingleLine_01", false)
                    {
                        UnitSizeHeight = OSDDefines.ENTRY_COUNT_H,
                        PointSize = Constant.T24,
                        TextColorPreset = "CP_Info190",
                        Text = imeTitle,
                        TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                        HorizontalAlign = HorizontalAlignment.Begin,
                        VerticalAlign = VerticalAlignment.Center,
                        LayoutParam =
                        {
                            WidthResizePolicy = ResizePolicyTypes.SameAsParent
                        }
                    },
                    ["entryBgV2Layout"] = entryBgV2Layout = new SSOLayout(LayoutTypes.LayoutLinear)
                    {
                        UnitSizeHeight = OSDDefines.ENTRY_INPUTFIELD_H, //46
                        LayoutParam =
                        {
                            WidthResizePolicy = ResizePolicyTypes.SameAsParent,
                            Rearrange = RearrangeRules.Middle,
                            ItemGap = 0,
                            Align = Aligns.Bottom,
                        }
                    }
                },
                ["entryBgRPLayout"] = entryBgRPLayout = new SSOLayout(LayoutTypes.LayoutLinear)    // 右边边距
                {
                    UnitSize = new UnitSize(OSDDefinesSub.EntryBgRPLayout_W, OSDDefines.IME_ENTRY_H),
                    MinimumUnitSize = new UnitSize(OSDDefinesSub.EntryBgRPLayout_W_MIN, OSDDefines.IME_ENTRY_H),
                    MaximumUnitSize = new UnitSize(OSDDefinesSub.EntryBgRPLayout_W, OSDDefines.IME_ENTRY_H),
                    LayoutParam = {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.SameAsParent
                    }
                },
            };

            // Loads the nine-patch background synchronously, so the image is in place when the
            // layout first appears.
            entryBgLayout.SetBackgroundImageSynchronousLoading();

            // Its weight of 1 lets it absorb spare width between the input field and the counter.
            entryBgV2G1Layout = new SSOLayout(LayoutTypes.LayoutLinear)     // Entry Input Field + Input text count
            {
                Name = "entryBgV2G1Layout",
                UnitSizeHeight = OSDDefines.ENTRY_INPUTFIELD_H, //46
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Weight = 1
                }
            };

            entryBgV2G2Layout = new SSOLayout(LayoutTypes.LayoutLinear)     // Input text count
            {
                Name = "entryBgV2G2Layout",
                UnitSizeHeight = OSDDefines.ENTRY_INPUTFIELD_H, //46
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Weight = 2
                }
            };

            // Starts at "0/" plus the limit, e.g. "0/50" for a limit of 50; InputField_TextChanged
            // rewrites it on every edit.
            inputCharCount = new SSOTextBox("C_TextBoxSingleLine_01", false)    // 입력된 글자 수 표시
            {
                UnitSizeHeight = OSDDefines.ENTRY_COUNT_H,
                MinimumUnitSize = new UnitSize(OSDDefines.ENTRY_COUNT_W, OSDDefines.ENTRY_COUNT_H),
                MaximumUnitSize = new UnitSize(OSDDefines.ENTRY_COUNT_W, OSDDefines.ENTRY_COUNT_H),
                PointSize = Constant.T24,
                Text = "0/" + maxTextLength.ToString(),
                OverflowOption = SSOTextOverflow.OverFlow3,
                TextColorPreset = "CP_Info180",
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                Opacity = 0.6f,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Bottom,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.Fixed
                }
            };

            // Starts unchecked, which matches the Password input method that RenderLayouts sets
            // for the password type.
            checkBoxTile = new TextTileSingleLineWithTouch("C_TextTileSingleLine_01")   // CheckBox
            {
                Name = "checkBoxTile",
                UnitSizeHeight = OSDDefines.ENTRY_CHECKBOX_H, //48
                MinimumUnitSize = new UnitSize(OSDDefines.ENTRY_CHECKBOX_W, OSDDefines.ENTRY_CHECKBOX_H), //257, 48
                MaximumUnitSize = new UnitSize(OSDDefines.ENTRY_CHECKBOX_W, OSDDefines.ENTRY_CHECKBOX_H), //257, 48
                CheckBoxVisibility = true,
                MainText = MyAccountTextResources.MyAccountTextResources.Resources.SID_SHOW_PASSWORD,
                Focusable = true,
                Checked = false,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Weight = 36,
                }
            };

            // The cast yields null if the MainText element is not a TextBox, and then the
            // alignment step is skipped.
            var checkBoxText = (checkBoxTile.GetElement("MainText") as TextBox);
            if (checkBoxText != null)
                checkBoxText.HorizontalAlign = HorizontalAlignment.Begin;
            // Key, touch and focus handlers on the check box; Dispose detaches them only on
            // explicit disposal.
            checkBoxTile.KeyEvent += new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>(CheckBoxTile_KeyEvent);
            checkBoxTile.SetCheckBoxTouchEvent(new _EventHandler(CheckBoxActionByMouseClick));
            checkBoxTile.FocusGained += CheckBoxTile_OnFocusGained;
            checkBoxTile.FocusLost += CheckBoxTile_OnFocusLost;

            // Sized for password entry by default; RenderLayouts resizes it for eImeNormal.
            // StateEnableAutoInputPanel is false, so the panel opens only through explicit
            // ShowInputPanel calls.
            inputField = new InputFieldWide("C_InputFieldW_01")
            {
                UnitSizeHeight = OSDDefines.ENTRY_INPUTFIELD_H, //46
                MinimumUnitSize = new UnitSize(OSDDefines.ENTRY_INPUTFIELD_W_PASSWD_P, OSDDefines.ENTRY_INPUTFIELD_H),
                MaximumUnitSize = new UnitSize(OSDDefines.ENTRY_INPUTFIELD_W_PASSWD, OSDDefines.ENTRY_INPUTFIELD_H),
                AutoCapitalType = InputBox.AutoCapitalTypes.None,     // 입력 시 자동 SF(첫 글자 대문자 변경) disable
                PivotPoint = Tizen.NUI.PivotPoint.CenterLeft,
                Focusable = true,
                Text = initText,
                HintText = hintText,
                MaximumInputtedTextLength = maximumLengthOfText,

                EnableChangeStateFromFocusedToSelectedAutomatically = true,
                StateEnableAutoInputPanel = false,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Weight = OSDDefines.ENTRY_INPUTFIELD_W_PASSWD
                }
            };

            // Keeps the selected-state scale at 1, and the next two lines stop the plate and box
            // elements from inheriting any scale.
            inputField.UpdateStateProperty(StateUtility.Selected, "Scale", new Vector3(1, 1, 1));
            inputField.GetElement("UIPlate").InheritScale = false;
            inputField.GetElement("InputBox").InheritScale = false;

            // Email entry gets a Next action button, set on the field through reflection before
            // the panel is first shown.
            if (imeType == ImeType.eImeNormalEmail)
            {
                SSOUtil.ReflectFileldSet(inputField, "ActionButton", Tizen.NUI.InputMethod.ActionButtonTitleType.Next);
            }

            // Each subscription below is removed in Dispose when disposal is explicit.
            inputField.InputPanelAreaInfoChanged += InputField_InputPanelAreaInfoChanged;
            inputField.InputPanelVisibilityChanged += InputField_InputPanelVisibilityChanged;
            inputField.TextChanged += InputField_TextChanged;
            inputField.InputPanelSpecificCommandReceived += InputField_InputPanelSpecificCommandReceived;
            inputField.MaxLengthReached += InputField_MaxLengthReached;
            inputField.InputPanelKey += InputField_InputPanelKey;
            inputField.KeyEvent += InputField_KeyEvent;
            inputField.FocusGained += InputField_OnFocusGained;
            inputField.FocusChanged += InputField_OnFocusChanged;
        }

        /// <summary>
        /// Resizes the background for the input panel after rotation, using geometry read from
        /// vconf or a fixed default height.
        /// </summary>
        private void OnAngleChangeEvent(object sender, AngleChangeEventArgs args)
        {
            int width = args.RotatedUnitSize.Width;
            int height = args.RotatedUnitSize.Height;
            SSOLogger.Info(string.Format("{0} {1} angle : {2}", width, height, args?.Angle));

            // True when the rotated width exceeds the height; that case reads the port geometry
            // key and falls back to IMEHEIGHT_LANDSCAPE.
            bool isPortraitOnCurrentApp = width > height;

            var panelInfo = Vconf.GetString(isPortraitOnCurrentApp ? "memory/isf/input_panel_port_geometry" : "memory/isf/input_panel_land_geometry");
            SSOLogger.Info(panelInfo ?? "");

            // Default panel height in units, used when the vconf value is empty or has four or
            // fewer fields.
            int inputPanelHeight = isPortraitOnCurrentApp ? OSDDefinesSub.IMEHEIGHT_LANDSCAPE : OSDDefinesSub.IMEHEIGHT_PORTRAIT;

            if (!string.IsNullOrEmpty(panelInfo))
            {
                // The value is comma-separated, and the fourth field (index 3) is taken as a pixel
                // height. For example "0,0,1920,400" with PIXPERUNIT 10 gives 40 units, since
                // integer division truncates. A non-numeric field makes Int32.Parse throw.
                var info = panelInfo.Split(',');
                if (info != null && info.Length > 3)
                    inputPanelHeight = Int32.Parse(info[3], CultureInfo.InvariantCulture) / Common_Data.PIXPERUNIT;
            }

            // Background height is the entry height plus the panel height, so the entry sits just
            // above the panel.
            entryBgLayout.UnitSizeHeight = OSDDefines.IME_ENTRY_H + inputPanelHeight;

            SSOLogger.Info(string.Format("entryBgLayout.UnitSizeHeight : {0}", entryBgLayout.UnitSizeHeight));

            // Recomputes the touch bottom offset from the new background height, so it matches the
            // resized area.
            var bottomOffset = GetClickBottomOffset(entryBgLayout.UnitSizeHeight);

            TouchSupport.SetRootLayoutTouchOffSet(this, 0, 0, bottomOffset, 0);
            // Re-lays out the root so the new height takes effect.
            UpdateLayout();
        }

        /// <summary>
        /// Dismisses the view for good: it hides, reports FOCUSOUT, then disposes. The event must
        /// fire before Dispose, because explicit disposal sets the event fields to null.
        /// </summary>
        public void OnAutoHideView(object obj)
        {
            SSOLogger.Start();
            HideView();
            SelectCancelAndPressReturnKeyEvent?.Invoke(this, new SelectCancelAndPressReturnKeyEventArgs(Common_Data.FOCUSOUT));
            Dispose();

            IsEntryShow = false;
        }

        /// <summary>
        /// Displays the entry; call it once after construction. A null or empty title keeps the
        /// constructor title, and the title is spoken through TTS.
        /// </summary>
        public void RenderView(string title)
        {
            SSOLogger.Info();
            if (!string.IsNullOrEmpty(title))
            {
                titleText.Text = title;
            }

            // BottomFill alignment pins the background row to the bottom of the screen.
            LayoutParam.Align = Aligns.BottomFill;
            LayoutParam.ItemGap = 0;

            Add(entryBgLayout);

            // Places the children, adds the layer and opens the input panel; it must follow Add so
            // the tree is attached.
            RenderLayouts();

            SSOLogger.Info("Register mouse touch cb");
            // The offset covers only IME_ENTRY_H here, because the panel height is not known yet;
            // EntryViewSlide widens it once the panel reports its area.
            int bottomOffset = GetClickBottomOffset(OSDDefines.IME_ENTRY_H);
            TouchSupport.SetRootLayoutTouchOffSet(this, 0, 0, bottomOffset, 0);
            // Any touch-down that reaches the root dismisses the whole view through
            // EntryLayoutTouchEventCB.
            TouchEvent += EntryLayoutTouchEventCB;

            IsEntryShow = true;

            // W217-D9459 AddFocusLostEvent를 show 할때 하도록 수정.
            PartialView.AddFocusLostEvent(this);

            TtsWrapper.GetInstance().Play(titleText.Text,false,false);
        }

        /// <summary>
        /// Reapplies the background image for the current high-contrast setting, using the same
        /// choice the constructor makes.
        /// </summary>
        public void ShowHighContrast()
        {
            if (DeviceInfo.IsHighContrast)
            {
                entryBgLayout.BackgroundImage = SSOUtil.GetImageResourceURL("ime_bg_input_hc.9.png");
            }
            else
            {
                entryBgLayout.BackgroundImage = SSOUtil.GetImageResourceURL("ime_depth_bg.9.png");
            }
            entryBgLayout.UpdateLayout();
        }

        /// <summary>
        /// Gives the focus back to the input field when it was the last focused view.
        /// </summary>
        public void ResetFocus()
        {
            if (null != lastFocusObj && lastFocusObj.Equals(inputField))
            {
                SSOLogger.Info("window get focus again and set inputField focus");
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        /// <summary>
        /// Brings back a view hidden by HideView; the events and handlers are still attached
        /// because HideView does not dispose.
        /// </summary>
        public void ShowView()
        {
            SSOLogger.Info("inputField.ShowInputPanel()");
            Show();
            inputField.ShowInputPanel();
            FocusManager.Instance.SetCurrentFocusView(inputField);
        }

        /// <summary>
        /// Closes the panel before hiding the view and drops the focus-lost registration; the
        /// object remains usable through ShowView.
        /// </summary>
        public void HideView()
        {
            SSOLogger.Start();
            inputField.HideInputPanel();
            Hide();

            PartialView.RemoveFocusLostEvent(this);

            IsEntryShow = false;
        }
        /// <summary>
        /// Grows the background to IME_ENTRY_H plus the panel height in units and updates the touch
        /// offset. It does nothing when the height is unchanged. Example: a 400-pixel panel with
        /// PIXPERUNIT 10 gives IME_ENTRY_H plus 40.
        /// </summary>
        public void EntryViewSlide(Rectangle rectangle)
        {
            int targetHeight = rectangle.Height;
            SSOLogger.Info("Entry view slide: " + targetHeight.ToString());
            // Integer division truncates the pixel height, so panel heights inside the same unit
            // produce no update.
            if (entryBgLayout.UnitSizeHeight != OSDDefines.IME_ENTRY_H + (targetHeight / Common_Data.PIXPERUNIT))
            {
                SSOLogger.Info(string.Format("entryBgLayout.UnitSizeHeight(Before) : {0}", entryBgLayout.UnitSizeHeight));
                entryBgLayout.UnitSizeHeight = OSDDefines.IME_ENTRY_H + (targetHeight / Common_Data.PIXPERUNIT);
                SSOLogger.Info( string.Format("entryBgLayout.UnitSizeHeight(new) : {0}", entryBgLayout.UnitSizeHeight));
                //only the input box area can be touched
                int bottomOffset = GetClickBottomOffset(entryBgLayout.UnitSizeHeight);
                TouchSupport.SetRootLayoutTouchOffSet(this, 0, 0, bottomOffset, 0);

                UpdateLayout();
            }
            else
            {
                SSOLogger.Info("entryBgLayout.UnitSizeHeight have been updated");
            }
        }

        /// <summary>
        /// Arranges the row for the ImeType, attaches the layer on top, sets the input method and
        /// Return-key rule, then focuses the field and opens the panel.
        /// </summary>
        private void RenderLayouts()
        {
            SSOLogger.Start();

            // Normal IME의 경우는 layout을 재설정함.
            if (imeType == ImeType.eImeNormal)
            {
                inputField.UnitSizeHeight = OSDDefines.ENTRY_INPUTFIELD_H;    //46
                inputField.LayoutParam.Weight = OSDDefines.ENTRY_INPUTFIELD_W_NORMAL;
                inputField.MinimumUnitSize = new UnitSize(OSDDefines.ENTRY_INPUTFIELD_W_NORMAL_P, OSDDefines.ENTRY_INPUTFIELD_H);
                inputField.MaximumUnitSize = new UnitSize(OSDDefines.ENTRY_INPUTFIELD_W_NORMAL, OSDDefines.ENTRY_INPUTFIELD_H);
                inputField.TextPredictionEnabled = false;

                entryBgContentLayout.UnitSize = new UnitSize(OSDDefines.IME_ENTRY_NORMAL_W, OSDDefines.IME_ENTRY_H);
                entryBgContentLayout.MinimumUnitSize = new UnitSize(70, OSDDefines.IME_ENTRY_H);                       //70
                entryBgContentLayout.MaximumUnitSize = new UnitSize(OSDDefines.IME_ENTRY_NORMAL_W, OSDDefines.IME_ENTRY_H);

                entryBgRPLayout.UnitSize = new UnitSize(30, OSDDefines.IME_ENTRY_H);                //30
                entryBgRPLayout.MinimumUnitSize = new UnitSize(2, OSDDefines.IME_ENTRY_H);           //2
                entryBgRPLayout.MaximumUnitSize = new UnitSize(30, OSDDefines.IME_ENTRY_H);         //30
            }

            // Children are added in order: input field, weight-1 spacer, counter, and for
            // passwords the weight-2 spacer and the check box.
            entryBgV2Layout.Add(inputField);
            entryBgV2Layout.Add(entryBgV2G1Layout);
            entryBgV2Layout.Add(inputCharCount);
            if (imeType == ImeType.eImeNormalPwd)
            {
                entryBgV2Layout.Add(entryBgV2G2Layout);
                entryBgV2Layout.Add(checkBoxTile);
            }
            // Layouts are updated from the inner row outward before the root itself.
            entryBgV2Layout.UpdateLayout();

            entryBgContentLayout.Add(entryBgV2Layout);
            entryBgContentLayout.UpdateLayout();

            entryBgLayout.UpdateLayout();

            UpdateLayout();
            // Raises the root within its layer, then the shared layer is added to the window.
            RaiseToTop();

            Window.Instance.AddLayer(full_screen_layer);

            // password의 경우만 checkbox 보이기.
            if (imeType == ImeType.eImeNormalPwd)
            {
                SSOLogger.Info("show password IME");
                // Password entry starts masked, matching the unchecked check box.
                inputField.InputMethodType = InputBox.InputMethodTypes.Password;

                // Set the rules of real-time restrictions for text input.
                inputField.EnableMetaKeyAtInputPanel(SSOUtil.ValidateQuavilorPassword(inputField.Text), InputBox.InputPanelMetaKey.Return);

                // Keeps the counter and check box as separate touch areas for the field's window
                // touch handling.
                SetPasswordTouchExcludingArea();
            }
            else if (imeType == ImeType.eImeNormalEmail)
            {
                inputField.InputMethodType = InputBox.InputMethodTypes.Email;
                // Email entry enables Return only when the current text passes
                // SSOUtil.ValidateEmail.
                inputField.EnableMetaKeyAtInputPanel(SSOUtil.ValidateEmail(inputField.Text), InputBox.InputPanelMetaKey.Return);
            }

            // Focus must be on the field before ShowInputPanel so the panel is bound to it.
            FocusManager.Instance.SetCurrentFocusView(inputField);
            SSOLogger.Info("inputField.ShowInputPanel()");
            inputField.ShowInputPanel();

            SSOLogger.End();
        }

        /// <summary>
        /// Hands the counter and the check box to the input field's WindowTouchExcludingArea field
        /// by reflection.
        /// </summary>
        private void SetPasswordTouchExcludingArea()
        {
            SSOLogger.Start();
            if (null != inputField)
            {
                List<ComponentBase> lstExludingArea = new List<ComponentBase>
                {
                    inputCharCount,
                    checkBoxTile
                };
                SSOUtil.ReflectFileldSet(inputField, "WindowTouchExcludingArea", lstExludingArea);
            }

        }

        /// <summary>
        /// Converts units to pixels and negates them. Example: with PIXPERUNIT 10, an offsetBase of
        /// 20 gives -200.
        /// </summary>
        private static int GetClickBottomOffset(int offsetBase)
        {
            SSOLogger.Start();
            int bottomOffset = -1 * Common_Data.PIXPERUNIT * offsetBase;
            SSOLogger.Info(string.Format("bottomOffset: {0}", bottomOffset));
            return bottomOffset;
        }

        /// <summary>
        /// Reacts only to a touch-down of the first point; x and y are only logged. The view is
        /// then dismissed, and returning true consumes the touch.
        /// </summary>
        private bool EntryLayoutTouchEventCB(object sender, View.TouchEventArgs e)
        {
            // 마우스로 클릭 시 focus parent 유무별로 key down event와 key 처리 구분.
            if (null != e && null != e.Touch && e.Touch.GetState(0) == PointStateType.Down)
            {
                int x = (int)(e.Touch.GetLocalPosition(0).X / Common_Data.PIXPERUNIT);
                int y = (int)(e.Touch.GetLocalPosition(0).Y / Common_Data.PIXPERUNIT);
                SSOLogger.Info(string.Format("Unit: {0} {1}", x, y));
                // entryBgLayout is readonly and assigned in the constructor, so this branch runs
                // on every touch-down handled here.
                if (null != entryBgLayout)
                {
                    OnAutoHideView(null);
                }
            }
            return true;
        }

        /// <summary>
        /// Forwards the panel rectangle to EntryViewSlide, which resizes the background to the
        /// panel height.
        /// </summary>
        private void InputField_InputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            SSOLogger.Info("rectangle.Height: " + rectangle.Height.ToString());
            EntryViewSlide(rectangle);
        }

        /// <summary>
        /// Sends the entry limit and the clear command to the input panel.
        /// </summary>
        private void ResetIME()
        {
            string specificDataStr;
            if (imeType == ImeType.eImeNormalEmail)
            {
                specificDataStr = string.Format("layouttype=1&entrylimit={0}&action=clearall_for_voice_commit&caller={1}", maxTextLength, "com.quavilor.tv.CSAccount");
            }
            else
            {
                specificDataStr = string.Format("entrylimit={0}&action=clearall_for_voice_commit&caller={1}", maxTextLength, "com.quavilor.tv.CSAccount");
            }

            SSOLogger.Info("ResetIME send specificDataStr to ime data : " + specificDataStr);
            inputField.SendSpecificDataToInputPanel(specificDataStr);
        }

        /// <summary>
        /// Tracks the panel state and drops repeated callbacks: a second "visible" while already
        /// visible returns early. Only a real change resets the panel, when it becomes visible, and
        /// raises InputPanelShowStateChangeEvent.
        /// </summary>
        private void InputField_InputPanelVisibilityChanged(object o, bool visibility)
        {
            SSOLogger.Info("Visiblity: " + visibility.ToString());
            if (visibility)
            {
                if (true == isIMEShow)
                {
                    SSOLogger.Info("Ime panel has in visible statue");
                    return;
                }
                else
                {
                    isIMEShow = true;
                }
                ResetIME();
            }
            else
            {
                if (false == isIMEShow)
                {
                    SSOLogger.Info("Ime panel is not in visible statue, return");
                    return;
                }
                else
                {
                    isIMEShow = false;
                }
            }

            InputPanelShowStateChangeEvent?.Invoke(this, new InputPanelShowStateArgs(visibility));
        }

        /// <summary>
        /// Returns the two-character separator that joins autocomplete candidates in the autoword
        /// lists built below.
        /// </summary>
        private static string GetAutoKeywordSeparator()
        {
            // \x007 : BEL(bell)
            // \x006 : ACK(acknowledge)

            return Convert.ToChar(0x07).ToString() + Convert.ToChar(0x06).ToString();
        }

        private static string UpdateEmailAutoKeyword(string text, List<string> recommendEmailList, bool contains)
        {
            string[] defaultEmailList = new string[] { "gmail.com", "hotmail.com", "yahoo.com" };
            if (null != recommendEmailList && recommendEmailList.Count > 0)
            {
                defaultEmailList = recommendEmailList.ToArray();
            }

            string strAutoKeyWord = string.Empty;
            if (!string.IsNullOrEmpty(text) && null != defaultEmailList)
            {
                string strSeparator = GetAutoKeywordSeparator();
                string strEmailPrefix = contains ? "" : "@";      //text에 @ 이 없으면 @ 붙여준다.

                for (int i = 0; i < defaultEmailList.Length; i++)
                {
                    string strTemp = text + strEmailPrefix + defaultEmailList[i];
                    if (0 == i)
                    {
                        strAutoKeyWord += strTemp;
                    }
                    else
                    {
                        strAutoKeyWord = strAutoKeyWord + strSeparator + strTemp;
                    }
                }
            }

            return strAutoKeyWord;
        }

        /// <summary>
        /// Plain EndsWith check with logging; the string overload compares using the current
        /// culture.
        /// </summary>
        private static bool IsEndWithString(string strText, string strEnd)
        {
            bool isEnd = false;
            SSOLogger.Info("Text length: " + strText.Length.ToString() + ", End : " + strEnd);
            if (strText.EndsWith(strEnd))
            {
                isEnd = true;
            }
            SSOLogger.End(string.Format("isEnd, {0}", isEnd));
            return isEnd;
        }

        /// <summary>
        /// True when the text ends with a single dot, e.g. "a@b." gives true.
        /// </summary>
        private static bool IsEndWithDot(string text)
        {
            bool isDotEnd = false;
            string strDot = ".";
            if (text.EndsWith(strDot))
            {
                isDotEnd = true;
            }
            SSOLogger.End(string.Format("isDotEnd, {0}", isDotEnd));
            return isDotEnd;
        }

        private static bool IsEndWithDotCntrDomain(string text, string[] arrDotCntrDomains)
        {
            bool isDotCntrDomainEnd = false;
            if (arrDotCntrDomains == null || arrDotCntrDomains.Length == 0)
            {
                return isDotCntrDomainEnd;
            }

            SSOLogger.Info(string.Format("arrDotCntrDomains, {0}", arrDotCntrDomains));

            for (int i = 0; i < arrDotCntrDomains.Length; i++)
            {
                string strDomain = arrDotCntrDomains[i];
                if (text.EndsWith(strDomain))
                {
                    isDotCntrDomainEnd = true;
                    break;
                }
            }

            SSOLogger.End(string.Format("isDotCntrDomainEnd, {0}", isDotCntrDomainEnd));
            return isDotCntrDomainEnd;
        }

        private static string GenerateCntrDomainText(string text, string[] cntrDomains)
        {
            if (cntrDomains == null || cntrDomains.Length == 0)
            {
                return text;
            }

            string strDomainText = string.Empty;
            string strSeparator = GetAutoKeywordSeparator();

            for (int i = 0; i < cntrDomains.Length; i++)
            {
                string strTemp = text + cntrDomains[i];
                if (0 == i)
                {
                    strDomainText += strTemp;
                }
                else
                {
                    strDomainText = strDomainText + strSeparator + strTemp;
                }
            }

            return strDomainText;
        }


        /// <summary>
        /// Prefixes each domain with a dot, e.g. ["com","net"] becomes [".com",".net"]; a null or
        /// empty input returns null.
        /// </summary>
        private static string[] TransferToDotCntrDomains(string[] inputCntrDomains)
        {
            SSOLogger.Start();

            string[] cntrDomains = null;

            if (inputCntrDomains == null || inputCntrDomains.Length == 0)
            {
                return cntrDomains;
            }

            List<string> lstTempDomains = new List<string>();
            for (int i = 0; i < inputCntrDomains.Length; i++)
            {
                string strDomain = ".";
                lstTempDomains.Add(strDomain + inputCntrDomains[i]);
            }
            cntrDomains = lstTempDomains?.ToArray();
            return cntrDomains;
        }

        private static string UpdateAutoKeywordList4CntrDomain(string text, List<string> cntrDomainsList)
        {
            if (string.IsNullOrEmpty(text))
            {
                SSOLogger.Info("Input text is null or empty");
                return string.Empty;
            }

            if (null == cntrDomainsList || cntrDomainsList.Count == 0)
            {
                SSOLogger.Info("cntrDomainsList is null or empty");
                return text;
            }

            string[] cntrDomains = cntrDomainsList.ToArray();

            if (IsEndWithDot(text))
            {
                string strDomainText = GenerateCntrDomainText(text, cntrDomains);
                SSOLogger.Info("strDomainText length : " + strDomainText.Length.ToString());
                return strDomainText;
            }

            string[] temp = TransferToDotCntrDomains(cntrDomains);
            if (null != temp)
            {
                if (IsEndWithDotCntrDomain(text, temp))
                {
                    SSOLogger.Info("End with existed cntr domain");
                    return text;
                }

                string strDotDomainText = GenerateCntrDomainText(text, temp);
                SSOLogger.End("strDotDomainText length : " + strDotDomainText.Length.ToString());
                return strDotDomainText;
            }

            return text;
        }

        /// <summary>
        /// Sends autoword candidates for the current email text in one of three cases: no "@" yet,
        /// text ending in "@", or text past "@", which uses the domain list. Empty text sends the
        /// prefix with an empty autoword list. Send failures are logged and swallowed.
        /// </summary>
        private void SetEmailAutoKeywords(string text)
        {
            SSOLogger.Start();
            string specialExStr = "layouttype=1&ignorecaller=1&autoword=";
            if (!string.IsNullOrEmpty(text))
            {
                if (!text.Contains("@"))
                {
                    specialExStr += UpdateEmailAutoKeyword(text, SSOUtil.RecommendEmailList, false);
                }
                else
                {
                    SSOLogger.Info(string.Format("User Input @ char {0} {1}", text.Length, text.IndexOf("@")));

                    // Text ending in "@" gets the full domain list directly, without another "@".
                    if (IsEndWithString(text, "@"))
                    {
                        specialExStr += UpdateEmailAutoKeyword(text, SSOUtil.RecommendEmailList, true);
                    }
                    else
                    {
                        specialExStr += UpdateAutoKeywordList4CntrDomain(text, SSOUtil.CntrDomainsList);
                    }
                }
            }

            SSOLogger.Info("send specificDataStr to ime data, length : " + specialExStr.Length.ToString());
            try
            {
                inputField.SendSpecificDataToInputPanel(specialExStr);
            }
            catch (Exception ex)
            {
                SSOLogger.Err("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Updates the counter on each edit. Password text is announced by length and gates Return
        /// on the validator. Email text gates Return, refreshes autocomplete and switches the title
        /// prompt. Any exception is logged, not rethrown.
        /// </summary>
        private void InputField_TextChanged(object sender, string text)
        {
            SSOLogger.Start();
            try
            {
                string textInputFile = text;
                // Counter text is "length/limit", e.g. 5 characters with a limit of 20 show
                // "5/20".
                inputCharCount.Text = textInputFile.Length.ToString() + "/" + maxTextLength.ToString();
                if (imeType == ImeType.eImeNormalPwd)
                {
                    // The character count is announced only when text is present, so clearing the
                    // field is not spoken.
                    if (textInputFile.Length > 0)
                    {
                        string TTS_NO = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_17_IME_VG_MIX_CHAR_ENTERED, textInputFile.Length);
                        TtsWrapper.GetInstance().Play(TTS_NO,false,false);
                    }

                    inputField.EnableMetaKeyAtInputPanel(SSOUtil.ValidateQuavilorPassword(textInputFile), InputBox.InputPanelMetaKey.Return);
                }
                else if (imeType == ImeType.eImeNormalEmail)
                {
                    inputField.EnableMetaKeyAtInputPanel(SSOUtil.ValidateEmail(textInputFile), InputBox.InputPanelMetaKey.Return);
                    //이메일 입력 form의 경우 자동 완성 관련 동적 갱신하기
                    SetEmailAutoKeywords(textInputFile);

                    // Non-empty email text shows the valid-address prompt; an empty field shows
                    // the plain enter-address prompt.
                    if (textInputFile.Length > 0)
                    {
                        titleText.Text = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_PLZ_ENTER_VALID_EMAIL_ADDRESS_REQ;

                    }
                    else
                    {
                        titleText.Text = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_ENTER_EMAIL_ADDRESS_REQ;

                    }
                }
            }
            catch (Exception ex)
            {
                SSOLogger.Err(string.Format("{0} + :: {1}", ex.GetType(), ex.Message));
            }
        }

        /// <summary>
        /// Only logs; the limit itself is enforced by MaximumInputtedTextLength set in the
        /// constructor.
        /// </summary>
        private void InputField_MaxLengthReached(object sender, int currentLength)
        {
            SSOLogger.Info(string.Format("Text Length: {0}", currentLength));
        }

        /// <summary>
        /// Empties the field when the panel sends Clear_current_str; other commands are only
        /// logged.
        /// </summary>
        private void InputField_InputPanelSpecificCommandReceived(object sender, string command)
        {
            SSOLogger.Info(command);
            if (command == "Clear_current_str")
            {
                inputField.Text = "";
            }
        }

        /// <summary>
        /// Done keys hide the view and report the text; Cancel and Back hide it and report null;
        /// other keys are ignored. HideView runs before each event is raised.
        /// </summary>
        private void InputField_InputPanelKey(object sender, String keyName)
        {
            SSOLogger.Info("keyName = " + keyName);
            if ((keyName == "Select" || keyName == "Return" || keyName == "KP_Enter"))
            {
                HideView();
                SelectDoneBtnEvent?.Invoke(this, new SelectDoneBtnEventArgs(inputField.Text));
            }
            else if (keyName == "Cancel" || keyName == "XF86Back")
            {
                HideView();
                SelectCancelAndPressReturnKeyEvent?.Invoke(this, new SelectCancelAndPressReturnKeyEventArgs(null));
            }
        }

        /// <summary>
        /// Reopens the panel only when isIMEShow says it is closed, and records the field as last
        /// focused.
        /// </summary>
        private void InputField_OnFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Info("");
            if (false == isIMEShow)
            {
                inputField.ShowInputPanel();
            }
            lastFocusObj = inputField;
        }

        /// <summary>
        /// Focused: the title uses OverFlow5; unfocused: OverFlow1. The title layout is refreshed
        /// either way.
        /// </summary>
        private void InputField_OnFocusChanged(object sender, bool isFocused)
        {
            SSOLogger.Start("[InputField isFocused = ] " + isFocused.ToString());
            if (isFocused)
            {
                if (null != inputField && null != titleText)
                {
                    titleText.OverflowOption = SSOTextOverflow.OverFlow5;
                }
            }
            else
            {
                if (null != inputField && null != titleText)
                {
                    titleText.OverflowOption = SSOTextOverflow.OverFlow1;
                }
            }

            titleText?.UpdateLayout();
        }

        /// <summary>
        /// Up moves focus to the check box when it is visible; returning false leaves the key
        /// unconsumed.
        /// </summary>
        private bool InputField_KeyEvent(object source, View.KeyEventArgs e)
        {
            SSOLogger.Info();
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Up" && checkBoxTile.Visibility)
            {
                FocusManager.Instance.SetCurrentFocusView(checkBoxTile);
            }
            return false;
        }

        /// <summary>
        /// Handles key-down on the root only. Back reopens a closed panel, or else hides the view
        /// and cancels. Return and KP_Enter reopen the panel. The rotate-panel key is swallowed.
        /// Other keys pass through.
        /// </summary>
        private bool OnKeyEvent(object o, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        // With the check box focused, Back is consumed here with no further
                        // action.
                        if (!checkBoxTile.HasFocus())
                        {
                            SSOLogger.Info("current focus is not in checkBox");
                            // ime가 close된다음 EntryView에 focus가 있을때 back key를 누르면 XF86Back event를 받아서 ime call.
                            if (false == isIMEShow)
                            {
                                inputField.ShowInputPanel();
                                return true;
                            }

                            HideView();
                            SelectCancelAndPressReturnKeyEvent?.Invoke(this, new SelectCancelAndPressReturnKeyEventArgs(null));
                        }
                        return true;
                    case "Return":
                    case "KP_Enter":
                    {
                        inputField.ShowInputPanel();
                        return true;
                    }
                    case "XF86KeyRotatePanel":
                    {
                        return true;
                    }
                    default:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Records the check box as last focused and sets ISF_KEY_NOGRAB_BACKKEY to "1" while it
        /// holds focus. It stops speech, then speaks "checkbox, checked or unchecked, show
        /// password" joined by commas.
        /// </summary>
        private void CheckBoxTile_OnFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Info("");
            lastFocusObj = checkBoxTile;
            Interop.CAPI.setenv("ISF_KEY_NOGRAB_BACKKEY", "1", true);
            TtsWrapper.GetInstance().Stop();
            StringBuilder sb = new StringBuilder();
            sb.Append(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CHECKBOX_ACC).Append(',');
            sb.Append(checkBoxTile.Checked ? MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CHECKED : MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_UNCHECKED_KR_UN).Append(',');
            sb.Append(MyAccountTextResources.MyAccountTextResources.Resources.SID_SHOW_PASSWORD);
            TtsWrapper.GetInstance().Play(sb.ToString(),false,false);
        }

        /// <summary>
        /// Restores ISF_KEY_NOGRAB_BACKKEY to "0" and stops any speech when the check box loses
        /// focus.
        /// </summary>
        private void CheckBoxTile_OnFocusLost(object sender, EventArgs e)
        {
            SSOLogger.Info("");
            Interop.CAPI.setenv("ISF_KEY_NOGRAB_BACKKEY", "0", true);
            TtsWrapper.GetInstance().Stop();
        }

        /// <summary>
        /// True when the rectangle's origin is outside 0..1920 by 0..1080; e.g. a Y of -1 or of
        /// 1200 gives true.
        /// </summary>
        private static bool IsPortraitMode(Rectangle rectangle)
        {
            SSOLogger.Start();
            const int heigth = 1080;     // 1920*1080
            const int width = 1920;
            int sipY = rectangle.Y;
            int sipX = rectangle.X;
            return sipY > heigth || 0 > sipY || sipX > width || 0 > sipX;

        }

        //Mouse Event에 action.
        private void CheckBoxActionByMouseClick(object source)
        {
            // Toggles the tile: checked shows the text in Normal mode, unchecked masks it in
            // Password mode. Focus then returns to the input field. Sources other than
            // TextTileSingleLine are ignored.
            SSOLogger.Start();
            TextTileSingleLine tile = source as TextTileSingleLine;
            if (null != tile)
            {
                tile.Checked = !tile.Checked;
                SSOLogger.Info("tile check status : " + tile.Checked.ToString());

                //checkbox 상태에 따른 password 창 변경
                if (tile.Checked)
                {
                    //nomal 표시모드
                    inputField.InputMethodType = InputBox.InputMethodTypes.Normal;
                }
                else
                {
                    //password 표시 모드
                    inputField.InputMethodType = InputBox.InputMethodTypes.Password;
                }
                FocusManager.Instance.SetCurrentFocusView(inputField);
            }
        }

        //Return Key
        private void CheckBoxActionByReturnKey(object source)
        {
            // Same toggle as the mouse path, but it also speaks the new state and leaves focus on
            // the check box.
            SSOLogger.Start();
            StringBuilder sb = new StringBuilder();
            sb.Append(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CHECKBOX_ACC).Append(',');

            TextTileSingleLine tile = source as TextTileSingleLine;
            if (null != tile)
            {
                tile.Checked = !tile.Checked;
                SSOLogger.Info("tile check status : " + tile.Checked.ToString());

                //checkbox 상태에 따른 password 창 변경
                if (tile.Checked)
                {
                    sb.Append(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_CHECKED);
                    //nomal 표시모드
                    inputField.InputMethodType = InputBox.InputMethodTypes.Normal;
                }
                else
                {
                    sb.Append(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_UNCHECKED_KR_UN);
                    //password 표시 모드
                    inputField.InputMethodType = InputBox.InputMethodTypes.Password;
                }
                sb.Append(',');
                sb.Append(MyAccountTextResources.MyAccountTextResources.Resources.SID_SHOW_PASSWORD);
                TtsWrapper.GetInstance().Play(sb.ToString(),false,false);
            }
        }

        /// <summary>
        /// Return-type keys toggle the check box and consume the key. Down, and Left (or Right on
        /// reversed OSD), move focus to the field. Back hides and cancels. Everything returns false
        /// except the toggle.
        /// </summary>
        private bool CheckBoxTile_KeyEvent(object source, View.KeyEventArgs e)
        {
            SSOLogger.Start();
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info(e.Key.KeyPressedName);

                if (ActionHandler.IsClickReturn(e.Key.KeyPressedName))
                {
                    CheckBoxActionByReturnKey(source);
                    return true;
                }

                if (e.Key.KeyPressedName == "Down")
                {
                    FocusManager.Instance.SetCurrentFocusView(inputField);
                }
                else if (e.Key.KeyPressedName == "Left" || (DeviceInfo.IsReverseOSD && e.Key.KeyPressedName == "Right"))
                {
                    FocusManager.Instance.SetCurrentFocusView(inputField);
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    HideView();
                    SelectCancelAndPressReturnKeyEvent?.Invoke(this, new SelectCancelAndPressReturnKeyEventArgs(null));
                }
            }
            return false;
        }

        /// <summary>
        /// Always clears the flag, detaches touch, hides, removes the layer and key handlers and
        /// leaves the default layer. Explicit disposal also clears events, detaches field and check
        /// box handlers and disposes the view tree.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Start();
            IsEntryShow = false;
            TouchEvent -= EntryLayoutTouchEventCB;

            Hide();
            PartialView.RemoveFocusLostEvent(this);

            // Removes the shared static layer that RenderLayouts added to the window.
            Window.Instance.RemoveLayer(full_screen_layer);
            if (type == DisposeTypes.Explicit)
            {
                SSOLogger.Info("remove widget");
                // Event fields are cleared only on explicit disposal; callers that must be
                // notified, like OnAutoHideView, raise events before disposing.
                SelectCancelAndPressReturnKeyEvent = null;
                SelectDoneBtnEvent = null;

                InputPanelShowStateChangeEvent = null;

                if (null != inputField)
                {
                    inputField.HideInputPanel();
                    inputField.InputPanelAreaInfoChanged -= InputField_InputPanelAreaInfoChanged;
                    inputField.InputPanelVisibilityChanged -= InputField_InputPanelVisibilityChanged;
                    inputField.TextChanged -= InputField_TextChanged;
                    inputField.InputPanelSpecificCommandReceived -= InputField_InputPanelSpecificCommandReceived;
                    inputField.MaxLengthReached -= InputField_MaxLengthReached;
                    inputField.InputPanelKey -= InputField_InputPanelKey;
                    inputField.KeyEvent -= InputField_KeyEvent;
                    inputField.FocusGained -= InputField_OnFocusGained;
                    inputField.FocusChanged -= InputField_OnFocusChanged;
                }

                if (null != checkBoxTile)
                {
                    checkBoxTile.KeyEvent -= CheckBoxTile_KeyEvent;
                    checkBoxTile.FocusGained -= CheckBoxTile_OnFocusGained;
                    checkBoxTile.FocusLost -= CheckBoxTile_OnFocusLost;
                    checkBoxTile.RemoveCheckBoxTouchEvent();
                    checkBoxTile.Dispose();
                }

                // Disposes the background tree, including the title, input field and counter.
                entryBgLayout.DisposeAll();
            }

            KeyEvent -= OnKeyEvent;
            AngleChangeEventHandler -= OnAngleChangeEvent;

            Window.Instance.GetDefaultLayer().Remove(this);

            // Base disposal runs last, after all handlers are detached.
            base.Dispose(type);

            SSOLogger.End();
        }
    }
}

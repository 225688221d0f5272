/*
 * Builds a bottom popup with a device-name label, an input field prefilled from
 * VconfTool.GetScreenName(), and Save and Cancel buttons. The base class's overridable hooks
 * CreatePopupComponent and SetFocus build the popup and place its first focus. Button clicks come
 * back through OnButtonEvent, where either button calls Deactivate. The input field is kept
 * disabled, both when it is created and after every focus change.
 */
using MimeVex.Style;
using RendaVan.Common;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Container = Tizen.NUI.Container;
using TFluxComponent = Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace MimeVex.STComponent.Popups
{
    class D2DEditPopup : STPopupBase
    {
        private TFluxComponent.PopupBottom newScenePopup;
        private TFluxComponent.InputFieldWide inputField = null;

        public D2DEditPopup(View currentFocusedView) : base(currentFocusedView)
        {
            Logger.Start();
        }

        protected override void CreatePopupComponent()
        {
            newScenePopup = new TFluxComponent.PopupBottom("P_PopupBasicBottom_01");
            newScenePopup.UnitSize = EditPopup.D2DPopupSize;
            newScenePopup.Name = "Edit Popup";
            newScenePopup.TitleText = Resources.DREAM_SAC_HEADER_EDIT_DEVICE;

            // OnButtonEvent compares against the indices set here: 0 is Save and 1 is Cancel.
            newScenePopup.ButtonCount = 2;
            newScenePopup.SetButtonText(0, Resources.COM_TV_SID_SAVE);
            newScenePopup.SetButtonText(1, Resources.COM_SID_CANCEL_ABBR_6);
            newScenePopup.ButtonEvent += OnButtonEvent;
            newScenePopup.ThemeCustomAreaColorChip = "CC_BG210";

            var layout = CreateLayout(EditPopup.D2DLayoutSize1);
            var textBox = CreateTextBox(Resources.DREAM_SAC_OPT_DEVICE_NAME);
            layout.Add(textBox);
            // The field is built only when none exists, so a repeated call reuses the same
            // instance and its single FocusChanged subscription.
            if (inputField == null)
                CreateInputField();

            layout.Add(inputField);
            newScenePopup.AddToCustom(layout);


            // The custom area is filled before the popup goes into the base class's popupLayout,
            // so UpdateLayout recomputes sizes with every child already present.
            popupLayout.Add(newScenePopup);
            popupLayout.UpdateLayout();
        }

        private void OnButtonEvent(object sender, TFluxComponent.PopupBase.ButtonEventArgs e)
        {
            // Only Clicked events act, and only for index 0 or 1; any other event type or index is
            // ignored.
            if (e.EventType == TFluxComponent.PopupBase.EventTypes.Clicked)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");
                if (e.ButtonIndex == 0)
                {
                    Logger.Info($"Save And Deactive! Close this popup");
                    Deactivate();
                }
                else if (e.ButtonIndex == 1)
                {
                    Logger.Info($"Cancel And Deactive! Close this popup");
                    Deactivate();
                }
            }
        }

        private TFluxComponent.TextBox CreateTextBox(string cardText)
        {
            var textBoxSingleLine = new TFluxComponent.TextBox("C_TextBoxSingleLine_01")
            {
                Text = cardText,
                UnitSize = EditPopup.TextboxSize,
                TextWeight = StyleTextWeights.QUAVILORONEUI_600,
                PointSize = TFluxComponent.Constant.T28,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = TFluxComponent.TextBox.Overflow.Marquee,
            };
            textBoxSingleLine.ThemeColor["TextColor"].ColorChip = "CC_Basic190";
            return textBoxSingleLine;
        }

        private TFluxComponent.Layout CreateLayout(UnitSize unitSize)
        {
            var layout = new TFluxComponent.Layout(TFluxComponent.LayoutTypes.BoxLayout)
            {
                UnitSize = unitSize,
            };

            layout.LayoutParam.HeightResizePolicy = TFluxComponent.ResizePolicyTypes.UseNaturalSize;
            layout.LayoutParam.WidthResizePolicy = TFluxComponent.ResizePolicyTypes.UseNaturalSize;
            layout.LayoutParam.Align = TFluxComponent.Aligns.Center;
            // Natural-size policies let the box size itself to its children, and a zero gap leaves
            // no space between the label and the input field.
            layout.LayoutParam.ItemGap = 0;

            return layout;
        }

        private void CreateInputField()
        {
            inputField = new TFluxComponent.InputFieldWide("C_InputFieldW_01")
            {
                Name = "InputField",
                UnitSize = EditPopup.InputfieldSize,
                Text = VconfTool.GetScreenName(),
                HintText = VconfTool.GetScreenName(),
                MaximumInputtedTextLength = 30,
                Disabled = true
            };

            inputField.FocusChanged += InputFieldFocusChanged;
            // The entry limit of 30 sent to the input panel matches MaximumInputtedTextLength
            // above.
            inputField.SendSpecificDataToInputPanel("layouttype=1&entrylimit=30");
            inputField.UpdateLayout();
        }

        private void InputFieldFocusChanged(object sender, bool isFocused)
        {
            Logger.Info("TV.FLUX.Example", "InputPanel focus changed, isFocused = " + isFocused);
            // Disabled is set back to true on every focus change, whether focus was gained or
            // lost, so the field stays disabled.
            inputField.Disabled = true;
        }

        protected override void SetFocus()
        {
            Logger.Start();
            // newScenePopup is assigned only in CreatePopupComponent, so this relies on that
            // method having run first. Index 0 puts the first focus on Save.
            newScenePopup.FocusedButtonIndex = 0;
        }
    }
}

/*
 * Shows a bottom confirmation popup with an image, a subtitle, a description and two buttons,
 * filled from a TurnOffArtEffectPopupData. Show must run its steps in order: it stores the data
 * and reply callback, builds the shared root layout, dim layer and timeout timer, then the popup,
 * then the custom area, and finally registers with BPI. Selecting a button replies through the
 * callback and hides. The Back key, a tap on the dim area or 60 seconds without input hide the
 * popup without replying. Hide disposes everything, clears the stored state and lets the base
 * class stop the timer.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    /// <summary>
    /// TurnOffArtEffectPopup
    /// </summary>
    internal class TurnOffArtEffectPopup : WidgetBase, ExternalWidget
    {
        /// <summary>
        /// Popup size in layout units. The same two values are used both for the initial size and
        /// for the clamp applied in CreatePopup.
        /// </summary>
        private readonly int PopupWidth = 134;          //304dp
        private readonly int PopupHeight = 93;          //211dp
        /// <summary>
        /// Set by Show and cleared by Hide, so it is only valid while the popup is shown.
        /// </summary>
        private TurnOffArtEffectPopupData data;         //Data struct for popup
        /// <summary>
        /// Echoed back as "callbackId" in the button reply so the caller can match the reply to its
        /// request.
        /// </summary>
        private string cbId;                            //Data struct for callback
        private ServiceManager.ReplyCallback cb;        //Data struct for callback

        //Content Components
        private Layout layout_1_2_3;                    //LayoutParam.Align = Center
        private Layout layout_1_2_3_1;                  //LayoutParam.Align = Bottom
        private ImageTileBasic imageTile;
        private Layout layout_1_2_3_2;                  //LayoutParam.Align = Center
        private TextBox subTitleTextBox;
        private TextBox descriptionTextBox;

        public TurnOffArtEffectPopup()
        {
        }

        /// <summary>
        /// GetInstance for popup page
        /// </summary>
        /// <returns></returns>
        public static TurnOffArtEffectPopup GetInstance()
        {
            // Returns a new instance on every call, not a shared one.
            return new TurnOffArtEffectPopup();
        }

        private void CreatePopup()
        {
            if (popup == null)
            {
                // Button 0 is turn off and button 1 is cancel. BPIShow later focuses index
                // ButtonCount - 1 = 1, so Cancel has focus first.
                popup = new PopupBottom("P_PopupBasicBottom_01")
                {
                    UnitSize = new UnitSize(PopupWidth, PopupHeight),
                    TitleText = data.PopupTitle,
                    ButtonCount = 2,
                    ThemeCustomAreaColorChip = "CC_BG200",
                };
                popup.SetButtonText(0, data.TurnOffButton);
                popup.SetButtonText(1, data.CancelButton);
                popup.ButtonEvent += PopupButtonEventHandler;
                popup.KeyEvent += PopupKeyEventHandler;
                // The popup is only attached to the screen through dimView, so
                // CreateCommonUIElements must run before this.
                dimView?.Add(popup);
            }

            //reset to target size
            if (popup.GetElement("RootLayout") is Layout rootLayout)
            {
                // This rootLayout is the popup's own element found by name, not the inherited
                // field. Setting the minimum and maximum to the same 134x93 stops it from resizing
                // to fit its content.
                rootLayout.UnitSizeWidth = PopupWidth;
                rootLayout.UnitSizeHeight = PopupHeight;
                rootLayout.MinimumUnitSize = new UnitSize(PopupWidth, PopupHeight);
                rootLayout.MaximumUnitSize = new UnitSize(PopupWidth, PopupHeight);
            }

        }

        /// <summary>
        ///  Create UI for custom area
        /// </summary>
        /// 
        public void CreateCustomArea()
        {
            // LayoutType = Default
            if (layout_1_2_3 == null)
            {
                // The 56-unit height fits both children: 31 for the image row plus 23 for the text
                // block plus a gap of 2.
                layout_1_2_3 = new Layout(LayoutTypes.None)
                {
                    UnitSize = new UnitSize(122, 56),
                    ThemeBackgroundColorChip = "CC_BG210",
                };
                layout_1_2_3.LayoutParam.ItemGap = 2;
                layout_1_2_3.LayoutParam.Align = Aligns.Center;
                // This needs popup to be set, so CreatePopup must run first.
                popup.AddToCustom(layout_1_2_3);

                // LayoutType = Default
                layout_1_2_3_1 = new Layout(LayoutTypes.None)
                {
                    UnitSize = new UnitSize(122, 31),
                };
                layout_1_2_3_1.LayoutParam.Align = Aligns.Bottom;
                layout_1_2_3.Add(layout_1_2_3_1);

                // LayoutType = Default
                imageTile = new ImageTileBasic("C_ImageTileBasic_01")
                {
                    UnitSize = new UnitSize(48, 27),
                    MainImageResourceURL = data.PopupImageUrl,
                };
                layout_1_2_3_1.Add(imageTile);

                // LayoutType = Default
                layout_1_2_3_2 = new Layout(LayoutTypes.None)
                {
                    UnitSize = new UnitSize(122, 23),
                };
                // The text block stacks a 5-unit subtitle and a 15-unit description with a 1-unit
                // gap, using 21 of its 23 units.
                layout_1_2_3_2.LayoutParam.ItemGap = 1;
                layout_1_2_3_2.LayoutParam.Align = Aligns.Center;
                layout_1_2_3.Add(layout_1_2_3_2);

                // LayoutType = Default
                subTitleTextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(110, 5),
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_700",
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    Text = data.PopupSubtitle,
                };
                subTitleTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
                layout_1_2_3_2.Add(subTitleTextBox);

                // LayoutType = Default
                descriptionTextBox = new TextBox("C_TextBoxMultiLine_01")
                {
                    UnitSize = new UnitSize(110, 15),
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_400",
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Top,
                    Text = data.PopupDescription,
                };
                descriptionTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                layout_1_2_3_2.Add(descriptionTextBox);
            }

        }

        /// <summary>
        /// Function to show the popup
        /// </summary>
        /// <param name="popupData">popup data struct</param>
        /// <param name="callback">callback sent by CoBA Application</param>
        /// <param name="callbackId">callback Id sent by CoBA Application</param>
        public void Show(TurnOffArtEffectPopupData popupData, ServiceManager.ReplyCallback callback, string callbackId)
        {
            data = popupData;
            cb = callback;
            cbId = callbackId;

            CreateCommonUIElements();

            CreateCommonUIElements();
            CreatePopup();
            CreateCustomArea();

            // This runs last so the gesture detector can attach to the finished popup and dimView.
            BPIShow(this);
        }

        /// <summary>
        /// Function to hide the popup.
        /// </summary>
        public override void Hide()
        {
            // Children are disposed before the layouts that hold them, and the popup before
            // dimView and rootLayout. Each field is passed by ref so the helper can clear it.
            EraseUtil.DisposeAndEraseComponent(ref imageTile);
            EraseUtil.DisposeAndEraseComponent(ref subTitleTextBox);
            EraseUtil.DisposeAndEraseComponent(ref descriptionTextBox);
            EraseUtil.DisposeAndEraseLayout(ref layout_1_2_3_2);
            EraseUtil.DisposeAndEraseLayout(ref layout_1_2_3_1);
            EraseUtil.DisposeAndEraseLayout(ref layout_1_2_3);

            EraseUtil.DisposeAndEraseComponent(ref popup);
            EraseUtil.DisposeAndEraseLayout(ref dimView);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);

            BPIHide(this);
            // Clearing the callback means a late button event cannot send a second reply.
            cb = null;
            cbId = null;
            data = null;

            // The base class disposes the gesture detector and queues the timer shutdown.
            base.Hide();
        }

        /// <summary>
        /// Function OnHide defined in interface ExternalWidget.
        /// </summary>
        public void OnHide()
        {
            // Runs when the host asks the widget to close and takes the same path as a local hide.
            FSLogger.ErrorC("");
            
            Hide();
        }

        /// <summary>
        /// Function OnShow defined in interface ExternalWidget.
        /// </summary>
        public void OnShow()
        {
        }

        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            // Only Selected events reply. Other button event types are ignored.
            if (e.EventType == PopupBase.EventTypes.Selected)
            {
                string clickedBtnName = "cancel";

                // Index 0 maps to "turn_off". Any other index, including 1, keeps "cancel".
                if (e.ButtonIndex == 0)
                {                   
                    clickedBtnName = "turn_off";
                }

                // The reply goes out before Hide because Hide sets cb and cbId to null.
                cb?.Invoke(new global::System.Collections.Generic.Dictionary<string, string>() { { "KeepCB", "true" }, { "callbackId", cbId }, { "event_type", "button_click" }, { "button_name", clickedBtnName } });
                Hide();
            }
        }

        private bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            FSLogger.ErrorC("");
            // Returning false leaves the key event unconsumed.
            if (e.Key == null)
            {
                FSLogger.ErrorC(" key is null ");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.ErrorC("%s1 is pressed", s1: e.Key.KeyPressedName);
                // Only a Back key press closes the popup and consumes the event. Key releases and
                // all other keys fall through to false.
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Hide();
                    return true;
                }
            }
            return false;
        }
    }
}

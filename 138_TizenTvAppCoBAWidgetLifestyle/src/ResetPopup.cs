/*
 * Shows a reset popup with two side-by-side areas, light-warp on the left and my-album on the
 * right, each with a title, a description and reset buttons. It also reports which of those
 * buttons the user pressed to a reply callback. Show stores the popup data, callback and callback
 * id, then builds the base UI, the popup shell and the custom area in that order, and registers
 * the widget through BPIShow. A Return key press on an area button sends a button_click dictionary
 * to the callback, and an enabled button also closes the popup. Hide disposes every view from the
 * leaves up to the root, unregisters through BPIHide and clears the stored state. The cancel
 * button, the Back key and OnHide also lead to Hide.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    /// <summary>
    /// A widget whose custom-area controls live in instance fields, so one instance can track only
    /// one popup at a time.
    /// </summary>
    internal class ResetPopup : WidgetBase, ExternalWidget
    {
        /// <summary>
        /// Popup size in UnitSize units, passed to the PopupBottom in CreatePopup.
        /// </summary>
        private readonly int PopupWidth = 161;
        private readonly int PopupHeight = 97;
        /// <summary>
        /// NormalOpacity marks an enabled area button and DimmedOpacity a disabled one; a dimmed
        /// button still receives keys and still reports presses.
        /// </summary>
        private readonly float NormalOpacity = 1.0f;
        private readonly float DimmedOpacity = 0.4f;

        /// <summary>
        /// Set by Show and read by CreatePopup, CreateCustomArea and the key handler; Hide sets it
        /// back to null.
        /// </summary>
        private ResetPopupData data;
        /// <summary>
        /// cbId is echoed back as "callbackId" in every reply so the receiver can match it to its
        /// registration.
        /// </summary>
        private string cbId = null;
        private ServiceManager.ReplyCallback cb = null;

        /// <summary>
        /// layout_1_2_3 is the outer box; layout_1_2_3_1 and layout_1_2_3_2 are its left and right
        /// columns, and the deeper fields are the text and button groups inside them.
        /// </summary>
        private Layout layout_1_2_3 = null;
        private Layout layout_1_2_3_1 = null;
        private Layout layout_1_2_3_2 = null;
        private Layout layout_1_2_3_1_1 = null;
        private Layout layout_1_2_3_1_2 = null;
        private Layout layout_1_2_3_2_1 = null;
        private TextBox lightwarpTitle = null;
        private TextBox lightwarpDesc = null;
        private TextBox myAlbumTitle = null;
        private TextBox myAlbumDesc = null;
        private ButtonBasicText lightwarpResetButton = null;
        private ButtonBasicText lightwarpDeleteEachButton = null;
        private ButtonBasicText myAlbumResetButton = null;

        /// <summary>
        /// Each call returns a new instance, so callers share no popup state through this method.
        /// </summary>
        public static ResetPopup GetInstance()
        {
            return new ResetPopup();
        }
        public void CreatePopup()
        {
            // The popup is built only while the field is null, so a second call before Hide keeps
            // the existing popup and its old title.
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupLargeBottom_01");
                popup.UnitSize = new UnitSize(PopupWidth, PopupHeight);
                popup.TitleText = data.PopupTitle;
                // The single button at index 0 is the cancel button, handled by
                // PopupButtonEventHandler.
                popup.ButtonCount = 1;
                popup.SetButtonText(0, data.PopupButtonCancel);
                popup.ButtonEvent += PopupButtonEventHandler;
                popup.KeyEvent += PopupKeyEventHandler;
                popup.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                popup.ThemeCustomAreaColorChip = "CC_BG200";
                // If dimView is null, the popup is created but never attached to a parent.
                dimView?.Add(popup);
            }
        }

        public void CreateCustomArea()
        {
            // This needs popup to exist already, because the box is added through
            // popup.AddToCustom.
            if (layout_1_2_3 == null)
            {
                // Width check: two 73-wide columns plus an item gap of 3 give 73 + 3 + 73 = 149.
                layout_1_2_3 = new Layout(LayoutTypes.LayoutBox);
                layout_1_2_3.UnitSize = new UnitSize(149, 61);
                layout_1_2_3.LayoutParam.ItemGap = 3;
                popup.AddToCustom(layout_1_2_3);

                // Left column contents: the 30-high text group, a gap of 1 and the 20-high button
                // group give 51 of the 61 units.
                layout_1_2_3_1 = new Layout(LayoutTypes.LayoutLinear);
                layout_1_2_3_1.UnitSize = new UnitSize(73, 61);
                layout_1_2_3_1.LayoutParam.ItemGap = 1;
                layout_1_2_3_1.LayoutParam.Align = Aligns.Bottom;
                layout_1_2_3_1.ThemeBackgroundColorChip = "CC_Basic110";
                layout_1_2_3.Add(layout_1_2_3_1);

                layout_1_2_3_1_1 = new Layout(LayoutTypes.LayoutLinear);
                layout_1_2_3_1_1.UnitSize = new UnitSize(59, 30);
                layout_1_2_3_1_1.LayoutParam.ItemGap = 0;
                layout_1_2_3_1.Add(layout_1_2_3_1_1);

                // Title (6) and description (24) with a gap of 0 exactly fill the 30-high text
                // group.
                lightwarpTitle = new TextBox("C_TextBoxSingleLine_01");
                lightwarpTitle.UnitSize = new UnitSize(59, 6);
                lightwarpTitle.PointSize = Constant.T28;
                lightwarpTitle.TextWeight = "QuavilorOneUI_500";
                lightwarpTitle.HorizontalAlign = NUI.HorizontalAlignment.Begin;
                lightwarpTitle.VerticalAlign = NUI.VerticalAlignment.Top;
                lightwarpTitle.Text = data.LightWarpAreaTitle;
                lightwarpTitle.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
                layout_1_2_3_1_1.Add(lightwarpTitle);

                lightwarpDesc = new TextBox("C_TextBoxMultiLine_01");
                lightwarpDesc.UnitSize = new UnitSize(59, 24);
                lightwarpDesc.PointSize = Constant.T28;
                lightwarpDesc.TextWeight = "QuavilorOneUI_300";
                lightwarpDesc.HorizontalAlign = NUI.HorizontalAlignment.Begin;
                lightwarpDesc.VerticalAlign = NUI.VerticalAlignment.Top;
                lightwarpDesc.Text = data.LightWarpAreaDescription;
                lightwarpDesc.ThemeColor["TextColor"].ColorPreset = "CP_Info190";
                layout_1_2_3_1_1.Add(lightwarpDesc);

                // Two 9-high buttons with a gap of 2 fill this group: 9 + 2 + 9 = 20.
                layout_1_2_3_1_2 = new Layout(LayoutTypes.LayoutLinear);
                layout_1_2_3_1_2.UnitSize = new UnitSize(59, 20);
                layout_1_2_3_1_2.LayoutParam.ItemGap = 2;
                layout_1_2_3_1.Add(layout_1_2_3_1_2);

                lightwarpResetButton = new ButtonBasicText("C_ButtonBasicText_01", null);
                lightwarpResetButton.UnitSize = new UnitSize(59, 9);
                lightwarpResetButton.Text = data.LightWarpAreaButtonReset;
                // For example, with LightWarpAreaButtonResetEnable false, the button is drawn at
                // 0.4 opacity.
                lightwarpResetButton.Opacity = data.LightWarpAreaButtonResetEnable ? NormalOpacity : DimmedOpacity;
                lightwarpResetButton.KeyEvent += CustomAreaButtonKeyEvent;
                layout_1_2_3_1_2.Add(lightwarpResetButton);

                lightwarpDeleteEachButton = new ButtonBasicText("C_ButtonBasicText_01", null);
                lightwarpDeleteEachButton.UnitSize = new UnitSize(59, 9);
                lightwarpDeleteEachButton.Text = data.LightWarpAreaButtonDeleteEach;
                lightwarpDeleteEachButton.Opacity = data.LightWarpAreaButtonDeleteEachEnable ? NormalOpacity : DimmedOpacity;
                lightwarpDeleteEachButton.KeyEvent += CustomAreaButtonKeyEvent;
                layout_1_2_3_1_2.Add(lightwarpDeleteEachButton);

                // Right column contents: the 36-high text group, a gap of 6 and one 9-high button
                // give 51 of the 61 units.
                layout_1_2_3_2 = new Layout(LayoutTypes.LayoutLinear);
                layout_1_2_3_2.UnitSize = new UnitSize(73, 61);
                layout_1_2_3_2.LayoutParam.ItemGap = 6;
                layout_1_2_3_2.LayoutParam.Align = Aligns.Bottom;
                layout_1_2_3_2.ThemeBackgroundColorChip = "CC_Basic110";
                layout_1_2_3.Add(layout_1_2_3_2);

                layout_1_2_3_2_1 = new Layout(LayoutTypes.LayoutLinear);
                layout_1_2_3_2_1.UnitSize = new UnitSize(59, 36);
                layout_1_2_3_2_1.LayoutParam.ItemGap = 0;
                layout_1_2_3_2.Add(layout_1_2_3_2_1);

                // Title (6) and description (30) with a gap of 0 fill the 36-high text group.
                myAlbumTitle = new TextBox("C_TextBoxSingleLine_01");
                myAlbumTitle.UnitSize = new UnitSize(59, 6);
                myAlbumTitle.PointSize = Constant.T28;
                myAlbumTitle.TextWeight = "QuavilorOneUI_500";
                myAlbumTitle.HorizontalAlign = NUI.HorizontalAlignment.Begin;
                myAlbumTitle.VerticalAlign = NUI.VerticalAlignment.Top;
                myAlbumTitle.Text = data.MyAlbumAreaTitle;
                myAlbumTitle.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
                layout_1_2_3_2_1.Add(myAlbumTitle);

                myAlbumDesc = new TextBox("C_TextBoxMultiLine_01");
                myAlbumDesc.UnitSize = new UnitSize(59, 30);
                myAlbumDesc.PointSize = Constant.T28;
                myAlbumDesc.TextWeight = "QuavilorOneUI_300";
                myAlbumDesc.HorizontalAlign = NUI.HorizontalAlignment.Begin;
                myAlbumDesc.VerticalAlign = NUI.VerticalAlignment.Top;
                myAlbumDesc.Text = data.MyAlbumAreaDescription;
                myAlbumDesc.ThemeColor["TextColor"].ColorPreset = "CP_Info190";
                layout_1_2_3_2_1.Add(myAlbumDesc);

                myAlbumResetButton = new ButtonBasicText("C_ButtonBasicText_01", null);
                myAlbumResetButton.UnitSize = new UnitSize(59, 9);
                myAlbumResetButton.Text = data.MyAlbumAreaButtonReset;
                myAlbumResetButton.Opacity = data.MyAlbumAreaButtonResetEnable ? NormalOpacity : DimmedOpacity;
                myAlbumResetButton.KeyEvent += CustomAreaButtonKeyEvent;
                layout_1_2_3_2.Add(myAlbumResetButton);
            }
        }

        /// <summary>
        /// Shared key handler for all three area buttons; it tells them apart by comparing source
        /// against the button fields.
        /// </summary>
        private bool CustomAreaButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            // A missing event or key is left unconsumed by returning false.
            if (e == null || e.Key == null)
            {
                return false;
            }
            // Only a key-down of Return acts; key-up and every other key fall through to return
            // false.
            if (e.Key.State == Tizen.NUI.Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                string btnName = string.Empty;
                string btnEnable = string.Empty;
                // If source matches none of the fields, btnName and btnEnable stay empty, the
                // callback still gets empty strings, and the popup stays open.
                if (source as ButtonBasicText == lightwarpResetButton)
                {
                    btnName = "lightwarp_reset";
                    btnEnable = data.LightWarpAreaButtonResetEnable ? "true" : "false";
                }
                else if (source as ButtonBasicText == lightwarpDeleteEachButton)
                {
                    btnName = "lightwarp_delete_each";
                    btnEnable = data.LightWarpAreaButtonDeleteEachEnable ? "true" : "false";
                }
                else if (source as ButtonBasicText == myAlbumResetButton)
                {
                    btnName = "my_album_reset";
                    btnEnable = data.MyAlbumAreaButtonResetEnable ? "true" : "false";
                }
                // The reply is sent whether or not the button is enabled; button_enable carries
                // "true" or "false" so the receiver can decide.
                cb?.Invoke(
                    new Dictionary<string, string>()
                    {
                        { "KeepCB", "true" }, // to make this callback to be kept until Unregister
                        { "callbackId", cbId },
                        { "event_type", "button_click" },
                        { "button_name", btnName },
                        { "button_enable", btnEnable }
                    });

                // Only an enabled button closes the popup; pressing a dimmed one reports the click
                // and leaves the popup shown.
                if (btnEnable == "true")
                {
                    Hide();
                }
                // Returning true consumes the Return press so no other handler acts on it.
                return true;
            }
            return false;
        }

        /// <summary>
        /// The data is stored before any view is built, because CreatePopup and CreateCustomArea
        /// read it directly; a null popupData makes them throw. CreateCustomArea must follow
        /// CreatePopup because it adds into popup.
        /// </summary>
        public void Show(ResetPopupData popupData, ServiceManager.ReplyCallback callback, string callbackId)
        {
            data = popupData;
            cb = callback;
            cbId = callbackId;
            CreateCommonUIElements();
            CreatePopup();
            CreateCustomArea();
            BPIShow(this);
        }

        /// <summary>
        /// Children are disposed before their containers: buttons and text, then their groups, then
        /// the columns, the box, the popup, dimView and rootLayout. Clearing cb, cbId and data
        /// afterwards stops any later key press from replying with a stale callback.
        /// </summary>
        public override void Hide()
        {
            EraseUtil.DisposeAndEraseComponent(ref lightwarpResetButton);
            EraseUtil.DisposeAndEraseComponent(ref lightwarpDeleteEachButton);
            EraseUtil.DisposeAndEraseComponent(ref lightwarpDesc);
            EraseUtil.DisposeAndEraseComponent(ref lightwarpTitle);
            EraseUtil.DisposeAndEraseLayout(ref layout_1_2_3_1_2);
            EraseUtil.DisposeAndEraseLayout(ref layout_1_2_3_1_1);
            EraseUtil.DisposeAndEraseLayout(ref layout_1_2_3_1);
            EraseUtil.DisposeAndEraseComponent(ref myAlbumResetButton);
            EraseUtil.DisposeAndEraseComponent(ref myAlbumDesc);
            EraseUtil.DisposeAndEraseComponent(ref myAlbumTitle);
            EraseUtil.DisposeAndEraseLayout(ref layout_1_2_3_2_1);
            EraseUtil.DisposeAndEraseLayout(ref layout_1_2_3_2);
            EraseUtil.DisposeAndEraseLayout(ref layout_1_2_3);
            EraseUtil.DisposeAndEraseComponent(ref popup);
            EraseUtil.DisposeAndEraseLayout(ref dimView);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
            BPIHide(this);
            cb = null;
            cbId = null;
            data = null;
            base.Hide();
        }

        /// <summary>
        /// Entry point for the ExternalWidget side to close the popup; it logs at error level and
        /// runs the full Hide teardown.
        /// </summary>
        public void OnHide()
        {
            FSLogger.Error("OnHide");
            Hide();
        }

        /// <summary>
        /// Intentionally empty: all showing is driven by Show.
        /// </summary>
        public void OnShow()
        {
        }

        /// <summary>
        /// Only a PopupButtonPress on the cancel button closes the popup; other event types are
        /// ignored.
        /// </summary>
        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType == PopupBase.EventTypes.PopupButtonPress)
            {
                FSLogger.Error("Cancel PRESS");
                Hide();
            }
        }

        /// <summary>
        /// Handles keys on the popup itself; only a key-down of XF86Back is consumed, and it closes
        /// the popup.
        /// </summary>
        private bool PopupKeyEventHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            FSLogger.Error("");
            // A null key is logged and left unconsumed.
            if (e.Key == null)
            {
                FSLogger.Error(" key is null ");
                return false;
            }

            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.Error("%s1 is pressed", e.Key.KeyPressedName);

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

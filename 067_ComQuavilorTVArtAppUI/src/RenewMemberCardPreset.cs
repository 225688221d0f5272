/*
 * Builds the layout of a membership renewal card. A vertical content area holds the membership
 * name above a price block, and a multi-line terms box sits as the content area's sibling.
 * Elements are added under hierarchical keys, where each child's key extends its parent's. Boxes
 * that show values also get a name as a third argument.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.Constants;
using Tizen.NUI.BaseComponents;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Network.WiFi;
using Tizen.TV.Network.TVConnection;
using static Tizen.TV.FLUX.Component.Constant;
using Tizen.Applications;
using Tizen.Applications.Notification;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Multimedia.Aifw.Core;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Application.Window;
using Tizen.TV.Application.Utility;
using Tizen.TV.System.PAM;
using Tizen.TV.System.DeviceTracker;
using Tizen.Multimedia;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.Settings;
using Tizen.TV.Application;
using Tizen.TV.Multimedia.MediaPlayer;
using Tizen.TV.Service.UtteranceRecommender;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class RenewMemberCardPreset : MembershipCardPresetBase
    {
        public RenewMemberCardPreset()
        {
            ////[Layout ContentArea]
            Layout vContentArea = new Layout(LayoutTypes.LayoutVertical);
            // A height of 21 fits the children with the 1-unit gap: name 5 + gap 1 + price 15 =
            // 21.
            vContentArea.UnitSize = new UnitSize(59, 21);
            vContentArea.LayoutParam.Align = Aligns.Middle;
            vContentArea.LayoutParam.ItemGap = 1;
            AddToElementTree("1-2-1", vContentArea);

            {
                ////[TextBoxSingleLine MemberShipName]
                TextBox tbMemberShipName = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", T24, "QuavilorOneUI_700", VerticalAlignment.Center, HorizontalAlignment.Center);
                tbMemberShipName.UnitSizeHeight = 5;
                tbMemberShipName.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                // The key "1-2-1-1" makes this the first child of the content area at "1-2-1".
                AddToElementTree("1-2-1-1", tbMemberShipName, "ArtMembershipTitle");
            } // [End] TextBoxSingleLine MemberShipName



            {
                ////[Layout Price]
                Layout hPrice = new Layout(LayoutTypes.LayoutVertical);
                // The block stacks vertically despite its name; its 15 units hold the display
                // price at 11 and the original price at 4, with no gap.
                hPrice.UnitSizeHeight = 15;
                hPrice.LayoutParam.Align = Aligns.Middle;
                hPrice.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                hPrice.LayoutParam.ItemGap = 0;
                AddToElementTree("1-2-1-2", hPrice);

                {
                    //// DiplayPrice
                    TextBox tbDisplayPrice = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", T64, "QuavilorOneUI_700", VerticalAlignment.Center, HorizontalAlignment.Center);
                    tbDisplayPrice.UnitSizeHeight = 11;
                    tbDisplayPrice.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    AddToElementTree("1-2-1-2-1", tbDisplayPrice, "ArtMembershipDisplayPrice");
                } // [End] Diplay Price

                {
                    ////[TextBoxSingleLine OriginalPrice]
                    TextBox tbOriginalPrice = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", T20, "QuavilorOneUI_600", VerticalAlignment.Center, HorizontalAlignment.Center, TextOverflow.NONE);
                    // The 4 by 4 box is smaller than its text may need. Overflow is set to show,
                    // and the box is created with TextOverflow.NONE, so text beyond the box is
                    // drawn rather than cut.
                    tbOriginalPrice.UnitSize = new UnitSize(4, 4);
                    tbOriginalPrice.OverflowOption = TextOverflowOption.Show;
                    // A red plane color and 2 units of start and end padding set the original
                    // price apart from the display price.
                    tbOriginalPrice.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Red";
                    tbOriginalPrice.UnitPadding = new Extents((ushort)2, (ushort)2, (ushort)0, (ushort)0);
                    AddToElementTree("1-2-1-2-2", tbOriginalPrice, "ArtMembershipOriginalPrice");
                } // [End] TextBox OriginalPrice
            } // [End] Layout Price

            {
                ////[TextBox ampMemberterms]
                TextBox tbAmpMemberterms = CreateTextBox("C_TextBoxMultiLine_01", "CC_Basic1100", T20, "QuavilorOneUI_400", VerticalAlignment.Center, HorizontalAlignment.Center);
                // Matches the content area's 59-unit width.
                tbAmpMemberterms.UnitSize = new UnitSize(59, 16);
                AddToElementTree("1-2-2", tbAmpMemberterms, "ArtMembershipText");
            } // [End] TextBox ampMemberterms
        }
    }
}

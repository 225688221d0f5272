/*
 * Shows a popup confirming that a product is registered. It displays the serial number, the
 * account ID and a description of where to check or remove the registration. Create builds a fixed
 * layout tree: an outer layout holding a serial-number block with a background image and two
 * labels, the account ID text box, and a shaded description block with a padded inner layout. It
 * then creates a PopupView with a single close button and calls StartFirstEnteredTTS, which reads
 * the same values aloud. The description is built inside Create, so the announcement depends on
 * Create having run first.
 */
using CSAccount.Common_Util;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using MyAccountTextResources;

namespace CSAccount.TVRegister
{
#pragma warning disable CS0618 // Type or member is obsolete
#pragma warning disable CS0612 // Type or member is obsolete
    /// <summary>
    /// Each instance keeps the account ID and serial number given to its constructor. Only
    /// description changes, and only inside Create.
    /// </summary>
    internal class TVRegisteredPopup
    {
        private readonly string serialNumber = string.Empty;
        private readonly string accountId = string.Empty;
        private string description = string.Empty;
        /// <summary>
        /// This prefix goes before the description text. It is the same character sequence that
        /// RegistrationReadMorePopup passes to GetReadMoreText.
        /// </summary>
        private readonly string INDICATOR = "\uF003 ";

        public TVRegisteredPopup(string id, string sn)
        {
            accountId = id;
            serialNumber = sn;
        }

        public void Create()
        {
            SSOLogger.Start();
            // Starting again from INDICATOR resets the description, so a second call to Create
            // does not append another copy of the formatted text.
            description = INDICATOR;
            description += string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_CAOCT_CHECK_REMOVE_REGISTRATION_INFORMATION_PRODUCT, "account.vendor.example");
            SSOLogger.Info(serialNumber);

            var layout1_2_3 = new SSOLayout(SSOLayoutTypes.LAYOUT1, SSOResizePolicy.KEEP_SIZE, SSOResizePolicy.KEEP_SIZE, SSOAlignType.TOPCENTER, 2)
            {
                Name = "layout1_2_3",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                WidgetSize = new WidgetSize(149, 63)
            };

            // This is the serial-number block. It fills its parent and shows an image from the SSO
            // resources behind the two labels added below.
            var layout1_2_3_1 = new SSOLayout(SSOLayoutTypes.LAYOUT1, SSOResizePolicy.FILL_TO_PARENT, SSOResizePolicy.FILL_TO_PARENT, SSOAlignType.TOPCENTER, 1)
            {
                Name = "layout1_2_3_1",
                Focusable = false,
                BackgroundImage = SSOUtil.GetImageUrlInSSOResource("account_signin.json"),
                WidgetSize = new WidgetSize(73, 32)
            };

            layout1_2_3_1["Label1"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                WidgetSize = new WidgetSize(70, 9),
                Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CANOV_S_N,
                TextColorChip = OSDDefines.BASIC1100,
                PointSize = 24,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Bottom,
                OverflowOption = SSOTextOverflow.Ellipsis
            };

            // The three leading spaces exist only in the displayed text. The TTS string uses
            // serialNumber without them.
            layout1_2_3_1["Label2"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                WidgetSize = new WidgetSize(72, 11),
                Text = "   " + serialNumber,
                TextColorChip = OSDDefines.BASIC1100,
                PointSize = 32,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Bottom
            };

            layout1_2_3["layout1_2_3_1"] = layout1_2_3_1;

            layout1_2_3["id"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                WidgetSize = new WidgetSize(145, 6),
                Text = accountId,
                TextColorChip = OSDDefines.BASIC1100,
                PointSize = 28,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE600,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center
            };

            // This is the description block. It is shaded with the CC_BG220 theme chip, keeps its
            // width while filling the parent's height, and holds one padded inner layout.
            var layout1_2_3_3 = new SSOLayout(SSOLayoutTypes.LAYOUT1, SSOResizePolicy.KEEP_SIZE, SSOResizePolicy.FILL_TO_PARENT, SSOAlignType.MIDDLECENTER, 1)
            {
                Name = "layout1_2_3_3",
                Focusable=false,
                ThemeBackgroundColorChip = "CC_BG220",
                WidgetSize = new WidgetSize(145, 18),
                Rearrange = SSORearrangeRules.RETURN_CURRENT_IF_SUCCESSED
            };

            // Padding of 3 is applied on the left and right. The min and max sizes let the width
            // range from 103 to 139 at a fixed height of 15.
            var layout1_2_3_3_1 = new SSOLayout(SSOLayoutTypes.LAYOUT1, SSOResizePolicy.USE_NATURAL_SIZE, SSOResizePolicy.USE_NATURAL_SIZE, SSOAlignType.CENTER, 1,
                new SSOPadding
                {
                    Left = 3,
                    Right = 3
                })
            {
                Name = "layout1_2_3_3_1",
                WidgetSize = new WidgetSize(139, 15),
                MaxWidgetSize = new WidgetSize(139, 15),
                MinWidgetSize = new WidgetSize(103, 15)
            };

            // MultiLine is enabled, so the description is not limited to a single line inside the
            // 139x15 box.
            layout1_2_3_3_1["description"] = new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                WidgetSize = new WidgetSize(139, 15),
                Text = description,
                TextColorChip = OSDDefines.WHITE180,
                PointSize = 24,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                MultiLine = true
            };

            layout1_2_3_3["layout1_2_3_3_1"] = layout1_2_3_3_1;
            layout1_2_3["layout1_2_3_3"] = layout1_2_3_3;

            var popup = new PopupView()
            {
                TitleText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CANOV_PRODUCT_REGISTERED,
                ContentLayout = layout1_2_3,
                ButtonText = new string[] { MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CLOSE },
            };

            popup.CreatePopup();
            StartFirstEnteredTTS();
            SSOLogger.End();
        }

        /// <summary>
        /// Reads out, in this order: the title, the serial-number label, the serial number, the
        /// account ID, the description with its INDICATOR prefix, and the button labels. It is
        /// private and called only from Create, after description has been set.
        /// </summary>
        private void StartFirstEnteredTTS()
        {
            SSOLogger.Start();
            string readMore = SSOUtil.ConcatTtsText(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CANOV_PRODUCT_REGISTERED, MyAccountTextResources.MyAccountTextResources.Resources.COM_TV_SID_SERIAL_NUMBER);
            readMore = SSOUtil.ConcatTtsText(readMore, serialNumber);
            readMore = SSOUtil.ConcatTtsText(readMore, accountId);
            readMore = SSOUtil.ConcatTtsText(readMore, description);
            readMore = SSOUtil.ConcatTtsText(readMore, MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CLOSE);
            readMore = SSOUtil.ConcatTtsText(readMore, MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
            TtsWrapper.GetInstance().Play(readMore, false, false);
        }
    }
#pragma warning restore CS0612 // Type or member is obsolete
#pragma warning restore CS0618 // Type or member is obsolete
}

/*
 * Produces the registration privacy-notice text and shows it in a popup that is read aloud.
 * GetReadMoreText assembles the text from country defaults and resources, and the registration
 * data builder calls it too. Create builds a layout holding a text area filled with that text,
 * wraps it in a PopupView with a single close button, and plays a TTS announcement of the title,
 * the text and the button labels. When the text area gains focus, its handler speaks the area's
 * text through the shared Common_Data TTS field.
 */
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using Tizen.NUI;
using System;

namespace CSAccount.TVRegister
{
    internal class RegistrationReadMorePopup
    {
        public RegistrationReadMorePopup()
        {
        }

        /// <summary>
        /// The handler acts only when the sender is an SSOTextArea. Common_Data.ttsText holds the
        /// text only for the StartTts call and is set back to empty afterwards.
        /// </summary>
        private static void TextAreaFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start();
            if (sender is SSOTextArea textArea)
            {
                Common_Data.ttsText = textArea.Text;

                Common_Data.StartTts(Common_Data.ttsText);

                Common_Data.ttsText = string.Empty;
            }

            SSOLogger.End();
        }

        /// <summary>
        /// The text depends on SnPageType. "1" adds one consent paragraph, and "2" adds that
        /// paragraph plus a skip-page paragraph. Any other value adds neither, including null when
        /// no defaults exist. The settings-path paragraph is always appended last, with no trailing
        /// break. Example with prefix "*" and type "2": "*A\n\n*B\n\n*C".
        /// </summary>
        public static string GetReadMoreText(string prefix)
        {
            var defaults = CountryDefaultResponse.Get();
            var snPageUrl = defaults?.SnPageUrl;
            var snPageType = defaults?.SnPageType;

            var fields = string.Empty;

            if (snPageType == "1")
            {
                fields = prefix + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_DATA_REDEEM_BENEFIT_PROVIDE_PROMOTION_CONSENT + "\n\n";
            }
            else if (snPageType == "2")
            {
                fields = prefix + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_DATA_REDEEM_BENEFIT_PROVIDE_PROMOTION_CONSENT + "\n\n";

                fields += prefix + MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CAOTCV_SKIP_PAGE_PRODUCT_NOT_ACCESS_BENEFIT_REGISTER_SERIAL_NUMBER + "\n\n";
            }

            // The settings menu path, joined with " > ", is one format argument and snPageUrl is
            // the other. A null URL formats as an empty string.
            var serial = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_SETTINGS + " > " +
                MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_GENERAL + " > " +
                MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_CAOTCV_ACCOUNT_QUAVILOR_ACCOUNT +
                " > " +
                MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_QUAVILOR_ACCOUNT;

            var registered_second = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_CAOCT_REGISTER_PRODUCT_SETTINGS_GENERAL_SYSTEM_ACCOUNT_CHECK_REMOVE_REGISTRATION_INFORMATION, serial, snPageUrl);

            fields += prefix + registered_second;

            return fields;
        }

        public void Create()
        {
            SSOLogger.Start();
            var layout = new SSOLayout(SSOLayoutTypes.LAYOUT2, SSOResizePolicy.KEEP_SIZE, SSOResizePolicy.KEEP_SIZE, SSOAlignType.MIDDLECENTER, 1)
            {
                Name = "Layout_1_2_3",
                StartPoint = new WidgetSize(6, 18),
                WidgetSize = new WidgetSize(149, 60),
            };

#pragma warning disable CS0618 // Type or member is obsolete
            var textArea = new SSOTextArea("C_TextArea_02")
            {
                Name = "ReadMore_TextArea",
                WidgetSize = new WidgetSize(149, 60),
                MinWidgetSize = new WidgetSize(109, 60),
                MaxWidgetSize = new WidgetSize(149, 60)
            };
            layout["textArea"] = textArea;

            textArea.SetTextBoxFontSize(28);
#pragma warning restore CS0618 // Type or member is obsolete
            textArea.FocusGained += TextAreaFocusGained;

            // This throws before the text area is filled and before the popup is created.
            if (null == DeviceInfo.CountryDefault)
            {
                throw new Exception("Country Default is null");
            }

            textArea.Text = GetReadMoreText("\uF003 ");
            var popup = new PopupView()
            {
                TitleText = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CUSTOM_CBFEB_PRIVACY_NOTICE,
                ContentLayout = layout,
                ButtonText = new string[] { MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CLOSE },
            };

            popup.CreatePopup();

            // The spoken string reads the text element shown in the area, not the value
            // GetReadMoreText returned. If that element is null, it adds only the comma separator.
            // Both button labels are appended after it.
            string readMore = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CUSTOM_CBFEB_PRIVACY_NOTICE + ", ";
            readMore += textArea.GetTextElement()?.Text + ", ";
            readMore = SSOUtil.ConcatTtsText(readMore, MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_CLOSE);
            readMore = SSOUtil.ConcatTtsText(readMore, MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
            TtsWrapper.GetInstance().Play(readMore, false, false);
            SSOLogger.End();
        }
    }
}

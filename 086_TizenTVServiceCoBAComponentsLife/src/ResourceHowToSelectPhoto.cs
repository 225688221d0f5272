/*
 * Builds a how-to guide card for either the photo guide or the routine guide. The photo guide
 * picks a freestyle image when flagged. The routine guide reads the TV's menu language, converts
 * it to a .NET locale name and picks a Korean, Chinese or general image. In both cases the card
 * title stays empty and the localized heading goes into content_detail, while the guide type and
 * top-row flag are stored in the extension.
 */
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceHowToContent
    {
        internal class HowToType
        {
            public const string ROUTINE = "Routine";
            public const string PHOTO = "Photo";
        }

        public static UIJsonHowToContent Data(string type, bool ambientFreestyleTag = false, bool isTopRow = false)
        {
            UIJsonHowToContent data = new UIJsonHowToContent();
            data.type = "VPLifestyleGuideDesCard";
            data.title = string.Empty;
            // Type matching is exact and case-sensitive. Any other string, such as "photo", gets
            // no icon or heading but still has its type recorded in the extension.
            if (type == HowToType.PHOTO)
            {
                if (ambientFreestyleTag)
                {
                    data.lf_focused_icon = ResourceHelper.GetResourcePath("lifestyle_home_img_howto_photo_freestyle.webp");
                }
                else
                {
                    data.lf_focused_icon = ResourceHelper.GetResourcePath("lifestyle_home_img_howto_photo.webp");
                }
                data.content_detail.content_title = ResourceHelper.GetText(ResourceHelper.TextType.HowToSelectPhoto);
            }
            else if (type == HowToType.ROUTINE)
            {
                string locale = string.Empty;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STRKEY_MICOM_MENU_VALUE_LANGUAGE, out locale);
                string rLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(locale);
                // Only the exact names "ko-KR" and "zh-CN" select localized images; every other
                // locale, including other Chinese variants, uses the general image.
                if (rLocale == "ko-KR")
                {
                    data.lf_focused_icon = ResourceHelper.GetResourcePath("lifestyle_home_img_howto_routine_kr.webp");
                }
                else if(rLocale == "zh-CN")
                {
                    data.lf_focused_icon = ResourceHelper.GetResourcePath("lifestyle_home_img_howto_routine_china.webp");
                }
                else
                {
                    data.lf_focused_icon = ResourceHelper.GetResourcePath("lifestyle_home_img_howto_routine.webp");
                }

                data.content_detail.content_title = ResourceHelper.GetText(ResourceHelper.TextType.CreateYourOwnRoutine);
            }
            data.extension.howtoType = type;
            data.extension.is_top_row = isTopRow;

            return data;
        }
    }

    public class UIJsonHowToContent : UIJsonTile
    {
        /// <summary>
        /// Hides the base class's extension member, so the howto fields appear only when the object
        /// is handled as UIJsonHowToContent.
        /// </summary>
        public new UIJsonHowToContentExtension extension { get; set; } = new UIJsonHowToContentExtension();
    }
    public class UIJsonHowToContentExtension
    {
        public string howtoType { get; set; }

        public bool is_top_row { get; set; }


    }
}

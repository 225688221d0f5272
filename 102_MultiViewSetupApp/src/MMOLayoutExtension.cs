/*
 * Maps each MMOLayout value to what the setup screens need for it: screen count, saved style,
 * preview image path, delete-popup icon path, preview layout object, orientation, name and spoken
 * text. Each method is a switch over the nine layout values. Most methods fall back to the
 * landscape two-screen result for any other value, while ResourceUrl and GetTTSString return empty
 * strings instead. Image paths are resolved under the multi-view app's resources and end in .png
 * when FSSystemProperty.IsTizenLite is true and .svg otherwise.
 */
using System;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp
{
    public static class MMOLayoutExtension
    {
        /// <summary>
        /// Picture-in-picture layouts count as 2 screens, the same as the side-by-side two-screen
        /// layouts. Any value not listed also returns 2.
        /// </summary>
        public static int MaxScreen(this MMOLayout mmoLayout)
        {
            switch (mmoLayout)
            {
                case MMOLayout.L_Screen2_DEFAULT_LL:
                case MMOLayout.L_PIP_LS_TOPRIGHT_LL:
                case MMOLayout.P_Screen2_DEFAULT_LL:
                case MMOLayout.P_PIP_LS_TOPRIGHT_LL:
                    return 2;

                case MMOLayout.L_Screen3_DEFAULT_LLL:
                case MMOLayout.L_Screen3_EVEN_LLL:
                case MMOLayout.P_Screen3_DEFAULT_LLL:
                    return 3;

                case MMOLayout.L_Screen4_DEFAULT_LLLL:
                case MMOLayout.L_Screen4_EVEN_LLLL:
                    return 4;

                default:
                    return 2;
            }
        }

        /// <summary>
        /// Each landscape layout and its portrait twin share one style; for example,
        /// P_Screen2_DEFAULT_LL becomes Screen2_DEFAULT_LL. The portrait three-screen layout maps
        /// to Screen3_EVEN_LLL, not Screen3_DEFAULT_LLL. Any value not listed gets
        /// Screen2_DEFAULT_LL.
        /// </summary>
        public static MMOStyle GetConvertedStyle(this MMOLayout mmoLayout)
        {
            switch (mmoLayout)
            {
                case MMOLayout.L_Screen2_DEFAULT_LL:
                case MMOLayout.P_Screen2_DEFAULT_LL:
                    return MMOStyle.Screen2_DEFAULT_LL;

                case MMOLayout.L_PIP_LS_TOPRIGHT_LL:
                case MMOLayout.P_PIP_LS_TOPRIGHT_LL:
                    return MMOStyle.PIP_LS_TOPRIGHT_LL;

                case MMOLayout.L_Screen3_DEFAULT_LLL:
                    return MMOStyle.Screen3_DEFAULT_LLL;

                case MMOLayout.L_Screen3_EVEN_LLL:
                case MMOLayout.P_Screen3_DEFAULT_LLL:
                    return MMOStyle.Screen3_EVEN_LLL;

                case MMOLayout.L_Screen4_DEFAULT_LLLL:
                    return MMOStyle.Screen4_DEFAULT_LLLL;

                case MMOLayout.L_Screen4_EVEN_LLLL:
                    return MMOStyle.Screen4_EVEN_LLLL;

                default:
                    return MMOStyle.Screen2_DEFAULT_LL;
            }
        }

        /// <summary>
        /// Preview images sit under "mmo/", and the portrait file names carry "_v_". For example,
        /// L_Screen3_EVEN_LLL on a build that is not Lite resolves
        /// "mmo/multiview_img_mmo_3s_02.svg". There is no default case, so any value outside the
        /// nine falls through to String.Empty.
        /// </summary>
        public static string ResourceUrl(this MMOLayout mmoLayout)
        {
            switch (mmoLayout)
            {
                case MMOLayout.L_Screen2_DEFAULT_LL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_2s_01" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_PIP_LS_TOPRIGHT_LL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_pip" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_Screen3_DEFAULT_LLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_3s_01" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_Screen3_EVEN_LLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_3s_02" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_Screen4_DEFAULT_LLLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_4s_01" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_Screen4_EVEN_LLLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_4s_02" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.P_Screen2_DEFAULT_LL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_v_2s_01" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.P_PIP_LS_TOPRIGHT_LL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_v_2s_pip" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.P_Screen3_DEFAULT_LLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_v_3s_01" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            }

            return String.Empty;
        }

        /// <summary>
        /// Icons come from "popup_delete/". Any value not listed gets the landscape two-screen
        /// icon, so this method always returns a resolved path.
        /// </summary>
        public static string DeletePopupIconPath(this MMOLayout mmoLayout)
        {
            switch (mmoLayout)
            {
                case MMOLayout.L_Screen2_DEFAULT_LL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_2screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_PIP_LS_TOPRIGHT_LL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_pip_h_right_top" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_Screen3_DEFAULT_LLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_3screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_Screen3_EVEN_LLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_3screens_equal" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_Screen4_DEFAULT_LLLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_4screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.L_Screen4_EVEN_LLLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_4screens_equal" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.P_Screen2_DEFAULT_LL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_v_2screen_h" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.P_PIP_LS_TOPRIGHT_LL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_v_pip_h_right_top" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                case MMOLayout.P_Screen3_DEFAULT_LLL:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_v_3screen" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));

                default:
                    return ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "popup_delete/multiview_icon_layout_2screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            }
        }

        /// <summary>
        /// Each call constructs a new layout object, so callers never share an instance between
        /// calls. Any value not listed gets an L_Screen2_DEFAULT_LL_Preview.
        /// </summary>
        public static LayoutTypeBase GetPreviewLayout(this MMOLayout mmoLayout)
        {
            switch (mmoLayout)
            {
                case MMOLayout.L_Screen2_DEFAULT_LL:
                    return new L_Screen2_DEFAULT_LL_Preview();
                case MMOLayout.L_PIP_LS_TOPRIGHT_LL:
                    return new L_PIP_LS_TOPRIGHT_LL_Preview();
                case MMOLayout.L_Screen3_DEFAULT_LLL:
                    return new L_Screen3_DEFAULT_LLL_Preview();
                case MMOLayout.L_Screen3_EVEN_LLL:
                    return new L_Screen3_EVEN_LLL_Preview();
                case MMOLayout.L_Screen4_DEFAULT_LLLL:
                    return new L_Screen4_DEFAULT_LLLL_Preview();
                case MMOLayout.L_Screen4_EVEN_LLLL:
                    return new L_Screen4_EVEN_LLLL();
                case MMOLayout.P_Screen2_DEFAULT_LL:
                    return new P_Screen2_DEFAULT_LL_Preview();
                case MMOLayout.P_PIP_LS_TOPRIGHT_LL:
                    return new P_PIP_LS_TOPRIGHT_LL_Preview();
                case MMOLayout.P_Screen3_DEFAULT_LLL:
                    return new P_Screen3_DEFAULT_LLL_Preview();
                default:
                    return new L_Screen2_DEFAULT_LL_Preview();
            }
        }

        /// <summary>
        /// True only for the three P_ values; every other value, listed or not, is treated as
        /// landscape.
        /// </summary>
        public static bool IsPortraitLayout(this MMOLayout mmoLayout)
        {
            switch (mmoLayout)
            {
                case MMOLayout.P_Screen2_DEFAULT_LL:
                case MMOLayout.P_PIP_LS_TOPRIGHT_LL:
                case MMOLayout.P_Screen3_DEFAULT_LLL:
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Returns the enum identifier itself, for example "L_PIP_LS_TOPRIGHT_LL". The "PIP" filter
        /// in GetDataSet reads these same identifiers through ToString.
        /// </summary>
        public static string Name(this MMOLayout mmoLayout)
        {
            return mmoLayout.ToString();
        }

        /// <summary>
        /// Returns fixed English text that describes orientation, screen count and arrangement. Any
        /// value not listed returns an empty string.
        /// </summary>
        public static string GetTTSString(this MMOLayout mmoLayout)
        {
            switch (mmoLayout)
            {
                case MMOLayout.L_Screen2_DEFAULT_LL:
                    return "landscape 2 view, side by side";
                case MMOLayout.L_PIP_LS_TOPRIGHT_LL:
                    return "landscape 2 view, PIP";
                case MMOLayout.L_Screen3_DEFAULT_LLL:
                    return "landscape 3 view, basic";
                case MMOLayout.L_Screen3_EVEN_LLL:
                    return "landscape 3 view, even";
                case MMOLayout.L_Screen4_DEFAULT_LLLL:
                    return "landscape 4 view, basic";
                case MMOLayout.L_Screen4_EVEN_LLLL:
                    return "landscape 4 view, even";

                case MMOLayout.P_Screen2_DEFAULT_LL:
                    return "portrait 2 view, side by side";
                case MMOLayout.P_Screen3_DEFAULT_LLL:
                    return "portrait 3 view, basic";
                case MMOLayout.P_PIP_LS_TOPRIGHT_LL:
                    return "portrait 2 view, PIP";

                default:
                    return "";
            }
        }
    }
}

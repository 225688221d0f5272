using Tizen.Applications;
using Tizen.TV.UIFW.UIConfig;

namespace Shortcut.Data
{
    /// <summary>
    /// Where the overlay's files are: its images (res/images/&lt;name&gt;.png), the TV's common
    /// images, its shared data folder (the favourite channels' database) and the brand logo lists
    /// (a downloaded one in shared data, else the one shipped in res).
    /// </summary>
    static class Resource
    {
        public enum Name
        {
            add_icon_dim,
            add_icon_f,
            add_icon_n,
            arrow_down,
            ch_bg_f,
            ch_bg_n,
            ch_f_sh,
            ch_icon_default_logo,
            ch_icon_default_tvplus,
            ch_icon_shadow_circle,
            ch_icon_shadow_square,
            dropshadow_f,
            dropshadow_n,
            focus_em_set,
            ic_emanual_f,
            ic_emanual_n,
            ic_lock_f,
            ic_lock_n,
            ic_setting_f,
            ic_setting_n,
            ic_ttxmix_f,
            ic_ttxmix_n,
            icon_av_f,
            icon_bdp_f,
            icon_check,
            icon_component_f,
            icon_gameconsole_f,
            icon_hdmi_f,
            icon_pc_f,
            icon_sm_f,
            icon_stbip_f,
            icon_tv_f,
            icon_tvhts_f,
            icon_usb_f,
            r_icon_xs_arrow_l,
            r_icon_xs_arrow_l_b,
            r_icon_xs_arrow_r,
            r_icon_xs_arrow_r_b,
            scrollshadow_que,
            shortcut_bg,
            source_bg_f,
            sources_divider,
        }

        public static string ResourcePath => Application.Current.DirectoryInfo.Resource;

        /// <summary>The app's shared data folder (no trailing slash).</summary>
        public static string SharedPath => Application.Current.DirectoryInfo.SharedData.TrimEnd('/');

        public static readonly string LogoListFile = "brand_logo_list.txt";

        public static string LocalLogoLauncherPath => ResourcePath + "brandlogo/";

        public static string ServerLogoLauncherPath => Application.Current.DirectoryInfo.SharedData + "brandlogo/";

        public static string GetImageResource(Name name) => ResourcePath + "images/" + name + ".png";

        public static string GetCommonResource(Name name) => ResourceUtility.GetCommonResourcePath(name + ".png");
    }
}

namespace MSView.Views.MVLayout
{
    /// <summary>
    /// The contextual menu's content ids: the icon paths (without extension) that
    /// ContextualMenuContentConstants maps to their spoken names and PIP actions, and the preset
    /// of its content list.
    /// </summary>
    internal static class ResourcePath
    {
        public const string ImageLayoutPIP = "contextual_menu/multiview_icon_pipsettings_on";
        public const string ImageLayoutPIPOFF = "contextual_menu/multiview_icon_pipsettings_off";
        public const string ImageLayoutPIPPosition = "contextual_menu/multiview_icon_pipposition";
        public const string ImageLayoutPIPSwitch = "contextual_menu/multiview_icon_pipswitch";
        public const string ImageSoundAdjust = "contextual_menu/multiview_icon_soundadjust";
        public const string ImageSoundDistribution1 = "contextual_menu/multiview_icon_sounddistribution_1";
        public const string ImageSoundDistribution2 = "contextual_menu/multiview_icon_sounddistribution_2";
        public const string ImageSoundDistribution3 = "contextual_menu/multiview_icon_sounddistribution_3";
        public const string ImageSoundDistribution4 = "contextual_menu/multiview_icon_sounddistribution_4";
        public const string ImageSoundDistribution5 = "contextual_menu/multiview_icon_sounddistribution_5";
        public const string ImageSoundDistributionOFF = "contextual_menu/multiview_icon_sounddistribution_off";

        /// <summary>The content list's preset (FLUX ListH).</summary>
        public const string ListH = "C_ListH_ContextualMenuContent";
    }
}

/*
 * Each class here is a fixed preset of layer layout values for one layer style. Its constructor
 * fills the inherited LayerDetail fields, both the landscape values and their portrait_ variants,
 * and takes no input except, for the two content-line presets, a description type and the style
 * name. LayerViewStyleData.Update picks one of these presets by its layer_style string.
 * UpdateStyleData and CheckPortraitMode then read the fields, falling back to VPGUIConfig
 * defaults, or in portrait to the landscape value, for fields a preset leaves unset. Fields not
 * assigned here keep whatever LayerDetail initializes them to.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;


namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Preset for bigcontent01, bigcontent02 and bigcontent03, which share every value except the
    /// description type. Update passes "full", "onlytitle" or "off" together with the style name
    /// itself, so layer_style echoes the key the preset was chosen by.
    /// </summary>
    public class MediaBigContentLineDetail : LayerDetail
    {
        public MediaBigContentLineDetail(string descriptionType, string layerStyle)
        {
            // With group_divider false, UpdateStyleData sets GroupGap to 0 and UseGroupDivider to
            // false, whatever group_gap holds.
            group_divider = false;
            // An explicit positive height wins over the sum UpdateStyleData would compute. The
            // landscape height stays 55 rather than 36 content + 6 title + 6 top padding + the
            // title gap, and in portrait 45 is used.
            layer_height = 55;
            portrait_layer_height = 45;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            content_height = 36;
            portrait_content_height = 31;
            title_height = 6;
            portrait_title_height = 5;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
            portrait_title_font_size = 24;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            title_type = "layer";
            // A "fixed" focus type makes FixedFocus true, which in turn gives SubtitleMotion
            // "PushKeep".
            layer_focus_type = "fixed";
            description_type = descriptionType;
            layer_type = "list";
            focused_scale = 1.2f;
            // CheckPortraitMode takes this value only because it is greater than zero, and it
            // replaces the landscape 1.2 in portrait.
            portrait_focused_scale = 1.12f;
            selected_scale = 1.1f;
            scroll_type = "offset";
            // The landscape offset is used only when positive, so a zero here would fall back to
            // VPGUIConfig.DEFAULT_SCROLL_OFFSET. The portrait 45 is checked with >= 0, so a
            // portrait 0 would still apply.
            scroll_offset = 24;
            portrait_scroll_offset = 45;
            layer_style = layerStyle;
            list_top_padding = 6;
            portrait_list_top_padding = 3;
            item_gap = 2;
            portrait_item_gap = 1;
        }
    }
    /// <summary>
    /// Preset for smallcontent01 to smallcontent03, built like the big content preset but with a
    /// shorter content area (27, or 22 in portrait), a larger focus scale of 1.58 and more list top
    /// padding.
    /// </summary>
    public class MediaSmallContentLineDetail : LayerDetail
    {
        public MediaSmallContentLineDetail(string descriptionType, string layerStyle)
        {
            group_divider = false;
            layer_height = 55;
            portrait_layer_height = 45;
            portrait_content_height = 22;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            content_height = 27;
            title_height = 6;
            portrait_title_height = 5;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
            portrait_title_font_size = 24;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            title_type = "layer";
            layer_focus_type = "fixed";
            description_type = descriptionType;
            layer_type = "list";
            focused_scale = 1.58f;
            selected_scale = 1.1f;
            scroll_type = "offset";
            scroll_offset = 24;
            portrait_scroll_offset = 45;
            // These two portrait gaps are copied to PortraitReduceTopGap and
            // PortraitReduceBottomGap only when positive, and this is the only preset here that
            // sets them.
            portrait_reduce_top_gap = 5;
            portrait_reduce_bottom_gap = 4;
            layer_style = layerStyle;
            list_top_padding = 10;
            portrait_list_top_padding = 8;
            item_gap = 2;
            portrait_item_gap = 1;
        }
    }
    /// <summary>
    /// Preset for applist01, an untitled layer: title type "none" makes UpdateStyleData force the
    /// title height to 0 and the title type to "none", whatever the other title fields hold.
    /// </summary>
    public class MediaAppsLineDetail01 : LayerDetail
    {
        public MediaAppsLineDetail01()
        {
            group_divider = false;
            layer_height = 20;
            portrait_layer_height = 13;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            content_height = 13;
            portrait_content_height = 7;
            title_height = 0;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
            portrait_title_font_size = 24;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            title_type = "none";
            // "lastposition", like any focus type other than "fixed", leaves FixedFocus false.
            // With no layer title either, SubtitleMotion becomes "Push".
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "applist";
            focused_scale = 1.38f;
            selected_scale = 1.22f;
            scroll_type = "top";
            scroll_offset = 0;
            layer_style = "applist01";
            list_top_padding = 4;
            portrait_list_top_padding = 3;
            item_gap = 2;
            portrait_item_gap = 1;
        }
    }
    /// <summary>
    /// Preset for onnow01, the only media preset with group titles. group_divider with group_gap 5
    /// yields GroupGap 5, and since 5 exceeds 1, UseGroupDivider is true.
    /// </summary>
    public class MediaOnNowLineDetail01 : LayerDetail
    {
        public MediaOnNowLineDetail01()
        {
            group_divider = true;
            layer_height = 41;
            portrait_layer_height = 36;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            content_height = 24;
            portrait_content_height = 21;
            title_height = 6;
            portrait_title_height = 5;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
            portrait_title_font_size = 24;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            title_type = "group";
            layer_focus_type = "fixed";
            description_type = "off";
            // Copied to NotifyAddGroup, as urgent_layer below is copied to UrgentLayer; this is
            // the only preset here that sets either.
            notify_add_group = true;
            layer_type = "list";
            focused_scale = 1.38f;
            selected_scale = 1.22f;
            scroll_type = "top";
            scroll_offset = 0;
            layer_style = "onnow01";
            list_top_padding = 5;
            portrait_list_top_padding = 4;
            urgent_layer = true;
            group_gap = 5;
            item_gap = 2;
            portrait_item_gap = 1;
        }
    }

    /// <summary>
    /// Preset for topbanner01: the content fills the whole layer height (60, or 33 in portrait),
    /// with no title, padding, gaps or focus scaling.
    /// </summary>
    public class MediaTopBannerLineDetail01 : LayerDetail
    {
        public MediaTopBannerLineDetail01()
        {
            group_divider = false;
            layer_height = 60;
            portrait_layer_height = 33;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            content_height = 60;
            portrait_content_height = 33;
            title_height = 0;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
            portrait_title_font_size = 24;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            title_type = "none";
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "topbanner";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            scroll_type = "top";
            scroll_offset = 0;
            layer_style = "topbanner01";
            list_top_padding = 0;
            item_gap = 0;
        }
    }

    /// <summary>
    /// The base constructor runs first, so this preset is topbanner01 with only the two portrait
    /// heights raised to 60. As a result, the portrait layer is as tall as the landscape one.
    /// </summary>
    public class MediaTopBannerLineDetail02 : MediaTopBannerLineDetail01
    {
        public MediaTopBannerLineDetail02()
        {
            portrait_layer_height = 60;
            portrait_content_height = 60;
        }
    }

    /// <summary>
    /// Preset for topfullbanner01. It assigns no colour chip, font or title colour fields, so
    /// UpdateStyleData fills those from VPGUIConfig defaults wherever LayerDetail leaves them null
    /// or blank.
    /// </summary>
    public class MediaTopFullBannerLineDetail01 : LayerDetail
    {
        public MediaTopFullBannerLineDetail01()
        {
            group_divider = false;
            layer_height = 62;
            content_height = 62;
            portrait_layer_height = 33;
            portrait_content_height = 33;
            title_height = 0;
            title_type = "none";
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "topfullbanner";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            scroll_type = "top";
            scroll_offset = 0;
            layer_style = "topfullbanner01";
            list_top_padding = 0;
            item_gap = 0;
        }
    }
    /// <summary>
    /// Preset for bannerlist01. It sets no portrait layer height, so in portrait the positive
    /// layer_height 38 is kept unless portrait_layer_height is positive. That holds even though
    /// content shrinks from 22 to 19 and the title from 6 to 5.
    /// </summary>
    public class MediaBannerListLineDetail01 : LayerDetail
    {
        public MediaBannerListLineDetail01()
        {
            group_divider = false;
            layer_height = 38;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            content_height = 22;
            portrait_content_height = 19;
            title_height = 6;
            portrait_title_height = 5;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
            portrait_title_font_size = 24;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            title_type = "layer";
            layer_focus_type = "fixed";
            description_type = "off";
            layer_type = "list";
            focused_scale = 1.28f;
            selected_scale = 1.1f;
            scroll_type = "offset";
            scroll_offset = 24;
            portrait_scroll_offset = 45;
            layer_style = "bannerlist01";
            list_top_padding = 4;
            title_gap = 1;
            item_gap = 2;
            portrait_item_gap = 1;
        }
    }
    /// <summary>
    /// Preset for bannerlist02: an untitled list with no scaling and no item gap. It is the only
    /// preset here that sets remind_enabled, to false, in place of
    /// VPGUIConfig.DEFAULT_REMIND_ENABLED.
    /// </summary>
    public class MediaBannerListLineDetail02 : LayerDetail
    {
        public MediaBannerListLineDetail02()
        {
            group_divider = false;
            layer_height = 68;
            content_height = 44;
            title_height = 0;
            title_type = "none";
            layer_focus_type = "fixed";
            description_type = "off";
            layer_type = "list";
            focused_scale = 1f;
            selected_scale = 1f;
            scroll_type = "offset";
            scroll_offset = 24;
            portrait_scroll_offset = 45;
            layer_style = "bannerlist02";
            list_top_padding = 4;
            title_gap = 0;
            item_gap = 0;
            remind_enabled = false;
        }
    }

    public class MediaOptionLineDetail01 : LayerDetail
    {
        public MediaOptionLineDetail01()
        {
            group_divider = false;
            layer_height = 46;
            portrait_layer_height = 41;
            layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            content_height = 26;
            portrait_content_height = 24;
            title_height = 6;
            portrait_title_height = 5;
            title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            title_font_size = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
            portrait_title_font_size = 24;
            title_weight = VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            title_type = "layer";
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "list";
            focused_scale = 1.188f;
            selected_scale = 1.1f;
            // Landscape scrolls to "bottom", and in portrait the non-blank portrait_scroll_type
            // "fit" replaces it. No scroll offset is set, so ScrollOffset falls back to the
            // VPGUIConfig default unless LayerDetail gives scroll_offset a positive value.
            scroll_type = "bottom";
            portrait_scroll_type = "fit";
            layer_style = "optionlist01";
            list_top_padding = 5;
            title_gap = 5;
            portrait_list_top_padding = 3;
            portrait_title_gap = 4;
            item_gap = 2;
        }
    }
    /// <summary>
    /// Preset for bottomlist01: a short untitled row whose items use the widest item gap here, 10.
    /// </summary>
    public class MediaBottomLineDetail01 : LayerDetail
    {
        public MediaBottomLineDetail01()
        {
            group_divider = false;
            layer_height = 19;
            content_height = 9;
            title_height = 0;
            title_type = "none";
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "bottomlist";
            focused_scale = 1f;
            selected_scale = 1f;
            scroll_type = "fit";
            layer_style = "bottomlist01";
            list_top_padding = 0;
            title_gap = 0;
            item_gap = 10;
        }
    }
    /// <summary>
    /// Preset for systemlist01: grouped titles, a divider with group gap 5, and a fixed colour chip
    /// name in place of the media default. It sets no portrait values, so portrait mode keeps the
    /// landscape results wherever LayerDetail supplies no portrait ones.
    /// </summary>
    public class SystemLineDetail01 : LayerDetail
    {
        public SystemLineDetail01()
        {
            group_divider = true;
            layer_height = 43;
            content_height = 26;
            title_height = 6;
            title_type = "group";
            layer_colorchip = "CC_Basic260";
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "systemlist";
            focused_scale = 1.2f;
            selected_scale = 1.1f;
            layer_style = "systemlist01";
            list_top_padding = 2;
            list_left_padding = 9;
            title_gap = 2;
            group_gap = 5;
        }
    }
    /// <summary>
    /// Preset for systemlist02: a layer title at font size 24 that is shown only while the layer is
    /// focused. UpdateStyleData copies that flag into TitleData.ShowOnlyFocused.
    /// </summary>
    public class SystemLineDetail02 : LayerDetail
    {
        public SystemLineDetail02()
        {
            group_divider = false;
            layer_height = 43;
            content_height = 26;
            title_height = 6;
            layer_colorchip = "CC_Basic260";
            title_font_size = 24;
            title_type = "layer";
            title_show_only_focused = true;
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "systemlist";
            focused_scale = 1.19f;
            selected_scale = 1.1f;
            layer_style = "systemlist02";
            list_top_padding = 5;
            list_left_padding = 9;
            title_gap = 1;
        }
    }
    /// <summary>
    /// Preset for systemlist03. group_divider is true but group_gap is not set, so GroupGap becomes
    /// VPGUIConfig.DEFAULT_GROUP_GAP unless LayerDetail gives group_gap a positive value.
    /// </summary>
    public class SystemLineDetail03 : LayerDetail
    {
        public SystemLineDetail03()
        {
            group_divider = true;
            layer_height = 43;
            content_height = 28;
            title_height = 6;
            layer_colorchip = "CC_Basic260";
            title_type = "group";
            layer_focus_type = "lastposition";
            title_font_size = 24;
            description_type = "off";
            layer_type = "systemlist";
            focused_scale = 1.20f;
            selected_scale = 1.1f;
            layer_style = "systemlist03";
            list_top_padding = 3;
            title_gap = 1;
            list_left_padding = 9;
        }
    }
    /// <summary>
    /// Preset for systemlist04, like systemlist01 but with font size 24, a focus scale of 1.19 and
    /// a wider group gap of 11.
    /// </summary>
    public class SystemLineDetail04 : LayerDetail
    {
        public SystemLineDetail04()
        {
            group_divider = true;
            layer_height = 43;
            content_height = 26;
            title_height = 6;
            title_font_size = 24;
            title_type = "group";
            layer_colorchip = "CC_Basic260";
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "systemlist";
            focused_scale = 1.19f;
            selected_scale = 1.1f;
            layer_style = "systemlist04";
            list_top_padding = 3;
            list_left_padding = 9;
            title_gap = 1;
            group_gap = 11;
        }
    }
    /// <summary>
    /// Preset for systemlauncher. Title type "none" sets the title height to 0, so the computed
    /// fallback would be 19 + 0 + 6 + 0 = 25, but layer_height 32 is used instead because it is
    /// positive.
    /// </summary>
    public class SystemLauncherLineDetail : LayerDetail
    {
        public SystemLauncherLineDetail()
        {
            group_divider = false;
            layer_height = 32;
            content_height = 19;
            title_height = 0;
            title_font_size = 24;
            title_type = "none";
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "systemlauncher";
            focused_scale = 1.25f;
            // A selected scale of 1.0 leaves selected items at normal size, while focused ones
            // grow by 1.25.
            selected_scale = 1.0f;
            layer_style = "systemcommonlist";
            item_gap = 4;
            list_top_padding = 6;
            list_left_padding = 9;
            title_gap = 0;
            group_gap = 0;
        }
    }
    /// <summary>
    /// Preset for systemtopmenu, which has the smallest landscape layer height here: a 13-high
    /// untitled row with no focus scaling and item gap 8.
    /// </summary>
    public class SystemTopMenuLineDetail : LayerDetail
    {
        public SystemTopMenuLineDetail()
        {
            group_divider = false;
            layer_height = 13;
            content_height = 9;
            title_height = 0;
            title_type = "none";
            layer_focus_type = "lastposition";
            description_type = "off";
            layer_type = "systemcommonlist";
            focused_scale = 1.0f;
            selected_scale = 1.0f;
            layer_style = "systemtopmenu";
            list_top_padding = 2;
            list_left_padding = 9;
            item_gap = 8;
            title_gap = 0;
        }
    }
}

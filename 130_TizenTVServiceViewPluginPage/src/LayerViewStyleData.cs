/*
 * Turns a tile's layer style into resolved layout values exposed through these properties. Update
 * chooses a LayerDetail: a preset from the layer style classes, keyed by a forced style name or by
 * the layer_style parsed from the tile's UiExtension. When no preset matches, it uses the parsed
 * detail or null. It then hands the detail to UpdateStyleData and UpdateLayerStyle.
 * UpdateStyleData fills the title, subtitle, gap, focus, scroll and height values, using a
 * VPGUIConfig default for each field the detail leaves empty. It ends with CheckPortraitMode,
 * which overwrites some of those values with portrait ones when CurrentState.PortraitMode is set.
 */
using System;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public partial class LayerViewStyleData
    {
        public LayerViewStyleData() { }
        /// <summary>
        /// Derived in UpdateStyleData: true only when GroupGap exceeds 1.
        /// </summary>
        public bool UseGroupDivider { get; set; }
        public int GroupGap { get; set; }
        public string BGColorChip { get; set; }
        public int ContentHeight { get; set; }
        public int LayerHeight { get; set; }
        public int ListTopPadding { get; set; }
        public int ListLeftPadding { get; set; }
        public int PortraitReduceTopGap { get; set; }
        public int PortraitReduceBottomGap { get; set; }
        /// <summary>
        /// Derived from FocusType: true only for "fixed".
        /// </summary>
        public bool FixedFocus { get; set; }
        public string FocusType { get; set; }
        public string DescriptionType { get; set; }
        public float FocusedScale { get; set; }
        public float SelectedScale { get; set; }
        public string ScrollType { get; set; }
        public int ScrollOffset { get; set; }
        public int TitleGap { get; set; }
        public int ItemGap { get; set; }
        /// <summary>
        /// "PushKeep" when FixedFocus is set or the title type is "layer", otherwise "Push".
        /// </summary>
        public string SubtitleMotion { get; set; }
        public bool RemindEnabled { get; set; }
        public bool NotifyAddGroup { get; set; }//add new group
        public bool UrgentLayer { get; set; }
        /// <summary>
        /// Both title records are created with this object and are updated in place by
        /// SetTitleStyleData and UpdateStyleData rather than replaced.
        /// </summary>
        public TitleStyleData TitleData = new TitleStyleData();
        public TitleStyleData SubtitleData = new TitleStyleData();
        public partial class TitleStyleData
        {
            public TitleStyleData() { }
            public int Height { get; set; }
            public string ColorChip { get; set; }
            public int PointSize { get; set; }
            public string TextWight { get; set; }
            public string Type { get; set; }
            public string Title { get; set; }
            public bool ShowOnlyFocused { get; set; }
        }
        /// <summary>
        /// Resolves the LayerDetail for parentTile and applies it. A null tile logs an error and
        /// leaves every property unchanged. A non-empty forcedLayerStyle takes priority over the
        /// tile's own style. Otherwise the tile's CurrentElement.UiExtension is converted to a
        /// LayerDetail and its layer_style is read; a missing element or extension gives a null
        /// detail and a null style.
        /// </summary>
        public void Update(Tile parentTile, string forcedLayerStyle = null)
        {
            if (parentTile == null)
            {
                FSLogger.Error("parentTile is null");
                return;
            }
            LayerDetail layerDetail = null;
            string layerStyle = null;
            // This check uses IsNullOrEmpty while the one below uses IsNullOrWhiteSpace. A forced
            // style of only spaces is therefore taken as the style, then skips the switch, leaving
            // layerDetail null so that every value comes from defaults.
            if (string.IsNullOrEmpty(forcedLayerStyle))
            {
                layerDetail = parentTile.CurrentElement?.UiExtension?.ToObject<LayerDetail>();
                layerStyle = layerDetail?.layer_style;
            }
            else
            {
                layerStyle = forcedLayerStyle;
            }
            if (!string.IsNullOrWhiteSpace(layerStyle))
            {
                FSLogger.Debug("layerDetail.layer_style = " + layerStyle);
                // A recognised name replaces the parsed detail with the matching preset, so any
                // other values in the UiExtension are dropped. For example, "bigcontent02" builds
                // MediaBigContentLineDetail with description type "onlytitle".
                switch (layerStyle)
                {
                    case "bigcontent01":
                        layerDetail = new MediaBigContentLineDetail("full", layerStyle);
                        break;
                    case "bigcontent02":
                        layerDetail = new MediaBigContentLineDetail("onlytitle", layerStyle);
                        break;
                    case "bigcontent03":
                        layerDetail = new MediaBigContentLineDetail("off", layerStyle);
                        break;
                    case "smallcontent01":
                        layerDetail = new MediaSmallContentLineDetail("full", layerStyle);
                        break;
                    case "smallcontent02":
                        layerDetail = new MediaSmallContentLineDetail("onlytitle", layerStyle);
                        break;
                    case "smallcontent03":
                        layerDetail = new MediaSmallContentLineDetail("off", layerStyle);
                        break;
                    case "applist01":
                        layerDetail = new MediaAppsLineDetail01();
                        break;
                    case "topbanner01":
                        layerDetail = new MediaTopBannerLineDetail01();
                        break;
                    case "topbanner02":
                        layerDetail = new MediaTopBannerLineDetail02();
                        break;
                    case "topfullbanner01":
                        layerDetail = new MediaTopFullBannerLineDetail01();
                        break;
                    case "bannerlist01":
                        layerDetail = new MediaBannerListLineDetail01();
                        break;
                    case "bannerlist02":
                        layerDetail = new MediaBannerListLineDetail02();
                        break;
                    case "optionlist01":
                        layerDetail = new MediaOptionLineDetail01();
                        break;
                    case "onnow01":
                        layerDetail = new MediaOnNowLineDetail01();
                        break;
                    case "bottomlist01":
                        layerDetail = new MediaBottomLineDetail01();
                        break;
                    case "systemlist01":
                        layerDetail = new SystemLineDetail01();
                        break;
                    case "systemlist02":
                        layerDetail = new SystemLineDetail02();
                        break;
                    case "systemlist03":
                        layerDetail = new SystemLineDetail03();
                        break;
                    case "systemlist04":
                        layerDetail = new SystemLineDetail04();
                        break;
                    case "systemlauncher":
                        layerDetail = new SystemLauncherLineDetail();
                        break;
                    case "systemtopmenu":
                        layerDetail = new SystemTopMenuLineDetail();
                        break;
                    default:
                        // An unknown name only logs. layerDetail stays the one parsed from
                        // UiExtension, or null when the name was forced, and styling goes on with
                        // it.
                        FSLogger.Error(layerStyle + " is not in case!");
                        break;
                }
            }
            // Style data is filled first; UpdateLayerStyle then receives the same style name and
            // detail, including a null detail as it is.
            UpdateStyleData(parentTile, layerDetail);
            UpdateLayerStyle(layerStyle, layerDetail);
            layerDetail = null;
        }

        private void SetTitleStyleData(Tile parentTile, LayerDetail layerDetail)
        {
            // Title and subtitle text come from the element, not from the detail, and are null
            // when the tile has no current element.
            TitleData.Title = parentTile.CurrentElement?.Title;
            TitleData.TextWight = layerDetail?.title_weight != null ? layerDetail.title_weight : VPGUIConfig.DEFAULT_TITLE_WEIGHT;
            // The font size from the detail or from VPGUIConfig goes through
            // VPGUIConfig.GetPointSize, so PointSize holds the converted value.
            TitleData.PointSize = VPGUIConfig.GetPointSize(layerDetail?.title_font_size != null ? layerDetail.title_font_size : VPGUIConfig.DEFAULT_TITLE_FONT_SIZE);
            TitleData.ColorChip = layerDetail?.title_color_chip != null ? layerDetail.title_color_chip : VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            TitleData.ShowOnlyFocused = layerDetail?.title_show_only_focused != null ? (bool)layerDetail?.title_show_only_focused : VPGUIConfig.DEFAULT_TITLE_SHOW_ONLY_FOCUSED;

            SubtitleData.Title = parentTile.CurrentElement?.Subtitle;
            SubtitleData.TextWight = layerDetail?.subtitle_weight != null ? layerDetail.subtitle_weight : VPGUIConfig.DEFAULT_SUBTITLE_WEIGHT;
            SubtitleData.PointSize = VPGUIConfig.GetPointSize(layerDetail?.subtitle_font_size != null ? layerDetail.subtitle_font_size : VPGUIConfig.DEFAULT_SUBTITLE_FONT_SIZE);
            SubtitleData.ColorChip = layerDetail?.subtitle_color_chip != null ? layerDetail.subtitle_color_chip : VPGUIConfig.DEFAULT_SUBTITLE_COLOR_CHIP;
            // The subtitle is always set to show only while focused, whatever the detail says.
            SubtitleData.ShowOnlyFocused = true;
            SubtitleData.Height = layerDetail?.subtitle_height != null ? layerDetail.subtitle_height : VPGUIConfig.DEFAULT_SUBTITLE_HEIGHT;
        }
        /// <summary>
        /// Fills every layout property from layerDetail, taking the VPGUIConfig default for each
        /// field that is null, or for some numbers not positive and for some strings blank. A null
        /// layerDetail sends every lookup to its fallback. SetTitleStyleData runs first so the
        /// title values it sets can be corrected below and in portrait.
        /// </summary>
        private void UpdateStyleData(Tile parentTile, LayerDetail layerDetail)
        {
            SetTitleStyleData(parentTile, layerDetail);
            string titleType = layerDetail?.title_type != null ? layerDetail.title_type : VPGUIConfig.DEFAULT_TITLE_TYPE;
            // Title type "none" forces a height of 0, and any other type uses title_height. A zero
            // height then forces Type to "none" as well, so a "layer" title with height 0 is
            // treated as untitled.
            TitleData.Height = titleType == "none" ? 0 : layerDetail?.title_height != null ? layerDetail.title_height : VPGUIConfig.DEFAULT_TITLE_HEIGHT;
            TitleData.Type = TitleData.Height == 0 ? "none" : titleType;

            // A gap exists only when group_divider is true. onnow01 gives 5 and systemlist04 gives
            // 11, while systemlist03 without a positive group_gap gets DEFAULT_GROUP_GAP. A detail
            // without a divider, or a null detail, gives 0.
            GroupGap = layerDetail?.group_divider == true ? (layerDetail?.group_gap > 0 ? layerDetail.group_gap : VPGUIConfig.DEFAULT_GROUP_GAP) : 0;
            UseGroupDivider = GroupGap > 1 ? true : false;

            FocusType = layerDetail?.layer_focus_type != null ? layerDetail.layer_focus_type : VPGUIConfig.DEFAULT_FOCUS_TYPE;
            FixedFocus = FocusType == "fixed";

            DescriptionType = layerDetail?.description_type != null ? layerDetail.description_type : VPGUIConfig.DEFAULT_DESCRIPTION_TYPE;
            FocusedScale = layerDetail?.focused_scale != null ? layerDetail.focused_scale : VPGUIConfig.DEFAULT_FOCUSED_SCALE;
            SelectedScale = layerDetail?.selected_scale != null ? layerDetail.selected_scale : VPGUIConfig.DEFAULT_SELECTED_SCALE;

            // Uses TitleData.Type after the zero-height correction above, so a title reduced to
            // "none" does not count as "layer".
            SubtitleMotion = FixedFocus || TitleData.Type == "layer" ? "PushKeep" : "Push"; ;
            ItemGap = layerDetail?.item_gap != null ? layerDetail.item_gap : VPGUIConfig.DEFAULT_ITEM_GAP;

            TitleGap = layerDetail?.title_gap != null ? layerDetail.title_gap : VPGUIConfig.DEFAULT_TITLE_GAP;

            ContentHeight = layerDetail?.content_height != null ? layerDetail.content_height : VPGUIConfig.DEFAULT_CONTENT_HEIGHT;
            ListTopPadding = layerDetail?.list_top_padding != null ? layerDetail.list_top_padding : VPGUIConfig.DEFAULT_LIST_TOP_PADDING;
            ListLeftPadding = layerDetail?.list_left_padding != null ? layerDetail.list_left_padding : VPGUIConfig.DEFAULT_LIST_LEFT_PADDING;
            // The fallback height is the sum of its parts and is used only when layer_height is
            // not positive. For example, content 26 + title 6 + top padding 2 + title gap 2 gives
            // 36, but systemlist01 sets 43, which wins.
            int defaultLayerHeight = ContentHeight + TitleData.Height + ListTopPadding + TitleGap;
            LayerHeight = layerDetail?.layer_height > 0 ? layerDetail.layer_height : defaultLayerHeight;

            NotifyAddGroup = layerDetail?.notify_add_group != null ? (bool)layerDetail?.notify_add_group : false;

            ScrollType = string.IsNullOrWhiteSpace(layerDetail?.scroll_type) ? VPGUIConfig.DEFAULT_SCROLL_TYPE : layerDetail.scroll_type;
            // A zero scroll offset here falls back to the default, unlike the portrait check,
            // which accepts zero.
            ScrollOffset = layerDetail?.scroll_offset > 0 ? layerDetail.scroll_offset : VPGUIConfig.DEFAULT_SCROLL_OFFSET;
            BGColorChip = string.IsNullOrWhiteSpace(layerDetail?.layer_colorchip) ? VPGUIConfig.DEFAULT_LAYER_COLORCHIP : layerDetail.layer_colorchip;
            RemindEnabled = layerDetail?.remind_enabled != null ? (bool)layerDetail?.remind_enabled : VPGUIConfig.DEFAULT_REMIND_ENABLED;
            PortraitReduceTopGap = layerDetail?.portrait_reduce_top_gap > 0 ? layerDetail.portrait_reduce_top_gap : 0;
            PortraitReduceBottomGap = layerDetail?.portrait_reduce_bottom_gap > 0 ? layerDetail.portrait_reduce_bottom_gap : 0;
            UrgentLayer = layerDetail?.urgent_layer != null ? (bool)layerDetail?.urgent_layer : false;

            // Runs last because it overwrites values already resolved above, and it needs
            // titleType rather than TitleData.Type to keep untitled layers at height 0.
            CheckPortraitMode(layerDetail, titleType);
        }
        private void CheckPortraitMode(LayerDetail layerDetail, string titleType)//titleType : for reuse string value.
        {
            // Outside portrait mode nothing changes. In portrait, each value is replaced only when
            // the detail gives a portrait variant; otherwise the landscape value just resolved is
            // kept. A null detail keeps all of them, because the lifted comparisons are false.
            if (CurrentState.PortraitMode)
            {
                ScrollType = !string.IsNullOrWhiteSpace(layerDetail?.portrait_scroll_type) ? layerDetail.portrait_scroll_type : ScrollType;
                // Checks using >= 0 accept a portrait value of 0. Title height, font size, focused
                // scale, title gap and layer height need a positive value to apply.
                ScrollOffset = layerDetail?.portrait_scroll_offset >= 0 ? layerDetail.portrait_scroll_offset : ScrollOffset;
                ContentHeight = layerDetail?.portrait_content_height >= 0 ? layerDetail.portrait_content_height : ContentHeight;
                ListTopPadding = layerDetail?.portrait_list_top_padding >= 0 ? layerDetail.portrait_list_top_padding : ListTopPadding;
                // An untitled layer stays at height 0 even when a portrait title height is given.
                TitleData.Height = titleType == "none" ? 0 : layerDetail?.portrait_title_height > 0 ? layerDetail.portrait_title_height : TitleData.Height;
                // Without a portrait font size, the already converted TitleData.PointSize is
                // kept as it is.
                TitleData.PointSize = layerDetail?.portrait_title_font_size > 0 ? VPGUIConfig.GetPointSize(layerDetail.portrait_title_font_size) : TitleData.PointSize;
                ItemGap = layerDetail?.portrait_item_gap >= 0 ? layerDetail.portrait_item_gap : ItemGap;
                GroupGap = layerDetail?.portrait_group_gap >= 0 ? layerDetail.portrait_group_gap : GroupGap;
                FocusedScale = layerDetail?.portrait_focused_scale > 0 ? layerDetail.portrait_focused_scale : FocusedScale;
                TitleGap = layerDetail?.portrait_title_gap > 0 ? layerDetail.portrait_title_gap : TitleGap;
                // Recomputed from the portrait parts, but used only when neither
                // portrait_layer_height nor layer_height is positive. An explicit landscape layer
                // height is kept as it is rather than recalculated from the smaller portrait
                // parts.
                int defaultLayerHeight = ContentHeight + TitleData.Height + ListTopPadding + TitleGap;
                LayerHeight = layerDetail?.portrait_layer_height > 0 ? layerDetail.portrait_layer_height : layerDetail?.layer_height > 0 ? LayerHeight : defaultLayerHeight;
                ListLeftPadding = layerDetail?.portrait_list_left_padding >= 0 ? layerDetail.portrait_list_left_padding : ListLeftPadding;
            }
        }
    }
}

/*
 * Builds the layout settings for rows of a lifestyle home screen. Static helpers fill a
 * UIJsonRowExtension with heights, paddings, gaps, focus scale, title mode and scroll mode for
 * both landscape and portrait. Each value is picked from the section id, the row id, the frame
 * category type or the product's lifestyle type, using VPGUIConfig values and the LFFrameGUIConfig
 * switch tables. The top row id, stored by SetTopRowID, is state shared by all callers and changes
 * many results, so it has to be set before any row styles are built. Separate helpers map a
 * content type to a preview class id and read the screen rotation from config.
 */
using ResourceArt;
using System;
using System.Linq;
using TV.Service.CoBA2.BPI.Library.Data.Model;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Components.Util;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// All members are static, and the only mutable field is TopRowId, so every caller sees the
    /// same top-row results until SetTopRowID is called again.
    /// </summary>
    internal class Util
    {
        /// <summary>
        /// Resets the fields shared by plain rows: no title, no description, unscaled focus and
        /// selection, top scroll with zero offset, and no padding or item gap. It does not touch
        /// heights, layer_style or layer_type, so callers can set those before or after this call.
        /// </summary>
        public static void SetCommonStyleData(ref UIJsonRowExtension extension)
        {
            extension.group_divider = false;
            extension.layer_colorchip = VPGUIConfig.DEFAULT_LAYER_COLORCHIP;
            extension.title_height = 0;
            extension.title_color_chip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
            extension.title_font_size = VPGUIConfig.DEFAULT_TITLE_FONT_SIZE;
            extension.title_type = "none";
            extension.layer_focus_type = "lastposition";
            extension.description_type = "off";       // no Title & Sub-Title
            extension.focused_scale = 1.0f;           // focused scale value
            extension.selected_scale = 1.0f; // selected scale value
            extension.scroll_type = "top";             // top scroll Y position without offset
            extension.scroll_offset = 0;
            extension.list_top_padding = 0;
            extension.item_gap = 0;
        }
        /// <summary>
        /// Full-width banner row. Both heights are LF_BANNER_HEIGHT (62), then the plain row style
        /// is applied, then the banner style names are set. No portrait fields are written.
        /// </summary>
        public static void SetBannerLayerStyleData(UIJsonRowExtension extension)
        {
            extension.layer_height = VPGUIConfig.LF_BANNER_HEIGHT;
            extension.content_height = VPGUIConfig.LF_BANNER_HEIGHT;

            SetCommonStyleData(ref extension);

            extension.layer_style = "topfullbanner01";
            extension.layer_type = "topfullbanner";
        }

        /// <summary>
        /// Dynamic thumbnail row. Heights come from LF_DYNAMIC_THUMBS_HEIGHT: 120 in landscape and
        /// 225 in portrait. The plain row style and the thumbnail banner style names are added.
        /// </summary>
        public static void SetDynamicThumbsStyleData(UIJsonRowExtension extension)
        {
            extension.layer_height = VPGUIConfig.LF_DYNAMIC_THUMBS_HEIGHT();
            extension.content_height = VPGUIConfig.LF_DYNAMIC_THUMBS_HEIGHT();

            SetCommonStyleData(ref extension);

            extension.layer_style = "thumbnailbanner01";
            extension.layer_type = "thumbnailbanner";

			extension.portrait_layer_height =	VPGUIConfig.LF_DYNAMIC_THUMBS_HEIGHT(true);
			extension.portrait_content_height =	VPGUIConfig.LF_DYNAMIC_THUMBS_HEIGHT(true);
        }

        /// <summary>
        /// Same layout steps as SetCommonLayerStyleData, with the section fixed to "nft3rdParty"
        /// and heights and padding from the NFT helpers. For a row that is not the top row,
        /// landscape gives content 36, layer 54, scale 1.1, item gap 4, top padding 4 and an
        /// "offset" scroll of 23. The title type is only "group" or "layer", never "layerwithsub".
        /// </summary>
        public static void SetNFTLayerStyleData(UIJsonRowExtension extension, string rowId, bool groupTag = false)
        {
            extension.content_height = NFTContentHeight(rowId);
            extension.layer_height = NFTContentLayerHeight(rowId);
            extension.title_height = VPGUIConfig.DEFAULT_LAYER_TITLE_HEIGHT();
            extension.description_type = DescriptionEnable(rowId);
            extension.scroll_type = ScrollOffsetType(rowId);
            extension.scroll_offset = ScrollOffset(rowId);
            extension.focused_scale = ScaleValueForCard("nft3rdParty", rowId);
            extension.selected_scale = VPGUIConfig.LF_COMMON_SELECTED_SCALE;
            extension.title_type = groupTag ? "group" : "layer";
            extension.layer_focus_type = "fixed";
            extension.list_top_padding = NFTTopPandding();
            extension.group_divider = true;
            extension.group_gap = VPGUIConfig.DEFAULT_GROUP_GAP;
            extension.item_gap = ItemGapLandscape("nft3rdParty", rowId);
            
            // Portrait Extension
            extension.portrait_layer_height = NFTContentLayerHeight(rowId, true);
            extension.portrait_content_height = NFTContentHeight(rowId, true);
            extension.portrait_title_height = VPGUIConfig.DEFAULT_LAYER_TITLE_HEIGHT(false);
            extension.portrait_title_font_size = VPGUIConfig.LF_COMMON_PORTRAIT_TITLE_FONT_SIZE;
            extension.portrait_focused_scale = ScaleValueForCard("nft3rdParty", rowId,true);
            extension.portrait_item_gap = ItemGapPortrait("nft3rdParty", rowId);
            extension.portrait_list_top_padding = NFTTopPandding();
            extension.portrait_scroll_type = ScrollOffsetType(rowId);
            extension.portrait_scroll_offset = ScrollOffset(rowId, true);
            
            // sync_range is written only for the top row. Every other row keeps whatever value the
            // extension already held.
            if (IsTopRow(rowId))
            {
                extension.sync_range = 1;
            }
        }

        /// <summary>
        /// General layer row. Example: a row that is not the top row, section "routine", on a
        /// product that is not Frame TV, with an empty subtitle. Landscape gives content 29, layer
        /// 49, padding 9, item gap 5 and title "layer". Portrait gives content 27, layer 42,
        /// padding 6 and item gap 3.
        /// </summary>
        public static void SetCommonLayerStyleData(UIJsonRowExtension extension, string rowId, string sectionId, string subTitle, bool groupTag = false)
        {
            extension.content_height = ContentHeight(sectionId, rowId);
            extension.layer_height = ContentLayerHeight(sectionId, rowId);
            extension.title_height = VPGUIConfig.DEFAULT_LAYER_TITLE_HEIGHT();
            extension.description_type = DescriptionEnable(rowId);
            extension.scroll_type = ScrollOffsetType(rowId);
            extension.scroll_offset = ScrollOffset(rowId);
            extension.focused_scale = ScaleValueForCard(sectionId, rowId);
            extension.selected_scale = VPGUIConfig.LF_COMMON_SELECTED_SCALE;
            // A non-empty subtitle on a product that is not Frame TV yields "layerwithsub" and
            // takes precedence over groupTag.
            extension.title_type = LayerTitleType(subTitle, groupTag);
            extension.layer_focus_type = "fixed"; 
            extension.list_top_padding = TopPandding(sectionId, rowId);
            extension.group_divider = true;
            extension.group_gap = VPGUIConfig.DEFAULT_GROUP_GAP;
            extension.item_gap = ItemGapLandscape(sectionId, rowId);

            // Portrait Extension
            extension.portrait_layer_height = ContentLayerHeight(sectionId, rowId, true);
            extension.portrait_content_height = ContentHeight(sectionId, rowId, true);
            extension.portrait_title_height = VPGUIConfig.DEFAULT_LAYER_TITLE_HEIGHT(true);
            extension.portrait_title_font_size = VPGUIConfig.LF_COMMON_PORTRAIT_TITLE_FONT_SIZE;
            extension.portrait_focused_scale = ScaleValueForCard(sectionId, rowId,true);
            extension.portrait_item_gap = ItemGapPortrait(sectionId, rowId);
            extension.portrait_list_top_padding = TopPandding(sectionId, rowId,true);
            extension.portrait_scroll_type = ScrollOffsetType(rowId);
            extension.portrait_scroll_offset = ScrollOffset(rowId,true);

            if (IsTopRow(rowId))
            {
                extension.sync_range = 1;
            }
        }

        /// <summary>
        /// Frame category rows take their sizes from the LFFrameGUIConfig tables, keyed by category
        /// type, and always scroll by offset (23 in landscape, 51 in portrait). For
        /// "SEC_ART_STORE_CATEGORY" in landscape this gives content 60, layer 78, padding 6 and
        /// scale 1.1. group_divider and sync_range are not written.
        /// </summary>
        public static void SetFrameCategoryLayerStyleData(UIJsonRowExtension extension, string categorytype, bool groupTag = false)
        {
            extension.content_height = LFFrameGUIConfig.GetFrameContentHeight(categorytype);
            extension.layer_height = LFFrameGUIConfig.GetFrameLayerHeight(categorytype);
            extension.focused_scale = LFFrameGUIConfig.GetFrameContentScaleValue(categorytype);
            extension.title_height = VPGUIConfig.DEFAULT_LAYER_TITLE_HEIGHT();
            extension.description_type = LFFrameGUIConfig.GetFrameDescriptionState();
            extension.title_type = groupTag ? "group" : "layer";
            extension.layer_focus_type = "fixed";
            extension.scroll_type = "offset";
            extension.list_top_padding = LFFrameGUIConfig.GetFrameTopPaddingValue(categorytype);
            extension.scroll_offset = VPGUIConfig.DEFAULT_LAYER_TOP_OFFSET;
            extension.item_gap = VPGUIConfig.DEFAULT_ITEM_GAP;

            // Portrait Extension
            extension.portrait_layer_height = LFFrameGUIConfig.GetFrameLayerHeight(categorytype, true);
            extension.portrait_content_height = LFFrameGUIConfig.GetFrameContentHeight(categorytype, true);
            extension.portrait_title_height = VPGUIConfig.DEFAULT_LAYER_TITLE_HEIGHT(true);
            extension.portrait_title_font_size = VPGUIConfig.LF_COMMON_PORTRAIT_TITLE_FONT_SIZE;
            extension.portrait_focused_scale = LFFrameGUIConfig.GetFrameContentScaleValue(categorytype);
            extension.portrait_item_gap = LFFrameGUIConfig.GetFramePortraitItemGap(categorytype);
            extension.portrait_list_top_padding = LFFrameGUIConfig.GetFrameTopPaddingValue(categorytype, true);
            extension.portrait_scroll_type = "offset";
            extension.portrait_scroll_offset = VPGUIConfig.LF_COMMON_PORTRAIT_SCROLL_OFFSET;
        }

        /// <summary>
        /// Option row with fixed SETTING_ sizes: layer 46/41, content 26/24 and padding 3/3,
        /// landscape first. It scrolls to the bottom in landscape and uses "fit" in portrait.
        /// Scales, the landscape item gap and the title type are left as they were.
        /// </summary>
        public static void SetLifestyleOptionLayerStyleData(UIJsonRowExtension extension)
        {
            extension.description_type = "off";   // no Title & Sub-Title
            extension.scroll_type = "bottom";
            extension.portrait_scroll_type = "fit";

            extension.content_height = VPGUIConfig.SETTING_CONTENT_HEIGHT;
            extension.layer_height = VPGUIConfig.SETTING_LAYER_HEIGHT;
            extension.title_height = VPGUIConfig.DEFAULT_LAYER_TITLE_HEIGHT();
            extension.list_top_padding = VPGUIConfig.SETTING_TITLE_TOP_PADDING;

            extension.portrait_layer_height = VPGUIConfig.SETTING_LAYER_HEIGHT_PORTRAIT;
            extension.portrait_content_height = VPGUIConfig.SETTING_CONTENT_HEIGHT_PORTRAIT;
            extension.portrait_title_height = VPGUIConfig.DEFAULT_LAYER_TITLE_HEIGHT(true);
            extension.portrait_title_font_size = VPGUIConfig.LF_COMMON_PORTRAIT_TITLE_FONT_SIZE;
            extension.portrait_item_gap = 1;


            extension.portrait_list_top_padding = VPGUIConfig.SETTING_TITLE_TOP_PADDING_PORTRAIT;
        }

        /// <summary>
        /// List row with a fixed height of 58 in both orientations, no title, no description and
        /// bottom scrolling.
        /// </summary>
        public static void SetFrameMediatorStyleData(UIJsonRowExtension extension)
        {
            extension.layer_type = "list";

            extension.content_height = 58;
            extension.layer_height = 58;
            extension.title_height = 0;
            extension.description_type = "off";  
            extension.scroll_type = "bottom";
            extension.list_top_padding = 0;

            extension.portrait_layer_height = 58;
            extension.portrait_content_height = 58;
            extension.portrait_title_height = 0;
            extension.portrait_list_top_padding = 0;
            extension.portrait_scroll_type = "bottom";
        }

        /// <summary>
        /// Maps a content type to the class id of the preview component that renders it. Matching
        /// is exact and case-sensitive. Null and any unlisted type fall back to the generic content
        /// preview.
        /// </summary>
        public static String GetClassID(string type)
        {
            String retVal = CompLifestyleContentPreview.CLASS_ID;
            if (type == null) {
                return retVal;
            }
            if (type.Equals("STATIC_IMAGE") || type.Equals("VIDEO")) {
                retVal = CompLifestyleArtPreview.CLASS_ID;
            } else if (type.Equals("ROUTINE")) {
                retVal = CompLifestyleContentRoutinePreview.CLASS_ID;
            }
            return retVal;
        }

        /// <summary>
        /// Reads the home-mode rotation state from the config adapter. States 0 and 2 count as
        /// portrait and any other value as landscape. If the read throws, the message is logged and
        /// false is returned, so a failure is treated as landscape.
        /// </summary>
        public static Boolean IsPortrait()
        {
            try {
                int rotationState;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HOMEMODE_ROTATION_STATE, out rotationState);
                FSLogger.ErrorC("rotationState(0or2:portrait,1or3:landscape)=%d1", rotationState);

                if (rotationState == 0 || rotationState == 2) {
                    return true;
                }
            } catch (Exception e) {
                FSLogger.ErrorC(e.Message);
            }
            return false;
        }

        /// <summary>
        /// The top row gets no description. Otherwise TVLifestyleType decides: Frame TV shows the
        /// full description and every other type shows the title only.
        /// </summary>
        public static string DescriptionEnable(string rowId = "")
        {
            if (IsTopRow(rowId)) {
                return "off";
            }

            if (Singleton<ProductUtil>.GetInstance().TVLifestyleType != LifeStyleTypes.FRAME_TV) {
                return "onlytitle";
            }
            return "full";
        }

        /// <summary>
        /// Case-sensitive substring match against a fixed set of category markers. Both branches
        /// return true, so splitting them only groups the markers. A null instanceId throws from
        /// Contains.
        /// </summary>
        public static bool OnlyTitleEnable(string instanceId)
        {
            if (instanceId.Contains("quavilorbackgrounds") || instanceId.Contains("qcollection") || instanceId.Contains("artworks") || instanceId.Contains("favorite"))
            {
                return true;
            }
            else if (instanceId.Contains("Lighting") || instanceId.Contains("Scene") || instanceId.Contains("Cinemagraph") || instanceId.Contains("Prism") || instanceId.Contains("My Album"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Substring match on the background-theme marker. A null instanceId throws.
        /// </summary>
        public static bool IsBackgroundThemeCategroy(string instanceId)
        {
            if (instanceId.Contains("quavilorbackgrounds"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the id contains "photo", matched case-sensitively anywhere in the string.
        /// </summary>
        public static bool IsMyAblumCategory(string instanceId)
        {
            if (instanceId.Contains("photo"))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Starts empty, and IsTopRow rejects empty ids, so no row counts as the top row until
        /// SetTopRowID receives a non-empty id.
        /// </summary>
        private static string TopRowId = string.Empty;
        /// <summary>
        /// Must run before row styles are built, because every helper that calls IsTopRow reads
        /// this value. Passing null or empty turns top-row handling off.
        /// </summary>
        public static void SetTopRowID(string rowID)
        {
            TopRowId = rowID;
        }

        /// <summary>
        /// Exact, case-sensitive comparison. The default "" and null are never the top row.
        /// </summary>
        public static bool IsTopRow(string rowId = "")
        {
            if ((!string.IsNullOrEmpty(rowId)) && rowId == TopRowId)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the same result as IsTopRow.
        /// </summary>
        public static bool NeedtoshowTitle(string rowId)
        {
            if (IsTopRow(rowId))
            {
                return true;
            }

            return false;
        }

        public static string LayerTitleType(string subtitle, bool groupTag = false)
        {
            if (!string.IsNullOrEmpty(subtitle) && Singleton<ProductUtil>.GetInstance().TVLifestyleType != LifeStyleTypes.FRAME_TV)
            {
                return "layerwithsub";
            }

            return groupTag ? "group" : "layer";
        }

        /// <summary>
        /// Returns "top" only for the top row while dynamic thumbnails are off. With them on, the
        /// top row scrolls by offset like every other row. ScrollOffset returns 0 in exactly the
        /// same case.
        /// </summary>
        public static string ScrollOffsetType(string rowId)
        {
            if(IsTopRow(rowId) && (!Singleton< LifestyleHomeDynamicThumbManager>.GetInstance().DynamicThumbEnable()))
            {
                return "top";
            }
            return "offset";
        }
        /// <summary>
        /// The top row is 39 in landscape and 36 in portrait. Other rows are 54 in landscape and 45
        /// in portrait.
        /// </summary>
        public static int NFTContentLayerHeight(string rowId, bool portraitTag = false)
        {
            if (IsTopRow(rowId))
            {
                return (portraitTag) ? 39 -3 : 39;
            }

            return (portraitTag) ? 45 : 54;
        }

        /// <summary>
        /// The top-row branch checks LifeStyleType, while the fallback at the end checks
        /// TVLifestyleType. Example: a top row, not Frame TV, section "routine", landscape returns
        /// 45.
        /// </summary>
        public static int ContentLayerHeight(string sectionId, string rowId = "", bool portraitTag = false)
        {
            if (IsTopRow(rowId)) {
                if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.FRAME_TV) {
                    return (portraitTag) ? 36 : 41;
                } else {
                    if (sectionId == "favorite") {
                        // With LF_AMBIENT_FAV_OFFSET_HEIGHT at 4, the favorite top row gets 41 in
                        // landscape and 32 in portrait.
                        return (portraitTag) ? 36 - VPGUIConfig.LF_AMBIENT_FAV_OFFSET_HEIGHT : 45 - VPGUIConfig.LF_AMBIENT_FAV_OFFSET_HEIGHT;
                    }

                    return (portraitTag) ? 36 : 45;
                }
            }

            // Sections here are matched with exact equality, whereas TopPandding uses Contains for
            // the same names.
            if ((sectionId == "quavilorbackgrounds")) {
                return (portraitTag) ? 47 : 55;
            } else if (sectionId == "favorite") {
                // A favorite row that is not the top row gets 55 - 4 = 51 in landscape and 36 - 4
                // = 32 in portrait.
                return (portraitTag) ? 36 - VPGUIConfig.LF_AMBIENT_FAV_OFFSET_HEIGHT : 55 - VPGUIConfig.LF_AMBIENT_FAV_OFFSET_HEIGHT;
            } else if (sectionId == "routine") {
                return (portraitTag) ? 42 : 49;
            }

            // The fallback is 54/36 on Frame TV and 55/36 otherwise, landscape first.
            return Singleton<ProductUtil>.GetInstance().TVLifestyleType == LifeStyleTypes.FRAME_TV ?
                VPGUIConfig.LF_FRAME_COMMON_LAYER_HEIGHT(portraitTag) : VPGUIConfig.LF_AMBIENT_COMMON_LAYER_HEIGHT(portraitTag);
        }

        /// <summary>
        /// The top row is 24 in landscape and 22 in portrait. Other NFT rows are 36 and 31.
        /// </summary>
        public static int NFTContentHeight(string rowId, bool portraitTag = false)
        {
            if (IsTopRow(rowId))
            {
                return (portraitTag) ? 22 : 24;
            }

            return (portraitTag) ? 31 : 36;
        }
        /// <summary>
        /// The top row is 27/21 whatever its section. After that, routine is 29/27, backgrounds
        /// 36/31 and every other section 36/21, landscape first.
        /// </summary>
        public static int ContentHeight(string sectionId, string rowId = "", bool portraitTag = false)
        {
            if (IsTopRow(rowId))
            {
                return (portraitTag) ? 21 : 27;
            }

            if(sectionId == "routine")
            {
                return (portraitTag) ? 27 : 29;
            }
            if (sectionId == "quavilorbackgrounds")
            {
                return (portraitTag) ? 31 : 36;
            }
            return (portraitTag) ? 21 : 36;
        }

        /// <summary>
        /// Returns 0 in the case where ScrollOffsetType returns "top". Otherwise it returns 23 in
        /// landscape and 51 in portrait, the same numbers as DEFAULT_LAYER_TOP_OFFSET and
        /// LF_COMMON_PORTRAIT_SCROLL_OFFSET, though written here as literals.
        /// </summary>
        public static int ScrollOffset(string rowId, bool portraitTag = false)
        {
            if (IsTopRow(rowId) && (!Singleton<LifestyleHomeDynamicThumbManager>.GetInstance().DynamicThumbEnable()))
            {
                return 0;
            }

            return (portraitTag) ? 51 : 23;
        }

        /// <summary>
        /// Only the NFT top row is enlarged: 1.2 in landscape and 1.1 in portrait. Every other card
        /// is 1.1 in both orientations.
        /// </summary>
        public static float ScaleValueForCard(string sectionId, string rowId = "", bool portraitTag = false)
        {
            if (IsTopRow(rowId) && sectionId == "nft3rdParty")
            {
                return (portraitTag) ? 1.1f : 1.2f;
            }
            return 1.1f;
        }

        /// <summary>
        /// NFT rows use a top padding of 4 in both orientations.
        /// </summary>
        public static int NFTTopPandding()
        {
            return 4;
        }

        /// <summary>
        /// IsTopRow is tested first, so for the top row sectionId is never read. For any other row
        /// it must be non-null. The gap is 4 for the top row, background sections and NFT, and 5
        /// otherwise.
        /// </summary>
        public static int ItemGapLandscape(string sectionId, string rowId = "")
        {
            if (IsTopRow(rowId) || sectionId.Contains("quavilorbackgrounds") || sectionId == "nft3rdParty")
            {
                return VPGUIConfig.DEFAULT_ITEM_GAP;
            }

            return VPGUIConfig.DEFAULT_ITEM_GAP + 1;
        }

        /// <summary>
        /// Portrait ignores the top row. The gap is 2 for background sections and NFT and 3
        /// otherwise. sectionId must be non-null.
        /// </summary>
        public static int ItemGapPortrait(string sectionId, string rowId="")
        {
            if (sectionId.Contains("quavilorbackgrounds") || sectionId == "nft3rdParty")
            {
                return (VPGUIConfig.LF_COMMON_PORTRAIT_ITEM_GAP) - 1;
            }

            return VPGUIConfig.LF_COMMON_PORTRAIT_ITEM_GAP;
        }

        /// <summary>
        /// Example: a top row, not Frame TV, section "routine" returns 7 in landscape and 5 in
        /// portrait. The same section when it is not the top row returns 9 and 6.
        /// </summary>
        public static int TopPandding(string sectionId, string rowId ="",bool portraitTag = false)
        {
            if (IsTopRow(rowId)) {
                if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.FRAME_TV) {
                    return (portraitTag) ? 4 : 3;
                } else {
                    if (sectionId == "favorite") {
                        return (portraitTag) ? 4 : 3;
                    }
                    return (portraitTag) ? 5 : 7;
                }
            }

            // The Contains checks run in order, so an id holding more than one marker takes the
            // first match. For example, a background marker wins over "routine".
            if (sectionId.Contains("quavilorbackgrounds")) {
                return (portraitTag) ? 6 : 8;
            } else if (sectionId.Contains("routine")) {
                return (portraitTag) ? 6 : 9;
            } else if (sectionId.Contains("favorite")) {
                return (portraitTag) ? 4 : 3;
            }

            // The fallback is 7/4 on Frame TV and 8/6 otherwise, landscape first. This branch
            // checks LifeStyleType.
            return Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.FRAME_TV ?
                VPGUIConfig.LF_FRAME_COMMON_LAYER_TOP_PANDDING(portraitTag) :
                VPGUIConfig.LF_AMBIENT_COMMON_LAYER_TOP_PANDDING(portraitTag);
        }
    }

    /// <summary>
    /// Size tables for Frame TV category rows, keyed by category type. Each method returns a
    /// landscape or portrait value chosen by portraitTag.
    /// </summary>
    internal class LFFrameGUIConfig
    {
        /// <summary>
        /// "SEC_ART_STORE_ARTIST" and "SEC_ART_STORE_CATEGORY" share one value. A null or unlisted
        /// type takes the default case, 54 in landscape and 36 in portrait.
        /// </summary>
        public static int GetFrameLayerHeight(string type, bool portraitTag = false)
        {
            int value = 0;
            switch (type)
            {
                case "SEC_CLIENT_MY_PAGE":
                    value = portraitTag ? 42 : 41;
                    break;

                case "SEC_ART_STORE_ARTIST":
                case "SEC_ART_STORE_CATEGORY":
                    value = portraitTag ? 67 : 78;
                    break;

                case "SEC_ART_AMBIENT_CATEGORY":
                    value = portraitTag ? 30 : 37;
                    break;

                case "SEC_ART_STORE_POPULAR_CATEGORY":
                    value = portraitTag ? 37 : 46;
                    break;

                default:
                    value = portraitTag ? 36 : 54;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Content heights use the same keys. The store artist and category rows are largest at
        /// 60/52, and the default is 26/21, landscape first.
        /// </summary>
        public static int GetFrameContentHeight(string type, bool portraitTag = false)
        {
            int value = 0;
            switch (type)
            {
                case "SEC_CLIENT_MY_PAGE":
                    value = portraitTag ? 18 : 21;
                    break;

                case "SEC_ART_STORE_ARTIST":
                case "SEC_ART_STORE_CATEGORY":
                    value = portraitTag ? 52 : 60;
                    break;

                case "SEC_ART_AMBIENT_CATEGORY":
                    value = portraitTag ? 15 : 17;
                    break;

                case "SEC_ART_STORE_POPULAR_CATEGORY":
                    value = portraitTag ? 22 : 26;
                    break;

                default:
                    value = portraitTag ? 21 : 26;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Only the ambient category is enlarged: 1.2 in landscape and 1.1 in portrait. Every other
        /// type, including null, gets 1.1.
        /// </summary>
        public static float GetFrameContentScaleValue(string type, bool portraitTag = false)
        {
            float value = 1.0f;
            if (type == "SEC_ART_AMBIENT_CATEGORY")
            {
                value = portraitTag ? 1.1f : 1.2f;
            }
            else
            {
                value = 1.1f;
            }
            return value;
        }
        /// <summary>
        /// Frame categories always hide the description.
        /// </summary>
        public static string GetFrameDescriptionState()
        {
            return "off";
        }

        /// <summary>
        /// The starting value of 10 is never returned, because the switch has a default. Every type
        /// except "SEC_CLIENT_MY_PAGE" (7/9) and the store artist and category rows (6/4) ends at 7
        /// in landscape and 4 in portrait.
        /// </summary>
        public static int GetFrameTopPaddingValue(string type, bool portraitTag = false)
        {
            int value = 10;
            switch (type)
            {
                case "SEC_CLIENT_MY_PAGE":
                    value = portraitTag ? 9 : 7;
                    break;

                case "SEC_ART_STORE_ARTIST":
                case "SEC_ART_STORE_CATEGORY":
                    value = portraitTag ? 4 : 6;
                    break;

                case "SEC_ART_AMBIENT_CATEGORY":
                    value = portraitTag ? 4 : 7;
                    break;

                case "SEC_ART_STORE_POPULAR_CATEGORY":
                    value = portraitTag ? 4 : 7;
                    break;

                default:
                    value = portraitTag ? 4 : 7;
                    break;
            }
            return value;
        }

        /// <summary>
        /// The four art category types get a gap one smaller than LF_COMMON_PORTRAIT_ITEM_GAP,
        /// which gives 2. Any other type gets 3.
        /// </summary>
        public static int GetFramePortraitItemGap(string type)
        {
            if (type == "SEC_ART_STORE_ARTIST" || type == "SEC_ART_STORE_CATEGORY"
                || type == "SEC_ART_AMBIENT_CATEGORY" || type == "SEC_ART_STORE_POPULAR_CATEGORY")
            {
                return VPGUIConfig.LF_COMMON_PORTRAIT_ITEM_GAP - 1;
            }
            return VPGUIConfig.LF_COMMON_PORTRAIT_ITEM_GAP;
        }
    }

    /// <summary>
    /// Layout values are plain public static fields rather than const or readonly, so every helper
    /// reads the current value at each call. The small methods return landscape or portrait pairs.
    /// </summary>
    internal class VPGUIConfig
    {
        public static int LF_BANNER_HEIGHT = 62;
        public static string DEFAULT_LAYER_COLORCHIP = "CC_BG200";
        public static string DEFAULT_TITLE_COLOR_CHIP = "CC_Basic180";
        public static int DEFAULT_TITLE_FONT_SIZE = 28;
        public static int DEFAULT_LAYER_TOP_OFFSET = 23;
        public static int DEFAULT_GROUP_GAP = 9;
        public static int DEFAULT_ITEM_GAP = 4;

        public static int SETTING_LAYER_HEIGHT = 46;
        public static int SETTING_CONTENT_HEIGHT = 26;
        public static int SETTING_TITLE_TOP_PADDING = 3;
        public static int SETTING_LAYER_HEIGHT_PORTRAIT = 41;
        public static int SETTING_CONTENT_HEIGHT_PORTRAIT = 24;
        public static int SETTING_TITLE_TOP_PADDING_PORTRAIT= 3;
        public static int AMBIENT_1ST_ROW_DEFAULT_HEIGHT = 46;
        public static int AMBIENT_1ST_ROW_DEFAULT_TOP_PANDDING = 7;
        /// <summary>
        /// Portrait is 225 and landscape is 120. These are used for both the layer height and the
        /// content height of dynamic thumbnail rows.
        /// </summary>
        public static int LF_DYNAMIC_THUMBS_HEIGHT(bool portraitTag = false)
        {
            return portraitTag ? 225:120;
        }

        public static float LF_COMMON_SELECTED_SCALE = 1.1f;

        /// <summary>
        /// Portrait is 5 and landscape is 6. Callers pick the value by the flag they pass.
        /// </summary>
        public static int DEFAULT_LAYER_TITLE_HEIGHT(bool portraitTag = false)
        {
            return portraitTag ? 5:6;
        }

        public static int LF_COMMON_PORTRAIT_TITLE_FONT_SIZE = 24;

        public static int LF_COMMON_PORTRAIT_ITEM_GAP =3;
        // portrait scroll offset
        public static int LF_COMMON_PORTRAIT_SCROLL_OFFSET= 51 ;

        /// <summary>
        /// Ambient fallback layer height: 55 in landscape and 36 in portrait.
        /// </summary>
        public static int LF_AMBIENT_COMMON_LAYER_HEIGHT(bool portraitTag = false)
        {
            return portraitTag ? 36 : 55;
        }

        /// <summary>
        /// Frame TV fallback layer height: 54 in landscape and 36 in portrait.
        /// </summary>
        public static int LF_FRAME_COMMON_LAYER_HEIGHT(bool portraitTag = false)
        {
            return portraitTag ? 36 : 54;
        }

        public static int LF_AMBIENT_COMMON_LAYER_TOP_PANDDING(bool portraitTag = false)
        {
            return portraitTag ? 6 : 8;
        }

        public static int LF_FRAME_COMMON_LAYER_TOP_PANDDING(bool portraitTag = false)
        {
            return portraitTag ? 4 : 7;
        }

        /// <summary>
        /// Subtracted from the favorite section's layer height in ContentLayerHeight, in both
        /// orientations and both top-row and other-row cases.
        /// </summary>
        public static int LF_AMBIENT_FAV_OFFSET_HEIGHT = 4;
    }
}

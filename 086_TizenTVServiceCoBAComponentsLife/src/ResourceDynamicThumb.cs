/*
 * Builds a dynamic-thumbnail lifestyle card from a title, subtitle and icon list. The first icon
 * becomes the focused icon, and the whole list, layout type and video URL travel in the nested
 * extension. The card type and tag banner are then chosen by priority, and a positive count is
 * written into the subtitle's placeholders.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceDynamicThumb
    {
        public class UIJsonDynamicThumbnail : UIJsonTile
        {
            public UIJsonDynamicThumbnailExtension extension { get; set; } = new UIJsonDynamicThumbnailExtension();
        }

        public class UIJsonDynamicThumbnailExtension
        {
            public string LayoutType { get; set; }

            public List<string> IconList { get; set; }

            public string VideoUrl { get; set; }

            public string TagIconUrl { get; set; }
        }

        public static UIJsonTile Data(string name, string subtitle, List<string> iconList, string layoutType = null, string videoUrl = null, string tagIcon = null, int count = 0, string type = "")
        {
            UIJsonDynamicThumbnail data = new UIJsonDynamicThumbnail();

            data.type = "VPLifestyleFrameDynamicTumbsCommonCard";
            data.title = name;
            data.subtitle = subtitle;
            if (iconList != null && iconList.Count > 0)
            {
                // A null or empty icon list leaves the focused icon unset.
                data.lf_focused_icon = iconList[0];
            }

            data.extension.LayoutType = layoutType;
            data.extension.IconList = iconList;
            data.extension.VideoUrl = videoUrl;
            // More than one icon takes priority over the type and the video: two icons plus a
            // video URL give the FL card with the display-all banner, and playable stays unset. A
            // featured_playlist keeps the common card type but still gets the display-all banner.
            if (iconList != null && iconList.Count >1)
            {
                data.extension.TagIconUrl = ResourceHelper.GetResourcePath("lifestyle_home_i_thumbnail_banner_display_all.svg");
                data.type = "VPLifestyleFrameDynamicTumbsFLCard";
            }
            else if (type == "featured_playlist")
            {
                // share SF
                data.extension.TagIconUrl = ResourceHelper.GetResourcePath("lifestyle_home_i_thumbnail_banner_display_all.svg");
            }
            else if (!string.IsNullOrEmpty(videoUrl))
            {
                data.playable = true;
                data.extension.TagIconUrl = ResourceHelper.GetResourcePath("lifestyle_home_i_thumbnail_banner_video.svg");
            }
            // Both placeholder styles are replaced, so "<<A>> photos" with count 12 becomes "12
            // photos". With a count of zero or below, the subtitle keeps its raw placeholders.
            if (count>0 && !string.IsNullOrEmpty(subtitle))
            {
                data.subtitle = subtitle.Replace("<<A>>", count.ToString()).Replace("{0}", count.ToString());
            }

            return data;
        }
    }
}

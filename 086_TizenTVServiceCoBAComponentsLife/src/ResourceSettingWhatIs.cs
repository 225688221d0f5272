/*
 * Builds the "what is" setting tile. Its subtitle is the localized WhatIs template with its {0}
 * placeholder filled by either the Frame TV Art name or the TV Ambient name.
 */
using System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingWhatIs
    {

        public static UIJsonSettingTile Data(bool isFrame)
        {
            // isFrame true inserts the FrameTVArt text and false the TVAmbient text; both use the
            // same animation and a 60-frame count.
            return new UIJsonSettingTile
            {
                title = string.Empty,
                subtitle = isFrame ? ResourceHelper.GetText(ResourceHelper.TextType.WhatIs).Replace("{0}", ResourceHelper.GetText(ResourceHelper.TextType.FrameTVArt)) : ResourceHelper.GetText(ResourceHelper.TextType.WhatIs).Replace("{0}", ResourceHelper.GetText(ResourceHelper.TextType.TVAmbient)),
                extension =
                {
                    focused_icon_animation_count = 60
                },
                lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_what_is.json"),
                lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_what_is.json")
            };     
        }

    }
}

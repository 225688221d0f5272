/*
 * Builds the tile for a lifestyle complimentary card. The caller's icon becomes the focused icon
 * and the title is copied as given. The tag only selects a bundled category image for the
 * unfocused state. Tag matching runs in a fixed order: lowercase the tag, run two substring tests,
 * then an exact-match switch with a default image.
 */
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceComplimentary
    {
        public static UIJsonTile Data(string icon, string title, string tag)
        {
            UIJsonTile data = new UIJsonTile();

            data.type = "VPLifestyleComplimentaryCard";
            data.lf_focused_icon = icon;
            // A null or empty tag skips the whole selection, so lf_unfocused_icon is left as the
            // new tile had it rather than set to the default image.
            if (!string.IsNullOrEmpty(tag))
            {
                tag = tag.ToLowerInvariant();
                // Substring tests run before the switch, so they win: a tag such as
                // "relaxation_SC_0002" lowercases to "relaxation_sc_0002" and gets the
                // contemporary image, not the relaxation one.
                if (tag.Contains("sc_0001"))
                {
                    data.lf_unfocused_icon = ResourceHelper.GetResourcePath("category/lifestyle_home_category_classic.webp");
                }
                else if (tag.Contains("sc_0002"))
                {
                    data.lf_unfocused_icon = ResourceHelper.GetResourcePath("category/lifestyle_home_category_contemporary.webp");
                }
                else
                {
                    // Only whole-tag matches count here, so "relaxation2" or " deco" falls to the
                    // default image.
                    switch (tag)
                    {
                        case "relaxation":
                            data.lf_unfocused_icon = ResourceHelper.GetResourcePath("category/lifestyle_home_category_relaxation.webp");
                            break;
                        case "qcollection":
                            data.lf_unfocused_icon = ResourceHelper.GetResourcePath("category/lifestyle_home_category_q_collection.webp");
                            break;
                        case "specialedition":
                            data.lf_unfocused_icon = ResourceHelper.GetResourcePath("category/lifestyle_home_category_special_edition.webp");
                            break;
                        case "cinemagraph":
                            data.lf_unfocused_icon = ResourceHelper.GetResourcePath("category/lifestyle_home_category_cinemagraph.webp");
                            break;
                        case "deco":
                            data.lf_unfocused_icon = ResourceHelper.GetResourcePath("category/lifestyle_home_category_deco.webp");
                            break;
                        default:
                            data.lf_unfocused_icon = ResourceHelper.GetResourcePath("category/lifestyle_home_category_default.webp");
                            break;
                    }
                }
            }
            data.title = title;

            return data;
        }
    }
}

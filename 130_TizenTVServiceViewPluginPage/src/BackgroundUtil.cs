/*
 * Reads a tile's current element UI extension JSON into background resource strings and stores the
 * menu color chip in the shared GUI config. Its five outputs line up with the URL and color chip
 * parameters of the BackgroundView constructor.
 */
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal partial class BackgroundUtil
    {
        internal static void GetBackgroundResource(Tile tile, out string lighting, out string lightingPortrait, out string bgColorChip, out string bottomBgColorChip, out string bgGradient)
        {
            // Reset
            lighting = null;
            bgColorChip = null;
            bottomBgColorChip = null;
            lightingPortrait = null;
            bgGradient = null;
            // Without a tile, an element or an extension, every output stays null and
            // VPGUIConfig.MENU_COLORCHIP keeps its previous value.
            if ((tile?.CurrentElement?.UiExtension) != null)
            {
                // Keys absent from the JSON keep the empty-string defaults of BackgroundExtension,
                // so outputs can be empty rather than null.
                BackgroundExtension extension = tile.CurrentElement.UiExtension.ToObject<BackgroundExtension>();

                lighting = extension.lighting_url;
                lightingPortrait = extension.lighting_url_portrait;
                bgColorChip = extension.bg_colorchip;
                bottomBgColorChip = extension.bg_bottom_colorchip;
                bgGradient = extension.bg_gradient_url;

                // MENU_COLORCHIP is shared static state. Each tile with an extension overwrites
                // it, and it falls back to CC_BG4100 when the key is missing or empty.
                if (!string.IsNullOrEmpty(extension.menu_colorchip))
                {
                    VPGUIConfig.MENU_COLORCHIP = extension.menu_colorchip;
                }
                else
                {
                    VPGUIConfig.MENU_COLORCHIP = "CC_BG4100";
                }
            }
            FSLogger.Info($"lighting : {lighting} / lightingPortrait : {lightingPortrait} / bgColorChip : {bgColorChip} / bottomBgColorChip :{bottomBgColorChip} / menuColorChip :{VPGUIConfig.MENU_COLORCHIP} / bgGradient:{bgGradient}");
        }

        /// <summary>
        /// Property names match the JSON keys read by ToObject, and each defaults to an empty
        /// string.
        /// </summary>
        internal class BackgroundExtension
        {
            public string lighting_url { get; set; } = "";
            public string lighting_url_portrait { get; set; } = "";
            public string bg_colorchip { get; set; } = "";
            public string bg_bottom_colorchip { get; set; } = "";
            public string menu_colorchip { get; set; } = "";
            public string bg_gradient_url { get; set; } = "";
        }
    }
}

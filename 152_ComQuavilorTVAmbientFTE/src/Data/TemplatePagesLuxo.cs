/*
 * Supplies the Luxo variant of the Ambient FTE pages by overriding two TemplatePages hooks. The
 * background comes from the base class's ambient background helper, and CreateFTEPages builds the
 * ordered list of page views. Each page pairs an FTEPageData object of localized strings and image
 * paths with the matching view type. The list holds five pages, or six where
 * DataManager.IsSupportLightWARP is true, and it always ends with a step-button page carrying a
 * Close label.
 */
using System.Collections.Generic;

using Com.Quavilor.TV.AmbientFTE.Control;
using Com.Quavilor.TV.AmbientFTE.UIView.Pages;
using Com.Quavilor.TV.AmbientFTE.Common;

namespace Com.Quavilor.TV.AmbientFTE.Data
{
    // Implementation of template pages for Luxo FTE
    class TemplatePagesLuxo : TemplatePages
    {
        protected override BackgroundPage CreateBackgroundPage(int numPages)
        {
            // Reuses the same background helper as the NFT template; numPages is passed through
            // unchanged.
            return AmbientBackgroundPage(numPages);
        }

        protected override List<FTEPageView> CreateFTEPages()
        {
            // Pages are appended in the order they appear in the returned list, and the welcome
            // page comes first in every case.
            List<FTEPageView> pages = new List<FTEPageView>();
            // Image paths are resolved against the res/images/Luxo/ folder; this page carries two
            // pictures.
            pages.Add(new FTEPageViewCommon(new FTEPageDataCommon
            {
                Title = AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_WELCOME_AM,
                Description = AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_AM_PROVIDE_STYLISH_CONTENT_DECO_UR_SPACE,
                PicturesURL = new List<string>{
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p01_01_freestyle.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p01_02_freestyle.webp")
                }
            }));

            // Projector show LightWARP FTE
            if(DataManager.IsSupportLightWARP)
            {
                // Added only on LightWARP-capable devices, which places it second and pushes each
                // later page back one slot; for example, the mood page moves from index 1 to index
                // 2. Reading the flag here may trigger its deferred lookup. Images use
                // GetFTEResourcePath with a bare file name instead of the Luxo folder path, and
                // the description fills its format placeholder with the mobile string.
                pages.Add(new FTEPageViewCommon(new FTEPageDataCommon
                {
                    Title = AmbientFTETextResources.Resources.TV_SID_LW_CDAPR_CREATE_YOUR_OWN_VIRTUAL_SPACE,
                    Description = string.Format(AmbientFTETextResources.Resources.TV_SID_LW_MIX_CDAPR_CREATE_OWN_VIRTUAL_SPACE_TOOLS, AmbientFTETextResources.Resources.COM_IDWS_MOIP_MOBILE_KR_MOBILE),
                    PicturesURL = new List<string>{
                        AmbientFTEUtil.GetFTEResourcePath("lifestyle_fte_p02_01_lightwarp.webp"),
                        AmbientFTEUtil.GetFTEResourcePath("lifestyle_fte_p02_02_lightwarp.webp"),
                        AmbientFTEUtil.GetFTEResourcePath("lifestyle_fte_p02_03_lightwarp.webp"),
                        AmbientFTEUtil.GetFTEResourcePath("lifestyle_fte_p02_04_lightwarp.webp"),
                        AmbientFTEUtil.GetFTEResourcePath("lifestyle_fte_p02_05_lightwarp.webp")
                    }
                }));
            }

            // Mood page; its p02 file names sit in the Luxo folder and differ from the LightWARP
            // page's p02 images.
            pages.Add(new FTEPageViewCommon(new FTEPageDataCommon
            {
                Title = AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_SET_MOOD,
                Description = AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_TRANSFORM_ATMOSPHERE_UR_SPACE_VARI_SUIT_UR_MOOD,
                PicturesURL = new List<string>{
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p02_01_freestyle.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p02_02_freestyle.webp")
                }
            }));

            // Memory page with four pictures; pages here carry different picture counts: two, four
            // or five.
            pages.Add(new FTEPageViewCommon(new FTEPageDataCommon
            {
                Title = AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_UR_MEMORY,
                Description = AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_RELIVE_UR_MEMORY_BY_UR_PHOTOS,
                PicturesURL = new List<string>{
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p03_01_freestyle.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p03_02_freestyle.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p03_03_freestyle.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p03_04_freestyle.webp")
                }
            }));

            // Light page with five pictures, the same count as the LightWARP page.
            pages.Add(new FTEPageViewCommon(new FTEPageDataCommon
            {
                Title = AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_FILL_SPACE_WITH_LIGHT,
                Description = AmbientFTETextResources.Resources.COM_SID_LUXO_MIX_CBNOV_WITH_LC_U_CAN_CREATE_ATMOSPHERE_WITH_MOOD,
                PicturesURL = new List<string>{
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p04_01_freestyle.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p04_02_freestyle.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p04_03_freestyle.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p04_04_freestyle.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p04_05_freestyle.webp")
                }
            }));

            // The final page uses the step-button data type, which takes a Descriptions list
            // instead of a single Description. Both that list and PicturesURL hold four entries
            // here, using SVG images instead of WebP, and the Close label is the page's button
            // text.
            pages.Add(new FTEPageViewStepButton(new FTEPageDataStepButton
            {
                Title = AmbientFTETextResources.Resources.TV_SID_AMBIENT_CREATE_YOUR_ONW_BMIENENCE,
                PicturesURL = new List<string>{
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p5_deco_info_freestyle.svg"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p5_photo_freestyle.svg"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p05_lens_freestyle.svg"),
                    AmbientFTEUtil.GetResourcePath("res/images/Luxo/", "lifestyle_fte_p05_angle_freestyle.svg")
                },
                Descriptions = new List<string>{
                    AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_DECO_UR_SPACE_SUIT_UR_LIFESTYLE,
                    AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_RELIVE_UR_MEMORY_BY_UR_PERSONAL_PHOTOS,
                    AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_USE_LC_CREATE_MOOD,
                    AmbientFTETextResources.Resources.TV_SID_LUXO_CBNOV_FIND_PERFECT_VIEW_ANGLE
                },
                ButtonLabel = AmbientFTETextResources.Resources.COM_SID_CLOSE
            }));
            // New page data and views are built on every call, so callers get a fresh list each
            // time.
            return pages;
        }
    }
}

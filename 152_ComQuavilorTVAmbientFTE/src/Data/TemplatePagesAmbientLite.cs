/*
 * Builds a shorter ambient walkthrough: a welcome page, a personal gallery page and a closing
 * step-button page with a Close label. Unlike the full variant, it makes no language or voice
 * check. Only DataManager.IsSupportSmartthings changes the output, by adding a photo entry to the
 * last page, so the list always has three pages.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.AmbientFTE.UIView.Pages;
using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.Control;
using Tizen.TV.System;
using Tizen.TV.Multimedia.MediaPlayer;
using AmbientFTETextResources;

namespace Com.Quavilor.TV.AmbientFTE.Data
{
    /// <summary>
    /// TemplatePages variant that reuses the ambient background and supplies a three-page list.
    /// </summary>
    class TemplatePagesAmbientLite : TemplatePages
    {

        /// <summary>
        /// Delegates to the inherited AmbientBackgroundPage helper with the page count unchanged.
        /// </summary>
        protected override BackgroundPage CreateBackgroundPage(int numPages)
        {
            return AmbientBackgroundPage(numPages);
        }

        /// <summary>
        /// Builds a new list on each call; the two fixed pages come first and the step-button page
        /// is appended last.
        /// </summary>
        protected override List<FTEPageView> CreateFTEPages()
        {
            List<FTEPageView> fteAmbientList = new List<FTEPageView>()
            {
                new FTEPageViewCommon(new FTEPageDataCommon()
                {
                    Title = Resources.TV_SID_AMBIENT_WELCOMENTE_TO_AMBIENT_MODE_ABBR_W20,
                    Description = Resources.TV_SID_AMBIENT_AMBIENT_MODE_PROVIDE_ALTERNATIVE_MSG,
                    PicturesURL = new List<string>
                {
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p01_04.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p01_05.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p01_06.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p01_07.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p01_08.webp")
                }
                }),
                new FTEPageViewCommon(new FTEPageDataCommon()
                {
                    Title =  Resources.TV_SID_AMBIENT_YOUR_PERSONAL_GALLERY,
                    Description = Resources.TV_SID_AMBIENT_RELIVE_PRECIOUS_MEMORIES_MSG,
                    PicturesURL = new List<string>
                {
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p04_01.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p04_02.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p04_03.webp")
                }
                })
            };

            // Parallel lists: each index in backgroundImgs pairs with the same index in
            // backgroundTitles, so entries are always added to both together.
            List<string> backgroundImgs = new List<string>();
            List<string> backgroundTitles = new List<string>();

            // With the flag set, the step page has two entries, photo then blend; without it, only
            // the blend entry remains.
            if (DataManager.IsSupportSmartthings)
            {
                backgroundImgs.Add(AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p5_photo.svg"));
                backgroundTitles.Add(Resources.TV_SID_AMBIENT_RELIVE_MEMORIES_BY_DISPLAYING_PHOTOS_ABBR_CAOCT60);
            }
            backgroundImgs.Add(AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p5_blend.svg"));
            backgroundTitles.Add(Resources.TV_SID_AMBIENT_BLEND_SCREEN_INTO_LIVING_SPACE);
            // The lists go in with a Close button label, and the Descriptions count always equals
            // the PicturesURL count.
            fteAmbientList.Add(new FTEPageViewStepButton(new FTEPageDataStepButton()
            {
                Title = Resources.TV_SID_AMBIENT_CREATE_YOUR_ONW_BMIENENCE,
                PicturesURL = backgroundImgs,
                Descriptions = backgroundTitles,
                ButtonLabel = Resources.COM_SID_CLOSE,
            }));

            return fteAmbientList;

        }
    }
}

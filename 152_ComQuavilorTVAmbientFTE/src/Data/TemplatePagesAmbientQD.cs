/*
 * Builds the two-page ambient walkthrough for this variant: a welcome page with five pictures,
 * then a button page that carries the Close label. The last page holds the button itself rather
 * than a separate step page. No device checks are made, so every call yields the same content.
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
    /// TemplatePages variant whose overrides return the ambient background page and a fixed
    /// two-page list.
    /// </summary>
    class TemplatePagesAmbientQD : TemplatePages
    {

        /// <summary>
        /// Delegates to the inherited AmbientBackgroundPage helper, passing the page count through.
        /// </summary>
        protected override BackgroundPage CreateBackgroundPage(int numPages)
        {
            return AmbientBackgroundPage(numPages);

        }
        /// <summary>
        /// Returns a new list on each call with exactly two entries in fixed order.
        /// </summary>
        protected override List<FTEPageView> CreateFTEPages()
        {
            // The first entry is a plain FTEPageViewCommon. The second is an FTEPageViewButton
            // built from FTEPageDataButton, which is where the Close label is set, since this list
            // has no step-button page.
            var sceneQdAmbientList = new List<FTEPageView>()
            {
                new  FTEPageViewCommon(new FTEPageDataCommon()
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
                new  FTEPageViewButton(new FTEPageDataButton()
                {
                    Title = Resources.TV_SID_AMBIENT_RELAX,
                    Description = Resources.TV_SID_AMBIENT_SIT_BACK_RELAX_SCREEN_BEAUTI_SPACE,
                    PicturesURL = new List<string>()
                            {
                                        AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_01.webp"),
                                        AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_02.webp"),
                                        AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_03.webp"),
                                        AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_04.webp"),
                                        AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_05.webp")
                                    },
                    ButtonLabel = Resources.COM_SID_CLOSE,
                })
            };

            return sceneQdAmbientList;
        }
  
    }
}

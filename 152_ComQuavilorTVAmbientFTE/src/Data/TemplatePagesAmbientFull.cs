/*
 * Builds the page list for the full ambient-mode walkthrough. It has four fixed picture pages,
 * then a page whose text may gain voice hints, then a closing step-button page with a Close label.
 * CreateFTEPages assembles the list and calls CheckOSDLanguage and CheckVoiceConfig, which read
 * platform settings each time they run, and it also reads the static
 * DataManager.IsSupportSmartthings flag. The page count is always six, but the fifth page's text
 * and the last page's step entries vary by device. Every image path comes from
 * AmbientFTEUtil.GetResourcePath under the ambient image folder.
 */
using System.Collections.Generic;
using Tizen.Uix.VoiceControl;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.Common;
using Com.Quavilor.TV.AmbientFTE.UIView.Pages;
using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.Control;
using Tizen.TV.UIFW.UIConfig;
using AmbientFTETextResources;

namespace Com.Quavilor.TV.AmbientFTE.Data
{
    /// <summary>
    /// TemplatePages variant whose two overrides supply the background page and the ordered list of
    /// walkthrough pages.
    /// </summary>
    class TemplatePagesAmbientFull : TemplatePages
    {
        /// <summary>
        /// Delegates to the inherited AmbientBackgroundPage helper, passing the page count through
        /// unchanged.
        /// </summary>
        protected override BackgroundPage CreateBackgroundPage(int numPages)
        {
            return AmbientBackgroundPage(numPages);
        }

        /// <summary>
        /// Returns a new list on each call, so the language, voice and photo checks are evaluated
        /// again every time; pages sit in the list in the order they are added.
        /// </summary>
        protected override List<FTEPageView> CreateFTEPages()
        {
            // The first four pages are unconditional; each carries a title, a description and
            // three to five pictures.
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
                    Title =  Resources.TV_SID_AMBIENT_KEEP_UP_TO_DATE,
                    Description = Resources.TV_SID_AMBIENT_GET_RANGE_OF_INFO_KEEP_UP_DATE,
                    PicturesURL = new List<string>
                {
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p02_01.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p02_02.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p02_03.webp")
                }
                }),
                new FTEPageViewCommon(new FTEPageDataCommon()
                {
                    Title =  Resources.TV_SID_AMBIENT_RELAX,
                    Description = Resources.TV_SID_AMBIENT_SIT_BACK_RELAX_SCREEN_BEAUTI_SPACE,
                    PicturesURL = new List<string>()
                    {
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_01.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_02.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_03.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_04.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p03_05.webp")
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

            // Base text for the fifth page; it stands alone unless the language check below
            // passes.
            string createVibeDescription = Resources.TV_SID_AMBIENT_BIXBY_VOICE_DISCOVER_AMBIENT_CONTENT_LIVING_SPACE;
            // Voice hints are appended only when CheckOSDLanguage returns true; any exception
            // inside that check makes it return false and leaves the base text.
            if (CheckOSDLanguage() == true)
            {
                string mixKeywordsText = Resources.TV_SID_AMBIENT_MIX_BIXBY_TRY_SAING_BIXBY_HINT;
                // A null resource leaves the description as the base text instead of calling
                // Replace on null.
                if (mixKeywordsText != null)
                {
                    // Literal Replace fills the three numbered placeholders; unlike string.Format
                    // it does not throw when a placeholder is absent or other braces appear, it
                    // just leaves the text as it is.
                    mixKeywordsText = mixKeywordsText.Replace("{0}", Resources.TV_SID_AMBIENT_BJDEC_MAKE_REALX_ATMOSPHERE);
                    mixKeywordsText = mixKeywordsText.Replace("{1}", Resources.TV_SID_AMBIENT_BJDEC_CHANGE_MOOD_EXCITING);
                    mixKeywordsText = mixKeywordsText.Replace("{2}", Resources.TV_SID_AMBIENT_BJDEC_GO_ANOTHER_MOOD);
                    // The two parts are joined with one space, so base text "A" and filled hints
                    // "B" give "A B".
                    createVibeDescription = createVibeDescription + " " + mixKeywordsText;
                }
            }

            // Fifth page, always added after the four fixed ones.
            fteAmbientList.Add(new FTEPageViewCommon(new FTEPageDataCommon()
            {
                Title =  Resources.TV_SID_AMBIENT_CREATE_A_VIBE,
                Description = createVibeDescription,
                PicturesURL = new List<string>
                {
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p05_01.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p05_02.webp")
                }
            }));

            // Parallel lists: the picture at index i pairs with the title at index i, so every
            // entry below is added to both lists together to keep their counts equal.
            List<string> backgroundImgs = new List<string>();
            List<string> backgroundTitles = new List<string>();

            // The decoration entry is always first.
            backgroundImgs.Add(AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p5_deco_info.svg"));
            backgroundTitles.Add(Resources.TV_SID_AMBIENT_DECORATE_YOUR_LIVING_SPACE_SUIT_LIFESTYLE);
            // Voice entry only when the feature configuration reports voice recognition support.
            if (CheckVoiceConfig() == true)
            {
                backgroundImgs.Add(AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p5_vibe.svg"));
                backgroundTitles.Add(Resources.TV_SID_AMBIENT_USE_VOICE_SET_AMBIENT_SCENE_ABBR_IMG);
            }
            // Photo entry only when IsSupportSmartthings is set; for example, with voice supported
            // and this flag off, the step page holds three entries: decoration, voice, blend.
            if (DataManager.IsSupportSmartthings)
            {
                backgroundImgs.Add(AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p5_photo.svg"));
                backgroundTitles.Add(Resources.TV_SID_AMBIENT_RELIVE_MEMORIES_BY_DISPLAYING_PHOTOS_ABBR_CAOCT60);
            }
            // The blend entry is always last, so the step page holds two to four entries.
            backgroundImgs.Add(AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_p5_blend.svg"));
            backgroundTitles.Add(Resources.TV_SID_AMBIENT_BLEND_SCREEN_INTO_LIVING_SPACE);
            // Sixth and last page, carrying the two parallel lists as PicturesURL and Descriptions
            // plus a Close button label.
            fteAmbientList.Add(new FTEPageViewStepButton(new FTEPageDataStepButton()
            {
                Title = Resources.TV_SID_AMBIENT_CREATE_YOUR_ONW_BMIENENCE,
                PicturesURL = backgroundImgs,
                Descriptions = backgroundTitles,
                ButtonLabel = Resources.COM_SID_CLOSE,
            }));

            return fteAmbientList;
        }

        /// <summary>
        /// Returns true only when the voice-control language equals the part of the on-screen
        /// language setting before its first dot, and that voice language is not "zh_CN". For a
        /// setting "en_US.UTF-8" with voice language "en_US", the first segment "en_US" matches and
        /// the result is true.
        /// </summary>
        private bool CheckOSDLanguage()
        {
            bool check = false;
            try
            {
                // Initialize runs on every check before CurrentLanguage is read; an exception from
                // the voice client or from Vconf is caught below, and the method then returns
                // false.
                VoiceControlClient.Initialize();
                string voiceLanguage = VoiceControlClient.CurrentLanguage;
                string osdText = Vconf.GetString("db/menu_widget/language");
                string[] strArray = null;
                // A null setting skips the comparison and leaves the result false.
                if (osdText != null)
                {
                    // Split on a non-null string yields at least one element, so strArray[0]
                    // exists; a value with no dot is compared whole.
                    strArray = osdText.Split('.');
                    if (strArray[0] != null && voiceLanguage != "zh_CN" && voiceLanguage == strArray[0])
                    {
                        check = true;
                        FSLogger.Info("strArray[0] : " + strArray[0]);
                    }
                }
                // Both values are logged whether or not they matched.
                FSLogger.Error("osdLanguage : " + osdText + ", voiceLanguage : "
                        + voiceLanguage);
            }
            catch (System.Exception ex)
            {
                // On failure only the exception text is logged, and check keeps its false value.
                FSLogger.Error(ex.ToString());
            }

            return check;
        }

        /// <summary>
        /// Reads a custom boolean from the system feature configuration on each call and logs it;
        /// the result decides whether CreateFTEPages adds the voice entry to the step page.
        /// </summary>
        private bool CheckVoiceConfig()
        {
            bool isSupportConfigVoice = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/voice.voice_recognition_support");
            FSLogger.Error(string.Format("VoiceConfig : {0}", isSupportConfigVoice));
            return isSupportConfigVoice;
        }
    }
}

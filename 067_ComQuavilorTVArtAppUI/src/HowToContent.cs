/*
 * Describes illustrated how-to guides and lays out one guide step for display. HowToContent holds
 * a title, a description and a list of Steps, and each subclass fills all three in its constructor
 * with localized text from TextResourceHelper and four Steps. A Step turns its icon name into a
 * resource path under the owning instance's FolderHowTo. When a Step is given three icons, it
 * picks the Korean or Chinese image from the menu language and otherwise uses the first.
 * HowToStepLayout is a separate view that shows one step's icon and text as an ImageBox and a
 * multi-line TextBox.
 */
using System.Collections.Generic;
using System;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Title, Description and Steps have protected setters, so only subclasses fill them; on an
    /// instance that sets none of them they stay null.
    /// </summary>
    class HowToContent
    {
        /// <summary>
        /// Step reads this through the owning instance, so a subclass override already applies
        /// while the subclass constructor builds its steps.
        /// </summary>
        protected virtual string FolderHowTo { get { return "howto/"; } }
        public string Title { get; protected set; }
        public string Description { get; protected set; }
        public List<Step> Steps { get; protected set; }

        /// <summary>
        /// Nested so it can read the private CultureName of the HowToContent passed in; the icon
        /// path is fixed once, at construction.
        /// </summary>
        public class Step
        {
            public string Icon { get; }
            public string Text { get; }

            public Step(HowToContent howToContent, string text, string icon)
            {
                Text = text;
                // The icon name is appended to the owner's folder, e.g. "howto/" +
                // "lifetstyle_howto_set_myphoto_01.webp", and the combined name goes to
                // UIUtil.GetResourcePath.
                Icon = UIUtil.GetResourcePath(howToContent.FolderHowTo + icon);
            }

            public Step(HowToContent howToContent, string text, string iconEN, string iconKR, string iconCH)
            {
                Text = text;
                // The English icon is the default. Only the exact culture names "ko-KR" and
                // "zh-CN" switch to the Korean or Chinese image, so "ko" alone or "zh-TW" keep
                // iconEN.
                string icon = iconEN;

                if (howToContent.CultureName == "ko-KR")
                {
                    icon = iconKR;
                }
                else if (howToContent.CultureName == "zh-CN")
                {
                    icon = iconCH;
                }

                Icon = UIUtil.GetResourcePath( howToContent.FolderHowTo + icon);
            }
        }

        /// <summary>
        /// Reads the menu language and converts it to a .NET culture name on first access only,
        /// then reuses that value for the life of the instance, so a later language change is not
        /// seen. Field initializers run before subclass constructor bodies, so it is ready when
        /// Steps are built.
        /// </summary>
        private Lazy<string> lazyCultureName = new Lazy<string>(() => LanguageUtil.ConvertTizenLocaleToDotnetLocale(Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage()));
        private string CultureName { get { return lazyCultureName.Value; } }
    }

    /// <summary>
    /// View for one step: adds the icon and then the text, sizes itself to both children and has
    /// RTL enabled.
    /// </summary>
    class HowToStepLayout : Layout
    {
        public ImageBox StepIcon;
        public TextBox StepText;

        /// <summary>
        /// index is used only to build the Name values, e.g. index 2 gives "HowTo_Step_2",
        /// "HowTo_Step_Icon_2" and "HowTo_Step_Text_2".
        /// </summary>
        public HowToStepLayout(string iconPath, string guideText, int index) : base(LayoutTypes.Layout_None)
        {
            Name = string.Format("HowTo_Step_{0}", index);
            UnitSize = new UnitSize(54, 66);

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            LayoutParam.ItemGap = 1;
            LayoutParam.EnableRTL = true;
            LayoutParam.Align = Aligns.HCenterVertical;

            StepIcon = new ImageBox()
            {
                Name = string.Format("HowTo_Step_Icon_{0}", index),
                UnitSize = new UnitSize(44, 39),
                ResourceUrl = iconPath
            };
            StepIcon.RaiseToTop();
            Add(StepIcon);

            // Markup is enabled, so tags inside guideText are interpreted rather than shown as
            // plain text.
            StepText = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = string.Format("HowTo_Step_Text_{0}", index),
                UnitSize = new UnitSize(44, 25),
                Text = guideText,
                PointSize = Constant.T24,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_400",
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                AutoHorizontalAlignmentEnabled = true,
                EnableMarkup = true
            };        
            Add(StepText);

            // Called after both children are added, so the fit-to-children policies take both into
            // account.
            UpdateLayout();
        }

        /// <summary>
        /// Disposes only the icon and text made in the constructor; the layout itself is not
        /// disposed here.
        /// </summary>
        public void DisposeChild()
        {
            UIUtil.DisposeAndErase(ref StepIcon);
            UIUtil.DisposeAndErase(ref StepText);
        }
    }

    /// <summary>
    /// Four single-image steps from the default folder; the first two share their text and images
    /// with the photo guides.
    /// </summary>
    class HowToBackground : HowToContent
    {
        public HowToBackground() : base()
        {
            Title = TextResourceHelper.GetText(TextTypes.HowToCreateYourOwnBackground);
            Description = TextResourceHelper.GetText(TextTypes.AfterTakingPhotoTVBGSetting);
            Steps = new List<Step>()
            {
                new Step(this, TextResourceHelper.GetText(TextTypes.DownloadSmartThingsApp), "lifetstyle_howto_set_myphoto_01.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.SelectConnectedTV), "lifetstyle_howto_set_myphoto_02.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.TapButtonOnAmbientModeSetBG), "lifetstyle_howto_set_wallmaterial_03.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.FollowInstructionsMobile), "lifetstyle_howto_set_wallmaterial_04.webp"),
            };
        }
    }

    /// <summary>
    /// All four steps use one image each, so none depends on the menu language.
    /// </summary>
    class AboutShadowEffect : HowToContent
    {
        public AboutShadowEffect() : base()
        {
            Title = TextResourceHelper.GetText(TextTypes.AboutShowEffects);
            Description = TextResourceHelper.GetText(TextTypes.ApplyRangeShadowEffect);
            Steps = new List<Step>()
            {
                new Step(this, TextResourceHelper.GetText(TextTypes.NormalShadowGiveIllusionSpace), "lifetstyle_howto_img_set_effect_01.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.ShelfShadowCreates), "lifetstyle_howto_img_set_effect_02.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.DeepShadowGiveGreaterLevel), "lifetstyle_howto_img_set_effect_03.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.AlsoChooseTurnOffShadow), "lifetstyle_howto_img_set_effect_04.webp"),
            };
        }
    }

    class HowToRoutine : HowToContent
    {
        public HowToRoutine() : base()
        {
            Title = TextResourceHelper.GetText(TextTypes.HowToCreateYourOwnRoutine);
            // The description is a format string filled with the name from
            // TextResourceHelper.GetMobileAppName.
            Description = string.Format(TextResourceHelper.GetText(TextTypes.RoutineGuideScreen), TextResourceHelper.GetMobileAppName());
            // The third step uses the three-icon constructor, so its image follows the menu
            // language; its text inserts the Routine text into the TapAmbientModeScreen format.
            Steps = new List<Step>()
            {
                new Step(this, TextResourceHelper.GetText(TextTypes.DownloadSmartThingsApp), "lifetstyle_howto_set_myphoto_01.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.SelectConnectedTV), "lifetstyle_howto_set_myphoto_02.webp"),
                new Step(this, string.Format(TextResourceHelper.GetText(TextTypes.TapAmbientModeScreen), TextResourceHelper.GetText(TextTypes.Routine)), "lifetstyle_howto_routine_03.webp", "lifetstyle_howto_routine_03_kr.webp","lifetstyle_howto_routine_03_china.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.LastStepGuideRoutine), "lifetstyle_howto_routine_04.webp"),
            };
        }
    }

    class HowToSetAmbientPhoto : HowToContent
    {
        public HowToSetAmbientPhoto() : base()
        {
            Title = TextResourceHelper.GetText(TextTypes.HowToSelectPhotos);
            Description = TextResourceHelper.GetText(TextTypes.TurnAmbientWallGalleryQuavilorCloud);
            // Same four-step pattern, with a language-dependent third image; its text inserts
            // MyAlbum into TapAmbientModeScreen.
            Steps = new List<Step>()
            {
                new Step(this, TextResourceHelper.GetText(TextTypes.DownloadSmartThingsApp), "lifetstyle_howto_set_myphoto_01.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.SelectConnectedTV), "lifetstyle_howto_set_myphoto_02.webp"),
                new Step(this, string.Format(TextResourceHelper.GetText(TextTypes.TapAmbientModeScreen), TextResourceHelper.GetText(TextTypes.MyAlbum)), "lifetstyle_howto_set_myphoto_03.webp", "lifetstyle_howto_set_myphoto_03_kr.webp","lifetstyle_howto_set_myphoto_03_china.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.TapSelectPhotosToChooseYourPhotos), "lifetstyle_howto_set_myphoto_04.webp"),
            };
        }
    }

    class HowToSetArtPhoto : HowToContent
    {
        public HowToSetArtPhoto() : base()
        {
            Title = TextResourceHelper.GetText(TextTypes.HowToSelectPhotos);
            Description = TextResourceHelper.GetText(TextTypes.TurnAmbientWallGalleryQuavilorCloud);
            // Same title, description and images as HowToSetAmbientPhoto, but steps two to four
            // use the art-mode texts.
            Steps = new List<Step>()
            {
                new Step(this, TextResourceHelper.GetText(TextTypes.DownloadSmartThingsApp), "lifetstyle_howto_set_myphoto_01.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.SelectConnectedTVArtMode), "lifetstyle_howto_set_myphoto_02.webp"),
                new Step(this, string.Format(TextResourceHelper.GetText(TextTypes.TapArtModeScreen), TextResourceHelper.GetText(TextTypes.MyAlbum)), "lifetstyle_howto_set_myphoto_03.webp","lifetstyle_howto_set_myphoto_03_kr.webp", "lifetstyle_howto_set_myphoto_03_china.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.ChooseYourPhotos), "lifetstyle_howto_set_myphoto_04.webp"),
            };
        }
    }

    class HowToSetFreeStylePhoto : HowToContent
    {
        /// <summary>
        /// Every icon of this guide resolves under "freestyle/howto/", e.g.
        /// "freestyle/howto/lifestyle_howto_set_myphoto_01_freestyle.webp".
        /// </summary>
        protected override string FolderHowTo { get { return "freestyle/howto/"; } }
        public HowToSetFreeStylePhoto() : base()
        {
            Title = TextResourceHelper.GetText(TextTypes.HowToSelectPhotos);
            Description = TextResourceHelper.GetText(TextTypes.PersonalAWFrameStyleFromURMobileOrSC);
            Steps = new List<Step>()
            {
                new Step(this, TextResourceHelper.GetText(TextTypes.DownloadSmartThingsApp), "lifestyle_howto_set_myphoto_01_freestyle.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.SelectURConnectFromDeviceAW), "lifestyle_howto_set_myphoto_02_freestyle.webp"),
                new Step(this, string.Format(TextResourceHelper.GetText(TextTypes.TapAmbientModeScreen), TextResourceHelper.GetText(TextTypes.MyAlbum)), "lifestyle_howto_set_myphoto_03_freestyle.webp","lifestyle_howto_set_myphoto_03_kr_freestyle.webp", "lifestyle_howto_set_myphoto_03_china_freestyle.webp"),
                new Step(this, TextResourceHelper.GetText(TextTypes.TapSelectPhotosToChooseYourPhotosLuxo), "lifestyle_howto_set_myphoto_04_freestyle.webp"),
            };
        }
    }
}

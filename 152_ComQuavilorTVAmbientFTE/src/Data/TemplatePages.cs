/*
 * Base for a set of page views and their shared background. The constructor asks the subclass for
 * its pages first, then for a background built from their count. AmbientBackgroundPage is a helper
 * a subclass can return from CreateBackgroundPage.
 */
using System.Collections.Generic;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.UIView.Pages;

namespace Com.Quavilor.TV.AmbientFTE.Data
{
    abstract class TemplatePages
    {
        protected abstract BackgroundPage CreateBackgroundPage(int numPages);
        protected abstract List<FTEPageView> CreateFTEPages();

        public List<FTEPageView> FTEPages { get; }

        public BackgroundPage BackgroundPage { get; }

        public TemplatePages()
        {
            // Pages must exist first because the background is given FTEPages.Count. Both abstract
            // methods run inside this base constructor, before any derived constructor body, so
            // they cannot use fields a subclass sets there.
            FTEPages = CreateFTEPages();
            BackgroundPage = CreateBackgroundPage(FTEPages.Count);
        }

        protected BackgroundPage AmbientBackgroundPage(int numPages)
        {
            string ambientLogoPath;

            // Chooses the logo by the menu language as a .NET locale name: Korean and Simplified
            // Chinese have their own files, and any other locale gets the English one.
            switch (LanguageUtil.ConvertTizenLocaleToDotnetLocale(Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage()))
            {
                case "ko-KR":
                    ambientLogoPath = AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_ambient_logo_kr.webp");
                    break;
                case "zh-CN":
                    ambientLogoPath = AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_ambient_logo_cn.webp");
                    break;

                default:
                    ambientLogoPath = AmbientFTEUtil.GetResourcePath("res/images/ambient/", "lifestyle_fte_ambient_logo_eng.webp");
                    break;
            }

            return new BackgroundPageAmbient(numPages, ambientLogoPath);
        }
    }
}

/*
 * Shows a per-screen description guide: a vertical stack of an add-screen image, a guide text view
 * and an add-screen description, with a background image chosen from the guide type.
 * ShowDescriptionGuide first calls UpdateScreenType, which records the type, sets the background
 * and passes size flags to the children. It then shows either the add-screen pair or the guide
 * text view. The recorded type is shared state that GetGuideText later reads, so it reflects the
 * most recent UpdateScreenType call.
 */
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

using MSView.Controls.Screen;
using MSView.Models.MVLayout;
using MSView.Models.Screen;


namespace MSView.Views.MVLayout
{
    internal class MVScreenDescriptionView : Layout
    {
        /// <summary>
        /// Children are added in this order, which is their top-to-bottom order in the vertical
        /// layout.
        /// </summary>
        AddScreenImageView addScreenImageView;
        GuideTextDescriptionView guideTextDescriptionView;
        AddScreenDescriptionView addScreenDescriptionView;
        /// <summary>
        /// Last guide type passed to UpdateScreenType. It stays Invalid until the first update, so
        /// GetGuideText returns an empty string before then.
        /// </summary>
        DescriptionGuideType myContentType = DescriptionGuideType.Invalid;
        
        public MVScreenDescriptionView() : base(LayoutTypes.LINEARVIEW_VERTICAL)
        {
            FSLogger.Error("Create");
            Name = "MVScreenDescriptionView";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.Align = Aligns.CENTER;
            LayoutParam.ItemGap = 0;
            CreateSubViews();
            // Every part starts hidden, so nothing shows until ShowDescriptionGuide is called.
            HideDescriptionGuide();
            
            UpdateLayout();
        }

        private void CreateSubViews()
        {
            addScreenImageView = new AddScreenImageView();
            guideTextDescriptionView = new GuideTextDescriptionView();
            addScreenDescriptionView = new AddScreenDescriptionView();
            
            Add(addScreenImageView);
            Add(guideTextDescriptionView);
            Add(addScreenDescriptionView);
        }

        /// <summary>
        /// Picks the background image for a guide type. Invalid and AddScreen leave the current
        /// background unchanged. Any type not listed, such as MobileConnectRetry, falls to the
        /// app-source image.
        /// </summary>
        private void UpdateLayoutBGImage(MVScreenPosition screen, DescriptionGuideType contentType)
        {
            FSLogger.Error(string.Format("UpdateLayoutBGImage contentType:[{0}]", contentType));
            switch(contentType)
            {
            case DescriptionGuideType.Camera:
                UpdateBackgroundImage(MVLayoutConfig.DescriptionCameraBGImg);
                break;
            case DescriptionGuideType.MobileScreen:
            case DescriptionGuideType.MobileUnlock:
                // Both mobile types ask the screen manager what the screen is showing: a PC source
                // gets the PC image, anything else gets the mobile image.
                if (Singleton<ScreenManager>.GetInstance().GetMobileScreenContentType(screen) == MSView.Models.Screen.Screen.MobileDetailType.PC)
                {
                    UpdateBackgroundImage(MVLayoutConfig.DescriptionPCBGImg);
                }
                else
                {
                    UpdateBackgroundImage(MVLayoutConfig.DescriptionMobileBGImg);
                }
                break;
            case DescriptionGuideType.Invalid:
            case DescriptionGuideType.AddScreen:
                break;
            case DescriptionGuideType.AppNotInstalled:
            default:
                UpdateBackgroundImage(MVLayoutConfig.DescriptionAppSourceBGImg);
                break;
            }
        }

        /// <summary>
        /// Assigns and re-lays out only when the image actually changes, so repeated updates with
        /// the same type cost nothing.
        /// </summary>
        private void UpdateBackgroundImage(string image)
        {
            if (BackgroundImage != image)
            {
                BackgroundImage = image;
                UpdateLayout();
            }
        }

        /// <summary>
        /// The type must be stored before the background is set, because ShowDescriptionGuide and
        /// GetGuideText read the stored field rather than the argument. The children get the
        /// original size, and the guide text view also gets the converted size.
        /// </summary>
        public void UpdateScreenType(MVScreenPosition pos, DescriptionGuideType contentType, MVScreenInfoSizeJson originalSize, MVScreenInfoSizeJson convertSize)
        {
            myContentType = contentType;
            UpdateLayoutBGImage(pos, myContentType);
            addScreenImageView.UpdateLayoutSize(originalSize);
            addScreenDescriptionView.UpdateLayoutSize(IsSmallScreenForAddScreen(pos, originalSize));
            guideTextDescriptionView.UpdateLayoutSize(pos, contentType, IsSmallScreenForOthers(pos, originalSize), originalSize, convertSize);
            guideTextDescriptionView.UpdateZoneType(pos, myContentType);
        }

        public void ShowDescriptionGuide(MVScreenPosition pos, DescriptionGuideType type, MVScreenInfoSizeJson originalSize, MVScreenInfoSizeJson convertSize)
        {
            FSLogger.Error(string.Format("ShowView pos:[{0}] type:[{1}]", pos, type));
            UpdateScreenType(pos, type, originalSize, convertSize);

            // Switches on the stored type set by the call above; any other type, including
            // Invalid, leaves all children as they were.
            switch(myContentType)
            {
            case DescriptionGuideType.AddScreen:
                guideTextDescriptionView.Hide();
                addScreenImageView.Show();
                addScreenDescriptionView.Show();
                break;
            case DescriptionGuideType.AppNotInstalled:
            case DescriptionGuideType.AppNotInstalledExit:
            case DescriptionGuideType.AppNotInstalledRetry:
            case DescriptionGuideType.MobileNoInternetExit:
            case DescriptionGuideType.MobileNoInternetRetry:
            case DescriptionGuideType.MobileConnectExit:
            case DescriptionGuideType.MobileConnectRetry:
            case DescriptionGuideType.MobileScreen:
            case DescriptionGuideType.MobileUnlock:
            case DescriptionGuideType.Camera:
                addScreenImageView.Hide();
                addScreenDescriptionView.Hide();
                guideTextDescriptionView.Show();
                break;
            default:
                FSLogger.Error("Do nothing");
                break;
            }
            // The container is shown even when the default case left every child hidden.
            Show();
        }

        public void HideDescriptionGuide()
        {
            FSLogger.Error("HideView");
            guideTextDescriptionView.Hide();
            addScreenImageView.Hide();
            addScreenDescriptionView.Hide();
            Hide();
        }

        /// <summary>
        /// Reads the text from whichever child the stored type shows. The null-conditional and ??
        /// turn a missing child or null text into an empty string. Any other type, including
        /// Invalid, logs and returns an empty string.
        /// </summary>
        public string GetGuideText()
        {
            switch(myContentType)
            {
            case DescriptionGuideType.AddScreen:
                return addScreenDescriptionView?.GetGuideText() ?? "";
            case DescriptionGuideType.AppNotInstalled:
            case DescriptionGuideType.AppNotInstalledExit:
            case DescriptionGuideType.AppNotInstalledRetry:
            case DescriptionGuideType.MobileNoInternetExit:
            case DescriptionGuideType.MobileNoInternetRetry:
            case DescriptionGuideType.MobileConnectExit:
            case DescriptionGuideType.MobileConnectRetry:
            case DescriptionGuideType.MobileScreen:
            case DescriptionGuideType.MobileUnlock:
                return guideTextDescriptionView?.GetGuideText() ?? "";
            default:
                FSLogger.Error("ZoneContentType is invalid");
                return "";
            }
        }

        /// <summary>
        /// True only on an exact match of width 48 or height 27 (for example 48x27 is true, 96x54
        /// is false), so other small sizes do not count.
        /// </summary>
        private bool IsSmallScreenForAddScreen(MVScreenPosition pos, MVScreenInfoSizeJson originalSize)
        {
            FSLogger.Error(string.Format("[{0}] IsSmallScreen {1} {2}", pos, originalSize.Width, originalSize.Height));
            return (originalSize.Width == 48f || originalSize.Height == 27f);
        }

        /// <summary>
        /// True for a portrait size with height under 48: 27x40 is true, while 40x27 (landscape)
        /// and 30x60 (height too large) are false.
        /// </summary>
        private bool IsSmallScreenForOthers(MVScreenPosition pos, MVScreenInfoSizeJson originalSize)
        {
            FSLogger.Error(string.Format("[{0}] IsSmallScreen {1} {2}", pos, originalSize.Width, originalSize.Height));
            return ((originalSize.Width < originalSize.Height) && (originalSize.Height < 48f));
        }
    }
}

/*
 * Displays a single masked app icon that fills its parent and is centered at the start edge. It
 * starts hidden. ShowView sets the icon image and shows the view when given a path; with a null or
 * empty path it hides instead. HideView clears the image before hiding.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using MSView.Utils;

namespace MSView.Views.MVLayout
{
    internal class MVScreenAddDeleteGuideConstants
    {
        /// <summary>
        /// Unit size used for both the tile and its inner image.
        /// </summary>
        internal const int AppIconWIdth = 13;
        internal const int AppIconHeight = 13;
    }

    internal class MVScreenAddDeleteGuideView : Layout
    {
        private ImageTileBasic appIcon;

        public MVScreenAddDeleteGuideView()
        {
            Name = "MVScreenAddDeleteView";

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToParent;
            LayoutParam.Align = Aligns.CenterBegin;

            CreateUI();
        }

        /// <summary>
        /// Calls the base Dispose directly, skipping the override below that releases appIcon.
        /// </summary>
        internal void DisposeAll(DisposeTypes type)
        {
            base.Dispose(type);
        }

        /// <summary>
        /// Releases the icon tile through EraseUtil before base disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            EraseUtil.DisposeAndErase(ref appIcon);
            base.Dispose(type);
        }

        /// <summary>
        /// The inner image is only sized and masked when the tile's "MainImage" element is an
        /// ImageBox; otherwise the tile keeps its defaults. The constructor ends hidden through
        /// HideView.
        /// </summary>
        private void CreateUI()
        {
            appIcon = new ImageTileBasic("C_ImageTileBasic_03");
            appIcon.UnitSize = new UnitSize(MVScreenAddDeleteGuideConstants.AppIconWIdth, MVScreenAddDeleteGuideConstants.AppIconHeight);
            if (appIcon.GetElement("MainImage") is ImageBox imgElementAppIcon)
            {
                imgElementAppIcon.UnitSize = new UnitSize(MVScreenAddDeleteGuideConstants.AppIconWIdth, MVScreenAddDeleteGuideConstants.AppIconHeight);
                imgElementAppIcon.AlphaMaskUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "appicon_masking/multiview_appicon_masking_448.png");
            }
            Add(appIcon);
            HideView();
        }

        /// <summary>
        /// A null or empty path is treated as a hide request, so callers can pass an unset icon
        /// path directly.
        /// </summary>
        public void ShowView(string iconPath)
        {
            if (String.IsNullOrEmpty(iconPath))
            {
                HideView();
            }
            else
            {
                FSLogger.Error("ShowView " + iconPath);
                if (appIcon.GetElement("MainImage") is ImageBox imgElement)
                {
                    imgElement.ResourceUrl = iconPath;
                }
                Show();
            }
        }

        /// <summary>
        /// Clearing ResourceUrl means a later Show without ShowView displays no stale icon.
        /// </summary>
        public void HideView()
        {
            FSLogger.Error("HideView");
            if (appIcon.GetElement("MainImage") is ImageBox imgElement)
            {
                imgElement.ResourceUrl = string.Empty;
            }
            Hide();
        }
    }
}

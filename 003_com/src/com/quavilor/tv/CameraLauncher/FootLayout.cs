/*
 * Builds a list-type Layout with a themed background image, centered alignment and fixed padding,
 * and puts one FootTileLayout inside it as its only child. Speech text and teardown are both
 * passed on to that inner tile layout.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CameraLauncher
{
    class FootLayout : Component
    {
        public FootTileLayout footTileLayout;

        public Layout layout
        {
            get;
        }

        public FootLayout()
        {
            layout = new Layout(LayoutTypes.List);
            layout.Name = "1-2";
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillAmountInRequest;
            layout.BackgroundImage = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_bg_list.png");

            layout.LayoutParam.ExpandWidthToUIArea = true;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillAmountInRequest;
            layout.LayoutParam.Align = Aligns.Center;
            layout.LayoutParam.ItemGap = 0;
            layout.LayoutParam.Padding.Top = 6;
            layout.LayoutParam.Padding.Bottom = 4;
            layout.LayoutParam.Padding.Left = 10;
            layout.LayoutParam.Padding.Right = 10;
            footTileLayout = new FootTileLayout();
            // The inner tile layout is the only child, so with FitToChildren this container's
            // height follows the tile list.
            layout.Add(footTileLayout.layout);
        }

        /// <summary>
        /// 获取TTS值
        /// </summary>
        /// <returns></returns>
        public string GetTtsString()
        {
            string ttsString = "";
            // The result always begins with ", " before the tile text, so "2,items" from the tiles
            // comes back as ", 2,items".
            ttsString = ttsString + ", " + footTileLayout.GetTtsString();
            return ttsString;
        }

        public void DestoryView()
        {
            // The tile layout tears down its popup and service list first, while the field still
            // refers to it, and only then is the field handed by reference to Utils.DestroyView.
            footTileLayout.DestoryView();
            Utils.DestroyView<FootTileLayout>(ref footTileLayout);
        }
    }

}

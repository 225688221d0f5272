/*
 * Keeps one background layout per content layer inside the scroll view, growing or shrinking the
 * list to match the layer count passed to UpdateLayerBackground. Callers find layers by index
 * through GetBackgroundLayer. SetLayerBGColor and OnHighContrastChanged recolor them, and Destroy
 * disposes them together. ContentLayerBackgroundLayout is the fixed-height, item-scrolled layout
 * used for each layer.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using static Tizen.TV.FLUX.Component.ScrollView;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal partial class OffsetScrollBackground : BaseBackground
    {
        /// <summary>
        /// Index i holds the background for layer i, in the same order as the layer list.
        /// </summary>
        private List<ContentLayerBackgroundLayout> layerBackgroundList = new List<ContentLayerBackgroundLayout>();

        public OffsetScrollBackground(BaseScrollView scrollView) : base(scrollView)
        {
        }

        /// <summary>
        /// Recolors every layer as focused, then applies the bottom-most layer's color.
        /// </summary>
        public override void OnHighContrastChanged()
        {
            FSLogger.Debug("ContentLayerBackground.OnHighContrastChanged");

            for (int i = 0; i < layerBackgroundList.Count; i++)
            {
                SetLayerBGColor(true, i);
            }

            SetBottomLayerBgColor();
        }

        private void SetBottomLayerBgColor()
        {
            if (layerBackgroundList.Count > 0 && layerBackgroundList[layerBackgroundList.Count - 1] is { } bottomLayer)
            {
                bottomLayer.BackgroundColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Both parity branches, and the unfocused case for indices 0 and 1, assign Transparent, so
        /// any layer in the list ends up transparent. An index at or past Count is ignored.
        /// </summary>
        public void SetLayerBGColor(bool focused, int index)
        {
            if (layerBackgroundList.Count > index && layerBackgroundList[index] is { } layer)
            {
                switch (index % 2)
                {
                    case 0:
                        layer.BackgroundColor = Color.Transparent;
                        break;
                    case 1:
                        layer.BackgroundColor = Color.Transparent;
                        break;
                    default:
                        break;
                }

                if (!focused)
                {
                    if (index == 0 || index == 1)
                    {
                        layer.BackgroundColor = Color.Transparent;
                    }
                }
            }
        }

        public override Layout GetBackgroundLayer(int index)
        {
            // Out-of-range indices, including negative ones, return null instead of throwing.
            if (layerBackgroundList.Count > index && index >= 0)
            {
                return layerBackgroundList[index];
            }

            return null;
        }


        public override void Destroy()
        {
            foreach (var layerBG in layerBackgroundList)
            {
                layerBG.Dispose();
            }
            layerBackgroundList.Clear();
        }

        public override void UpdateLayerBackground(IReadOnlyList<TileViewModel> layerList)
        {
            // A null or empty list returns early and keeps the existing backgrounds.
            if ((layerList?.Count??0) == 0)
            {
                return;
            }
            // 레이어 개수가 늘어나면 배경도 추가한다.
            if (layerList.Count > layerBackgroundList.Count)
            {
                for (int i = layerBackgroundList.Count; i < layerList.Count; i++)
                {
                    int index = i;
                    var layerBG = new ContentLayerBackgroundLayout();
                    // Since i starts at Count, Insert here appends to the end.
                    layerBackgroundList.Insert(index, layerBG);
                    bgScrollView.GetScrollView().Add(layerBG);

                    SetLayerBGColor(true, i);
                    // Lowering each new background to the bottom keeps it behind the scroll view's
                    // content.
                    layerBG.LowerToBottom();
                }
            }
            // 레이어 개수가 줄어들면 하위 레이어 배경만 삭제한다.
            else if (layerList.Count < layerBackgroundList.Count)
            {
                // Walking backward from the end removes the lowest layers first and keeps the
                // remaining indices valid for RemoveAt. Example: with 5 backgrounds and 3 layers,
                // indices 4 and then 3 are removed.
                for (int i = layerBackgroundList.Count - 1; i >= layerList.Count; i--)
                {
                    ContentLayerBackgroundLayout layerBG = layerBackgroundList[i];
                    bgScrollView.GetScrollView().Remove(layerBG);
                    EraseUtil.DisposeAndErase(ref layerBG);
                    layerBackgroundList.RemoveAt(i);
                }
            }

            FSLogger.Info(string.Format($"LayerCount : {layerBackgroundList.Count}"));
        }
    }

    public partial class ContentLayerBackgroundLayout : ScrollItemLayout
    {
        public int LayerHeight { get; set; } = 0;

        /// <summary>
        /// Each layer is a relative layout of the default layer height, offset 32 units on the y
        /// axis, scrolled per item, with a CC_BG200 chip.
        /// </summary>
        public ContentLayerBackgroundLayout() : base(LayoutTypes.Relative)
        {
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchSelfParent;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedSize;
            this.ScrollType = ScrollTypes.Item;
            this.UnitOffset = new Vector2(0, 32);
            this.Name = "contentLayerBackgroundFrame";
            this.UnitSizeHeight = VPGUIConfig.DEFAULT_LAYER_HEIGHT;
            this.ThemeBackgroundColorChip = "CC_BG200";
        }
    }
}

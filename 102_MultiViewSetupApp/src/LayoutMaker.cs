/*
 * Builds the FLUX layout tree for the multi-view setup screen. The two MakeLayout extensions apply
 * the same settings to a layout: centred, filling its parent, an item gap of 2, and right-to-left
 * turned off. One overload configures a layout the caller already has; the other creates a new
 * linear child and attaches it to the parent. MakeScreen builds one zone per screen position: a
 * flex frame holding a background image, a number layout and an absolute image layout. It records
 * the four parts in the caller's map under that position and attaches the frame to the given
 * layout. ZoneImageLayout.Show later sets the zone's picture and refreshes it.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MultiViewSetupApp
{
    static class LayoutMaker
    {
        /// <summary>
        /// Only configures the given layout and never adds it to a parent, so the caller must
        /// attach it itself.
        /// </summary>
        public static void MakeLayout(this Layout layout, string name, UnitSize unitSize)
        {
            layout.Name = name;
            layout.UnitSize = unitSize;
            layout.UnitPosition = new UnitPosition(0, 0);
            layout.LayoutParam.Align = Aligns.ALIGN_CENTER;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout.LayoutParam.ItemGap = 2;
            layout.LayoutParam.EnableRTL = false;
        }

        /// <summary>
        /// Always overwrites whatever childLayout referred to with a new linear layout, then adds
        /// that layout to parentLayout. The ref parameter lets the caller keep the new child in a
        /// variable or field.
        /// </summary>
        public static void MakeLayout(this Layout parentLayout, ref Layout childLayout, string name, UnitSize unitSize)
        {
            childLayout = new Layout(LayoutTypes.LAYOUT_LINEAR);
            childLayout.Name = name;
            childLayout.UnitSize = unitSize;
            childLayout.UnitPosition = new UnitPosition(0, 0);
            childLayout.LayoutParam.Align = Aligns.ALIGN_CENTER;
            childLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            childLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            childLayout.LayoutParam.ItemGap = 2;
            childLayout.LayoutParam.EnableRTL = false;
            parentLayout.Add(childLayout);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if screen is already a key, so each screen
        /// position can be made only once per map.
        /// </summary>
        public static void MakeScreen(this Layout layout, ref Dictionary<MVScreenPosition, LayoutTypeItemSet> uiSetMap, MVScreenPosition screen, UnitSize frameUnitSize, UnitSize imageUnitSize)
        {
            uiSetMap.Add(screen, new LayoutTypeItemSet());

            var layoutItemSet = uiSetMap[screen];
            layoutItemSet.ZoneFrame = new ZoneFrameLayout(screen, frameUnitSize);
            layoutItemSet.ZoneBackground = new ZoneBackgroundImage(screen);
            layoutItemSet.ZoneNumLayout = new ZoneNumLayout(screen);
            layoutItemSet.ZoneImageLayout = new ZoneImageLayout(screen, imageUnitSize);

            // The children are added in a fixed order: background, then number layout, then image
            // layout. Changing this order changes their order inside the frame.
            layoutItemSet.ZoneFrame.Add(layoutItemSet.ZoneBackground);
            layoutItemSet.ZoneFrame.Add(layoutItemSet.ZoneNumLayout);
            layoutItemSet.ZoneFrame.Add(layoutItemSet.ZoneImageLayout);

            // The frame is attached to layout only after all its children are in place, so the
            // zone joins the tree as one complete subtree.
            layout.Add(layoutItemSet.ZoneFrame);
        }
    }

    /// <summary>
    /// Flex container for one screen zone. Its size comes from the frameUnitSize passed to
    /// MakeScreen, and its children are rearranged from the line start and centred.
    /// </summary>
    public class ZoneFrameLayout : Layout
    {
        public ZoneFrameLayout(MVScreenPosition screen, UnitSize unitSize) : base(LayoutTypes.LAYOUT_FLEX)
        {
            Name = " ZoneFrame" + screen.ToString();
            UnitSize = unitSize;

            LayoutParam.Rearrange = RearrangeRules.LINE_START;
            LayoutParam.Align = Aligns.ALIGN_CENTER;
        }
    }

    /// <summary>
    /// Background picture for a zone. It cannot take focus and is loaded synchronously. MatchUnit
    /// sizes it by its own unit size rather than by the parent's.
    /// </summary>
    public class ZoneBackgroundImage : ImageBox
    {
        public ZoneBackgroundImage(MVScreenPosition screen)
        {
            Name = "ZoneBackground" + screen.ToString();
            this.Focusable = false;
            SynchronousLoading = true;

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchUnit;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchUnit;
        }
    }

    public class ZoneImageLayout : Layout
    {
        /// <summary>
        /// The zone's single picture. The constructor always creates it, and Show reuses it by
        /// changing only its ResourceUrl.
        /// </summary>
        ImageBox ZoneImage = null;

        /// <summary>
        /// An absolute layout that holds the image at unit position (0, 0) with the imageUnitSize
        /// given by MakeScreen.
        /// </summary>
        public ZoneImageLayout(MVScreenPosition screen, UnitSize unitSize) : base(LayoutTypes.LAYOUT_ABSOLUTE)
        {
            Name = "ZoneImageLayout" + screen.ToString();
            LayoutParam.Rearrange = RearrangeRules.LINE_START;
            LayoutParam.Align = Aligns.ALIGN_CENTER;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchUnit;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchUnit;

            ZoneImage = new ImageBox()
            {
                Name = "ZoneImage" + screen.ToString(),
                UnitPosition = new UnitPosition(0, 0),
                UnitSize = unitSize,
                Focusable = false,
                SynchronousLoading = true,
            };
            this.Add(ZoneImage);
        }

        /// <summary>
        /// Swaps the image source, makes the layout visible and then forces a relayout so the new
        /// picture is placed. ZoneImage is set in the constructor, so it is never null here.
        /// </summary>
        internal void Show(string url)
        {
            ZoneImage.ResourceUrl = url;
            Show();
            UpdateLayout();
        }
    }
}

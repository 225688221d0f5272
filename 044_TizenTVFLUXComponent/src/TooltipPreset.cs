/*
 * Defines tooltip layouts. TooltipPreset builds a frame root, an arrowed background shape at 1-1
 * and a horizontal content row at 1-2. Four presets fill that row with a label at 1-2-2, and three
 * of them also add an icon at 1-2-1. Each preset's constructor runs after the TooltipPreset
 * constructor, so TooltipLayout already exists when a subclass adjusts it. The multi-line presets
 * let the label scroll as a multi-line marquee between 6 and 60 units high. The single-line
 * presets fix the label at 6 units and end overflow with an ellipsis.
 */
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component
{
    public class CTooltipMultiLine01 : TooltipPreset
    {
        public CTooltipMultiLine01()
        {
            Initialize();
        }

        private void Initialize()
        {
            Label = CreateTextBox("C_TextBoxMultiLine_01", "CC_Basic1100R", Constant.T28);
            Label.OverflowOption = TextBox.OverflowOptions.MarqueeMulti;
            Label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            // Width 13 with a shared policy. The tooltip as a whole stays between 16x10 and 110x75
            // units.
            Label.UnitSizeWidth = 13;
            Label.MinimumUnitSize.Height = 6;
            Label.MaximumUnitSize.Height = 60;
            Label.TextWeight = "QuavilorOneUI_600";
            AddToElementTree("1-2-2", Label, "Label");

            Icon = new ImageBox();
            AddToElementTree("1-2-1", Icon, "Icon");

            if (Icon != null)
            {
                Icon.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                Icon.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                // The icon is reserved on both axes at 12x12 units.
                Icon.UnitSizeWidth = 12;
                Icon.UnitSizeHeight = 12;
            }

            MaximumUnitSize = new UnitSize(110, 75);
            MinimumUnitSize = new UnitSize(16, 10);
        }
    }

    public class CTooltipMultiLine02 : TooltipPreset
    {
        public CTooltipMultiLine02()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Wrap height lets the content row grow with the multi-line label instead of keeping
            // the base height of 10 units.
            TooltipLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;

            Label = CreateTextBox("C_TextBoxMultiLine_01", "CC_Basic1100R", Constant.T28);
            Label.OverflowOption = TextBox.OverflowOptions.MarqueeMulti;
            Label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            Label.UnitSizeWidth = 13;
            Label.MinimumUnitSize.Height = 6;
            Label.MaximumUnitSize.Height = 60;
            Label.TextWeight = "QuavilorOneUI_600";
            AddToElementTree("1-2-2", Label, "Label");

            Icon = new ImageBox();
            AddToElementTree("1-2-1", Icon, "Icon");
            if (Icon != null)
            {
                Icon.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                Icon.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                Icon.UnitSizeWidth = 12;
                Icon.UnitSizeHeight = 12;
            }

            MaximumUnitSize = new UnitSize(110, 75);
            MinimumUnitSize = new UnitSize(16, 10);

            this.Padding = new Tizen.NUI.Extents(2, 2, 2, 2);
        }
    }

    public class CTooltipSingleLine01 : TooltipPreset
    {
        public CTooltipSingleLine01()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Centered with no icon. The tooltip may grow to 125 units wide but stays 10 high, so
            // long text ends in an ellipsis inside the 6-unit label.
            Label = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100R", Constant.T28,
                horizontalAlign: HorizontalAlignment.Center);
            Label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            Label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            Label.OverflowOption = TextBox.OverflowOptions.Ellipsis;
            Label.UnitSizeWidth = 13;
            Label.UnitSizeHeight = 6;
            Label.TextWeight = "QuavilorOneUI_600";
            AddToElementTree("1-2-2", Label, "Label");

            MaximumUnitSize = new UnitSize(125, 10);
            MinimumUnitSize = new UnitSize(16, 10);
        }
    }

    public class CTooltipSingleLine02 : TooltipPreset
    {
        public CTooltipSingleLine02()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Unlike CTooltipSingleLine01, no label width is set, and a 6x6 icon matches the
            // label's 6-unit height.
            Label = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100R", Constant.T28);
            Label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            Label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            Label.OverflowOption = TextBox.OverflowOptions.Ellipsis;
            Label.UnitSizeHeight = 6;
            Label.TextWeight = "QuavilorOneUI_600";
            AddToElementTree("1-2-2", Label, "Label");

            Icon = new ImageBox();
            AddToElementTree("1-2-1", Icon, "Icon");
            if (Icon != null)
            {
                Icon.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                Icon.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                Icon.UnitSizeWidth = 6;
                Icon.UnitSizeHeight = 6;
            }

            MaximumUnitSize = new UnitSize(125, 10);
            MinimumUnitSize = new UnitSize(16, 10);
        }
    }

    public class TooltipPreset : PresetBase
    {
        internal Tizen.NUI.Extents Padding { get; set; } = new Tizen.NUI.Extents(2, 2, 2, 2);

        internal Layout RootLayout = null;
        internal BackgroundShape BackgroundShape = null;
        internal Layout TooltipLayout = null;
        internal TextBox Label = null;
        internal ImageBox Icon = null;

        /// <summary>
        /// Arrow size and arrow padding in units, passed to the BackgroundShape.
        /// </summary>
        private readonly int ArrowUnitSize = 1;
        private readonly int ArrowUnitPadding = 3;

        public TooltipPreset()
        {
            Initialize();
        }

        private void Initialize()
        {
            // The root and the content row both start at 25x10 units.
            ThemeBackgroundColorChip = "CC_Point7100";

            this.RootLayout = new Layout(LayoutTypes.Frame);
            this.RootLayout.UnitSizeWidth = 25;
            this.RootLayout.UnitSizeHeight = 10;
            AddToElementTree("1", this.RootLayout, "RootLayout");

            // Registered under two names at 1-1, so the shape is found as BackgroundShape or
            // Background.
            this.BackgroundShape = new BackgroundShape(ArrowUnitSize, ArrowUnitPadding);
            AddToElementTree("1-1", this.BackgroundShape, "BackgroundShape");
            AddToElementTree("1-1", this.BackgroundShape, "Background");

            TooltipLayout = new Layout(LayoutTypes.FlexH);
            TooltipLayout.LayoutParam.ItemGap = 2;
            TooltipLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            TooltipLayout.LayoutParam.Align = Aligns.Center;
            TooltipLayout.UnitSizeWidth = 25;
            TooltipLayout.UnitSizeHeight = 10;
            // The row has 2 units of padding on each side and a 2-unit gap between icon and label.
            TooltipLayout.LayoutParam.Padding = new Padding(2, 2, 2, 2);
            AddToElementTree("1-2", TooltipLayout, "ToolTipLayout");
            // The content row is aliased as InfoArea alongside ToolTipLayout.
            AddToElementTree("1-2", TooltipLayout, "InfoArea");
        }

        /// <summary>
        /// Clears the cached child references after the base teardown.
        /// </summary>
        internal override void Destroy()
        {
            base.Destroy();
            this.RootLayout = null;
            this.BackgroundShape = null;
            TooltipLayout = null;
            Label = null;
            Icon = null;
        }
    }
}

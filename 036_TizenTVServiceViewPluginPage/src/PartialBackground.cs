using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// What a system page's root tile tells its background in the UI extension: the colour chip
    /// of the menu (d/menu.category sends "CC_Home_Option").
    /// </summary>
    internal class PartialBackgroundExtension
    {
        public string menu_colorchip { get; set; }
    }

    /// <summary>
    /// The background of the menu page (SysMultiLayer): a frame in the page's root layout, coloured
    /// with VPGUIConfig.MENU_COLORCHIP, holding the top menu row above the preview row
    /// (GetLayout(SystemLayerType)). The frame takes the page's remote keys (GetBgLayout().KeyEvent).
    /// SetTransparent(true) drops the colour (the page shown over the running app).
    /// </summary>
    internal class PartialBackground
    {
        protected Layout rootLayout;
        protected Layout bgLayout;
        protected Layout topMenuLayout;
        protected Layout previewLayout;
        private bool currentPortraitMode;

        public PartialBackground(Layout rootLayout) : this(rootLayout, true)
        {
        }

        protected PartialBackground(Layout rootLayout, bool withTopMenu)
        {
            this.rootLayout = rootLayout;
            currentPortraitMode = CurrentState.PortraitMode;

            bgLayout = new Layout(LayoutTypes.Vertical) { Name = "PartialBgLayout", Focusable = true };
            bgLayout.UnitSize = rootLayout.UnitSize;
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.ItemGap = 0;
            bgLayout.ThemeBackgroundColorChip = VPGUIConfig.MENU_COLORCHIP;
            rootLayout.Add(bgLayout);

            if (withTopMenu)
            {
                topMenuLayout = NewRowLayout("PartialTopMenuLayout");
            }
            previewLayout = NewRowLayout("PartialPreviewLayout");
            UpdateLayout();
        }

        private Layout NewRowLayout(string name)
        {
            var layout = new Layout(LayoutTypes.Vertical) { Name = name };
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layout.LayoutParam.ItemGap = 0;
            bgLayout.Add(layout);
            return layout;
        }

        /// <summary>The layout the row of the given layer stands in (null for none, or a top menu this background has not).</summary>
        public Layout GetLayout(SystemLayerType type)
        {
            switch (type)
            {
                case SystemLayerType.topmenu:
                    return topMenuLayout;
                case SystemLayerType.preview:
                    return previewLayout;
                default:
                    return null;
            }
        }

        public Layout GetBgLayout()
        {
            return bgLayout;
        }

        public void UpdateLayout()
        {
            topMenuLayout?.UpdateLayout();
            previewLayout?.UpdateLayout();
            bgLayout?.UpdateLayout();
        }

        /// <summary>True when the screen turned (portrait/landscape) since the background last laid out.</summary>
        public bool NeedToUpdateSize()
        {
            return currentPortraitMode != CurrentState.PortraitMode;
        }

        public void OnAngleChanged()
        {
            currentPortraitMode = CurrentState.PortraitMode;
            bgLayout.UnitSize = rootLayout.UnitSize;
            UpdateLayout();
        }

        public void SetTransparent(bool transparent)
        {
            bgLayout.ThemeBackgroundColorChip = transparent ? null : VPGUIConfig.MENU_COLORCHIP;
        }

        public void OnShow()
        {
            bgLayout.Show();
        }

        public void OnHide()
        {
            bgLayout.Hide();
        }

        public void OnDestroy()
        {
            EraseUtil.DisposeAndErase(ref topMenuLayout);
            EraseUtil.DisposeAndErase(ref previewLayout);
            EraseUtil.DisposeAndErase(ref bgLayout);
        }
    }

    /// <summary>
    /// The background of the partial UI's setting page (SysSingleLayer): as the menu's, with the
    /// preview row alone.
    /// </summary>
    internal class PartialUIBackground : PartialBackground
    {
        public PartialUIBackground(Layout rootLayout) : base(rootLayout, false)
        {
        }
    }
}

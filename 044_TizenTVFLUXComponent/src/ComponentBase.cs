using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The base of FLUX components and layouts: a FLUX view with layout parameters. UpdateLayout
    /// sizes its FLUX children by their resize policies (<see cref="LayoutItemParam"/>) against
    /// its inner area (its size less its padding), places them (a plain component keeps their
    /// positions; a <see cref="Layout"/> places them by its type), then lays each of them out in
    /// turn. Layout runs when UpdateLayout is called (adding or removing a child does not relayout).
    /// </summary>
    public partial class ComponentBase : FluxView
    {
        bool laidOut;

        public ComponentBase()
        {
        }

        public FluxLayoutParam LayoutParam { get; set; } = new FluxLayoutParam();

        /// <summary>The inner width of the parent that last sized or measured this view: the room a row of it may take.</summary>
        internal float Room { get; set; } = float.MaxValue;

        /// <summary>The width last set in units by the view's owner (not by a layout pass); 0 when none was.</summary>
        internal float GivenWidth { get; private set; }

        protected override void OnUnitSizeSet()
        {
            base.OnUnitSizeSet();
            GivenWidth = SizeWidth;
        }

        public object DataContext { get; set; }

        /// <summary>Whether UpdateLayout has run once.</summary>
        internal bool IsLaidOut => laidOut;

        /// <summary>Adds <paramref name="child"/> before the other children.</summary>
        public void AddToFirst(View child)
        {
            Add(child);
            child.LowerToBottom();
        }

        /// <summary>Runs before the layout pass (components refresh what the pass reads).</summary>
        internal virtual void PreUpdateLayout()
        {
        }

        public virtual void UpdateLayout()
        {
            if (disposed)
            {
                return;
            }
            PreUpdateLayout();
            laidOut = true;
            Arrange();
        }

        // ---- the layout pass ----

        internal static float Px(int unit) => DisplayMetrics.Instance.UnitToPixel(unit);

        internal float PaddingLeft => Px(LayoutParam.Padding.Left);
        internal float PaddingRight => Px(LayoutParam.Padding.Right);
        internal float PaddingTop => Px(LayoutParam.Padding.Top);
        internal float PaddingBottom => Px(LayoutParam.Padding.Bottom);

        internal float InnerWidth => Math.Max(0, SizeWidth - PaddingLeft - PaddingRight);
        internal float InnerHeight => Math.Max(0, SizeHeight - PaddingTop - PaddingBottom);

        /// <summary>The children the layout pass places: FLUX views, shown ones only when <paramref name="shownOnly"/>.</summary>
        internal virtual IEnumerable<View> LayoutChildren(bool shownOnly)
            => Children.ToList().Where(c => c is FluxView && (!shownOnly || c.Visibility));

        /// <summary>A plain component sizes its children by their policies and keeps where they are.</summary>
        internal virtual void Arrange()
        {
            foreach (var child in LayoutChildren(false))
            {
                SizeChild(child, InnerWidth, InnerHeight, null, null);
            }
            LayoutDescendants();
        }

        internal void LayoutDescendants()
        {
            foreach (var child in LayoutChildren(false).OfType<ComponentBase>().ToList())
            {
                child.UpdateLayout();
            }
        }

        internal static LayoutItemParam ParamOf(View view) => (view as ComponentBase)?.LayoutParam;

        /// <summary>
        /// The size a child takes on one side: its own (Fixed, Reserved, UseNaturalSize), the
        /// inner size it fills (FillToParent, Shared across), or its children's extent (FitToChildren;
        /// a layout's natural size, UseNaturalSize, is that extent too), within its unit limits.
        /// </summary>
        internal static float ChildExtent(View child, bool horizontal, float inner)
            => ClampSide(child, horizontal, PolicyExtent(child, horizontal, inner));

        static float PolicyExtent(View child, bool horizontal, float inner)
        {
            var param = ParamOf(child);
            var policy = param == null ? ResizePolicyTypes.Fixed : horizontal ? param.WidthResizePolicy : param.HeightResizePolicy;
            float own = horizontal ? child.SizeWidth : child.SizeHeight;
            // A child that expands to the UI area is as wide as the window, whatever its policy.
            if (horizontal && param?.ExpandWidthToUIArea == true)
            {
                return Window.Instance.WindowSize.Width;
            }
            switch (policy)
            {
                case ResizePolicyTypes.FillToParent:
                case ResizePolicyTypes.Shared:
                case ResizePolicyTypes.SizeRelativeToParent:
                    return inner;
                case ResizePolicyTypes.FitToChildren:
                    return child is ComponentBase component ? component.FitExtent(horizontal) : own;
                case ResizePolicyTypes.UseNaturalSize when child is Layout layout:
                    return layout.FitExtent(horizontal);
                default:
                    return own;
            }
        }

        /// <summary>Sizes <paramref name="child"/> on both sides; a given size overrides its policy on that side.</summary>
        internal void SizeChild(View child, float innerWidth, float innerHeight, float? width, float? height)
        {
            if (child is ComponentBase component)
            {
                component.Room = innerWidth;
            }
            // The width first: a child's height can depend on it (its rows).
            float w = SizeChildWidth(child, width ?? ChildExtent(child, true, innerWidth));
            float h = ClampSide(child, false, height ?? ChildExtent(child, false, innerHeight));
            if (child.SizeWidth != w || child.SizeHeight != h)
            {
                child.Size = new Size(w, h, child.Size.Depth);
            }
        }

        /// <summary>Gives <paramref name="child"/> the width <paramref name="width"/> within its unit limits; returns the width set.</summary>
        internal static float SizeChildWidth(View child, float width)
        {
            width = ClampWidth(child, width);
            if (child.SizeWidth != width)
            {
                child.Size = new Size(width, child.SizeHeight, child.Size.Depth);
            }
            return width;
        }

        /// <summary>A width within the child's unit limits.</summary>
        internal static float ClampWidth(View child, float width)
            => child is FluxView flux ? Clamp(width, flux.MinimumUnitSize?.Width ?? 0, flux.MaximumUnitSize?.Width ?? 0) : width;

        /// <summary>A size on one side within the child's unit limits.</summary>
        static float ClampSide(View child, bool horizontal, float size)
            => horizontal ? ClampWidth(child, size) : child is FluxView flux ? Clamp(size, flux.MinimumUnitSize?.Height ?? 0, flux.MaximumUnitSize?.Height ?? 0) : size;

        static float Clamp(float px, int minUnit, int maxUnit)
        {
            if (maxUnit > 0)
            {
                px = Math.Min(px, Px(maxUnit));
            }
            if (minUnit > 0)
            {
                px = Math.Max(px, Px(minUnit));
            }
            return px;
        }

        /// <summary>Places <paramref name="child"/>'s top-left corner at (x, y) inside this view, whatever its parent origin and pivot.</summary>
        internal void PlaceChild(View child, float x, float y)
        {
            var origin = child.ParentOrigin ?? Tizen.NUI.ParentOrigin.TopLeft;
            float px = x - origin.X * SizeWidth;
            float py = y - origin.Y * SizeHeight;
            if (child.PositionUsesPivotPoint)
            {
                var pivot = child.PivotPoint ?? Tizen.NUI.PivotPoint.Center;
                px += pivot.X * child.SizeWidth;
                py += pivot.Y * child.SizeHeight;
            }
            if (child.PositionX != px || child.PositionY != py)
            {
                child.Position = new Position(px, py, child.PositionZ);
            }
        }

        /// <summary>The size on one side that holds this view's children, with its padding.</summary>
        internal virtual float FitExtent(bool horizontal)
        {
            float extent = 0;
            bool measured = false;
            foreach (var child in LayoutChildren(true))
            {
                float start = horizontal ? child.PositionX : child.PositionY;
                float size = ChildFitSize(child, horizontal);
                extent = Math.Max(extent, Math.Max(0, start) + size);
                measured |= !FillsParent(child, horizontal);
            }
            // Children that only fill the component (a preset's root layout) give nothing to
            // measure: the component keeps its own size.
            if (!measured && LayoutChildren(true).Any())
            {
                return horizontal ? SizeWidth : SizeHeight;
            }
            return extent + (horizontal ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom);
        }

        internal static bool FillsParent(View child, bool horizontal)
        {
            var param = ParamOf(child);
            var policy = param == null ? ResizePolicyTypes.Fixed : horizontal ? param.WidthResizePolicy : param.HeightResizePolicy;
            return policy == ResizePolicyTypes.FillToParent || policy == ResizePolicyTypes.Shared || policy == ResizePolicyTypes.SizeRelativeToParent;
        }

        /// <summary>A child's size on one side while measuring its parent, within its unit limits (children that fill count as 0, or their minimum).</summary>
        internal static float ChildFitSize(View child, bool horizontal)
            => ClampSide(child, horizontal, PolicyFitSize(child, horizontal));

        static float PolicyFitSize(View child, bool horizontal)
        {
            var param = ParamOf(child);
            var policy = param == null ? ResizePolicyTypes.Fixed : horizontal ? param.WidthResizePolicy : param.HeightResizePolicy;
            switch (policy)
            {
                case ResizePolicyTypes.FillToParent:
                case ResizePolicyTypes.Shared:
                case ResizePolicyTypes.SizeRelativeToParent:
                    return 0;
                case ResizePolicyTypes.FitToChildren:
                    return child is ComponentBase component ? component.FitExtent(horizontal) : (horizontal ? child.SizeWidth : child.SizeHeight);
                case ResizePolicyTypes.UseNaturalSize when child is Layout layout:
                    return layout.FitExtent(horizontal);
                default:
                    return horizontal ? child.SizeWidth : child.SizeHeight;
            }
        }
    }
}

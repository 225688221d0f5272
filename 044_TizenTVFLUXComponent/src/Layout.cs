using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX layout: places its children by its type. Vertical and Horizontal put them one after
    /// the other with ItemGap between them (Shared and FillToParent children share, by weight,
    /// what the others leave on that side), aligned as a block by Align; Horizontal mirrors in an
    /// RTL UI when EnableRTL is set; a row that wraps (see <see cref="Wraps"/>) puts the children
    /// that do not fit onto rows below. Frame puts each child at the Align point of the inner area;
    /// Absolute keeps each child where its position puts it. The inner area is the layout's size
    /// less its padding (LayoutParam.Padding, in units).
    /// </summary>
    public partial class Layout : Component
    {
        public Layout() : this(LayoutTypes.Absolute)
        {
        }

        public Layout(LayoutTypes style)
        {
            LayoutType = style;
        }

        LayoutTypes layoutType;

        /// <summary>How the layout places its children; a type set through LayoutParam.type wins until this is set again.</summary>
        public LayoutTypes LayoutType
        {
            get => LayoutParam.type ?? layoutType;
            set
            {
                layoutType = value;
                LayoutParam.type = null;
            }
        }

        public LayoutTypes Type
        {
            get => LayoutType;
            set => LayoutType = value;
        }

        /// <summary>Lays the layout out again.</summary>
        public void Update() => UpdateLayout();

        bool Mirrored => LayoutParam.EnableRTL && UIDirection == UIDirection.RTL;

        /// <summary>
        /// How the layout places its children: by its type, but one that places them by position
        /// (Absolute, Relative ...) runs them in a row when its Rearrange is Horizontal, and a
        /// Relative one in a column (as Vertical) when it stacks.
        /// </summary>
        LayoutTypes PlacedAs
        {
            get
            {
                var type = LayoutType;
                if (type == LayoutTypes.Vertical || type == LayoutTypes.Horizontal || type == LayoutTypes.Frame || type == LayoutTypes.Table)
                {
                    return type;
                }
                return Stacks ? LayoutTypes.Vertical : LayoutParam.Rearrange == RearrangeRules.Horizontal ? LayoutTypes.Horizontal : type;
            }
        }

        /// <summary>
        /// Whether a Relative layout puts its children in a column: its Rearrange is Vertical or,
        /// while it sets no rule, the Relative layout it sits in stacks.
        /// </summary>
        bool Stacks => LayoutType == LayoutTypes.Relative && (LayoutParam.Rearrange == RearrangeRules.Vertical
            || LayoutParam.Rearrange == RearrangeRules.Auto && OuterRelative()?.Stacks == true);

        /// <summary>The nearest Relative layout this one sits in, or null.</summary>
        Layout OuterRelative()
        {
            for (var view = GetParent() as View; view != null; view = view.GetParent() as View)
            {
                if (view is Layout layout && layout.LayoutType == LayoutTypes.Relative)
                {
                    return layout;
                }
            }
            return null;
        }

        internal override IEnumerable<View> LayoutChildren(bool shownOnly)
            => Children.ToList().Where(c => !shownOnly || c.Visibility);

        internal override void Arrange()
        {
            switch (PlacedAs)
            {
                case LayoutTypes.Vertical:
                    ArrangeLinear(false);
                    break;
                case LayoutTypes.Horizontal:
                    if (!ArrangeRows())
                    {
                        ArrangeLinear(true);
                    }
                    break;
                case LayoutTypes.Frame:
                    ArrangeFrame();
                    break;
                case LayoutTypes.Table:
                    ArrangeTable();
                    break;
                default:
                    base.Arrange();
                    return;
            }
            LayoutDescendants();
        }

        /// <summary>The share (0 start, 0.5 centre, 1 end) of the free room put before the children, across and down; Fill counts as start.</summary>
        internal static (float h, float v) AlignFactors(Aligns align)
        {
            switch (align)
            {
                case Aligns.TopCenter: return (0.5f, 0);
                case Aligns.TopRight: return (1, 0);
                case Aligns.CenterLeft: return (0, 0.5f);
                case Aligns.Center: return (0.5f, 0.5f);
                case Aligns.CenterRight: return (1, 0.5f);
                case Aligns.BottomLeft: return (0, 1);
                case Aligns.BottomCenter: return (0.5f, 1);
                case Aligns.BottomRight: return (1, 1);
                default: return (0, 0);
            }
        }

        static float MarginBefore(View child, bool horizontal)
            => child is FluxView f && f.UnitMargin != null ? Px(horizontal ? f.UnitMargin.Start : f.UnitMargin.Top) : 0;

        static float MarginAfter(View child, bool horizontal)
            => child is FluxView f && f.UnitMargin != null ? Px(horizontal ? f.UnitMargin.End : f.UnitMargin.Bottom) : 0;

        void ArrangeLinear(bool horizontal)
        {
            var children = LayoutChildren(true).ToList();
            float innerMain = horizontal ? InnerWidth : InnerHeight;
            float innerCross = horizontal ? InnerHeight : InnerWidth;
            float gap = Px(LayoutParam.ItemGap);

            foreach (var child in children.OfType<ComponentBase>())
            {
                child.Room = InnerWidth;
            }
            // In a column the widths first: a child's height can depend on its width (its rows).
            if (!horizontal)
            {
                foreach (var child in children)
                {
                    SizeChildWidth(child, ChildExtent(child, true, innerCross));
                }
            }
            // Children of their own size first, then the shared room by weight.
            var mains = new Dictionary<View, float>();
            float used = gap * Math.Max(0, children.Count - 1);
            float weights = 0;
            foreach (var child in children)
            {
                used += MarginBefore(child, horizontal) + MarginAfter(child, horizontal);
                if (FillsParent(child, horizontal))
                {
                    weights += Math.Max(0, ParamOf(child).Weight);
                }
                else
                {
                    mains[child] = ChildExtent(child, horizontal, innerMain);
                    used += mains[child];
                }
            }
            float free = Math.Max(0, innerMain - used);
            foreach (var child in children.Where(c => !mains.ContainsKey(c)))
            {
                float weight = Math.Max(0, ParamOf(child).Weight);
                mains[child] = weights > 0 ? free * weight / weights : 0;
            }
            foreach (var child in children)
            {
                if (horizontal)
                {
                    SizeChildWidth(child, mains[child]);
                }
                float cross = ChildExtent(child, !horizontal, innerCross);
                SizeChild(child, InnerWidth, InnerHeight, horizontal ? mains[child] : cross, horizontal ? cross : mains[child]);
            }

            float total = gap * Math.Max(0, children.Count - 1);
            foreach (var child in children)
            {
                total += (horizontal ? child.SizeWidth : child.SizeHeight) + MarginBefore(child, horizontal) + MarginAfter(child, horizontal);
            }
            var (ah, av) = AlignFactors(LayoutParam.Align);
            float mainAlign = horizontal ? ah : av;
            float crossAlign = horizontal ? av : ah;
            float cursor = (horizontal ? PaddingLeft : PaddingTop) + Math.Max(0, innerMain - total) * mainAlign;
            foreach (var child in children)
            {
                cursor += MarginBefore(child, horizontal);
                float size = horizontal ? child.SizeWidth : child.SizeHeight;
                float crossSize = horizontal ? child.SizeHeight : child.SizeWidth;
                float crossPos = (horizontal ? PaddingTop : PaddingLeft) + (innerCross - crossSize) * crossAlign;
                if (horizontal)
                {
                    float x = Mirrored ? SizeWidth - cursor - size : cursor;
                    PlaceChild(child, x, crossPos);
                }
                else
                {
                    PlaceChild(child, crossPos, cursor);
                }
                cursor += size + MarginAfter(child, horizontal) + gap;
            }
        }

        void ArrangeFrame()
        {
            var (ah, av) = AlignFactors(LayoutParam.Align);
            if (Mirrored)
            {
                ah = 1 - ah;
            }
            foreach (var child in LayoutChildren(false))
            {
                SizeChild(child, InnerWidth, InnerHeight, null, null);
                PlaceChild(child, PaddingLeft + (InnerWidth - child.SizeWidth) * ah, PaddingTop + (InnerHeight - child.SizeHeight) * av);
            }
        }

        internal override float FitExtent(bool horizontal)
        {
            if (Wraps)
            {
                return WrappedExtent(horizontal);
            }
            var type = PlacedAs;
            bool along = type == LayoutTypes.Horizontal ? horizontal : type == LayoutTypes.Vertical ? !horizontal : false;
            if (type != LayoutTypes.Horizontal && type != LayoutTypes.Vertical)
            {
                if (type == LayoutTypes.Frame)
                {
                    float largest = LayoutChildren(true).Select(c => ChildFitSize(c, horizontal)).DefaultIfEmpty(0).Max();
                    return largest + (horizontal ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom);
                }
                return base.FitExtent(horizontal);
            }
            var children = LayoutChildren(true).ToList();
            float room = WrapWidth;
            foreach (var child in children.OfType<ComponentBase>())
            {
                child.Room = room;
            }
            float extent = 0;
            foreach (var child in children)
            {
                float size = ChildFitSize(child, horizontal) + MarginBefore(child, horizontal) + MarginAfter(child, horizontal);
                extent = along ? extent + size : Math.Max(extent, size);
            }
            if (along)
            {
                extent += Px(LayoutParam.ItemGap) * Math.Max(0, children.Count - 1);
            }
            return extent + (horizontal ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom);
        }
    }
}

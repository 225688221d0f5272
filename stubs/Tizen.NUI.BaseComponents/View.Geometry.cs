// Stand-in for the UI toolkit's view geometry: the size a view takes (its own, or its parent's
// under FillToParent) and where it is on the screen (parent origin, position, pivot point), used
// by focus moves and the `dump` lines.
using System.Globalization;
using System.IO;
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        internal override bool IsOnWindowNow() => onWindow;

        internal override Size ContentSize() => LayoutSize();

        internal override Vector2 ContentScreenPosition() => ScreenTopLeft();

        internal Size LayoutSize()
        {
            var parentSize = parent?.ContentSize() ?? new Size(0, 0, 0);
            return new Size(Dimension(WidthResizePolicy, size.Width, parentSize.Width, SizeModeFactor.X),
                            Dimension(HeightResizePolicy, size.Height, parentSize.Height, SizeModeFactor.Y), size.Depth);
        }

        static float Dimension(ResizePolicyType policy, float own, float parent, float factor)
        {
            switch (policy)
            {
                case ResizePolicyType.FillToParent:
                    return parent;
                case ResizePolicyType.SizeRelativeToParent:
                    return parent * factor;
                case ResizePolicyType.SizeFixedOffsetFromParent:
                    return parent + factor;
                // Other policies, such as FitToChildren or UseNaturalSize, fall back to the view's
                // own size in this stub, while the real toolkit sizes the view from its children
                // or its natural size.
                default:
                    return own;
            }
        }

        internal Vector2 ScreenTopLeft()
        {
            var origin = parent?.ContentScreenPosition() ?? new Vector2(0, 0);
            var parentSize = parent?.ContentSize() ?? new Size(0, 0, 0);
            var own = LayoutSize();
            float x = origin.X + ParentOrigin.X * parentSize.Width + position.X;
            float y = origin.Y + ParentOrigin.Y * parentSize.Height + position.Y;
            if (PositionUsesPivotPoint)
            {
                x -= PivotPoint.X * own.Width;
                y -= PivotPoint.Y * own.Height;
            }
            return new Vector2(x, y);
        }

        static string N(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);

        /// <summary>What a dump line shows after the type and name: text and image where a view has them.</summary>
        internal virtual string DumpDetails() => BackgroundImage != null ? " image=\"" + BackgroundImage + "\"" : "";

        internal void Dump(TextWriter writer, int depth)
        {
            var own = LayoutSize();
            var screen = ScreenTopLeft();
            string line = new string(' ', depth * 2) + GetType().Name + " \"" + Name + "\"" + DumpDetails()
                + " pos=" + N(position.X) + "," + N(position.Y) + " size=" + N(own.Width) + "x" + N(own.Height)
                + " screen=" + N(screen.X) + "," + N(screen.Y);
            if (BackgroundColor != null)
            {
                line += " bg=" + BackgroundColor;
            }
            if (Opacity != 1)
            {
                line += " opacity=" + N(Opacity);
            }
            if (!visible)
            {
                line += " hidden";
            }
            if (HasFocus())
            {
                line += " [focused]";
            }
            writer.WriteLine(line);
            foreach (var child in children)
            {
                child.Dump(writer, depth + 1);
            }
        }
    }
}

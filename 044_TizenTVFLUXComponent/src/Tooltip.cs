/*
 * Builds a tooltip that shows a text label and places itself next to a target view. The label
 * comes from the tooltip preset when the preset has one, and otherwise from a text box the tooltip
 * makes itself; Label and PointSize reach whichever it is. ShowFor attaches the tooltip to the
 * default layer if needed and lays it out. It then works out a screen point from the target's
 * position and size and ArrowPosition, converts that point into the parent's coordinates, raises
 * the tooltip and shows it. HideFor hides it only for the current target.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX tooltip (<see cref="TooltipPreset"/> presets): its label beside the view it explains.
    /// ShowFor puts it on the window next to that view, on the side its arrow points from
    /// (ArrowPosition: an arrow on the left sits right of the view, ...), and shows it.
    /// </summary>
    public partial class Tooltip : Component
    {
        /// <summary>
        /// Aliases share the value of the name they equal, so Up, Down and BottomCenter fall into
        /// the same switch cases as Top and Bottom. TopLeft through BottomRight follow Center,
        /// match no case below, and so are placed like Bottom.
        /// </summary>
        public enum ArrowImagePosition
        {
            Bottom,
            Top,
            Left,
            Right,
            Leftmost,
            Rightmost,
            Center,
            Up = Top,
            Down = Bottom,
            // Names the IoT apps (071, 087) use.
            TopLeft = Center + 1,
            TopRight,
            BottomLeft,
            BottomRight,
            // The name the Edenview plug-in (116) uses.
            BottomCenter = Bottom,
        }

        readonly TextBox ownLabel;

        public Tooltip(string themeID, string label) : base(themeID)
        {
            EnablePropagateState = false;
            // The check runs after the base constructor has applied the preset, so the tooltip
            // makes its own label only when the preset provides none.
            if (TooltipLabel == null)
            {
                ownLabel = new TextBox("C_TextBoxSingleLine_01") { PointSize = Constant.T28, HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Center };
                ownLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                ownLabel.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                Add(ownLabel);
                RegisterElement("Label", ownLabel);
            }
            // A preset that leaves the width at zero gets a default of 25 by 10 units.
            if (UnitSizeWidth == 0)
            {
                UnitSize = new UnitSize(25, 10);
            }
            Label = label;
            // Starts hidden; only ShowFor shows it.
            Hide();
        }

        /// <summary>
        /// The preset's label comes first and the own label is the fallback; the result is null if
        /// there is neither.
        /// </summary>
        TextBox TooltipLabel => (preset as TooltipPreset)?.Label ?? ownLabel;

        public string Label
        {
            // Without a label, reads give an empty string and writes are dropped. A null value is
            // stored as an empty string.
            get => TooltipLabel?.Text ?? "";
            set
            {
                if (TooltipLabel != null)
                {
                    TooltipLabel.Text = value ?? "";
                }
            }
        }

        public float PointSize
        {
            // Without a label the point size reads as 0 and writes are dropped.
            get => TooltipLabel?.PointSize ?? 0;
            set
            {
                if (TooltipLabel != null)
                {
                    TooltipLabel.PointSize = value;
                }
            }
        }

        public int MultiLineMaxWidth { get; set; }

        public ArrowImagePosition ArrowPosition { get; set; } = ArrowImagePosition.Bottom;

        /// <summary>The view the tooltip explains.</summary>
        public View Target { get; set; }

        /// <summary>Shows the tooltip next to <paramref name="target"/>.</summary>
        public void ShowFor(View target)
        {
            // Target is recorded even when it is null, and then nothing is shown.
            Target = target;
            if (target == null)
            {
                return;
            }
            if (GetParent() == null)
            {
                Window.Instance.GetDefaultLayer().Add(this);
            }
            // Laid out first so that SizeWidth and SizeHeight are current for the centring below.
            UpdateLayout();
            var at = target.ScreenPosition;
            var size = target.CurrentSize;
            // The gap between tooltip and target is one unit converted to pixels.
            float gap = DisplayMetrics.Instance.UnitToPixel(1);
            float x, y;
            // Example: target at 100,200 sized 300x60, tooltip 200x50, gap 4, arrow Bottom. Then x
            // = 100 + (300 - 200) / 2 = 150 and y = 200 - 50 - 4 = 146, so the tooltip sits
            // centred just above the target.
            switch (ArrowPosition)
            {
                case ArrowImagePosition.Left:
                case ArrowImagePosition.Leftmost:
                    x = at.X + size.Width + gap;
                    y = at.Y + (size.Height - SizeHeight) / 2;
                    break;
                case ArrowImagePosition.Right:
                case ArrowImagePosition.Rightmost:
                    x = at.X - SizeWidth - gap;
                    y = at.Y + (size.Height - SizeHeight) / 2;
                    break;
                case ArrowImagePosition.Top:
                    x = at.X + (size.Width - SizeWidth) / 2;
                    y = at.Y + size.Height + gap;
                    break;
                // Bottom, Center and the corner names all land here: centred above the target.
                default:
                    x = at.X + (size.Width - SizeWidth) / 2;
                    y = at.Y - SizeHeight - gap;
                    break;
            }
            // Subtracting the parent's screen position turns the screen point into a
            // parent-relative position. With no parent, the screen point is used as it is.
            var parentAt = (GetParent() as View)?.ScreenPosition ?? new Vector2(0, 0);
            // A top-left origin with the pivot ignored makes Position the tooltip's top-left
            // corner inside the parent.
            ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            PositionUsesPivotPoint = false;
            Position = new Position(x - parentAt.X, y - parentAt.Y, 0);
            RaiseToTop();
            Show();
        }

        public void HideFor(View target)
        {
            // A null argument always hides; otherwise the tooltip hides only when shown for that
            // same target.
            if (Target == target || target == null)
            {
                Hide();
            }
        }
    }
}

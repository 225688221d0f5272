/*
 * Chooses the next view to receive key focus in the 3D map screen. An explicit neighbour set on
 * the focused view comes first. Next comes the nearest focusable DeviceItemInfo child of
 * ParentView in the pressed direction. Last come the four fallback views set on the singleton. The
 * device search measures each item as a rectangle, drops any that are not ahead of the source, and
 * ranks the rest by beam overlap and then a weighted squared distance. ParentView and the fallback
 * views must be assigned through Instance before the focus manager calls in, or the search and
 * fallbacks yield null.
 */
using Tizen.NUI.Scene3D;
using Tizen.Network.Bluetooth;
using System;
using System.Linq;
using ZenlaLix;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using static Tizen.NUI.FocusManager;
using Tizen.System;
using Tizen.NUI.BaseComponents;
using Common = ZenlaLix.Common;

namespace MimeVex.Scene3DMap
{
    /// <summary>
    /// Implements the NUI custom focus hook, so GetNextFocusableView is the entry point the focus
    /// manager calls with the current view, its own proposal (ignored here) and the direction.
    /// </summary>
    internal class Scene3DFocusAlgorithm : ICustomFocusAlgorithm
    {
        /// <summary>
        /// Backing field for the lazily created singleton returned by Instance.
        /// </summary>
        private static Scene3DFocusAlgorithm instance;
        /// <summary>
        /// Scratch state shared across one search: it is reset from the source rectangle at the
        /// start of GetNextFocusableDevice and then tracks the rectangle of the best item found so
        /// far.
        /// </summary>
        private Rectangle bestCandidateRect = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Extra weight on the major-axis distance for horizontal moves, so a left/right jump
        /// prefers items in line over nearer items that are far off to the side.
        /// </summary>
        private int customWeight = 2;

        /// <summary>
        /// Fallback targets returned when neither an explicit neighbour nor a device item
        /// qualifies; LeftFocusableUI also serves as the first focus when nothing is focused yet.
        /// </summary>
        public View LeftFocusableUI { get; set; }
        public View RightFocusableUI { get; set; }
        public View UpFocusableUI { get; set; }
        public View DownFocusableUI { get; set; }
        /// <summary>
        /// Container whose direct children are scanned for DeviceItemInfo items; a null value
        /// disables the device search entirely.
        /// </summary>
        public View ParentView { get; set; }

        /// <summary>
        /// Created on first access; the private constructor makes this the only way to get an
        /// instance.
        /// </summary>
        public static Scene3DFocusAlgorithm Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Scene3DFocusAlgorithm();
                }
                return instance;
            }
        }

        private Scene3DFocusAlgorithm()
        {}

        public View GetNextFocusableView(View focused, View proposed, View.FocusDirection direction)
        {
            Common.Logger.StartTag(Scene3DOption.LogTag);

            // no focus so set the initial view
            if (focused == null)
            {
                // With no current focus there is no source rectangle to measure from, so the left
                // fallback is used as the starting point.
                return LeftFocusableUI;
            }

            // check user specified focus
            View next = GetChainFocusableView(focused, direction);
            if (next != null)
            {
                return next;
            }

            Log.Debug(Scene3DOption.LogTag, "there's no user specified focus");

            // Measures in local Position coordinates rather than screen coordinates, and requires
            // the target to lie within 45 degrees of the pressed axis.
            next = GetNextFocusableDevice(focused, direction, false, true);
            if (next != null)
            {
                return next;
            }

            // Otherwise set the target ui as default focus
            switch (direction)
            {
                case View.FocusDirection.Left:
                    next = LeftFocusableUI;
                    break;
                case View.FocusDirection.Right:
                    next = RightFocusableUI;
                    break;
                case View.FocusDirection.Up:
                    next = UpFocusableUI;
                    break;
                case View.FocusDirection.Down:
                    next = DownFocusableUI;
                    break;
            }

            // For directions other than the four arrows, next is still the null left by the device
            // search.
            return next;
        }

        private bool IsFocusable(View view)
        {
            // Skips disabled, hidden or non-focusable items, and any whose inherited world colour
            // is fully transparent.
            return view.Focusable && view.IsEnabled && view.Visibility && (view.WorldColor.A > Color.Transparent.A);
        }

        /// <summary>
        /// Linear scan of ParentView's children; each focusable DeviceItemInfo other than the
        /// focused one is compared against the current best with IsBetterCandidate. Ties keep the
        /// earlier child, because the comparison is strict.
        /// </summary>
        public DeviceItemInfo GetNextFocusableDevice(View focused, View.FocusDirection direction, bool useScreenPosition = true, bool useAngleRange = false)
        {
            if (ParentView == null)
            {
                return null;
            }

            Rectangle srcRect = new Rectangle(0, 0, 0, 0);
            GetRect(focused, ref srcRect, useScreenPosition);
            // Seeds the best rectangle one step to the opposite side of the source, so that in the
            // usual case it fails IsCandidate and the first qualifying item replaces it.
            bestCandidateRect = GetCandidateRectByDirection(srcRect, direction);

            DeviceItemInfo bestCandidate = null;

            foreach (View view in ParentView?.Children)
            {
                DeviceItemInfo deviceItem = view as DeviceItemInfo;
                if (deviceItem == null || deviceItem == focused)
                {
                    continue;
                }

                if (!IsFocusable(deviceItem))
                {
                    continue;
                }

                Rectangle nextRect = new Rectangle(0, 0, 0, 0);
                GetRect(deviceItem, ref nextRect, useScreenPosition);

                if (IsBetterCandidate(srcRect, nextRect, bestCandidateRect, direction, useAngleRange))
                {
                    bestCandidateRect = nextRect;
                    bestCandidate = deviceItem;
                }
            }
            return bestCandidate;
        }

        /// <summary>
        /// Integer division truncates half sizes, e.g. X 10, Width 5 gives a centre X of 12.
        /// </summary>
        private Position getCenter(Rectangle rec)
        {
            return new Position(rec.X + rec.Width / 2, rec.Y + rec.Height / 2, 0);
        }

        /// <summary>
        /// Compares the slope between centres: for source centre (100,100) and target (40,130) the
        /// slope is 30/-60, magnitude 0.5, so it passes for Left/Right but not Up/Down.
        /// </summary>
        private bool IsWithinAngleRange(Rectangle source, Rectangle target, View.FocusDirection direction)
        {
            bool result = false;

            Position srcPos = getCenter(source);
            Position tarPos = getCenter(target);

            //Find angle from x-axis
            double slop = (double)(tarPos.Y - srcPos.Y) / (double)(tarPos.X - srcPos.X);
            switch (direction)
            {
                case View.FocusDirection.Left:
                case View.FocusDirection.Right:
                    result = (Math.Abs(slop) <= 1);
                    break;
                case View.FocusDirection.Up:
                case View.FocusDirection.Down:
                    result = (Math.Abs(slop) >= 1);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns whether rect1 should replace rect2 as the best. A failing rect2, such as the
        /// seed rectangle, loses to any valid rect1. Otherwise beam membership decides, and only
        /// then weighted distance.
        /// </summary>
        private bool IsBetterCandidate(Rectangle source, Rectangle rect1, Rectangle rect2, View.FocusDirection direction, bool useAngleRange)
        {
            if (!IsCandidate(source, rect1, direction) || (useAngleRange && !IsWithinAngleRange(source, rect1, direction)))
            {
                return false;
            }

            if (!IsCandidate(source, rect2, direction) || (useAngleRange && !IsWithinAngleRange(source, rect2, direction)))
            {
                return true;
            }

            if (BeamBeats(source, rect1, rect2, direction))
            {
                return true;
            }

            if (BeamBeats(source, rect2, rect1, direction))
            {
                return false;
            }

            // Example for Left with weight 2: major 10 and minor 20 give 2*100+400=600, beating
            // major 20 and minor 0 at 2*400+0=800.
            int customWeight = GetCustomWeight(direction);
            long distanceToRect1 = GetWeightedDistanceFor(
                MajorAxisDistance(source, rect1, direction),
                MinorAxisDistance(source, rect1, direction), customWeight);
            long distanceToRect2 = GetWeightedDistanceFor(
                MajorAxisDistance(source, rect2, direction),
                MinorAxisDistance(source, rect2, direction), customWeight);

            return distanceToRect1 < distanceToRect2;
        }

        /// <summary>
        /// Horizontal directions use the customWeight field and vertical ones weight 1; other
        /// directions also get 1.
        /// </summary>
        private int GetCustomWeight(View.FocusDirection direction)
        {
            int weight = 1;
            switch (direction)
            {
                case View.FocusDirection.Left:
                case View.FocusDirection.Right:
                    weight = customWeight;
                    break;

                case View.FocusDirection.Up:
                case View.FocusDirection.Down:
                    weight = 1;
                    break;
            }
            return weight;
        }

        /// <summary>
        /// Returns the neighbour explicitly assigned on the view for that arrow, or null for any
        /// other direction.
        /// </summary>
        private View GetChainFocusableView(View view, View.FocusDirection direction)
        {
            switch (direction)
            {
                case View.FocusDirection.Left:
                    return view.LeftFocusableView;
                case View.FocusDirection.Right:
                    return view.RightFocusableView;
                case View.FocusDirection.Up:
                    return view.UpFocusableView;
                case View.FocusDirection.Down:
                    return view.DownFocusableView;
            }
            return null;
        }

        /// <summary>
        /// Fills rect with the view's top-left corner and size, either in screen pixels or in local
        /// Position units with sizes multiplied by GUIProperty.CellSize.
        /// </summary>
        private void GetRect(View view, ref Rectangle rect, bool useScreenPosition)
        {
            if (useScreenPosition)
            {
                if (view.PositionUsesPivotPoint)
                {
                    // Converts a pivot-anchored position to the top-left corner, e.g.
                    // ScreenPosition.X 200, SizeWidth 100, pivot 0.5 gives X 150.
                    rect.X = (int)(view.ScreenPosition.X - (view.SizeWidth * view.PivotPoint.X));
                    rect.Y = (int)(view.ScreenPosition.Y - (view.SizeHeight * view.PivotPoint.Y));
                }
                else
                {
                    rect.X = (int)view.ScreenPosition.X;
                    rect.Y = (int)view.ScreenPosition.Y;
                }
            }
            else
            {
                if (view.PositionUsesPivotPoint)
                {
                    rect.X = (int)(view.Position.X - (view.SizeWidth * GUIProperty.CellSize * view.PivotPoint.X));
                    rect.Y = (int)(view.Position.Y - (view.SizeHeight * GUIProperty.CellSize * view.PivotPoint.Y));
                }
                else
                {
                    rect.X = (int)view.Position.X;
                    rect.Y = (int)view.Position.Y;
                }
            }

            if (useScreenPosition)
            {
                // Screen-space size includes the accumulated world scale, so scaled items compare
                // by their drawn extent.
                rect.Width = (int)(view.SizeWidth * view.WorldScale.X);
                rect.Height = (int)(view.SizeHeight * view.WorldScale.Y);
            }
            else
            {
                rect.Width = (int)(view.SizeWidth * GUIProperty.CellSize);
                rect.Height = (int)(view.SizeHeight * GUIProperty.CellSize);
            }
        }

        /// <summary>
        /// The result is only used as the initial best rectangle for a search.
        /// </summary>
        private Rectangle GetCandidateRectByDirection(Rectangle rect, View.FocusDirection direction)
        {
            switch (direction)
            {
                case View.FocusDirection.Left:
                    return new Rectangle(rect.X + rect.Width + 1, rect.Y, rect.Width, rect.Height);
                case View.FocusDirection.Right:
                    return new Rectangle(rect.X - rect.Width + 1, rect.Y, rect.Width, rect.Height);
                case View.FocusDirection.Up:
                    return new Rectangle(rect.X, rect.Y + rect.Height + 1, rect.Width, rect.Height);
                case View.FocusDirection.Down:
                    return new Rectangle(rect.X, rect.Y - rect.Height + 1, rect.Width, rect.Height);
                default:
                    return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Squared distances avoid a square root; parameters are long so the products are computed
        /// in long arithmetic.
        /// </summary>
        private long GetWeightedDistanceFor(long majorAxisDistance, long minorAxisDistance, int weight)
        {
            return
                weight * majorAxisDistance * majorAxisDistance
                    + minorAxisDistance * minorAxisDistance;
        }

        /// <summary>
        /// rect1 beats rect2 only when rect1 overlaps the source's beam and rect2 does not. For
        /// horizontal moves, an off-beam rect2 that is fully in the direction leaves the choice to
        /// distance; for vertical moves, rect1 also wins if its near edge is closer than rect2's
        /// far edge.
        /// </summary>
        private bool BeamBeats(Rectangle focusedRect, Rectangle viewRect1, Rectangle viewRect2, View.FocusDirection direction)
        {
            bool rect1InSrcBeam = BeamsOverlap(focusedRect, viewRect1, direction);
            bool rect2InSrcBeam = BeamsOverlap(focusedRect, viewRect2, direction);

            // If rect1 isn't exactly in the src beam, it doesn't win since it would
            // require stepping sideways to get to it.
            if (rect2InSrcBeam || !rect1InSrcBeam)
            {
                return false;
            }

            // We know rect1 is in the beam, and rect2 is not.

            if (!IsToDirectionOf(focusedRect, viewRect2, direction))
            {
                return true;
            }

            if (direction == View.FocusDirection.Left || direction == View.FocusDirection.Right)
            {
                return false;
            }

            return (MajorAxisDistance(focusedRect, viewRect1, direction)
                    < MajorAxisDistanceToFarEdge(focusedRect, viewRect2, direction));
        }

        /// <summary>
        /// Clamped to at least 1 so a far edge level with or behind the source still counts as a
        /// positive distance.
        /// </summary>
        private int MajorAxisDistanceToFarEdge(Rectangle src, Rectangle dest, View.FocusDirection direction)
        {
            return Math.Max(1, MajorAxisDistanceToFarEdgeRaw(src, dest, direction));
        }

        private int MajorAxisDistanceToFarEdgeRaw(Rectangle src, Rectangle dest, View.FocusDirection direction)
        {
            switch (direction)
            {
                case View.FocusDirection.Left:
                    return src.Left() - dest.Left();
                case View.FocusDirection.Right:
                    return dest.Right() - src.Right();
                case View.FocusDirection.Up:
                    return src.Top() - dest.Top();
                case View.FocusDirection.Down:
                    return dest.Bottom() - src.Bottom();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Clamped at 0 so a candidate that overlaps the source on the major axis counts as
        /// touching rather than negative.
        /// </summary>
        private int MajorAxisDistance(Rectangle source, Rectangle dest, View.FocusDirection direction)
        {
            return Math.Max(0, MajorAxisDistanceRaw(source, dest, direction));
        }

        /// <summary>
        /// Offset between centres across the direction of travel, e.g. for Up, source centre X 50
        /// and candidate centre X 80 give 30.
        /// </summary>
        private int MinorAxisDistance(Rectangle src, Rectangle dest, View.FocusDirection direction)
        {
            switch (direction)
            {
                case View.FocusDirection.Up:
                case View.FocusDirection.Down:
                    return Math.Abs((src.Left() + src.Width / 2) - (dest.Left() + dest.Width / 2));
                case View.FocusDirection.Left:
                case View.FocusDirection.Right:
                    return Math.Abs((src.Top() + src.Height / 2) - (dest.Top() + dest.Height / 2));
            }
            return 0;
        }

        private int MajorAxisDistanceRaw(Rectangle src, Rectangle dest, View.FocusDirection direction)
        {
            switch (direction)
            {
                case View.FocusDirection.Left:
                    return src.Left() - dest.Right();
                case View.FocusDirection.Right:
                    return dest.Left() - src.Right();
                case View.FocusDirection.Up:
                    return src.Top() - dest.Bottom();
                case View.FocusDirection.Down:
                    return dest.Top() - src.Bottom();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A candidate must begin beyond the source's leading side, and its trailing edge must also
        /// lie past the source's (or past the source's start), so items overlapping the source from
        /// behind are excluded.
        /// </summary>
        private bool IsCandidate(Rectangle focusedRect, Rectangle candidateRect, View.FocusDirection direction)
        {
            switch (direction)
            {
                case View.FocusDirection.Left:
                    return ((focusedRect.Right() > candidateRect.Right() || focusedRect.X >= candidateRect.Right())
                            && focusedRect.X > candidateRect.X);
                case View.FocusDirection.Right:
                    return ((focusedRect.X < candidateRect.X || focusedRect.Right() <= candidateRect.X)
                            && focusedRect.Right() < candidateRect.Right());
                case View.FocusDirection.Up:
                    return ((focusedRect.Bottom() > candidateRect.Bottom() || focusedRect.Y >= candidateRect.Bottom())
                            && focusedRect.Y > candidateRect.Y );
                case View.FocusDirection.Down:
                    return ((focusedRect.Y < candidateRect.Y || focusedRect.Bottom() <= candidateRect.Y)
                            && focusedRect.Bottom() < candidateRect.Bottom());
                default:
                    return false;
            }
        }

        /// <summary>
        /// Stricter than IsCandidate: both of the destination's edges must lie strictly beyond the
        /// source's corresponding edges.
        /// </summary>
        private bool IsToDirectionOf(Rectangle src, Rectangle dest, View.FocusDirection direction)
        {
            switch (direction)
            {
                case View.FocusDirection.Left:
                        return (src.Right() > dest.Right() && src.Left() > dest.Left());
                case View.FocusDirection.Right:
                        return (src.Left() < dest.Left() && src.Right() < dest.Right()); 
                case View.FocusDirection.Up:
                        return (src.Bottom() > dest.Bottom() && src.Top() > dest.Top());
                case View.FocusDirection.Down:
                        return (src.Bottom() < dest.Bottom() && src.Top() < dest.Top());
                default:
                    return false;
            }
        }
        /// <summary>
        /// Inclusive comparisons, so rectangles that merely share an edge on the cross axis count
        /// as inside the beam.
        /// </summary>
        private bool BeamsOverlap(Rectangle rect1, Rectangle rect2, View.FocusDirection direction)
        {
            switch (direction)
            {
                case View.FocusDirection.Left:
                case View.FocusDirection.Right:
                    return (rect2.Bottom() >= rect1.Top()) && (rect2.Top() <= rect1.Bottom());
                case View.FocusDirection.Up:
                case View.FocusDirection.Down:
                    return (rect2.Right() >= rect1.Left()) && (rect2.Left() <= rect1.Right());
                default:
                    return false;
            }
        }
    }
}

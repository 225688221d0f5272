/*
 * Locates marks in the byte array GreenArray whose cross-section, both down a column and along a
 * row, is nine alternating bright and dark runs around a threshold midway between MinLevel and
 * MaxLevel. FindAllMarks_Rapiddly builds threshold-crossing lists for every column and row, takes
 * vertical candidates from the column lists, and confirms each with a horizontal pattern on a row
 * through its middle bright run. Each confirmed pair goes to IsRealMark, which checks proportions
 * and centre fill and then traces the corners of the bright band around the centre with the
 * FindMiddle helpers. The helpers read threshold, arrayWidth, arrayHeight and exceptAreas, which
 * FindAllMarks_Rapiddly sets first, so they depend on that call. CheckPrimaryBar separately
 * compares average brightness along six lines between given points and returns a number from 0 to
 * 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenCvSharp;

namespace Tizen.TV.System.EzblendingControl
{
    public partial class EBControl
    {
        /// <summary>
        /// Returns the accepted marks and stops at the eighth. It returns an empty list when no
        /// candidate passes, and null when callCancellation is seen at any checkpoint, so callers
        /// must tell null apart from empty.
        /// </summary>
        private List<LED> FindAllMarks_Rapiddly()
        {
            Tizen.Log.Error(Tag, "Call FindAllMarks_Rapiddly");
            List<LED> marks = new List<LED>();
            // exceptAreas, arrayWidth, arrayHeight and threshold are fields read by the helpers
            // below, so they must be set here before any edge list or pattern test runs.
            exceptAreas = new List<Rect>();
            arrayWidth = GreenArray.GetLength(1);
            arrayHeight = GreenArray.GetLength(0);
            // The threshold sits halfway between MinLevel and MaxLevel; for example 40 and 200
            // give 120. Pixels below it count as dark.
            threshold = MinLevel + (MaxLevel - MinLevel) / 2d;
            Tizen.Log.Error(Tag, "Trial thresholds = " + threshold.ToString());

            List<List<int>> columnEdges = new List<List<int>>();
            List<List<int>> rowEdges = new List<List<int>>();

            // Every column and row gets its edge list up front; the later scans only index these
            // lists by column or row number.
            for (int column = 0; column < arrayWidth; column++)
            {
                if (callCancellation)
                {
                    CallCanceled();
                    return null;
                }
                columnEdges.Add(Create_yList(column));
            }

            for (int row = 0; row < arrayHeight; row++)
            {
                if (callCancellation)
                {
                    CallCanceled();
                    return null;
                }
                rowEdges.Add(Create_xList(row));
            }

            // topLimit and bottomLimit bound which column edges are considered. They start at the
            // full height and change only once two marks exist in a Landscape-style array that is
            // taller than wide.
            int topLimit = 0;
            int bottomLimit = arrayHeight - 1;

            for (int column = 0; column < columnEdges.Count; column++)
            {
                if (callCancellation)
                {
                    CallCanceled();
                    return null;
                }

                List<int[]> verticalMarks;
                // A column can yield several vertical candidates; each holds ten edge positions
                // whose indices 4 and 5 bound the middle bright run.
                if (!IsSelectedVerticalPoint(columnEdges, column, topLimit, bottomLimit, out verticalMarks))
                {
                    continue;
                }

                foreach (int[] vertical in verticalMarks)
                {
                    // Only rows inside the middle bright run are tried, so the horizontal pattern
                    // is sought on a row crossing that run.
                    for (int row = vertical[4]; row < vertical[5]; row++)
                    {
                        if (callCancellation)
                        {
                            CallCanceled();
                            return null;
                        }

                        int[] horizontal;
                        // The current column must lie inside the middle bright run of the row's
                        // pattern, so the two patterns cross.
                        if (!IsSelectedHorizontalPoint(rowEdges[row], column, row, out horizontal))
                        {
                            continue;
                        }

                        // The outer box spans from the first to the last edge of both patterns. If
                        // it touches the box of an already accepted mark, this row is skipped, so
                        // the same mark is not reported twice.
                        Rect area = new Rect(horizontal[0], vertical[0], horizontal[9] - horizontal[0], vertical[9] - vertical[0]);
                        if (IsMarkedPoint(area))
                        {
                            continue;
                        }

                        RectangleF markAll = new RectangleF(horizontal[0], vertical[0], horizontal[9] - horizontal[0], vertical[9] - vertical[0]);
                        // The inner rectangle runs from the middle of dark run 3 to the middle of
                        // dark run 5 on each axis; edges 22, 26, 36 and 40 at indices 3 to 6 give
                        // 24 to 38, a width of 14.
                        float innerLeft = (horizontal[3] + horizontal[4]) / 2f;
                        float innerTop = (vertical[3] + vertical[4]) / 2f;
                        float innerRight = (horizontal[5] + horizontal[6]) / 2f;
                        float innerBottom = (vertical[5] + vertical[6]) / 2f;
                        RectangleF markRect = new RectangleF(innerLeft, innerTop, innerRight - innerLeft, innerBottom - innerTop);

                        if (callCancellation)
                        {
                            CallCanceled();
                            return null;
                        }

                        LED mark;
                        if (!IsRealMark(markAll, markRect, out mark))
                        {
                            continue;
                        }

                        // The box goes into exceptAreas only after acceptance, so a rejected
                        // candidate does not block later tries from other rows or columns.
                        exceptAreas.Add(area);
                        mark.CalcWeightedCenter();
                        marks.Add(mark);

                        // With two or more marks, ImageStyle Landscape and an array taller than
                        // wide, the column search band narrows to the marks' vertical extent plus
                        // half that extent on each side. Mark Y values are divided by scaleRatio
                        // before being compared with array rows; Y values of 200 and 400 with
                        // scaleRatio 2 give rows 100 and 200, span 100, and limits 50 and 250,
                        // clamped to the array.
                        if (marks.Count > 1 && ImageStyle == ImageStyle.Landscape && arrayWidth < arrayHeight)
                        {
                            double top = marks.Min(m => m.Y) / scaleRatio;
                            double bottom = marks.Max(m => m.Y) / scaleRatio;
                            double span = bottom - top;
                            topLimit = (int)Math.Max(0d, top - span / 2d);
                            bottomLimit = (int)Math.Min((double)(arrayHeight - 1), bottom + span / 2d);
                        }

                        if (marks.Count >= 8)
                        {
                            Tizen.Log.Error(Tag, "8 Marker found");
                            return marks;
                        }
                        // Once a mark is accepted from a vertical candidate, its remaining rows
                        // are not tried, and the loop moves on to the next candidate.
                        break;
                    }
                }
            }

            return marks;
        }

        /// <summary>
        /// Records cancellation in ebEvent; each checkpoint that calls this then returns null at
        /// once.
        /// </summary>
        private void CallCanceled()
        {
            Tizen.Log.Error(Tag, "callCancellation");
            ebEvent = EBEvent.Cancelled;
        }

        /// <summary>
        /// Lists the column indices where row ver crosses the threshold. Scanning starts after the
        /// first dark pixel, so the first recorded edge is a dark-to-bright change: even indices
        /// open bright runs and odd indices open dark ones. A row with no dark pixel gives an empty
        /// list, and a pixel exactly equal to the threshold counts as not dark here.
        /// </summary>
        private List<int> Create_xList(int ver)
        {
            List<int> edges = new List<int>();
            int x = 0;
            for (; x < arrayWidth; x++)
            {
                if (GreenArray[ver, x] < threshold)
                {
                    break;
                }
            }
            // Stepping past the first dark pixel makes it the previous value in the first
            // comparison.
            x++;
            for (; x < arrayWidth; x++)
            {
                bool wasDark = GreenArray[ver, x - 1] < threshold;
                bool isDark = GreenArray[ver, x] < threshold;
                if (wasDark != isDark)
                {
                    edges.Add(x);
                }
            }
            return edges;
        }

        /// <summary>
        /// Same as Create_xList but down column hor, returning row indices; even indices again open
        /// bright runs.
        /// </summary>
        private List<int> Create_yList(int hor)
        {
            List<int> edges = new List<int>();
            int y = 0;
            for (; y < arrayHeight; y++)
            {
                if (GreenArray[y, hor] < threshold)
                {
                    break;
                }
            }
            y++;
            for (; y < arrayHeight; y++)
            {
                bool wasDark = GreenArray[y - 1, hor] < threshold;
                bool isDark = GreenArray[y, hor] < threshold;
                if (wasDark != isDark)
                {
                    edges.Add(y);
                }
            }
            return edges;
        }

        /// <summary>
        /// Slides a ten-edge window over even starting indices of the row's edge list, so window
        /// run k is bright for even k. A window qualifies when xpos lies in its middle bright run,
        /// the nine runs sampled at their midpoints alternate bright and dark, the span is wide
        /// enough, and FoundHorizontalMark accepts it. When several windows qualify, horMarkInfo
        /// keeps the last one; with fewer than ten edges nothing is tested.
        /// </summary>
        private bool IsSelectedHorizontalPoint(List<int> xList, int xpos, int ypos, out int[] horMarkInfo)
        {
            bool found = false;
            horMarkInfo = new int[10];
            if (xList.Count < 10)
            {
                return found;
            }

            for (int i = 0; i < xList.Count - 9; i += 2)
            {
                if (xpos < xList[i + 4] || xList[i + 5] < xpos)
                {
                    continue;
                }

                bool isPattern = true;
                for (int k = 0; k < 9 && isPattern; k++)
                {
                    byte value = GreenArray[ypos, (xList[i + k] + xList[i + k + 1]) / 2];
                    // A midpoint value equal to the threshold fails both tests, so it breaks the
                    // pattern.
                    isPattern = k % 2 == 0 ? value > threshold : value < threshold;
                }

                int width = xList[i + 9] - xList[i];
                // The minimum span is a hundredth of the array width for Landscape, else of the
                // height, in integer division; a width of 640 needs a span over 6 pixels.
                bool wideEnough = isPattern && (ImageStyle == ImageStyle.Landscape ? width > arrayWidth / 100 : width > arrayHeight / 100);
                if (!wideEnough)
                {
                    continue;
                }

                if (FoundHorizontalMark(xList[i], xList[i + 1], xList[i + 2], xList[i + 3], xList[i + 4], xList[i + 5], xList[i + 6], xList[i + 7], xList[i + 8], xList[i + 9], ypos))
                {
                    for (int k = 0; k < 10; k++)
                    {
                        horMarkInfo[k] = xList[i + k];
                    }
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Works like IsSelectedHorizontalPoint on column hor, but uses only edges strictly between
        /// topLimit and bottomLimit and returns every qualifying window rather than the last. No
        /// crossing test is applied here; the row loop in FindAllMarks_Rapiddly provides it.
        /// </summary>
        private bool IsSelectedVerticalPoint(List<List<int>> verList, int hor, int topLimit, int bottomLimit, out List<int[]> verMarkInfo)
        {
            List<int> edges = verList[hor].Where(y => y > topLimit && y < bottomLimit).OrderBy(y => y).ToList();
            // Dropping an odd number of leading edges shifts bright runs to odd indices.
            int firstBright = verList[hor].Count(y => y <= topLimit) % 2;
            bool found = false;
            verMarkInfo = new List<int[]>();
            if (edges.Count < 10)
            {
                return found;
            }

            // Starting at firstBright keeps window run 0 on a bright run after the filter.
            for (int i = firstBright; i < edges.Count - 9; i += 2)
            {
                bool isPattern = true;
                for (int k = 0; k < 9 && isPattern; k++)
                {
                    byte value = GreenArray[(edges[i + k] + edges[i + k + 1]) / 2, hor];
                    isPattern = k % 2 == 0 ? value > threshold : value < threshold;
                }

                int height = edges[i + 9] - edges[i];
                bool tallEnough = isPattern && (ImageStyle == ImageStyle.Landscape ? height > arrayWidth / 100 : height > arrayHeight / 100);
                if (!tallEnough)
                {
                    continue;
                }

                if (FoundVerticalMark(edges[i], edges[i + 1], edges[i + 2], edges[i + 3], edges[i + 4], edges[i + 5], edges[i + 6], edges[i + 7], edges[i + 8], edges[i + 9], hor))
                {
                    int[] info = new int[10];
                    for (int k = 0; k < 10; k++)
                    {
                        info[k] = edges[i + k];
                    }
                    verMarkInfo.Add(info);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Returns true when checkArea intersects any box accepted so far; the list is reset at the
        /// start of each FindAllMarks_Rapiddly call.
        /// </summary>
        private bool IsMarkedPoint(Rect checkArea)
        {
            foreach (Rect area in exceptAreas)
            {
                if (area.IntersectsWith(checkArea))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Samples the midpoints of runs 0, 2, 3, 4, 5, 6 and 8 down column hor. Dark runs 3 and 5
        /// must each be darker than their bright neighbours by more than margin before FoundMark
        /// checks the spacing.
        /// </summary>
        private bool FoundVerticalMark(int p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int hor)
        {
            int value0 = GreenArray[(p1 + p0) / 2, hor];
            int value2 = GreenArray[(p2 + p3) / 2, hor];
            int value3 = GreenArray[(p3 + p4) / 2, hor];
            int value4 = GreenArray[(p4 + p5) / 2, hor];
            int value5 = GreenArray[(p5 + p6) / 2, hor];
            int value6 = GreenArray[(p6 + p7) / 2, hor];
            int value8 = GreenArray[(p8 + p9) / 2, hor];
            // The margin is 0.5 percent of ImageWidth (Landscape) or ImageHeight divided by
            // scaleRatio, truncated; 960 after the division gives a margin of 4.
            int margin = ImageStyle == ImageStyle.Landscape ? (int)(ImageWidth / scaleRatio * 0.005) : (int)(ImageHeight / scaleRatio * 0.005);
            if (value0 > value3 + margin && value2 > value3 + margin && value4 > value3 + margin && value4 > value5 + margin && value6 > value5 + margin && value8 > value5 + margin)
            {
                return FoundMark(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9);
            }
            return false;
        }

        /// <summary>
        /// Same contrast test as FoundVerticalMark, sampled along row ver.
        /// </summary>
        private bool FoundHorizontalMark(int p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int ver)
        {
            int value0 = GreenArray[ver, (p1 + p0) / 2];
            int value2 = GreenArray[ver, (p2 + p3) / 2];
            int value3 = GreenArray[ver, (p3 + p4) / 2];
            int value4 = GreenArray[ver, (p4 + p5) / 2];
            int value5 = GreenArray[ver, (p5 + p6) / 2];
            int value6 = GreenArray[ver, (p6 + p7) / 2];
            int value8 = GreenArray[ver, (p8 + p9) / 2];
            int margin = ImageStyle == ImageStyle.Landscape ? (int)(ImageWidth / scaleRatio * 0.005) : (int)(ImageHeight / scaleRatio * 0.005);
            if (value0 > value3 + margin && value2 > value3 + margin && value4 > value3 + margin && value4 > value5 + margin && value6 > value5 + margin && value8 > value5 + margin)
            {
                return FoundMark(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9);
            }
            return false;
        }

        /// <summary>
        /// Checks that the ten edges are spaced plausibly by comparing distances between run
        /// midpoints, each measured from the midpoint of run 0. Every compared pair must have a
        /// shorter-to-longer ratio of at least 0.2, so neighbouring spacings may differ by up to
        /// fivefold. For edges 0, 4, 8 and so on up to 36, the midpoints are 2, 6 and so on up to
        /// 34, and every ratio is 1.
        /// </summary>
        private bool FoundMark(int p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9)
        {
            double minRatio = 0.2;
            // Each midpoint is computed in integer arithmetic before conversion to float, so an
            // odd sum loses half a pixel.
            float start = (p0 + p1) / 2;
            float c1 = (p1 + p2) / 2 - start;
            float c2 = (p2 + p3) / 2 - start;
            float c3 = (p3 + p4) / 2 - start;
            float c4 = (p4 + p5) / 2 - start;
            float c5 = (p5 + p6) / 2 - start;
            float c6 = (p6 + p7) / 2 - start;
            float c7 = (p7 + p8) / 2 - start;
            float c8 = (p8 + p9) / 2 - start;

            double Ratio(float first, float second)
            {
                return (double)Math.Min(first, second) / (double)Math.Max(first, second);
            }

            // The left, centre and right pairs compare adjacent midpoint spacings. centerHalves
            // compares the distance from run 2 to run 4 with the distance from run 4 to run 6, a
            // symmetry test about the middle run.
            double leftStripes = Ratio(c1, c2 - c1);
            double centerStripes = Ratio(c4 - c3, c5 - c4);
            double rightStripes = Ratio(c8 - c7, c7 - c6);
            double centerHalves = Ratio(c4 - c2, c6 - c4);
            double leftBorder = Ratio(c2, c1 * 2f + (c2 - c1) * 2f);
            double rightBorder = Ratio(c8 - c6, (c8 - c7) * 2f + (c7 - c6) * 2f);

            return leftStripes >= minRatio && centerStripes >= minRatio && rightStripes >= minRatio && centerHalves >= minRatio && leftBorder >= minRatio && rightBorder >= minRatio;
        }

        /// <summary>
        /// Needs at least twelve points. It samples six lines, each running between the midpoints
        /// of two point pairs, and compares their average brightness. If the line from mid(0,2) to
        /// mid(1,3) is brighter than the line from mid(0,1) to mid(2,3), the left and right lines
        /// choose between 0 and 1; otherwise the top and bottom lines choose between 2 and 3. A
        /// side wins only when it is over 1.5 times the other; otherwise the result is 0 or 2.
        /// </summary>
        private int CheckPrimaryBar(Point2d[] points)
        {
            Tizen.Log.Error(Tag, "Call CheckPrimaryBar");

            Point2d start = new Point2d((points[0].X + points[2].X) / 2d, (points[0].Y + points[2].Y) / 2d);
            Point2d end = new Point2d((points[1].X + points[3].X) / 2d, (points[1].Y + points[3].Y) / 2d);
            List<byte> primaryHorValues = FindBarValues(start, end, true);
            Tizen.Log.Error(Tag, "PrimaryHorBarValues(" + start.ToString() + ")~(" + end.ToString() + ") = " + primaryHorValues.Count.ToString());

            start = new Point2d((points[0].X + points[4].X) / 2d, (points[0].Y + points[4].Y) / 2d);
            end = new Point2d((points[2].X + points[5].X) / 2d, (points[2].Y + points[5].Y) / 2d);
            List<byte> primaryLeftValues = FindBarValues(start, end, false);
            Tizen.Log.Error(Tag, "PrimaryLeftBarValues(" + start.ToString() + ")~(" + end.ToString() + ") = " + primaryLeftValues.Count.ToString());

            start = new Point2d((points[6].X + points[1].X) / 2d, (points[6].Y + points[1].Y) / 2d);
            end = new Point2d((points[7].X + points[3].X) / 2d, (points[7].Y + points[3].Y) / 2d);
            List<byte> primaryRightValues = FindBarValues(start, end, false);
            Tizen.Log.Error(Tag, "PrimaryRightBarValues(" + start.ToString() + ")~(" + end.ToString() + ") = " + primaryRightValues.Count.ToString());

            start = new Point2d((points[0].X + points[1].X) / 2d, (points[0].Y + points[1].Y) / 2d);
            end = new Point2d((points[2].X + points[3].X) / 2d, (points[2].Y + points[3].Y) / 2d);
            List<byte> secondaryVerValues = FindBarValues(start, end, false);
            Tizen.Log.Error(Tag, "SecondaryVerBarValues(" + start.ToString() + ")~(" + end.ToString() + ") = " + secondaryVerValues.Count.ToString());

            start = new Point2d((points[0].X + points[8].X) / 2d, (points[0].Y + points[8].Y) / 2d);
            end = new Point2d((points[1].X + points[9].X) / 2d, (points[1].Y + points[9].Y) / 2d);
            List<byte> secondaryTopValues = FindBarValues(start, end, true);
            Tizen.Log.Error(Tag, "SecondaryTopBarValues(" + start.ToString() + ")~(" + end.ToString() + ") = " + secondaryTopValues.Count.ToString());

            start = new Point2d((points[10].X + points[2].X) / 2d, (points[10].Y + points[2].Y) / 2d);
            end = new Point2d((points[11].X + points[3].X) / 2d, (points[11].Y + points[3].Y) / 2d);
            List<byte> secondaryBottomValues = FindBarValues(start, end, true);
            Tizen.Log.Error(Tag, "SecondaryBottomBarValues(" + start.ToString() + ")~(" + end.ToString() + ") = " + secondaryBottomValues.Count.ToString());

            // An empty sample list averages to 0, so a line too short to sample reads as dark.
            double AverageOf(List<byte> values)
            {
                return values.Count == 0 ? 0d : values.Average(v => (int)v);
            }

            double primaryHorAverage = AverageOf(primaryHorValues);
            double secondaryVerAverage = AverageOf(secondaryVerValues);
            int result;
            if (primaryHorAverage > secondaryVerAverage)
            {
                double leftAverage = AverageOf(primaryLeftValues);
                double rightAverage = AverageOf(primaryRightValues);
                // Left 150 and right 90 give 0, because 150 exceeds 135; left 90 and right 150
                // give 1; left 120 and right 150 fall in neither band and default to 0.
                if (leftAverage > rightAverage * 1.5)
                {
                    result = 0;
                }
                else if (leftAverage * 1.5 < rightAverage)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
                Tizen.Log.Error(Tag, "CheckPrimaryBar Result = " + result.ToString());
                return result;
            }
            else
            {
                double topAverage = AverageOf(secondaryTopValues);
                double bottomAverage = AverageOf(secondaryBottomValues);
                // Same 1.5 factor test; a near tie defaults to 2.
                if (topAverage > bottomAverage * 1.5)
                {
                    result = 2;
                }
                else if (topAverage * 1.5 < bottomAverage)
                {
                    result = 3;
                }
                else
                {
                    result = 2;
                }
                Tizen.Log.Error(Tag, "CheckPrimaryBar Result = " + result.ToString());
                return result;
            }
        }

        /// <summary>
        /// Samples points evenly between start and end, one step per unit of the axis chosen by
        /// isHorizontal: X when true, Y when false. Steps run from 1 to length minus 2, so both
        /// ends are skipped; a length of 10 gives 8 samples, and a length of 2 or less gives none.
        /// Coordinates are truncated and index [Y, X] of GreenArray or CaptureArray, chosen by
        /// UseGreenArrayForPrimary.
        /// </summary>
        private List<byte> FindBarValues(Point2d start, Point2d end, bool isHorizontal)
        {
            List<Point2d> samplePoints = new List<Point2d>();
            int length = isHorizontal ? Math.Abs((int)end.X - (int)start.X) : Math.Abs((int)end.Y - (int)start.Y);
            for (int step = 1; step < length - 1; step++)
            {
                samplePoints.Add(new Point2d(start.X + (end.X - start.X) * step / length, start.Y + (end.Y - start.Y) * step / length));
            }

            List<byte> values = new List<byte>();
            if (UseGreenArrayForPrimary)
            {
                foreach (Point2d point in samplePoints)
                {
                    values.Add(GreenArray[(int)point.Y, (int)point.X]);
                }
            }
            else
            {
                foreach (Point2d point in samplePoints)
                {
                    values.Add(CaptureArray[(int)point.Y, (int)point.X]);
                }
            }
            return values;
        }

        /// <summary>
        /// Runs the cheap size and proportion tests first, then the centre fill test, then traces
        /// four corners; any failure returns false with mark left as a new empty LED.
        /// realMarkTryCount counts every call, accepted or not.
        /// </summary>
        private bool IsRealMark(RectangleF markAll, RectangleF markRect, out LED mark)
        {
            realMarkTryCount++;
            // minSize is 2 percent of the smaller array side; a 480 by 640 array gives 9.6, and
            // the outer box must reach that in both directions.
            double minSize = Math.Min(GreenArray.GetLength(0), GreenArray.GetLength(1)) * 0.02;
            mark = new LED();

            if (markAll.Width < minSize)
            {
                return false;
            }
            if (markAll.Height < minSize)
            {
                return false;
            }
            // The inner rectangle's shorter side must be at least half its longer side.
            if (Math.Min(markRect.Width, markRect.Height) / Math.Max(markRect.Width, markRect.Height) < 0.5)
            {
                return false;
            }
            // Each inner side must be 15 to 40 percent of the outer box on the same axis; an outer
            // width of 40 allows 6 to 16.
            if (markRect.Right - markRect.Left < markAll.Width * 0.15 || markRect.Right - markRect.Left > markAll.Width * 0.4)
            {
                return false;
            }
            if (markRect.Bottom - markRect.Top < markAll.Height * 0.15 || markRect.Bottom - markRect.Top > markAll.Height * 0.4)
            {
                return false;
            }

            int top = (int)markRect.Top;
            int bottom = (int)markRect.Bottom;
            int left = (int)markRect.Left;
            int right = (int)markRect.Right;

            // Each FindCenter helper signals failure with -1.
            int centerLeft = FindCenterLeft(left, right, top, bottom);
            if (centerLeft == -1)
            {
                return false;
            }
            int centerRight = FindCenterRight(left, right, top, bottom);
            if (centerRight == -1)
            {
                return false;
            }
            int centerTop = FindCenterTop(left, right, top, bottom);
            if (centerTop == -1)
            {
                return false;
            }
            int centerBottom = FindCenterBottom(left, right, top, bottom);
            if (centerBottom == -1)
            {
                return false;
            }
            // The centre box's shorter side must be at least 0.6 of its longer side.
            if ((double)Math.Min(centerRight - centerLeft, centerBottom - centerTop) / (double)Math.Max(centerRight - centerLeft, centerBottom - centerTop) < 0.6)
            {
                return false;
            }

            int centerY = (centerBottom + centerTop) / 2;
            int brightCount = 0;
            int darkCount = 0;
            for (int y = centerTop; y < centerBottom; y++)
            {
                for (int x = centerLeft; x < centerRight; x++)
                {
                    if (GreenArray[y, x] > threshold)
                    {
                        brightCount++;
                    }
                    else
                    {
                        darkCount++;
                    }
                }
            }
            // Rejects when dark pixels in the centre box exceed half the bright ones, so at least
            // two bright pixels per dark one are needed; pixels equal to the threshold count as
            // dark here.
            if ((double)darkCount / (double)brightCount > 0.5)
            {
                return false;
            }

            // These limits keep the moving x or y one pixel inside the array, so the neighbour
            // reads at x±1 or y±1 stay in bounds.
            int limitRight = GreenArray.GetLength(1) - 2;
            int limitBottom = GreenArray.GetLength(0) - 2;
            int limitLeft = 1;
            int limitTop = 1;

            // On the centre row, scanning left from the inner left edge finds the first bright
            // pixel and then the next dark one, and startX becomes the bright pixel just right of
            // it. If no bright pixel appears before markAll.Left, startX stays at left; if no dark
            // pixel follows, it stays at the first bright pixel.
            int startX = left;
            for (int x = left; x > (int)markAll.Left; x--)
            {
                if (GreenArray[centerY, x] > threshold)
                {
                    startX = x;
                    break;
                }
            }
            for (int x = startX; x > (int)markAll.Left; x--)
            {
                if (GreenArray[centerY, x] < threshold)
                {
                    startX = x + 1;
                    break;
                }
            }
            if (startX < limitLeft)
            {
                startX = limitLeft;
            }

            // Corners are traced in order, each search starting from the previous corner: top
            // left, top right, bottom right, bottom left, then top left again to close the loop. A
            // negative coordinate means the trace failed.
            Point middleLT = FindFirstMiddleLT(markAll, centerY, limitRight, limitLeft, startX);
            if (middleLT.X < 0 || middleLT.Y < 0)
            {
                return false;
            }
            Point middleRT = FindMiddleRT(markAll, limitBottom, limitTop, middleLT);
            if (middleRT.X < 0 || middleRT.Y < 0)
            {
                return false;
            }
            Point middleRB = FindMiddleRB(markAll, limitRight, limitLeft, middleRT);
            if (middleRB.X < 0 || middleRB.Y < 0)
            {
                return false;
            }
            Point middleLB = FindMiddleLB(markAll, limitBottom, limitTop, middleRB);
            if (middleLB.X < 0 || middleLB.Y < 0)
            {
                return false;
            }
            middleLT = FindMiddleLT(markAll, limitRight, limitLeft, middleLB);
            if (middleLT.X < 0 || middleLT.Y < 0)
            {
                return false;
            }

            // The traced outline must enclose the inner rectangle, so each corner must lie on or
            // outside the matching truncated inner corner.
            if (middleLT.X > left || middleLT.Y > top)
            {
                return false;
            }
            if (middleRT.X < right || middleRT.Y > top)
            {
                return false;
            }
            if (middleLB.X > left || middleLB.Y < bottom)
            {
                return false;
            }
            if (middleRB.X < right || middleRB.Y < bottom)
            {
                return false;
            }

            mark = RealMarkPosition(middleLT, middleRT, middleRB, middleLB);
            return true;
        }

        /// <summary>
        /// Walks up from middleLB while y stays above markAll.Top. At a dark pixel it shifts x
        /// toward a bright neighbour, checking left first, and if neither neighbour is bright it
        /// returns the point one row below. At a bright pixel with a bright left neighbour it also
        /// shifts left, so the walk hugs the band's left side. x stays within the limits, and
        /// reaching markAll.Top returns (-1, -1).
        /// </summary>
        private Point FindMiddleLT(RectangleF markAll, int limitRight, int limitLeft, Point middleLB)
        {
            int x = middleLB.X;
            for (int y = middleLB.Y; y > markAll.Top; y--)
            {
                if (GreenArray[y, x] < threshold)
                {
                    if (GreenArray[y, x - 1] > threshold)
                    {
                        if (x > limitLeft) x--;
                    }
                    else if (GreenArray[y, x + 1] > threshold)
                    {
                        if (x < limitRight) x++;
                    }
                    else
                    {
                        return new Point(x, y + 1);
                    }
                }
                else if (GreenArray[y, x - 1] > threshold)
                {
                    if (x > limitLeft) x--;
                }
            }
            return new Point(-1, -1);
        }

        /// <summary>
        /// Walks left from middleRB along its row. At a dark pixel it moves y toward a bright
        /// neighbour, checking above first; along bright pixels it moves down whenever the pixel
        /// below is bright, hugging the band's bottom edge. It returns the column just right of a
        /// dark pixel with no bright pixel above or below, or (-1, -1) on reaching markAll.Left.
        /// </summary>
        private Point FindMiddleLB(RectangleF markAll, int limitBottom, int limitTop, Point middleRB)
        {
            int y = middleRB.Y;
            for (int x = middleRB.X; x > markAll.Left; x--)
            {
                if (GreenArray[y, x] < threshold)
                {
                    if (GreenArray[y - 1, x] > threshold)
                    {
                        if (y > limitTop) y--;
                    }
                    else if (GreenArray[y + 1, x] > threshold)
                    {
                        if (y < limitBottom) y++;
                    }
                    else
                    {
                        return new Point(x + 1, y);
                    }
                }
                else if (GreenArray[y + 1, x] > threshold)
                {
                    if (y < limitBottom) y++;
                }
            }
            return new Point(-1, -1);
        }

        /// <summary>
        /// Walks down from the row below middleRT. At a dark pixel it shifts x toward a bright
        /// neighbour, checking left first; along bright pixels it moves right whenever the right
        /// neighbour is bright, hugging the band's right edge. It returns the row above a blocking
        /// dark pixel, or (-1, -1) at markAll.Bottom.
        /// </summary>
        private Point FindMiddleRB(RectangleF markAll, int limitRight, int limitLeft, Point middleRT)
        {
            int x = middleRT.X;
            for (int y = middleRT.Y + 1; y < markAll.Bottom; y++)
            {
                if (GreenArray[y, x] < threshold)
                {
                    if (GreenArray[y, x - 1] > threshold)
                    {
                        if (x > limitLeft) x--;
                    }
                    else if (GreenArray[y, x + 1] > threshold)
                    {
                        if (x < limitRight) x++;
                    }
                    else
                    {
                        return new Point(x, y - 1);
                    }
                }
                else if (GreenArray[y, x + 1] > threshold)
                {
                    if (x < limitRight) x++;
                }
            }
            return new Point(-1, -1);
        }

        /// <summary>
        /// Walks right from middleLT. At a dark pixel it shifts y toward a bright neighbour,
        /// checking upward first; along bright pixels it climbs whenever the pixel above is bright,
        /// hugging the band's top edge. If the walk is on row y at x = 51 and that pixel and both
        /// vertical neighbours are dark, the result is (50, y); reaching markAll.Right gives (-1,
        /// -1).
        /// </summary>
        private Point FindMiddleRT(RectangleF markAll, int limitBottom, int limitTop, Point middleLT)
        {
            int y = middleLT.Y;
            for (int x = middleLT.X; x < markAll.Right; x++)
            {
                if (GreenArray[y, x] < threshold)
                {
                    if (GreenArray[y - 1, x] > threshold)
                    {
                        if (y > limitTop) y--;
                    }
                    else if (GreenArray[y + 1, x] > threshold)
                    {
                        if (y < limitBottom) y++;
                    }
                    else
                    {
                        return new Point(x - 1, y);
                    }
                }
                else if (GreenArray[y - 1, x] > threshold)
                {
                    if (y > limitTop) y--;
                }
            }
            return new Point(-1, -1);
        }
    }
}

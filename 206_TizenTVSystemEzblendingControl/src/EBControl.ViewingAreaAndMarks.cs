/*
 * Computes where two displays overlap and how large the combined picture is, and labels eight
 * detected marks by position. AnalyzeMarks rejects any mark with a NaN coordinate and moves each
 * mark radially using MobileTable. It then checks whether the marks spread wider than tall and has
 * an ordering method assign IDs and set PrimaryPosition. CalculateViewingArea reads
 * PrimaryPosition and the per-device edge points to build corner rectangles A and B.
 * AssignWarpingPs maps those corners through the view matrices, and AssignEBInfo4Points clamps
 * them onto a 1920x1080 grid. The results end up in EBInfos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenCvSharp;
using Tizen.TV.Security;
using Tizen.TV.System.EzblendingControl;

namespace Tizen.TV.System.EzblendingControl
{
    public partial class EBControl
    {
        /// <summary>
        /// Calculates the viewing area of EasyBlending.
        /// </summary>
        /// <param name="currentDeviceID">deviceID of Primary device</param>
        private bool CalculateViewingArea(int currentDeviceID = -1)
        {
            // Both corner arrays are rebuilt on every call. Index 0 is left-top, 1 right-top, 2
            // left-bottom and 3 right-bottom, which is the order AssignEBInfo4Points later maps to
            // LT, RT, LB and RB.
            AreaPointsInA = new Point2d[4];
            AreaPointsInB = new Point2d[4];

            // The 1920x1080 defaults are used only on the first call. Both entries are overwritten
            // further down in every call.
            if (EBCalculatedSizeF == null)
                EBCalculatedSizeF = new SizeF[2] { new SizeF(1920, 1080), new SizeF(1920, 1080) };

            EBViewingSizeF = new SizeF();

            bool isA = true;

            // These defaults are left untouched for Location.None and any other value, so zoom
            // stays 1 and the gap stays 0. That gives EBOverlayPixels of 0, and the sizes come
            // from the freshly zeroed corner arrays.
            double xWidthwtoH = 1920;
            double xmaxminGap = 0;

            double ywidthwtoH = 1080;
            double zoomValue = 1;

            switch (PrimaryPosition)
            {
                case Location.None:
                    break;
                case Location.Left:
                case Location.Right:
                    // For side-by-side layouts, each rectangle takes the inner X range of its own
                    // device's edge points. The Y range is shared: the lowest top edge and the
                    // highest bottom edge across both devices, so A and B always get the same
                    // height.
                    AreaPointsInA[0] = new Point2d(Max(primaryToFEdgePoints[0].X, primaryToFEdgePoints[2].X), Max(primaryToFEdgePoints[0].Y, primaryToFEdgePoints[1].Y, secondaryToFEdgePoints[0].Y, secondaryToFEdgePoints[1].Y));
                    AreaPointsInA[1] = new Point2d(Min(primaryToFEdgePoints[1].X, primaryToFEdgePoints[3].X), Max(primaryToFEdgePoints[0].Y, primaryToFEdgePoints[1].Y, secondaryToFEdgePoints[0].Y, secondaryToFEdgePoints[1].Y));
                    AreaPointsInA[2] = new Point2d(Max(primaryToFEdgePoints[0].X, primaryToFEdgePoints[2].X), Min(primaryToFEdgePoints[2].Y, primaryToFEdgePoints[3].Y, secondaryToFEdgePoints[2].Y, secondaryToFEdgePoints[3].Y));
                    AreaPointsInA[3] = new Point2d(Min(primaryToFEdgePoints[1].X, primaryToFEdgePoints[3].X), Min(primaryToFEdgePoints[2].Y, primaryToFEdgePoints[3].Y, secondaryToFEdgePoints[2].Y, secondaryToFEdgePoints[3].Y));
                    AreaPointsInB[0] = new Point2d(Max(secondaryToFEdgePoints[0].X, secondaryToFEdgePoints[2].X), Max(primaryToFEdgePoints[0].Y, primaryToFEdgePoints[1].Y, secondaryToFEdgePoints[0].Y, secondaryToFEdgePoints[1].Y));
                    AreaPointsInB[1] = new Point2d(Min(secondaryToFEdgePoints[1].X, secondaryToFEdgePoints[3].X), Max(primaryToFEdgePoints[0].Y, primaryToFEdgePoints[1].Y, secondaryToFEdgePoints[0].Y, secondaryToFEdgePoints[1].Y));
                    AreaPointsInB[2] = new Point2d(Max(secondaryToFEdgePoints[0].X, secondaryToFEdgePoints[2].X), Min(primaryToFEdgePoints[2].Y, primaryToFEdgePoints[3].Y, secondaryToFEdgePoints[2].Y, secondaryToFEdgePoints[3].Y));
                    AreaPointsInB[3] = new Point2d(Min(secondaryToFEdgePoints[1].X, secondaryToFEdgePoints[3].X), Min(primaryToFEdgePoints[2].Y, primaryToFEdgePoints[3].Y, secondaryToFEdgePoints[2].Y, secondaryToFEdgePoints[3].Y));
                    // This must run before the swap, so EBPointsInLeft is computed from the
                    // primary device's own rectangle and matrix.
                    AssignWarpingPs();
                    // After this call, A holds the non-primary device's rectangle whenever the
                    // primary sits Right or Bottom.
                    SwapAB_IfReverse();

                    // isA becomes false when A's right edge lies left of B's left edge, meaning
                    // the rectangles have a gap between them instead of overlapping.
                    if (AreaPointsInA[1].X < AreaPointsInB[0].X) isA = false;
                    // Worked example: A spans x 0..100 and B spans 80..180. That gives a width of
                    // 180, a gap of 20 and zoom = 3840/200 = 19.2, so the overlay below is 19.2*20
                    // = 384 pixels.
                    xWidthwtoH = Math.Abs(AreaPointsInB[1].X - AreaPointsInA[0].X);
                    xmaxminGap = Math.Abs(AreaPointsInA[1].X - AreaPointsInB[0].X);
                    // The height is taken from A alone, which is valid because both rectangles
                    // share the same Y bounds.
                    ywidthwtoH = Math.Abs(AreaPointsInA[2].Y - AreaPointsInA[0].Y);
                    zoomValue = 3840.0 / (xWidthwtoH + xmaxminGap);

                    break;
                case Location.Top:
                case Location.Bottom:
                    // For stacked layouts the roles flip. X is clipped to the range common to both
                    // devices, and each rectangle keeps its own Y range.
                    AreaPointsInA[0] = new Point2d(Max(primaryToFEdgePoints[0].X, primaryToFEdgePoints[2].X, secondaryToFEdgePoints[0].X, secondaryToFEdgePoints[2].X), Max(primaryToFEdgePoints[0].Y, primaryToFEdgePoints[1].Y));
                    AreaPointsInA[1] = new Point2d(Min(primaryToFEdgePoints[1].X, primaryToFEdgePoints[3].X, secondaryToFEdgePoints[1].X, secondaryToFEdgePoints[3].X), Max(primaryToFEdgePoints[0].Y, primaryToFEdgePoints[1].Y));
                    AreaPointsInA[2] = new Point2d(Max(primaryToFEdgePoints[0].X, primaryToFEdgePoints[2].X, secondaryToFEdgePoints[0].X, secondaryToFEdgePoints[2].X), Min(primaryToFEdgePoints[2].Y, primaryToFEdgePoints[3].Y));
                    AreaPointsInA[3] = new Point2d(Min(primaryToFEdgePoints[1].X, primaryToFEdgePoints[3].X, secondaryToFEdgePoints[1].X, secondaryToFEdgePoints[3].X), Min(primaryToFEdgePoints[2].Y, primaryToFEdgePoints[3].Y));
                    AreaPointsInB[0] = new Point2d(Max(primaryToFEdgePoints[0].X, primaryToFEdgePoints[2].X, secondaryToFEdgePoints[0].X, secondaryToFEdgePoints[2].X), Max(secondaryToFEdgePoints[0].Y, secondaryToFEdgePoints[1].Y));
                    AreaPointsInB[1] = new Point2d(Min(primaryToFEdgePoints[1].X, primaryToFEdgePoints[3].X, secondaryToFEdgePoints[1].X, secondaryToFEdgePoints[3].X), Max(secondaryToFEdgePoints[0].Y, secondaryToFEdgePoints[1].Y));
                    AreaPointsInB[2] = new Point2d(Max(primaryToFEdgePoints[0].X, primaryToFEdgePoints[2].X, secondaryToFEdgePoints[0].X, secondaryToFEdgePoints[2].X), Min(secondaryToFEdgePoints[2].Y, secondaryToFEdgePoints[3].Y));
                    AreaPointsInB[3] = new Point2d(Min(primaryToFEdgePoints[1].X, primaryToFEdgePoints[3].X, secondaryToFEdgePoints[1].X, secondaryToFEdgePoints[3].X), Min(secondaryToFEdgePoints[2].Y, secondaryToFEdgePoints[3].Y));
                    AssignWarpingPs();
                    SwapAB_IfReverse();

                    // isA becomes false when A's bottom lies above B's top.
                    if (AreaPointsInA[2].Y < AreaPointsInB[0].Y) isA = false;
                    // This is the common width, because A and B share their X bounds here.
                    xWidthwtoH = Math.Abs(AreaPointsInB[1].X - AreaPointsInA[0].X);
                    xmaxminGap = Math.Abs(AreaPointsInA[2].Y - AreaPointsInB[0].Y);
                    ywidthwtoH = Math.Abs(AreaPointsInB[2].Y - AreaPointsInA[0].Y);
                    // The vertical extent plus the gap is scaled to 2160, mirroring the 3840 used
                    // for the horizontal case.
                    zoomValue = 2160.0 / (ywidthwtoH + xmaxminGap);

                    break;
                default:
                    break;

            }

            // The overlap or gap distance in edge-point units is converted to output pixels by the
            // same zoom factor used for the sizes.
            EBOverlayPixels = (float)Math.Abs(zoomValue * xmaxminGap);

            Log.Error(Tag,"EBOverlayPixels = " + EBOverlayPixels.ToString());

            //EBCalculatedSizeF
            EBCalculatedSizeF[0] = new SizeF((float)Math.Abs(zoomValue * (AreaPointsInA[1].X - AreaPointsInA[0].X)),
                (float)Math.Abs(zoomValue * (AreaPointsInA[2].Y - AreaPointsInA[0].Y)));
            // The height here comes from B's own corners, which differ from A's only in the
            // stacked case.
            EBCalculatedSizeF[1] = new SizeF((float)Math.Abs(zoomValue * (AreaPointsInB[1].X - AreaPointsInB[0].X)),
                (float)Math.Abs(zoomValue * (AreaPointsInB[2].Y - AreaPointsInB[0].Y)));

            // The viewing size is the whole span from A's first corner to B's far corner, scaled
            // by zoom.
            EBViewingSizeF.Width = (float)Math.Abs(zoomValue * xWidthwtoH);
            EBViewingSizeF.Height = (float)Math.Abs(zoomValue * ywidthwtoH);


            Log.Error(Tag, "AreaPointsInA1 = " + AreaPointsInA[0].X.ToString() + ", " + AreaPointsInA[0].Y.ToString());
            Log.Error(Tag, "AreaPointsInA2 = " + AreaPointsInA[1].X.ToString() + ", " + AreaPointsInA[1].Y.ToString());
            Log.Error(Tag, "AreaPointsInA3 = " + AreaPointsInA[2].X.ToString() + ", " + AreaPointsInA[2].Y.ToString());
            Log.Error(Tag, "AreaPointsInA4 = " + AreaPointsInA[3].X.ToString() + ", " + AreaPointsInA[3].Y.ToString());
            Log.Error(Tag, "AreaPointsInB1 = " + AreaPointsInB[0].X.ToString() + ", " + AreaPointsInB[0].Y.ToString());
            Log.Error(Tag, "AreaPointsInB2 = " + AreaPointsInB[1].X.ToString() + ", " + AreaPointsInB[1].Y.ToString());
            Log.Error(Tag, "AreaPointsInB3 = " + AreaPointsInB[2].X.ToString() + ", " + AreaPointsInB[2].Y.ToString());
            Log.Error(Tag, "AreaPointsInB4 = " + AreaPointsInB[3].X.ToString() + ", " + AreaPointsInB[3].Y.ToString());

            // When the closed outlines do not intersect, the method returns false before touching
            // EBInfos. A false result can therefore mean either no intersection or that isA was
            // false.
            if (!WarpingFunction.IsIntersect(WarpingFunction.ToClosedPoints(AreaPointsInA), WarpingFunction.ToClosedPoints(AreaPointsInB)))
                return false;
            else
            {
                Log.Error(Tag, "Warping Calibrated");


                // Locations are derived here only when no device ID is passed. Otherwise the
                // existing CurrentLocation and BlendingPosition values are left unchanged.
                if (currentDeviceID == -1)
                {
                    // Left or Top makes device 0 the primary. For Right or Bottom, the primary is
                    // device 1 and device 0 takes the reversed location. Each BlendingPosition is
                    // the reverse of that device's own location.
                    if (PrimaryPosition == Location.Left || PrimaryPosition == Location.Top)
                    {
                        CurrentDeviceID = 0;

                        EBInfos[0].CurrentLocation = PrimaryPosition;
                        EBInfos[0].BlendingPosition = ReverseLocation(EBInfos[0].CurrentLocation);

                        EBInfos[1].CurrentLocation = ReverseLocation(PrimaryPosition);
                        EBInfos[1].BlendingPosition = ReverseLocation(EBInfos[1].CurrentLocation);
                    }
                    else
                    {
                        CurrentDeviceID = 1;

                        EBInfos[0].CurrentLocation = ReverseLocation(PrimaryPosition);
                        EBInfos[0].BlendingPosition = ReverseLocation(EBInfos[0].CurrentLocation);

                        EBInfos[1].CurrentLocation = PrimaryPosition;
                        EBInfos[1].BlendingPosition = ReverseLocation(EBInfos[1].CurrentLocation);
                    }
                }
                
                // This runs only on the intersecting path, so EBInfos corner points never come
                // from a failed calculation.
                AssignEBInfo4Points();

                // Both entries get the same overlay width and viewing size. Only the calculated
                // size differs, taken from the matching rectangle.
                EBInfos[0].DeviceID = 0;
                EBInfos[0].BlendingPixel = EBOverlayPixels;
                EBInfos[0].ImageStyle = ImageStyle;
                EBInfos[0].EBViewingSizeF = EBViewingSizeF;
                EBInfos[0].EBCalculatedSizeF = EBCalculatedSizeF[0];
                EBInfos[1].DeviceID = 1;
                EBInfos[1].BlendingPixel = EBOverlayPixels;
                EBInfos[1].ImageStyle = ImageStyle;
                EBInfos[1].EBViewingSizeF = EBViewingSizeF;
                EBInfos[1].EBCalculatedSizeF = EBCalculatedSizeF[1];
                // The integer viewing size is the float size rounded to whole pixels. C#'s default
                // Math.Round uses banker's rounding, so 1920.5 becomes 1920.
                EBViewingSize = new Size((Int32)Math.Round(EBViewingSizeF.Width, 0), (Int32)Math.Round(EBViewingSizeF.Height, 0));
                Log.Error(Tag, "primaryEBInfo = " + EBInfos[0].ToString());
                Log.Error(Tag, "secondaryEBInfo = " + EBInfos[1].ToString());
                return isA;
            }
        }

        private void AssignEBInfo4Points()
        {
            // The index decides which EBInfos entry receives the primary's warped corners. It
            // matches the CurrentDeviceID choice in CalculateViewingArea.
            int primaryIndex = 0;
            int secondaryIndex = 1;
            
            if (PrimaryPosition == Location.Left || PrimaryPosition == Location.Top)
            {
                primaryIndex = 0;
                secondaryIndex = 1;
            }
            else
            {
                primaryIndex = 1;
                secondaryIndex = 0;
            }

            // Each corner is rounded and clamped only on its outward sides, within 0..1919 by
            // 0..1079. For example, an RT of (1925.4, -3.2) becomes (1919, 0), while inward values
            // pass through unchanged.
            EBInfos[primaryIndex].LT = new PointF((float)Math.Max(0, Math.Round(EBPointsInLeft[0].X, 0)), (float)Math.Max(0, Math.Round(EBPointsInLeft[0].Y, 0)));
            EBInfos[primaryIndex].RT = new PointF((float)Math.Min(1919, Math.Round(EBPointsInLeft[1].X, 0)), (float)Math.Max(0, Math.Round(EBPointsInLeft[1].Y, 0)));
            EBInfos[primaryIndex].LB = new PointF((float)Math.Max(0, Math.Round(EBPointsInLeft[2].X, 0)), (float)Math.Min(1079, Math.Round(EBPointsInLeft[2].Y, 0)));
            EBInfos[primaryIndex].RB = new PointF((float)Math.Min(1919, Math.Round(EBPointsInLeft[3].X, 0)), (float)Math.Min(1079, Math.Round(EBPointsInLeft[3].Y, 0)));

            // EBPointsInRight came from the secondary's rectangle and matrix, because
            // AssignWarpingPs ran before the swap.
            EBInfos[secondaryIndex].LT = new PointF((float)Math.Max(0, Math.Round(EBPointsInRight[0].X, 0)), (float)Math.Max(0, Math.Round(EBPointsInRight[0].Y, 0)));
            EBInfos[secondaryIndex].RT = new PointF((float)Math.Min(1919, Math.Round(EBPointsInRight[1].X, 0)), (float)Math.Max(0, Math.Round(EBPointsInRight[1].Y, 0)));
            EBInfos[secondaryIndex].LB = new PointF((float)Math.Max(0, Math.Round(EBPointsInRight[2].X, 0)), (float)Math.Min(1079, Math.Round(EBPointsInRight[2].Y, 0)));
            EBInfos[secondaryIndex].RB = new PointF((float)Math.Min(1919, Math.Round(EBPointsInRight[3].X, 0)), (float)Math.Min(1079, Math.Round(EBPointsInRight[3].Y, 0)));
        }



        private void AssignWarpingPs()
        {

            // The arrays are allocated lazily and then reused, so their elements are overwritten
            // in place on later calls.
            if (EBPointsInLeft == null)
                EBPointsInLeft = new Point2d[4];

            if (EBPointsInRight == null)
                EBPointsInRight = new Point2d[4];

            if (EBPointsInSub == null)
                EBPointsInSub = new Point2d[4];

            // Each corner of A goes through the primary matrix and each corner of B through the
            // secondary matrix. EBPointsInSub takes B's corners through the primary matrix,
            // expressing the secondary area in the primary's view.
            for (int i = 0; i < 4; i++)
            {
                EBPointsInLeft[i] = WarpingFunction.PerspectiveConvert(AreaPointsInA[i], primaryMatrixToFToView);
                EBPointsInRight[i] = WarpingFunction.PerspectiveConvert(AreaPointsInB[i], secondaryMatrixToFToView);
                EBPointsInSub[i] = WarpingFunction.PerspectiveConvert(AreaPointsInB[i], primaryMatrixToFToView);
            }
        }

        private void SwapAB_IfReverse()
        {
            // Only the references are swapped, not the contents, so any earlier alias of the old
            // arrays keeps pointing at the other rectangle.
            if (PrimaryPosition == Location.Right || PrimaryPosition == Location.Bottom)
            {
                Point2d[] tempPs = AreaPointsInB;
                AreaPointsInB = AreaPointsInA;
                AreaPointsInA = tempPs;
            }
        }

        
        private void RotateMarksInCamera(out Point2d[] MarkersInPrimaryCamera, out Point2d[] MarkersInSecondaryCamera)
        {
            // Each mark is mirrored through the image centre (x to ImageWidth - x, y to
            // ImageHeight - y), which is a 180-degree turn. The marks are listed from 4 down to 1.
            // The primary camera's set is built from the secondary marks and the secondary's set
            // from the primary marks.
            MarkersInPrimaryCamera = new Point2d[] { new Point2d(ImageWidth - secondaryMark4.X, ImageHeight - secondaryMark4.Y), new Point2d(ImageWidth - secondaryMark3.X, ImageHeight - secondaryMark3.Y), new Point2d(ImageWidth - secondaryMark2.X, ImageHeight - secondaryMark2.Y), new Point2d(ImageWidth - secondaryMark1.X, ImageHeight - secondaryMark1.Y) };
            MarkersInSecondaryCamera = new Point2d[] { new Point2d(ImageWidth - primaryMark4.X, ImageHeight - primaryMark4.Y), new Point2d(ImageWidth - primaryMark3.X, ImageHeight - primaryMark3.Y), new Point2d(ImageWidth - primaryMark2.X, ImageHeight - primaryMark2.Y), new Point2d(ImageWidth - primaryMark1.X, ImageHeight - primaryMark1.Y) };

        }

        private void ReversePrimaryToSecondary(ref Point2d[] MarkersInPrimaryCamera, ref Point2d[] MarkersInSecondaryCamera)
        {
            // Only Left and Top are flipped. Right, Bottom and None are left as they are.
            if (PrimaryPosition == Location.Left)
                PrimaryPosition = Location.Right;
            else if (PrimaryPosition == Location.Top)
                PrimaryPosition = Location.Bottom;

            // The ref arrays are exchanged so the caller's variables trade roles.
            Point2d[] tempPoints = MarkersInSecondaryCamera;
            MarkersInSecondaryCamera = MarkersInPrimaryCamera;
            MarkersInPrimaryCamera = tempPoints;

            // The X and Y of each mark pair are exchanged one field at a time through temporaries,
            // covering all four marks.
            double tempx = primaryMark1.X;
            double tempy = primaryMark1.Y;
            primaryMark1.X = secondaryMark1.X;
            primaryMark1.Y = secondaryMark1.Y;
            secondaryMark1.X = tempx;
            secondaryMark1.Y = tempy;

            tempx = primaryMark2.X;
            tempy = primaryMark2.Y;
            primaryMark2.X = secondaryMark2.X;
            primaryMark2.Y = secondaryMark2.Y;
            secondaryMark2.X = tempx;
            secondaryMark2.Y = tempy;

            tempx = primaryMark3.X;
            tempy = primaryMark3.Y;
            primaryMark3.X = secondaryMark3.X;
            primaryMark3.Y = secondaryMark3.Y;
            secondaryMark3.X = tempx;
            secondaryMark3.Y = tempy;

            tempx = primaryMark4.X;
            tempy = primaryMark4.Y;
            primaryMark4.X = secondaryMark4.X;
            primaryMark4.Y = secondaryMark4.Y;
            secondaryMark4.X = tempx;
            secondaryMark4.Y = tempy;
        }

        /// <summary>
        /// At least one value is required, because vs[0] throws on an empty call. Every call in
        /// this class passes two or four values. A NaN in vs[0] sticks, since comparisons with NaN
        /// are false, and later NaNs are ignored.
        /// </summary>
        private double Max(params double[] vs)
        {
            double max = vs[0];

            for (int i = 1; i < vs.Length; i++)
            {
                if (vs[i] > max) max = vs[i];
            }

            return max;

        }

        /// <summary>
        /// This has the same rules as Max, with the comparison reversed.
        /// </summary>
        private double Min(params double[] vs)
        {
            double min = vs[0];

            for (int i = 1; i < vs.Length; i++)
            {
                if (vs[i] < min) min = vs[i];
            }

            return min;
        }


        private LED MoveRealCordinate(LED point)
        {
            // Without a table, the same LED instance is returned unchanged.
            if (MobileTable == null)
            {
                return point;
            }
            else
            {
                Point2d center_point = new Point2d(ImageWidth / 2, ImageHeight / 2);

                // This is half the image diagonal, the largest distance from the centre to any
                // point inside the image.
                double maxDiagnol = Math.Sqrt((double)((ImageWidth * ImageWidth) / 4 + (ImageHeight * ImageHeight) / 4));
                double clickedDist = Math.Sqrt((point.X - center_point.X) * (point.X - center_point.X) + (point.Y - center_point.Y) * (point.Y - center_point.Y));

                // The distance is expressed in thousandths of the half-diagonal. For a 1920x1080
                // image, the half-diagonal is about 1101.45, so a point 550 pixels from the centre
                // gives a ratio of about 499.34: index 499 with a fraction of 0.34.
                double distRatio = clickedDist / maxDiagnol * 1000;
                double distDiv = Math.Truncate(distRatio);
                double distMod = distRatio - distDiv;


                // Linear interpolation between neighbouring table entries needs MobileTable to
                // hold at least index+2 entries. A point at the very corner gives a ratio of 1000
                // and so reads index 1001.
                double tableLow = MobileTable[(int)distDiv];
                double tableHigh = MobileTable[(int)distDiv + 1];
                double weight = tableLow + (tableHigh - tableLow) * distMod;

                // A positive weight pulls the point toward the centre by that fraction of its
                // offset, and a negative weight pushes it outward.
                double moveX = (point.X - center_point.X) * (-weight);
                double moveY = (point.Y - center_point.Y) * (-weight);

                LED result = new LED(point.X + moveX, point.Y + moveY , point.ID);

                return result;
            }
        }

        private bool AnalyzeMarks()
        {      
            // A single NaN coordinate in any mark rejects the whole set before any correction or
            // ordering happens.
            foreach (LED i in Marks)
            {
                if (Double.IsNaN(i.X))
                {
                    return false;
                }

                if (Double.IsNaN(i.Y))
                {
                    return false;
                }
            }
            //-Mobile table
            List<LED> mobileMarks = new List<LED>();

            foreach(LED i in Marks)
            {
                mobileMarks.Add(MoveRealCordinate(i));
            }

            // Marks is replaced with the corrected list. When MobileTable is null, this list holds
            // the same LED objects as before.
            Marks = mobileMarks;
            //-Mobile table


            double widthGap = Marks.Max(p => p.X) - Marks.Min(p => p.X);
            // Marks must be non-empty here, because LINQ Max and Min throw on an empty sequence.
            double heighGap = Marks.Max(p => p.Y) - Marks.Min(p => p.Y);

            // The marks count as a landscape arrangement when their horizontal spread exceeds 1.7
            // times the vertical spread. For example, 1000 by 500 passes because 1000 > 850. The
            // result must agree with ImageStyle, or DifferentLayout is raised and false is
            // returned.
            if (widthGap > heighGap * 1.7)
            {
                if (ImageStyle == ImageStyle.Landscape)
                {
                   
                    OrderMarksOfLandscape();
                    return true;
                }
                else
                {
                    Log.Error(Tag, "EBEvent.DifferentLayout");
                    ebEvent = EBEvent.DifferentLayout;
                    return false;
                }
            }
            else
            {
                if (ImageStyle == ImageStyle.Portrait)
                {

                    OrdermarksOfPortrait();
                    return true;
                }
                else
                {
                    Log.Error(Tag, "EBEvent.DifferentLayout");
                    ebEvent = EBEvent.DifferentLayout;
                    return false;
                }
            }
        }

        private void OrdermarksOfPortrait()
        {
            // At least eight marks are required. Sorting by Y groups them into four rows of two,
            // top to bottom, and ties go to the else branches below.
            List<LED> orderdMarks = Marks.OrderBy(p => p.Y).ToList();

            for(int i = 0; i < orderdMarks.Count;i++)
            {
                Log.Error(Tag, " orderdMarks[" + i.ToString() +"] = " + orderdMarks[i].X.ToString() + ", " + orderdMarks[i].Y.ToString());
            }

            // Portrait ordering always treats the primary as Top. ReversePrimaryToSecondary can
            // flip this later.
            PrimaryPosition = Location.Top;

            // Rows 1 and 3 get 191..194 and rows 2 and 4 get 291..294. In each group, 1 is
            // top-left, 2 top-right, 3 bottom-left and 4 bottom-right, the same meaning the
            // landscape ordering uses.
            if (orderdMarks[0].X < orderdMarks[1].X)
            {
                // The IDs are written onto the LED objects themselves, so any other reference to
                // these marks sees the new IDs.
                orderdMarks[0].ID = 191;
                orderdMarks[1].ID = 192;
            }
            else
            {
                orderdMarks[1].ID = 191;
                orderdMarks[0].ID = 192;
            }

            if (orderdMarks[2].X < orderdMarks[3].X)
            {
                orderdMarks[2].ID = 291;
                orderdMarks[3].ID = 292;
            }
            else
            {
                orderdMarks[3].ID = 291;
                orderdMarks[2].ID = 292;
            }

            if (orderdMarks[4].X < orderdMarks[5].X)
            {
                orderdMarks[4].ID = 193;
                orderdMarks[5].ID = 194;
            }
            else
            {
                orderdMarks[5].ID = 193;
                orderdMarks[4].ID = 194;
            }

            if (orderdMarks[6].X < orderdMarks[7].X)
            {
                orderdMarks[6].ID = 293;
                orderdMarks[7].ID = 294;
            }
            else
            {
                orderdMarks[7].ID = 293;
                orderdMarks[6].ID = 294;
            }

            Marks = orderdMarks;
        }

        private void OrderMarksOfLandscape()
        {
            // Sorting by X groups the eight marks into four columns of two, left to right. Within
            // each column, the smaller Y is treated as the top.
            List<LED> orderdMarks = Marks.OrderBy(p => p.X).ToList();

            foreach(LED i in orderdMarks)
            {
                Log.Error(Tag,"orderdMarks = " + i.X.ToString() + ", " + i.Y.ToString());
            }

            // Landscape ordering always treats the primary as Left.
            PrimaryPosition = Location.Left;

            // Columns 1 and 3 get 191..194 and columns 2 and 4 get 291..294, so the two groups
            // interleave. Column 1 yields 191 on top and 193 below, and column 3 yields 192 and
            // 194.
            if (orderdMarks[0].Y < orderdMarks[1].Y)
            {
                orderdMarks[0].ID = 191;
                orderdMarks[1].ID = 193;
            }
            else
            {
                orderdMarks[1].ID = 191;
                orderdMarks[0].ID = 193;
            }

            if (orderdMarks[2].Y < orderdMarks[3].Y)
            {
                orderdMarks[2].ID = 291;
                orderdMarks[3].ID = 293;
            }
            else
            {
                orderdMarks[3].ID = 291;
                orderdMarks[2].ID = 293;
            }

            if (orderdMarks[4].Y < orderdMarks[5].Y)
            {
                orderdMarks[4].ID = 192;
                orderdMarks[5].ID = 194;
            }
            else
            {
                orderdMarks[5].ID = 192;
                orderdMarks[4].ID = 194;
            }

            if (orderdMarks[6].Y < orderdMarks[7].Y)
            {
                orderdMarks[6].ID = 292;
                orderdMarks[7].ID = 294;
            }
            else
            {
                orderdMarks[7].ID = 292;
                orderdMarks[6].ID = 294;
            }

            // Marks now holds the marks sorted by X, not by ID.
            Marks = orderdMarks;
        }

    }
}

/*
 * Runs the image side of the calibration and turns the measured areas into two separated regions
 * in view space. The background-worker handler loads the photo at imagePath in grayscale. It
 * rescales the photo to a 1920-pixel reference and blurs it, then adaptively thresholds it into
 * GreenArray before searching for marks. The outcome is reported through ebEvent, and only an
 * accepted set of eight marks goes on to CalculateFrom8Marker. GetOutsideArea reads
 * AreaPointsInA/B, the two edge-point arrays and the step offsets, which must already be filled,
 * and returns one four-corner region for each area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OpenCvSharp;
using System.ComponentModel;

namespace Tizen.TV.System.EzblendingControl
{
    public partial class EBControl
    {
        /// <summary>
        /// Pipeline order: load, scale, blur, threshold, find marks, classify the result. Each
        /// early return leaves ebEvent as set by CreateCapture or by the cancellation path.
        /// </summary>
        private void BwEBCalibration_DoWork(object sender, DoWorkEventArgs e)
        {
            startT = DateTime.Now;
            var endT = DateTime.Now;
            var span = endT - startT;
            Log.Error(Tag, "Call BwEBCalibration_DoWork");

            // On failure CreateCapture has already either called CallCanceled or set ebEvent to
            // OtherError, so a bare return is enough here.
            if (!CreateCapture()) return;

            ImageWidth = Capture.Width;
            ImageHeight = Capture.Height;

            Log.Error(Tag, "image width,height =  " + ImageWidth.ToString() + ", " + ImageHeight.ToString());

            SmallCapture = new Mat();
            // These first two assignments are overwritten by the orientation choice below; only
            // that final value reaches the resize.
            scaleRatio = Math.Max(1, Math.Min((double)ImageWidth / 1920d, (double)ImageHeight / 1080d));
            scaleRatio=Math.Min((double)ImageWidth / 1920d, (double)ImageHeight / 1080d);

            // The reference is 1920 along the width in landscape and along the height otherwise.
            // For example, a 3840-wide landscape photo gives 2.0, and a 1280-wide one gives about
            // 0.667, which makes the resize enlarge the image.
            if (ImageStyle == ImageStyle.Landscape)
                scaleRatio = (double)ImageWidth / 1920d;
            else
                scaleRatio = (double)ImageHeight / 1920d;

            Log.Error(Tag, "Start OpenCVSharp Make Array");

            // Full-resolution pixels indexed [row, column], copied before the resize so they keep
            // the original size.
            CaptureArray = new byte[Capture.Height, Capture.Width];
            Capture.GetArray(0,0,CaptureArray);

            Log.Error(Tag, "Start OpenCVSharp Resize");

            // Worked case: 3840x2160 landscape with ratio 2.0 becomes 1920x1080. A 4000x3000
            // landscape photo has ratio 2.0833 and becomes 1920x1440. The int casts truncate any
            // fraction.
            Cv2.Resize(Capture, SmallCapture, new OpenCvSharp.Size((int)(((double)ImageWidth / scaleRatio)), (int)(((double)ImageHeight / scaleRatio))));

            Log.Error(Tag, "Start OpenCVSharp Blur");
            // A 5x5 box blur, done in place, so the threshold compares smoothed values rather than
            // single-pixel noise.
            Cv2.Blur(SmallCapture, SmallCapture, new OpenCvSharp.Size(5, 5));
            if (UseSaveImage)
            {
                SmallCapture.SaveImage(imagePath + "_Blur.png");
            }

            binaryCapture = new Mat();
            startT = DateTime.Now;

            // This value is replaced on the next line; the block size comes only from EdgeGap.
            int windowSize = (int)((8 / scaleRatio) * 8);
            windowSize = 1 * EdgeGap;

            // OpenCV needs an odd block size greater than 1, so EdgeGap 20 becomes 21. EdgeGap
            // must be at least 2, because 1 stays 1.
            if (windowSize % 2 == 0) windowSize++;
            // A negative constant raises the local threshold to the Gaussian-weighted mean plus 7.
            double constValue = -7;
            Log.Error(Tag, "Start OpenCVSharp AdaptiveThreshold");

            // Binary mode writes 200 where a pixel exceeds that threshold and 0 elsewhere. With a
            // local mean of 100, a pixel of 108 becomes 200 and a pixel of 107 becomes 0.
            Cv2.AdaptiveThreshold(SmallCapture, binaryCapture, 200, AdaptiveThresholdTypes.GaussianC, ThresholdTypes.Binary, windowSize, constValue);
            if (UseSaveImage)
            {
                binaryCapture.SaveImage(imagePath + "_Adaptive.png");
            }

            Log.Error(Tag, "Start OpenCVSharp Make SmallArray");
            // The 0/200 map at the reduced size, indexed [row, column], set before the mark search
            // runs.
            GreenArray = new byte[binaryCapture.Height, binaryCapture.Width];
            binaryCapture.GetArray(0, 0, GreenArray);

            // These two levels match the only two values the threshold above can produce.
            MinLevel = 0d;
            MaxLevel = 200d;
            Log.Error(Tag, "Max level = " + MaxLevel.ToString());
            Log.Error(Tag, "Min level = " + MinLevel.ToString());

            endT = DateTime.Now;
            span = endT - startT;

            // Cancellation is checked once more before the mark search, which is the last step the
            // flag is tested before.
            if (callCancellation)
            {
                CallCanceled();
                return;
            }

            // ebEvent starts as OtherError. The branches below change it only for a null result or
            // a count other than eight, so a set rejected by AnalyzeMarks keeps whatever value it
            // holds then.
            realMarkTryCount = 0;
            ebEvent = EBEvent.OtherError;
            Marks = FindAllMarks_Rapiddly();
            Log.Error(Tag, "realMarkTryCount = " + realMarkTryCount.ToString());

            if (UseSaveImage)
            {
                // Debug output only. TestTag gets space-separated "x,y" pairs rounded to whole
                // numbers, for example "812,433 ". Circles are drawn on a copy, so Capture itself
                // is untouched.
                if (Marks != null)
                {
                    TestTag = "";

                    StringBuilder sb = new StringBuilder();

                    foreach (LED led in Marks)
                    {
                        sb.Append(led.X.ToString("0") + "," + led.Y.ToString("0") + " ");
                    }

                    TestTag += sb.ToString();

                    Mat MarkedImage = new Mat();
                    Capture.CopyTo(MarkedImage);

                    foreach (LED led in Marks)
                    {

                        // A 10x10 ellipse with line thickness 3 is drawn at each mark's stored
                        // coordinates on the full-resolution copy.
                        MarkedImage.Ellipse(
                            new RotatedRect(new Point2f((float)led.X, (float)led.Y), new Size2f(10, 10), 10f),
                            Scalar.Red, 3, LineTypes.AntiAlias);

                    }

                    MarkedImage.SaveImage(imagePath + "_Pointed.png");
                }
            }

            // A null mark list is treated as a cancelled run rather than a detection failure.
            if (Marks == null)
            {
                Log.Error(Tag, "callCancellation");
                ebEvent = EBEvent.Cancelled;
            }
            else if (Marks.Count != 8)
            {
                // Every found mark is logged so a wrong count can be diagnosed from the log.
                for (int i = 0; i < Marks.Count; i++)
                {
                    Log.Error(Tag, "Mark" + (i + 1).ToString() + " = " + Marks[i].X.ToString() + ", " + Marks[i].Y.ToString());
                }

                Log.Error(Tag, "No8Marker");
                ebEvent = EBEvent.No8Marker;
            }
            else if (AnalyzeMarks() == true)
            {
                Log.Error(Tag, "8Marker Detected");

                // Marks are looked up by ID only after AnalyzeMarks accepts them: 191 to 194 for
                // the primary set, 291 to 294 for the secondary set.
                primaryMark1 = Marks.Find(x => x.ID == 191);
                primaryMark2 = Marks.Find(x => x.ID == 192);
                primaryMark3 = Marks.Find(x => x.ID == 193);
                primaryMark4 = Marks.Find(x => x.ID == 194);
                secondaryMark1 = Marks.Find(x => x.ID == 291);
                secondaryMark2 = Marks.Find(x => x.ID == 292);
                secondaryMark3 = Marks.Find(x => x.ID == 293);
                secondaryMark4 = Marks.Find(x => x.ID == 294);

                CalculateFrom8Marker();
            }


        }

        /// <summary>
        /// Makes up to two attempts to read imagePath as a grayscale Mat into Capture. It returns
        /// true on the first construction that does not throw. It returns false after a
        /// cancellation or after two exceptions.
        /// </summary>
        private bool CreateCapture()
        {
            int i = 0;
            int j = 0;

            for (j = 0; j < 2; j++)
            {
                try
                {
                    // The flag is tested before each attempt, so a cancellation during the first
                    // failure stops the retry.
                    if (callCancellation == true)
                    {
                        CallCanceled();
                        return false;
                    }
                    Capture = new Mat(imagePath, OpenCvSharp.ImreadModes.Grayscale);
                    // i is incremented only on success, so the log always reports attempt 1.
                    i++;
                    Log.Error(Tag, "Try load image : " + i.ToString());
                    Log.Error(Tag, "Path is OK = " + imagePath);
                    return true;
                }
                catch
                {
                    // Only an exception from the Mat constructor leads to the retry. After the
                    // second one the loop ends and falls through to OtherError.
                    Log.Error(Tag, "Path is wrong = " + imagePath);
                    continue;
                }
            }
            ebEvent = EBEvent.OtherError;
            return false;
        }

        /// <summary>
        /// Builds two four-corner regions for areas A and B. Each region keeps its outer corners,
        /// and its inner corners are moved to where lines aimed at a shifted seam point meet the
        /// other device's edge. The corners are mapped into view coordinates and then pulled apart
        /// by offset. Index 0 is A and index 1 is B. The corner order follows the input arrays.
        /// </summary>
        internal Point2d[][] GetOutsideArea(int offset)
        {
            Log.Error(Tag, "Start Calc GetOutsideArea");

            double HOffsetRatio = ((double)offset) / 1920;
            double VOffsetRatio = ((double)offset) / 1080;

            Point2d[][] points = new Point2d[2][];

            Log.Error(Tag, "AreaPointsInA1 = " + AreaPointsInA[0].X.ToString() + ", " + AreaPointsInA[0].Y.ToString());
            Log.Error(Tag, "AreaPointsInA2 = " + AreaPointsInA[1].X.ToString() + ", " + AreaPointsInA[1].Y.ToString());
            Log.Error(Tag, "AreaPointsInA3 = " + AreaPointsInA[2].X.ToString() + ", " + AreaPointsInA[2].Y.ToString());
            Log.Error(Tag, "AreaPointsInA4 = " + AreaPointsInA[3].X.ToString() + ", " + AreaPointsInA[3].Y.ToString());

            Log.Error(Tag, "AreaPointsInB1 = " + AreaPointsInB[0].X.ToString() + ", " + AreaPointsInB[0].Y.ToString());
            Log.Error(Tag, "AreaPointsInB2 = " + AreaPointsInB[1].X.ToString() + ", " + AreaPointsInB[1].Y.ToString());
            Log.Error(Tag, "AreaPointsInB3 = " + AreaPointsInB[2].X.ToString() + ", " + AreaPointsInB[2].Y.ToString());
            Log.Error(Tag, "AreaPointsInB4 = " + AreaPointsInB[3].X.ToString() + ", " + AreaPointsInB[3].Y.ToString());

            if (ImageStyle == ImageStyle.Landscape)
            {
                // Midpoints of the shared top and bottom corners of the side-by-side areas: A's
                // corner 1 with B's corner 0, and A's corner 3 with B's corner 2.
                Point2d moveCT = new Point2d((AreaPointsInA[1].X + AreaPointsInB[0].X) / 2, (AreaPointsInA[1].Y + AreaPointsInB[0].Y) / 2);
                Point2d moveCB = new Point2d((AreaPointsInA[3].X + AreaPointsInB[2].X) / 2, (AreaPointsInA[3].Y + AreaPointsInB[2].Y) / 2);

                // Point2d is a struct, so these are copies and the midpoints stay unchanged. The
                // top point moves by +moveCTstep in Y, and the bottom point by -moveCBstep.
                Point2d moveCTModified = moveCT;
                moveCTModified.Y += moveCTstep;
                Point2d moveCBModified = moveCB;
                moveCBModified.Y -= moveCBstep;

                Point2d[] newPoints;

                // With the primary on the left, A is the primary area. Its inner corners are where
                // the lines from A's outer corners through the shifted midpoints cross the
                // secondary's edge through edge points 0 and 2.
                if (PrimaryPosition == Location.Left)
                {
                    Point2d newP1 = WarpingFunction.GetIntersectPoint(AreaPointsInA[0], moveCTModified, secondaryToFEdgePoints[0], secondaryToFEdgePoints[2]);
                    Point2d newP3 = WarpingFunction.GetIntersectPoint(AreaPointsInA[2], moveCBModified, secondaryToFEdgePoints[0], secondaryToFEdgePoints[2]);

                    newPoints = new Point2d[]{
                        AreaPointsInA[0]
                        ,newP1
                        ,AreaPointsInA[2]
                        ,newP3
                    };

                    // A's region is converted with the primary's mapping, because in this branch A
                    // belongs to the primary.
                    points[0] = primaryToF_to_View(newPoints);
                }
                else
                {
                    Point2d newP1 = WarpingFunction.GetIntersectPoint(AreaPointsInA[0], moveCTModified, primaryToFEdgePoints[0], primaryToFEdgePoints[2]);
                    Point2d newP3 = WarpingFunction.GetIntersectPoint(AreaPointsInA[2], moveCBModified, primaryToFEdgePoints[0], primaryToFEdgePoints[2]);

                    newPoints = new Point2d[]{
                        AreaPointsInA[0]
                        ,newP1
                        ,AreaPointsInA[2]
                        ,newP3
                    };

                    points[0] = secondaryToF_to_View(newPoints);
                }

                // These logs show the corners before conversion, while the final logs show view
                // coordinates after the offset.
                Log.Error(Tag, "calculated tofPs[0][0] = " + newPoints[0].X.ToString() + "," + newPoints[0].Y.ToString());
                Log.Error(Tag, "calculated tofPs[0][1] = " + newPoints[1].X.ToString() + "," + newPoints[1].Y.ToString());
                Log.Error(Tag, "calculated tofPs[0][2] = " + newPoints[2].X.ToString() + "," + newPoints[2].Y.ToString());
                Log.Error(Tag, "calculated tofPs[0][3] = " + newPoints[3].X.ToString() + "," + newPoints[3].Y.ToString());

                // For B, the lines run from the shifted midpoints to B's corners 1 and 3, and are
                // cut by the first device's edge through edge points 1 and 3.
                if (PrimaryPosition == Location.Left)
                {
                    Point2d newP2 = WarpingFunction.GetIntersectPoint(moveCTModified, AreaPointsInB[1], primaryToFEdgePoints[1], primaryToFEdgePoints[3]);
                    Point2d newP4 = WarpingFunction.GetIntersectPoint(moveCBModified, AreaPointsInB[3], primaryToFEdgePoints[1], primaryToFEdgePoints[3]);

                    newPoints = new Point2d[]{
                        newP2
                        ,new Point2d(AreaPointsInB[1].X,AreaPointsInB[1].Y)
                        ,newP4
                        ,new Point2d(AreaPointsInB[3].X,AreaPointsInB[3].Y)
                    };

                    points[1] = secondaryToF_to_View(newPoints);
                }
                else
                {
                    Point2d newP2 = WarpingFunction.GetIntersectPoint(moveCTModified, AreaPointsInB[1], secondaryToFEdgePoints[1], secondaryToFEdgePoints[3]);
                    Point2d newP4 = WarpingFunction.GetIntersectPoint(moveCBModified, AreaPointsInB[3], secondaryToFEdgePoints[1], secondaryToFEdgePoints[3]);

                    newPoints = new Point2d[]{
                        newP2
                        ,new Point2d(AreaPointsInB[1].X,AreaPointsInB[1].Y)
                        ,newP4
                        ,new Point2d(AreaPointsInB[3].X,AreaPointsInB[3].Y)
                    };

                    points[1] = primaryToF_to_View(newPoints);
                }

                Log.Error(Tag, "calculated tofPs[1][0] = " + newPoints[0].X.ToString() + "," + newPoints[0].Y.ToString());
                Log.Error(Tag, "calculated tofPs[1][1] = " + newPoints[1].X.ToString() + "," + newPoints[1].Y.ToString());
                Log.Error(Tag, "calculated tofPs[1][2] = " + newPoints[2].X.ToString() + "," + newPoints[2].Y.ToString());
                Log.Error(Tag, "calculated tofPs[1][3] = " + newPoints[3].X.ToString() + "," + newPoints[3].Y.ToString());


                // The corners are separated after the view mapping, so offset is in view units.
                // With offset 10, A's inner corners at X 960 move to 950 and B's move to 970,
                // leaving a 20-unit gap.
                points[0][1].X = points[0][1].X - offset;
                points[0][3].X = points[0][3].X - offset;
                points[1][0].X = points[1][0].X + offset;
                points[1][2].X = points[1][2].X + offset;
            }
            else
            {
                // Stacked layout: the midpoints are taken between A's bottom corners 2 and 3 and
                // B's top corners 0 and 1.
                Point2d moveC1 = new Point2d((AreaPointsInA[2].X + AreaPointsInB[0].X) / 2, (AreaPointsInA[2].Y + AreaPointsInB[0].Y) / 2);
                Point2d moveC2 = new Point2d((AreaPointsInA[3].X + AreaPointsInB[1].X) / 2, (AreaPointsInA[3].Y + AreaPointsInB[1].Y) / 2);

                // Both seam points move along X by adding their own step, so a negative step moves
                // a point left.
                Point2d moveCLeftModified = moveC1;
                moveCLeftModified.X += moveLCstep;
                Point2d moveCRightModified = moveC2;
                moveCRightModified.X += moveRCstep;

                Point2d[] newPoints;

                // With the primary on top, A is the primary area. Its lower corners come from
                // lines through A's corners 0 and 1 cut by the secondary's edge through edge
                // points 0 and 1.
                if (PrimaryPosition == Location.Top)
                {
                    Point2d newP1 = WarpingFunction.GetIntersectPoint(AreaPointsInA[0], moveCLeftModified, secondaryToFEdgePoints[0], secondaryToFEdgePoints[1]);
                    Point2d newP2 = WarpingFunction.GetIntersectPoint(AreaPointsInA[1], moveCRightModified, secondaryToFEdgePoints[0], secondaryToFEdgePoints[1]);

                    newPoints = new Point2d[]{
                        AreaPointsInA[0]
                        ,AreaPointsInA[1]
                        ,newP1
                        ,newP2
                    };

                    points[0] = primaryToF_to_View(newPoints);
                }
                else
                {
                    Point2d newP1 = WarpingFunction.GetIntersectPoint(AreaPointsInA[0], moveCLeftModified, primaryToFEdgePoints[0], primaryToFEdgePoints[1]);
                    Point2d newP2 = WarpingFunction.GetIntersectPoint(AreaPointsInA[1], moveCRightModified, primaryToFEdgePoints[0], primaryToFEdgePoints[1]);

                    newPoints = new Point2d[]{
                        AreaPointsInA[0]
                        ,AreaPointsInA[1]
                        ,newP1
                        ,newP2
                    };

                    points[0] = secondaryToF_to_View(newPoints);

                }

                Log.Error(Tag, "calculated tofPs[0][0] = " + newPoints[0].X.ToString() + "," + newPoints[0].Y.ToString());
                Log.Error(Tag, "calculated tofPs[0][1] = " + newPoints[1].X.ToString() + "," + newPoints[1].Y.ToString());
                Log.Error(Tag, "calculated tofPs[0][2] = " + newPoints[2].X.ToString() + "," + newPoints[2].Y.ToString());
                Log.Error(Tag, "calculated tofPs[0][3] = " + newPoints[3].X.ToString() + "," + newPoints[3].Y.ToString());


                // B's upper corners come from lines from B's corners 2 and 3 through the shifted
                // seam points, cut by the first device's edge through edge points 2 and 3.
                if (PrimaryPosition == Location.Top)
                {
                    Point2d newP3 = WarpingFunction.GetIntersectPoint(AreaPointsInB[2], moveCLeftModified, primaryToFEdgePoints[2], primaryToFEdgePoints[3]);
                    Point2d newP4 = WarpingFunction.GetIntersectPoint(AreaPointsInB[3], moveCRightModified, primaryToFEdgePoints[2], primaryToFEdgePoints[3]);

                    newPoints = new Point2d[]{
                        newP3
                        ,newP4
                        ,new Point2d(AreaPointsInB[2].X,AreaPointsInB[2].Y)
                        ,new Point2d(AreaPointsInB[3].X,AreaPointsInB[3].Y)
                    };

                    points[1] = secondaryToF_to_View(newPoints);

                }
                else
                {
                    Point2d newP3 = WarpingFunction.GetIntersectPoint(AreaPointsInB[2], moveCLeftModified, secondaryToFEdgePoints[2], secondaryToFEdgePoints[3]);
                    Point2d newP4 = WarpingFunction.GetIntersectPoint(AreaPointsInB[3], moveCRightModified, secondaryToFEdgePoints[2], secondaryToFEdgePoints[3]);

                    newPoints = new Point2d[]{
                        newP3
                        ,newP4
                        ,new Point2d(AreaPointsInB[2].X,AreaPointsInB[2].Y)
                        ,new Point2d(AreaPointsInB[3].X,AreaPointsInB[3].Y)
                    };

                    points[1] = primaryToF_to_View(newPoints);

                }

                Log.Error(Tag, "calculated tofPs[1][0] = " + newPoints[0].X.ToString() + "," + newPoints[0].Y.ToString());
                Log.Error(Tag, "calculated tofPs[1][1] = " + newPoints[1].X.ToString() + "," + newPoints[1].Y.ToString());
                Log.Error(Tag, "calculated tofPs[1][2] = " + newPoints[2].X.ToString() + "," + newPoints[2].Y.ToString());
                Log.Error(Tag, "calculated tofPs[1][3] = " + newPoints[3].X.ToString() + "," + newPoints[3].Y.ToString());

                // Same separation as in landscape, but vertical. With offset 10, A's lower corners
                // rise by 10 and B's upper corners drop by 10.
                points[0][2].Y = points[0][2].Y - offset;
                points[0][3].Y = points[0][3].Y - offset;
                points[1][0].Y = points[1][0].Y + offset;
                points[1][1].Y = points[1][1].Y + offset;
            }

            // Final view-space corners as returned, after conversion and offset.
            Log.Error(Tag, "calculated points[0][0] = " + points[0][0].X.ToString() + "," + points[0][0].Y.ToString());
            Log.Error(Tag, "calculated points[0][1] = " + points[0][1].X.ToString() + "," + points[0][1].Y.ToString());
            Log.Error(Tag, "calculated points[0][2] = " + points[0][2].X.ToString() + "," + points[0][2].Y.ToString());
            Log.Error(Tag, "calculated points[0][3] = " + points[0][3].X.ToString() + "," + points[0][3].Y.ToString());

            Log.Error(Tag, "calculated points[1][0] = " + points[1][0].X.ToString() + "," + points[1][0].Y.ToString());
            Log.Error(Tag, "calculated points[1][1] = " + points[1][1].X.ToString() + "," + points[1][1].Y.ToString());
            Log.Error(Tag, "calculated points[1][2] = " + points[1][2].X.ToString() + "," + points[1][2].Y.ToString());
            Log.Error(Tag, "calculated points[1][3] = " + points[1][3].X.ToString() + "," + points[1][3].Y.ToString());

            return points;

        }
    }
}

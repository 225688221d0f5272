/*
 * Finds the bounds and corners of a bright region in GreenArray, which is indexed [row, column]
 * and compared with threshold, and samples the matching pixels of CaptureArray, whose coordinates
 * are GreenArray's multiplied by scaleRatio.
 */
using Tizen.TV.System.EzblendingControl;
using Tizen.TV.System.EzblendingControl.Configs;
using OpenCvSharp;
using System;
using System.Drawing;
using Point = OpenCvSharp.Point;

namespace Tizen.TV.System.EzblendingControl
{
    public partial class EBControl
    {
        private static string Tag = "EBControl";
        private static EBControl instance = null;

        /// <summary>
        /// Climbs from row centerY - 1 toward markAll.Top in column startX, following bright
        /// pixels: a bright left neighbour shifts the column left, and on a dark pixel a bright
        /// right neighbour shifts it right, within limitLeft and limitRight. A dark pixel with both
        /// neighbours dark ends the walk at (startX, a + 1), the last row still on the path, and
        /// reaching markAll.Top gives (-1, -1).
        /// </summary>
        private Point FindFirstMiddleLT(RectangleF markAll, int centerY,
           int limitRight, int limitLeft, int startX)
        {
            for (int a = centerY - 1; a > markAll.Top; a--)
            {
                if (GreenArray[a, startX] < threshold)
                {
                    if (GreenArray[a, startX - 1] > threshold)
                    {
                        if (startX > limitLeft) startX--;
                    }
                    else if (GreenArray[a, startX + 1] > threshold)
                    {
                        if (startX < limitRight) startX++;
                    }
                    else
                    {
                        return new Point(startX, a + 1);
                    }
                }
                else if (GreenArray[a, startX - 1] > threshold)
                {
                    if (startX > limitLeft) startX--;
                }
            }
            return new Point(-1, -1);
        }


        /// <summary>
        /// Takes the points at 25% and 75% along the diagonals LT to RB and LB to RT, scaled by
        /// scaleRatio. For LT (0,0), RT (100,0), RB (100,100), LB (0,100) and scaleRatio 1 they are
        /// (25,25), (75,25), (75,75), (25,75), a half-size square on the same centre.
        /// </summary>
        private LED RealMarkPosition(Point middleLT, Point middleRT, Point middleRB, Point middleLB)
        {

            LED ledList = new LED();
            PointF middle25LT = new PointF((float)((middleLT.X + (middleRB.X - middleLT.X) * 0.25f) * scaleRatio),
                (float)((middleLT.Y + (middleRB.Y - middleLT.Y) * 0.25f) * scaleRatio));

            PointF middle75RB = new PointF((float)((middleLB.X + (middleRT.X - middleLB.X) * 0.75f) * scaleRatio),
                (float)((middleLB.Y + (middleRT.Y - middleLB.Y) * 0.75f) * scaleRatio));

            PointF middle25LB = new PointF((float)((middleLB.X + (middleRT.X - middleLB.X) * 0.25f) * scaleRatio),
                (float)((middleLB.Y + (middleRT.Y - middleLB.Y) * 0.25f) * scaleRatio));

            PointF middle75RT = new PointF((float)((middleLT.X + (middleRB.X - middleLT.X) * 0.75f) * scaleRatio),
                (float)((middleLT.Y + (middleRB.Y - middleLT.Y) * 0.75f) * scaleRatio));


            // This order runs round the outline: upper-left, upper-right, lower-right, lower-left
            // in the example above.
            PointF[] patternMiddlePoints =
            {
                middle25LT,middle75RB,middle75RT,middle25LB
            };

            float left = Math.Min(middle25LT.X, middle25LB.X);
            float top = Math.Min(middle25LT.Y, middle75RB.Y);
            float right = (int)Math.Max(middle75RB.X, middle75RT.X);
            float bottom = (int)Math.Max(middle25LB.Y, middle75RT.Y);

            for (int y = (int)top; y < (int)bottom; y++)
            {
                for (int x = (int)left; x < (int)right; x++)
                {

                    // Keeps a pixel only if its GreenArray cell, found by dividing by scaleRatio,
                    // is above threshold and the pixel is inside the four points.
                    if (GreenArray[(int)(y / scaleRatio), (int)(x / scaleRatio)] > threshold)
                        if (WarpingFunction.isInside(new PointF(x, y), patternMiddlePoints))
                        {
                            // Mean of the 3x3 block centred on the pixel, so the box must lie at
                            // least one pixel inside CaptureArray on each side.
                            double calvalue = (CaptureArray[y - 1, x - 1] + CaptureArray[y, x - 1] + CaptureArray[y + 1, x - 1]
                                + CaptureArray[y - 1, x] + CaptureArray[y, x] + CaptureArray[y + 1, x]
                                + CaptureArray[y - 1, x + 1] + CaptureArray[y, x + 1] + CaptureArray[y + 1, x + 1]) / 9;
                            ledList.Add(new LEDPosition(x, y, calvalue));
                        }
                }
            }

            return ledList;
        }

        /// <summary>
        /// Scans rows upward from bottom - 1 and returns the first row with any value above
        /// threshold in columns left to right - 1; row top is never checked, and -1 means none was
        /// found.
        /// </summary>
        private int FindCenterBottom(int left, int right, int top, int bottom)
        {
            for (int y = bottom - 1; y > top; y--)
            {
                for (int x = left; x < right; x++)
                {
                    if (GreenArray[y, x] > threshold)
                    {
                        return y;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Same scan going downward from top, with top itself included.
        /// </summary>
        private int FindCenterTop(int left, int right, int top, int bottom)
        {
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    if (GreenArray[y, x] > threshold)
                    {
                        return y;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Column version of FindCenterBottom, from right - 1 down to left + 1.
        /// </summary>
        private int FindCenterRight(int left, int right, int top, int bottom)
        {
            for (int x = right - 1; x > left; x--)
            {
                for (int y = top; y < bottom; y++)
                {
                    if (GreenArray[y, x] > threshold)
                    {
                        return x;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Column version of FindCenterTop, starting at column left.
        /// </summary>
        private int FindCenterLeft(int left, int right, int top, int bottom)
        {
            for (int x = left; x < right; x++)
            {
                for (int y = top; y < bottom; y++)
                {
                    if (GreenArray[y, x] > threshold)
                    {
                        return x;
                    }
                }
            }
            return -1;
        }
    }
}

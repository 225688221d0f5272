/*
 * Gathers pixel samples into one LED entry and derives a position and spread from them. Add keeps
 * a running average center, a running average L and an inclusive bounding box as each LEDPosition
 * arrives. CalcWeightedCenter then replaces X and Y with the L-weighted mean of the stored
 * samples. CalcMeanDistance measures the samples' mean absolute offset from whatever X and Y
 * currently hold, so it belongs after the center has been set.
 */
using System;
using System.Collections.Generic;
using OpenCvSharp;

namespace Tizen.TV.System.EzblendingControl
{
    public class LED
    {
        public int ID;

        public double CenterX;
        public double CenterY;

        public double X;
        public double Y;
        public double MeanDistX;
        public double MeanDistY;

        public double WeightedCenterLumi;
        public int Left;
        public int Right;
        public int Top;
        public int Bottom;
        public int Width;
        public int Height;

        public int Count;
        public double AveLumi;
        public List<LEDPosition> listData = new List<LEDPosition>();

        public LED()
        {

        }

        /// <summary>
        /// The constructors that take no id set ID to -1.
        /// </summary>
        public LED(double x, double y)
        {
            X = x;
            Y = y;
            ID = -1;
        }

        public LED(double x, double y, int id)
        {
            X = x;
            Y = y;
            ID = id;
        }

        public LED(Point2d point2D)
        {
            X = point2D.X;
            Y = point2D.Y;
            ID = -1;
        }

        public LED(Point2d point2D, int id)
        {
            X = point2D.X;
            Y = point2D.Y;
            ID = id;
        }

        /// <summary>
        /// Converts using X and Y, not CenterX and CenterY.
        /// </summary>
        public static implicit operator Point2d(LED led)
        {
            return(new Point2d(led.X, led.Y));
        }

        /// <summary>
        /// Weights each sample by its L. Samples at x 10 with L 1 and at x 20 with L 3 give X = (10
        /// + 60) / 4 = 17.5. With no samples the division gives NaN, and with L values summing to
        /// zero it gives NaN or infinity.
        /// </summary>
        public void CalcWeightedCenter()
        {
            double weightsumx = 0, sumx = 0, weightsumy = 0, sumy = 0;

            foreach (LEDPosition data in listData)
            {
                weightsumx += data.L * data.X;
                sumx += data.L;
                weightsumy += data.L * data.Y;
                sumy += data.L;
            }

            X = weightsumx / sumx;
            Y = weightsumy / sumy;
        }

        /// <summary>
        /// Averages the absolute distance from each sample to X and to Y over listData. With no
        /// samples, 0 / 0 gives NaN.
        /// </summary>
        public void CalcMeanDistance()
        {
            double distsumx = 0, distsumy = 0;
            int count = 0;

            foreach (LEDPosition data in listData)
            {
                distsumx += Math.Abs(data.X - X);
                distsumy += Math.Abs(data.Y - Y);
                count++;
            }

            MeanDistX = distsumx / count;
            MeanDistY = distsumy / count;
        }

        /// <summary>
        /// Appends the sample and updates the summary values step by step instead of rescanning
        /// listData.
        /// </summary>
        public void Add(LEDPosition data)
        {
            listData.Add(data);
            Count = listData.Count;

            if (Count == 1)
            {
                CenterX = data.X;
                CenterY = data.Y;
                AveLumi = data.L;

                Left = data.X;
                Right = data.X;
                Top = data.Y;
                Bottom = data.Y;
                Width = 0;
                Height = 0;
            }
            else
            {
                int prevcount = Count - 1;
                // Running mean: with CenterX at 10 after one sample, adding X 16 gives (10 * 1 +
                // 16) / 2 = 13.
                CenterX = (CenterX * prevcount + data.X) / Count;
                CenterY = (CenterY * prevcount + data.Y) / Count;
                AveLumi = (AveLumi * prevcount + data.L) / Count;

                if (data.X < Left) Left = data.X;
                if (data.X > Right) Right = data.X;
                if (data.Y < Top) Top = data.Y;
                if (data.Y > Bottom) Bottom = data.Y;

                // Width and Height count pixels inclusively, so Left 3 and Right 5 give Width 3.
                Width = Right - Left + 1;
                Height = Bottom - Top + 1;
            }
        }
    }
}

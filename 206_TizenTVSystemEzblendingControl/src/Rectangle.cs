/*
 * Holds an integer rectangle whose Right and Bottom are computed once, as Left + Width and Top +
 * Height, when it is constructed. Assigning the public fields later leaves those two values
 * unchanged.
 */
using System;

namespace Tizen.TV.System.EzblendingControl
{
    public struct Rectangle
    {
        public int Left;
        public int Top;
        public int Width;
        public int Height;
        public int Right;
        public int Bottom;

        public Rectangle(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            Right = left + width;
            Bottom = top + height;
        }

        /// <summary>
        /// Rounds each value separately with Math.Round, which rounds halves to even (2.5 to 2, 3.5
        /// to 4). Right and Bottom are then derived from the rounded numbers: left 0.6 and width
        /// 0.6 give Left 1, Width 1 and Right 2.
        /// </summary>
        public Rectangle(float left, float top, float width, float height)
        {
            Left = (int)Math.Round(left, 0);
            Top = (int)Math.Round(top, 0);
            Width = (int)Math.Round(width, 0);
            Height = (int)Math.Round(height, 0);
            Right = Left + Width;
            Bottom = Top + Height;
        }

        /// <summary>
        /// Uses the same rounding and recomputes Right and Bottom instead of copying the source's
        /// values.
        /// </summary>
        public Rectangle(RectangleF rectangleF)
        {
            Left = (int)Math.Round(rectangleF.Left, 0);
            Top = (int)Math.Round(rectangleF.Top, 0);
            Width = (int)Math.Round(rectangleF.Width, 0);
            Height = (int)Math.Round(rectangleF.Height, 0);
            Right = Left + Width;
            Bottom = Top + Height;
        }

        /// <summary>
        /// Writes only Left, Top, Width and Height.
        /// </summary>
        public override string ToString()
        {
            return Left.ToString() + "," + Top.ToString() + "," + Width.ToString() + "," + Height.ToString();
        }
    }
}

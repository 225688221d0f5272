/*
 * Holds four side margins in units, set in the order left, right, top, bottom, and prints them in
 * that same order.
 */
namespace Tizen.TV.FLUX.Component
{
    /// <summary>The inner margin of a layout in units; All sets every side.</summary>
    public partial class Padding
    {
        public Padding()
        {
        }

        public Padding(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }

        /// <summary>
        /// Write-only: there is no single value to read back once the sides differ.
        /// </summary>
        public int All
        {
            set
            {
                Left = value;
                Right = value;
                Top = value;
                Bottom = value;
            }
        }

        /// <summary>
        /// For example, new Padding(1, 2, 3, 4) prints "(1, 2, 3, 4)".
        /// </summary>
        public override string ToString() => "(" + Left + ", " + Right + ", " + Top + ", " + Bottom + ")";
    }
}

// Stand-in for the UI toolkit's four-sided offset (Tizen.NUI.Offset): left, right, bottom, top.
namespace Tizen.NUI
{
    public class Offset
    {
        public Offset(int left, int right, int bottom, int top)
        {
            Left = left;
            Right = right;
            Bottom = bottom;
            Top = top;
        }

        public int Left { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Top { get; set; }
    }
}

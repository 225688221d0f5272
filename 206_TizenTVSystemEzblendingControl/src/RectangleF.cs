/*
 * Holds a float rectangle whose Right and Bottom are computed once by the constructor as Left +
 * Width and Top + Height. Assigning Width or Left afterwards leaves them unchanged. ToString
 * writes only the first four fields.
 */
namespace Tizen.TV.System.EzblendingControl
{
    public struct RectangleF
    {
        public float Left;
        public float Top;
        public float Width;
        public float Height;
        public float Right;
        public float Bottom;

        public RectangleF(float left, float top, float width, float height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            Right = left + width;
            Bottom = top + height;
        }

        public override string ToString()
        {
            return Left.ToString() + "," + Top.ToString() + "," + Width.ToString() + "," + Height.ToString();
        }
    }
}

using OpenCvSharp;

namespace Tizen.TV.System.EzblendingControl
{
    /// <summary>
    /// Float point of the blending corners and marks; it goes wherever an OpenCV Point2d is taken.
    /// </summary>
    public struct PointF
    {
        public float X;
        public float Y;

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static implicit operator Point2d(PointF point)
        {
            return new Point2d(point.X, point.Y);
        }

        public override string ToString()
        {
            return X.ToString() + "," + Y.ToString();
        }
    }
}

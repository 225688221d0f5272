// Example of 206 (EzblendingControl): makes a camera-like image with four LED marks on a skewed
// quad, finds each mark's weighted centre with LED, computes the homography to the full frame
// with WarpingFunction, warps the image with it, and finds the marks again in the corners.
using System;
using OpenCvSharp;
using Tizen.TV.System.EzblendingControl;

static class Program
{
    const int W = 400, H = 300;

    static LED[] FindMarks(Mat image)
    {
        // One LED a quadrant, from the pixels brighter than half.
        var marks = new[] { new LED(), new LED(), new LED(), new LED() };
        for (int y = 0; y < H; y++)
        {
            for (int x = 0; x < W; x++)
            {
                byte l = image.At<byte>(y, x);
                if (l > 127)
                {
                    marks[(y < H / 2 ? 0 : 2) + (x < W / 2 ? 0 : 1)].Add(new LEDPosition(x, y, l));
                }
            }
        }
        foreach (var mark in marks)
        {
            mark.CalcWeightedCenter();
        }
        return marks;
    }

    static int Main()
    {
        StubHost.Native.Install(AppContext.BaseDirectory);

        using var image = new Mat(H, W, MatType.CV_8UC1, Scalar.All(0));
        Point[] quad = { new Point(60, 40), new Point(330, 60), new Point(40, 250), new Point(360, 270) };
        foreach (var p in quad)
        {
            Cv2.Circle(image, p, 4, Scalar.All(255), -1);
        }

        LED[] found = FindMarks(image);
        Point2d[] src = Array.ConvertAll(found, m => (Point2d)m);
        Point2d[] dst = { new Point2d(10, 10), new Point2d(W - 11, 10), new Point2d(10, H - 11), new Point2d(W - 11, H - 11) };
        double[,] homography = WarpingFunction.FindHomoMat(src, dst);
        Console.WriteLine("marks: " + string.Join(" ", Array.ConvertAll(src, p => $"({p.X:F1},{p.Y:F1})")));
        Console.WriteLine("quad centre (200,155) -> " + Format(WarpingFunction.PerspectiveConvert(new Point2d(200, 155), homography)));

        using var matrix = Mat.FromPixelData(3, 3, MatType.CV_64FC1, homography);
        using var warped = new Mat();
        Cv2.WarpPerspective(image, warped, matrix, new OpenCvSharp.Size(W, H));
        Console.WriteLine("warped marks: " + string.Join(" ", Array.ConvertAll(FindMarks(warped), m => Format(m))));
        return 0;
    }

    static string Format(Point2d p) => $"({p.X:F1},{p.Y:F1})";
}

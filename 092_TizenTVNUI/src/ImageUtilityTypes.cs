using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>The flips an image buffer takes (Interop.ImageUtility.Flip).</summary>
    public enum FlipType
    {
        Horizontal,
    }

    /// <summary>The rotations an image buffer takes (Interop.ImageUtility.Rotate).</summary>
    public enum RotationType
    {
        RotateType90,
        RotateType180,
        RotateType270,
    }

    /// <summary>How an image buffer is resampled when scaled (Interop.ImageUtility.Scale).</summary>
    public enum Interpolation
    {
        Point,
        NearestNeighbour,
        Linear,
        Cubic,
    }

    /// <summary>Called by the native side when it is done with a buffer it did not copy.</summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ReleaseFunction(IntPtr buffer);
}

// Stand-in for the TV's picture decoder/renderer on the video plane (Tizen.TV.Multimedia.Unipicture):
// the art app hands it a picture's bytes to show in full quality below the UI. Nothing is decoded or
// drawn; it keeps the settings and prints "unipicture: render <bytes> bytes" when it renders.
using System;
using StubHost;

namespace Tizen.TV.Multimedia
{
    public enum UnipictureScalerType
    {
        Scaler_CPS,
        Scaler_HPS,
    }

    public enum UnipictureAvocFlag
    {
        PictureAVOC_DISABLE,
        PictureAVOC_ENABLE,
    }

    public enum UnipictureGeometryMode
    {
        Geometry_Full_1,
    }

    public class UnipictureZoomRect
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class Unipicture : IDisposable
    {
        public static int MultiMode { get; private set; }

        public static void EnableMultiMode(int enable) => MultiMode = enable;

        public UnipictureScalerType ScalerType { get; private set; }
        public int BufferLength { get; private set; }
        public int DisplayValue { get; private set; }
        public int Angle { get; private set; }

        public void SetScalerType(UnipictureScalerType type) => ScalerType = type;

        public void InitDisplayForNUI(IntPtr windowHandle)
        {
        }

        public void SetAvocFlag(UnipictureAvocFlag flag)
        {
        }

        public void CreateFromBuffer(IntPtr buffer, int length) => BufferLength = length;

        public void SetPictureDisplayArea(UnipictureZoomRect rect)
        {
        }

        public void SetGeometrySize(UnipictureGeometryMode mode)
        {
        }

        public void SetDisplayValue(int value) => DisplayValue = value;

        public void Parse()
        {
        }

        public void Decode()
        {
        }

        public void SetMixerRender(bool mixer)
        {
        }

        public void Render() => Host.Print("unipicture", "render " + BufferLength + " bytes");

        public void Rotate(int angle) => Angle = angle;

        public void Zoom(UnipictureZoomRect rect, float ratio)
        {
        }

        public void DestroyPicturHandle() => BufferLength = 0;

        public void DestroyDisplay()
        {
        }

        public void Dispose()
        {
        }
    }
}

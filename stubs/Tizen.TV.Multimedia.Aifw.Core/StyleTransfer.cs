// Stand-in for the TV's AI style transfer (Tizen.TV.Multimedia.Aifw.Core): no style engine here, so a
// styled picture is the input pixels as they are (the same size and channels). The output lives in
// memory the transfer owns until it is disposed. The style names: the lifestyle filter names first;
// the other names the callers use stand for the same styles (MONALISA and TargetStyle_Max for none).
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia.Aifw.Core
{
    public enum StyleTransferTargetStyle
    {
        Lifestyle_None = 0,
        Lifestyle_Aqua,
        Lifestyle_ArtDeco,
        Lifestyle_Ink,
        Lifestyle_Wash,
        Lifestyle_Pastels,
        Lifestyle_Fauve,

        // Named by the callers only to be passed over (no style made, "no filter"): the filter
        // panel lists every value but None, so they stand for None.
        MONALISA = Lifestyle_None,
        TargetStyle_Max = Lifestyle_None,
        None = Lifestyle_None,
        NONE = Lifestyle_None,
        NoneTransferStyle = Lifestyle_None,
        Origin = Lifestyle_None,
        Original = Lifestyle_None,
        Aqua = Lifestyle_Aqua,
        ArtDeco = Lifestyle_ArtDeco,
        Ink = Lifestyle_Ink,
        Wash = Lifestyle_Wash,
        Pastels = Lifestyle_Pastels,
        Fauve = Lifestyle_Fauve,
    }

    public enum StyleTransferEngine
    {
        Normal = 0,
        ONDEVICE,
    }

    /// <summary>The pixels a transfer gives back.</summary>
    public class RgbData
    {
        readonly IntPtr buffer;

        internal RgbData(IntPtr buffer, int size)
        {
            this.buffer = buffer;
            Size = size;
        }

        public int Size { get; }

        public IntPtr GetBuffer() => buffer;
    }

    public class StyleTransfer : IDisposable
    {
        IntPtr output = IntPtr.Zero;
        bool initialized;

        public StyleTransferEngine Engine { get; private set; }

        public StyleTransferTargetStyle Style { get; private set; }

        public int Init(StyleTransferEngine engine, StyleTransferTargetStyle style)
        {
            Engine = engine;
            Style = style;
            initialized = true;
            return 0;
        }

        /// <summary>Copies the input (size bytes) to the output: nothing is restyled here.</summary>
        public int Run(byte[] input, int size, int width, int height, int channel, out RgbData outputData)
        {
            if (!initialized || input == null || size <= 0 || size > input.Length)
            {
                outputData = new RgbData(IntPtr.Zero, 0);
                return -1;
            }
            Release();
            output = Marshal.AllocHGlobal(size);
            Marshal.Copy(input, 0, output, size);
            outputData = new RgbData(output, size);
            return 0;
        }

        void Release()
        {
            if (output != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(output);
                output = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Release();
        }
    }
}

// Stand-in for the TV's AI picture enhancer (Tizen.TV.Multimedia.Aifw.Api): no enhancing engine
// here, so an enhanced picture is the picture copied as it is.
using System;
using System.IO;

namespace Tizen.TV.Multimedia.Aifw.Api
{
    public enum PictureEnhancerType
    {
        Jpeg = 0,
        Png = 1,
    }

    public class PictureEnhancer
    {
        private bool ready;

        public void Init(PictureEnhancerType type)
        {
            ready = true;
        }

        public void Deinit()
        {
            ready = false;
        }

        /// <summary>Writes the enhanced picture of the input file to the output file.</summary>
        public void RunFile(string input, string output)
        {
            if (!ready)
            {
                throw new InvalidOperationException("PictureEnhancer is not initialized");
            }
            File.Copy(input, output, true);
        }
    }
}

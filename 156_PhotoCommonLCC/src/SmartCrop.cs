/*
 * Asks SmartCropLib for a crop region of an image at a requested aspect ratio and returns it as
 * fractions of the image's natural size. The model files are loaded from the app resource
 * directory when the first call finds no model loaded. If loading fails, the exception propagates
 * and the next call tries again.
 */
using System;
using Tizen.NUI;

namespace PhotoCommonLCC
{
    internal static class SmartCrop
    {
        private static bool loaded = false;

        public static RelativeVector4 GetCropArea(string path, int w_ratio, int h_ratio, int natW, int natH)
        {
            if (!loaded)
            {
                LOG.W("load scrop model s");
                try
                {
                    var dir = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "scrop/";
                    SmartCropLib.LoadModel(dir + "dss.proto", dir + "dss.bin");
                    // Set only after loading succeeds, so a failed load is retried.
                    loaded = true;
                }
                catch (Exception e)
                {
                    LOG.W("failed to load model " + e.ToString());
                    throw;
                }
                LOG.W("load scrop model d");
            }

            LOG.I("crop start");

            CropRect rt = new CropRect();
            SmartCropLib.Crop(path, w_ratio, h_ratio, ref rt);

            LOG.I($"crop ? {rt.x} {rt.dx} {rt.y} {rt.dy}");

            // The rectangle comes back in pixels, and dx and dy are treated as the far edges. For
            // example, with natW 1000, x 100 and dx 600, x1 is 0.1, x2 is 0.6 and the width is
            // 0.5.
            var x1 = (float)(rt.x) / (float)natW;
            var x2 = (float)(rt.dx) / (float)natW;

            var y1 = (float)(rt.y) / (float)natH;
            var y2 = (float)(rt.dy) / (float)natH;

            LOG.I($"crop end {x1} {y1} {x2 - x1} {y2 - y1}");

            // The result holds x, y, width and height, all as fractions of the natural size.
            return new RelativeVector4(x1, y1, x2 - x1, y2 - y1);
        }
    }
}

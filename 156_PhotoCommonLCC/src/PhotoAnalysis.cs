/*
 * Wraps a native photo-analysis library to pick a crop rectangle for one image. Each GetCropArea
 * overload describes the view's current size as one template rectangle at the origin. It calls
 * Init and then Run with a single image path, and converts the first returned rectangle from
 * pixels into fractions of the natural size, in the form ImageVisual.PixelArea expects. The
 * overloads differ only in where the view size and natural size come from.
 */
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace PhotoCommonLCC
{
    public static class PhotoAnalysis
    {
        /// <summary>
        /// Called before every Run in each GetCropArea overload.
        /// </summary>
        [DllImport("liblib-photo-analysis.so", EntryPoint = "PhotoAnalysis_Init", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Init();



        /// <summary>
        /// Takes matching arrays of image paths and templates, plus their count, and fills
        /// crop_list by reference; the overloads read only index 0 of its Sx, Sy, Width and Height.
        /// </summary>
        [DllImport("liblib-photo-analysis.so", EntryPoint = "PhotoAnalysis_Run", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Run(string[] in_imageList, PhotoRect[] in_photoTemplate, ref TypeResultInfo crop_list, int cnt);

        public static RelativeVector4 GetCropArea(ImageView iv, string url)
        {
            var natH = iv.NaturalSize2D.Height;
            var natW = iv.NaturalSize2D.Width;



            int h = iv.Size2D.Height;
            int w = iv.Size2D.Width;


            LOG.E("url:" + url + " H:" + h + " W:" + w + " nH:" + natH + " nW:" + natW);

            string[] imglist = new string[1];
            imglist[0] = url;
            PhotoRect[] p = new PhotoRect[1];
            // The template carries the displayed width and height with a zero origin.
            p[0] = new PhotoRect
            {
                Height = h,
                Width = w,
                Sx = 0,
                Sy = 0
            };

            TypeResultInfo AutoCutIndex = new TypeResultInfo();
            Init();
            Run(imglist, p, ref AutoCutIndex, 1);
            LOG.E("x : " + AutoCutIndex.Sx[0] + " y : " + AutoCutIndex.Sy[0] + " h : " + AutoCutIndex.Height[0] + " w : " + AutoCutIndex.Width[0]);
            // Pixel results become fractions of the natural size. For a 4000x3000 image with Sx
            // 500, Sy 0, Width 3000 and Height 3000, the area is (0.125, 0, 0.75, 1).
            var retRev = new RelativeVector4((float)AutoCutIndex.Sx[0] / (float)(iv.NaturalSize2D.Width),
                (float)AutoCutIndex.Sy[0] / (float)(iv.NaturalSize2D.Height),
                (float)AutoCutIndex.Width[0] / (float)(iv.NaturalSize2D.Width),
                (float)AutoCutIndex.Height[0] / (float)(iv.NaturalSize2D.Height));
            return retRev;
        }

        /// <summary>
        /// Same steps for a VisualView; ImageVisualBox.AutoCut calls this overload in SMART_CROP
        /// mode.
        /// </summary>
        public static RelativeVector4 GetCropArea(VisualView iv, string url)
        {
            var natH = iv.NaturalSize2D.Height;
            var natW = iv.NaturalSize2D.Width;
            int h = iv.Size2D.Height;
            int w = iv.Size2D.Width;


            LOG.E("url:" + url + " H:" + h + " W:" + w + " nH:" + natH + " nW:" + natW);

            string[] imglist = new string[1];
            imglist[0] = url;
            PhotoRect[] p = new PhotoRect[1];
            p[0] = new PhotoRect
            {
                Height = h,
                Width = w,
                Sx = 0,
                Sy = 0
            };

            TypeResultInfo AutoCutIndex = new TypeResultInfo();
            Init();
            Run(imglist, p, ref AutoCutIndex, 1);
            LOG.E("x : " + AutoCutIndex.Sx[0] + " y : " + AutoCutIndex.Sy[0] + " h : " + AutoCutIndex.Height[0] + " w : " + AutoCutIndex.Width[0]);
            var retRev = new RelativeVector4((float)AutoCutIndex.Sx[0] / (float)(iv.NaturalSize2D.Width),
                (float)AutoCutIndex.Sy[0] / (float)(iv.NaturalSize2D.Height),
                (float)AutoCutIndex.Width[0] / (float)(iv.NaturalSize2D.Width),
                (float)AutoCutIndex.Height[0] / (float)(iv.NaturalSize2D.Height));
            return retRev;
        }

        /// <summary>
        /// Takes the natural size from the caller instead of from the view and divides by those
        /// values; natH comes before natW in the parameter list.
        /// </summary>
        public static RelativeVector4 GetCropArea(ImageView iv, string url, int natH, int natW)
        {
            int h = iv.Size2D.Height;
            int w = iv.Size2D.Width;
            LOG.E("url:" + url + " H:" + h + " W:" + w + " nH:" + natH + " nW:" + natW);

            string[] imglist = new string[1];
            imglist[0] = url;
            PhotoRect[] p = new PhotoRect[1];
            p[0] = new PhotoRect
            {
                Height = h,
                Width = w,
                Sx = 0,
                Sy = 0
            };

            TypeResultInfo AutoCutIndex = new TypeResultInfo();
            Init();
            Run(imglist, p, ref AutoCutIndex, 1);
            LOG.E("x : " + AutoCutIndex.Sx[0] + " y : " + AutoCutIndex.Sy[0] + " h : " + AutoCutIndex.Height[0] + " w : " + AutoCutIndex.Width[0]);
            var retRev = new RelativeVector4((float)AutoCutIndex.Sx[0] / (float)(natW),
                (float)AutoCutIndex.Sy[0] / (float)(natH),
                (float)AutoCutIndex.Width[0] / (float)(natW),
                (float)AutoCutIndex.Height[0] / (float)(natH));
            return retRev;


        }
    }
}

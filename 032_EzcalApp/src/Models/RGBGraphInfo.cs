/*
 * Pairs two RGB ranges, rgbT and rgbB, with a gamut-detail image id. Dump logs each non-null part
 * under an "[RGB]" prefix and skips null ones.
 */
namespace EzcalApp.Models
{
    class RGBGraphInfo
    {
        public MinMaxInterval RgbT;
        public MinMaxInterval RgbB;
        public ImgIdInfo GamutDetail;

        public RGBGraphInfo(MinMaxInterval RgbT, MinMaxInterval RgbB, ImgIdInfo GamutDetail)
        {
            this.RgbT = RgbT; this.RgbB = RgbB; this.GamutDetail = GamutDetail;
        }

        public void Dump(string prefix = null)
        {
            RgbT?.Dump(prefix + "[RGB][rgbT]");
            RgbB?.Dump(prefix + "[RGB][rgbB]");
            GamutDetail?.Dump(prefix + "[RGB][gamutDetail]");
        }
    }
}

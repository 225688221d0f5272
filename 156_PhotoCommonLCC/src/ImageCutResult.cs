/*
 * Holds a crop rectangle as start and end pixel corners and converts it to fractions of an image's
 * natural size.
 */
using System;
using Tizen.NUI;

namespace PhotoCommonLCC
{
    public class ImageCutResult
    {
        public int imgsx, imgsy;
        public int imgex, imgey;

        public ImageCutResult(int sx,  int sy, int ex, int ey)
        {
            imgsx = sx;
            imgsy = sy;
            imgex = ex;
            imgey = ey;
        }

        /// <summary>
        /// Each coordinate is divided by the matching natural size: start 100,50 and end 900,550 in
        /// a 1000x1000 image give 0.1, 0.05, 0.9, 0.55. The third and fourth values are the end
        /// corner's fractions.
        /// </summary>
        public RelativeVector4 ChangeToRelativeVector4(float natW, float natH)
        {
            float sx = (float)imgsx / natW;
            float sy = (float)imgsy / natH;
            float ex = (float)imgex / natW;
            float ey = (float)imgey / natH;
            LOG.D.Invoke("ChangeToRelativeVector4 " + sx + " " + sy + " " + ex + " " + ey);
            return new RelativeVector4(sx, sy, ex, ey);
        }

        public bool IsValid()
        {
            // Only the all-zero rectangle is rejected; reversed or out-of-range corners still
            // count as valid.
            if (imgsx == 0 && imgsy == 0 && imgex == 0 && imgey == 0)
            {
                LOG.E.Invoke("invalid ImageCutResult");
                return false;
            }
            else
            {
                return true;
            }
        }

        public override string ToString()
        {
            return String.Format("sx:{0} sy:{1} ex:{2} ey:{3} ", imgsx, imgsy, imgex, imgey);
        }
    }
}

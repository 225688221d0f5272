/*
 * Sends camera commands to a connected phone and blocks until a reply fills the shared result
 * fields. Each request clears rgb and xyY, sends its message, then polls every 100 ms until both
 * are set by OnReceiveTakePicture, which converts the received RGB into xyY and a correlated color
 * temperature.
 */
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Helpers;
using EzcalApp.Models;
using EzcalApp.Service.MSF;

namespace EzcalApp.Controls
{
    internal class MobileCameraControl : Singleton<MobileCameraControl>
    {
        public RGB rgb;
        public XYY xyY;
        public double cct;

        public MobileCameraControl()
        {
            FSLogger.Error("create");
        }

        /// <summary>
        /// Must run before each send so that values left from an earlier reply cannot end the wait
        /// at once.
        /// </summary>
        private void ClearRetData()
        {
            rgb = null;
            xyY = null;
        }

        public void SetExposure(int type, int exposure)
        {
            FSLogger.Error("SetExposure");
            int count = 10;
            ClearRetData();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setCameraExposure", ""));

            // With count starting at 10, the loop sleeps for count 10 down to 0, eleven times or
            // about 1.1 s, before giving up.
            while (rgb == null || xyY == null)
            {
                if (count < 0)
                {
                    FSLogger.Error("Timeout!!! Fail to SetExposure");
                    return;
                }

                Thread.Sleep(100);
                count--;
            }
        }

        public TakePictureRet TakePicture()
        {
            FSLogger.Error("TakePicture");
            TakePictureRet ret = new TakePictureRet();
            // Thirty gives 31 sleeps, about 3.1 s; on timeout the default-constructed result is
            // returned.
            int count = 30;
            ClearRetData();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("takePicture", ""));

            while (rgb == null || xyY == null)
            {
                if (count < 0)
                {
                    FSLogger.Error("Timeout!!! Fail TakePicture");
                    break;
                }

                Thread.Sleep(100);
                count--;
            }

            if (rgb == null || xyY == null)
                return ret;

            ret = new TakePictureRet(rgb, xyY, cct);
            ret.Dump();
            return ret;
        }

        public void OnReceiveTakePicture(RGB rgb)
        {
            double[] xyz = new double[3];
            double[] xyY = new double[3];

            // RGB is taken to XYZ with calibration gains, then XYZ to xyY; its x and y feed the
            // CCT.
            ConvertHelper.RGBtoXYZ_WithWhiteAndGrayCalGain(CommonHelper.RgbToArray(rgb), out xyz);
            ConvertHelper.XYZToxyY(xyz, out xyY);

            this.rgb = rgb;
            this.xyY = CommonHelper.ArrayToXYY(xyY);
            this.cct = ColorMathHelper.CCT(xyY[0], xyY[1]);
        }
    }
}

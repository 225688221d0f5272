/*
 * Stores one set of calibration results: the OSD values, measured xyY, white targets, deltaE2000,
 * CCT difference and gamma. The values are private, so callers reach them only through paired get
 * and set methods. Array setters and getters work on clones, so the stored arrays never alias a
 * caller's array. resetData sets a baseline whose large error values mark it as not yet measured.
 */
namespace EzcalApp.Models
{
    internal class BestCalibrationInfo
    {
        /// <summary>
        /// The auto-properties carry no access modifier, so they are private and have no JSON
        /// attributes. They are reached only through the get and set methods below.
        /// </summary>
        int[] osdinfo { get; set; } = new int[3];

        double[] xyY { get; set; } = new double[3];

        double[] WhiteTarget { get; set; } = new double[3];

        double[] WhiteRefTarget { get; set; } = new double[3];

        double deltaE2000 { get; set; }

        double cctDiff { get; set; }

        double gamma { get; set; }

        public BestCalibrationInfo()
        {

        }

        /// <summary>
        /// Sets the error metrics to 10000.0, far above any real result, so the first measured
        /// result compares as better. It leaves WhiteTarget and WhiteRefTarget untouched.
        /// </summary>
        public void resetData()
        {
            osdinfo[0] = 0;
            osdinfo[1] = 0;
            osdinfo[2] = 0;
            xyY[0] = 0.313;
            xyY[1] = 0.329;
            xyY[2] = 150.0;
            deltaE2000 = 10000.0;
            cctDiff = 10000.0;
            gamma = 2.4;
        }
        /// <summary>
        /// The caller gets a clone, so changing it does not change the stored OSD values.
        /// </summary>
        public void getosdinfo(out int[] osdInfo)
        {
            osdInfo = new int[3];
            osdInfo = this.osdinfo.Clone() as int[];
        }
        /// <summary>
        /// Passing null throws NullReferenceException at Clone. A longer or shorter array is stored
        /// as given, and its length is not checked against 3.
        /// </summary>
        public void setosdinfo(int[] osdInfo)
        {
            this.osdinfo = osdInfo.Clone() as int[];
        }
        public void getxyY(out double[] xyY)
        {
            xyY = new double[3];
            xyY = this.xyY.Clone() as double[];
        }
        public void setxyY(double[] xyY)
        {
            this.xyY = xyY.Clone() as double[];
        }
        public void getWhiteTarget(out double[] WhiteTarget)
        {
            WhiteTarget = new double[3];
            WhiteTarget = this.WhiteTarget.Clone() as double[];
        }
        public void setWhiteTarget(double[] WhiteTarget)
        {
            this.WhiteTarget = WhiteTarget.Clone() as double[];
        }
        /// <summary>
        /// Like the other array getters, this hands back a copy made with Clone.
        /// </summary>
        public void getWhiteRefTarget(out double[] WhiteRefTarget)
        {
            WhiteRefTarget = this.WhiteRefTarget.Clone() as double[];
        }
        public void setWhiteRefTarget(double[] WhiteRefTarget)
        {
            this.WhiteRefTarget = WhiteRefTarget.Clone() as double[];
        }

        public void getdetaE2000(out double deltaE2000)
        {
            deltaE2000 = this.deltaE2000;
        }
        public void setdetaE2000(double deltaE2000)
        {
            this.deltaE2000 = deltaE2000;
        }
        public void getCTDiff(out double cctDiff)
        {
            cctDiff = this.cctDiff;
        }
        public void setCTDiff(double cctDiff)
        {
            this.cctDiff = cctDiff;
        }
        public void getgamma(out double gamma)
        {
            gamma = this.gamma;
        }
        public void setgamma(double gamma)
        {
            this.gamma = gamma;
        }
    }
}

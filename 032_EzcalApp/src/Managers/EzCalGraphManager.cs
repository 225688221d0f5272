/*
 * Holds one graph object for each chart in three phases and turns them into JSON strings for each
 * calibration step. The phases are initial axis setup, live updates and final results. The
 * constructor creates every graph with its name key. Initialize fills the init and result-axis
 * graphs from ServerJsonDataControl data and the user's gamma setting. The public update and
 * result properties are written elsewhere between serializations. The three Get methods then
 * choose which graphs go into each envelope. Initialize should run before GetInitGraphJSON or
 * GetResultGraphJSON, or those strings carry whatever values the constructors left.
 */
using EzcalApp.Controls;
using EzcalApp.Models;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Managers
{
    /// <summary>
    /// A singleton, so every caller reads and writes the same graph objects; a value set on an
    /// update property shows up in the next GetUpdateGraphJSON call.
    /// </summary>
    internal class EzCalGraphManager : Singleton<EzCalGraphManager>
    {
        /* initialize */
        public GraphMinMaxTarget initLumi { get; set; }
        public GraphAXIS_XY iniWB { get; set; }
        public GraphMinMaxTarget iniRGB { get; set; }
        public GraphMinMax iniRGB_T { get; set; }
        public GraphMinMax iniRGB_B { get; set; }
        public GraphImgId iniGamutDetail { get; set; }

        /* update */
        public GraphLuminance updateLumi { get; set; }
        public GraphXY updateWBGraph { get; set; }
        public GraphRGB updateRGBGraph { get; set; }
        public GraphColorCoord updateInfo { get; set; }
        public GraphRGB updateRGB_T { get; set; }
        public GraphRGB updateRGB_B { get; set; }
        public GraphXY updateGamut { get; set; }
        public GraphImgId_XY updateGamutDetail { get; set; }

        /* result */
        public GraphAXIS_Target resultIniGamma { get; set; }
        public GraphAXIS resultIniRGB { get; set; }
        public GraphAXIS resultIniDeltaE { get; set; }
        public GraphAXIS resultIniAVG { get; set; }
        public GraphXY resultValGamma { get; set; }
        public GraphRGB resultValRGB { get; set; }
        public GraphXY resultValDeltaE { get; set; }
        public GraphXY resultValColorAccuracy { get; set; }
        public GraphXY resultValAVG { get; set; }


        /// <summary>
        /// The string passed to each graph is its name in the JSON. The init and update objects of
        /// one chart share a name, e.g. "luminance" for both initLumi and updateLumi, and "gamma"
        /// for both resultIniGamma and resultValGamma.
        /// </summary>
        public EzCalGraphManager()
        {
            FSLogger.Error("EzCalGraphManager created");

            initLumi = new GraphMinMaxTarget("luminance");
            iniWB = new GraphAXIS_XY("wbGraph");
            iniRGB = new GraphMinMaxTarget("rgbGraph");
            iniRGB_T = new GraphMinMax("rgbT");
            iniRGB_B = new GraphMinMax("rgbB");
            iniGamutDetail = new GraphImgId("gamutdetail");

            updateLumi = new GraphLuminance("luminance");
            updateWBGraph = new GraphXY("wbGraph");
            updateRGBGraph = new GraphRGB("rgbGraph");
            updateInfo = new GraphColorCoord("information");
            updateRGB_T = new GraphRGB("rgbT");
            updateRGB_B = new GraphRGB("rgbB");
            updateGamut = new GraphXY("gamut");
            updateGamutDetail = new GraphImgId_XY("gamutdetail");

            resultIniGamma = new GraphAXIS_Target("gamma");
            resultIniRGB = new GraphAXIS("rgb");
            resultIniDeltaE = new GraphAXIS("deltaE");
            resultIniAVG = new GraphAXIS("avg");
            
            resultValGamma = new GraphXY("gamma");
            resultValRGB = new GraphRGB("rgb");
            resultValDeltaE = new GraphXY("deltaE");
            resultValColorAccuracy = new GraphXY("coloraccuracy");
            resultValAVG = new GraphXY("avg");
        }

        public void Initialize()
        {
            ServerJsonDataControl dataControl = ServerJsonDataControl.GetInstance();

            
            // Every graph field is a string, so server numbers are stored with ToString and the
            // receiver gets text, not numbers.
            initLumi.value.min = dataControl.LuminanceGraphInfo.min.ToString();
            initLumi.value.max = dataControl.LuminanceGraphInfo.max.ToString();
            initLumi.value.interval = dataControl.LuminanceGraphInfo.interval.ToString();
            initLumi.value.target = dataControl.LuminanceGraphInfo.target.ToString();

            string gammaString = "2.4";
            GammaGraphInfo gammaInfo;
            // Any gamma setting that contains "1886" selects target "2.4" and the BT1886 table;
            // every other value selects "2.2" and the 2.2 table. The chosen gammaInfo drives the
            // WB axes, the WB points and the RGB ranges. gammaString becomes the target of both
            // iniRGB and resultIniGamma.
            if (UserSetting.GetInstance().gamma.Contains("1886"))
            {
                gammaString = "2.4";
                gammaInfo = dataControl.SDR_Gamma_BT1886;
            }
            else
            {
                gammaString = "2.2";
                gammaInfo = dataControl.SDR_Gamma_22;
            }

            iniWB.value.x_axis.min_wb = gammaInfo.WBGraph.AxisX.Min.ToString();
            iniWB.value.x_axis.max_wb = gammaInfo.WBGraph.AxisX.Max.ToString();
            iniWB.value.x_axis.interval_wb = gammaInfo.WBGraph.AxisX.Interval.ToString();
            iniWB.value.y_axis.min_wb = gammaInfo.WBGraph.AxisY.Min.ToString();
            iniWB.value.y_axis.max_wb = gammaInfo.WBGraph.AxisY.Max.ToString();
            iniWB.value.y_axis.interval_wb = gammaInfo.WBGraph.AxisY.Interval.ToString();
            // Copies exactly 11 points, indices 0 through 10. GetRange(i, 1)[0] is element i, so
            // WBGraph.XYs needs at least 11 entries or GetRange throws. iniWB.value.xy also needs
            // 11 slots.
            for (int i = 0; i <= 10; i++)
            {
                iniWB.value.xy[i].x = gammaInfo.WBGraph.XYs.GetRange(i, 1)[0].X.ToString();
                iniWB.value.xy[i].y = gammaInfo.WBGraph.XYs.GetRange(i, 1)[0].Y.ToString();
            }

            
            iniRGB.value.min = gammaInfo.RgbGraph.Min.ToString();
            iniRGB.value.max = gammaInfo.RgbGraph.Max.ToString();
            iniRGB.value.interval = gammaInfo.RgbGraph.Interval.ToString();
            iniRGB.value.target = gammaString;

            iniRGB_T.value.min = dataControl.RGBGraphInfo.RgbT.Min.ToString();
            iniRGB_T.value.max = dataControl.RGBGraphInfo.RgbT.Max.ToString();
            iniRGB_T.value.interval = dataControl.RGBGraphInfo.RgbT.Interval.ToString();

            iniRGB_B.value.min = dataControl.RGBGraphInfo.RgbB.Min.ToString();
            iniRGB_B.value.max = dataControl.RGBGraphInfo.RgbB.Max.ToString();
            iniRGB_B.value.interval = dataControl.RGBGraphInfo.RgbB.Interval.ToString();

            // The gamma result axes are fixed: x runs 1..10 in steps of 1 and y runs 2.0..2.8.
            // Only the y interval comes from the server data.
            resultIniGamma.value.x_axis.min = "1";
            resultIniGamma.value.x_axis.max = "10";
            resultIniGamma.value.x_axis.interval = "1";
            resultIniGamma.value.y_axis.min = "2.0";
            resultIniGamma.value.y_axis.max = "2.8";
            resultIniGamma.value.y_axis.interval = dataControl.SdrResultInfo.Gamma.Interval.ToString();
            resultIniGamma.value.y_axis.target = gammaString;

            resultIniRGB.value.x_axis.min = "1";
            resultIniRGB.value.x_axis.max = "10";
            resultIniRGB.value.x_axis.interval = "1";
            resultIniRGB.value.y_axis.min = dataControl.SdrResultInfo.RGB.Min.ToString();
            resultIniRGB.value.y_axis.max = dataControl.SdrResultInfo.RGB.Max.ToString();
            resultIniRGB.value.y_axis.interval = dataControl.SdrResultInfo.RGB.Interval.ToString();

            // DeltaE and average x axes start at 0, unlike gamma and RGB which start at 1. The
            // average axis stops at 6 instead of 10.
            resultIniDeltaE.value.x_axis.min = "0";
            resultIniDeltaE.value.x_axis.max = "10";
            resultIniDeltaE.value.x_axis.interval = "1";
            resultIniDeltaE.value.y_axis.min = dataControl.SdrResultInfo.DeltaE.Min.ToString();
            resultIniDeltaE.value.y_axis.max = dataControl.SdrResultInfo.DeltaE.Max.ToString();
            resultIniDeltaE.value.y_axis.interval = dataControl.SdrResultInfo.DeltaE.Interval.ToString();

            resultIniAVG.value.x_axis.min = "0";
            resultIniAVG.value.x_axis.max = "6";
            resultIniAVG.value.x_axis.interval = "1";
            resultIniAVG.value.y_axis.min = dataControl.SdrResultInfo.Avg.Min.ToString();
            resultIniAVG.value.y_axis.max = dataControl.SdrResultInfo.Avg.Max.ToString();
            resultIniAVG.value.y_axis.interval = dataControl.SdrResultInfo.Avg.Interval.ToString();

            FSLogger.Error("[Initialize] RESULT Done");
        }

        /// <summary>
        /// Builds an init envelope tagged with the step. CALBCAM sends the luminance axes. WB sends
        /// the WB and RGB graphs. RGB sends the top and bottom RGB ranges plus gamut detail. Any
        /// other step serializes an envelope with no graphs.
        /// </summary>
        public string GetInitGraphJSON(eStep step)
        {
            EzcalGraphInit temp = new EzcalGraphInit(step); 
            
            switch (step)
            {
                case eStep.CALBCAM:
                    temp.addGraph(initLumi.Serialize());
                    break;
                case eStep.WB:
                    temp.addGraph(iniWB.Serialize());
                    temp.addGraph(iniRGB.Serialize());
                    break;
                case eStep.RGB:
                    temp.addGraph(iniRGB_T.Serialize());
                    temp.addGraph(iniRGB_B.Serialize());
                    temp.addGraph(iniGamutDetail.Serialize());
                    break;
                default:
                    break;
            }

            return temp.Serialize();
        }

        /// <summary>
        /// Same step mapping as GetInitGraphJSON but with the update graphs. WB also adds the
        /// colour-coordinate information graph, and RGB adds the gamut points. Other steps yield an
        /// empty envelope.
        /// </summary>
        public string GetUpdateGraphJSON(eStep step)
        {
            EzcalGraphUpdate temp = new EzcalGraphUpdate(step);

            switch (step)
            {
                case eStep.CALBCAM:
                    temp.addGraph(updateLumi.Serialize());
                    break;
                case eStep.WB:
                    
                    temp.addGraph(updateWBGraph.Serialize());
                    temp.addGraph(updateRGBGraph.Serialize());
                    temp.addGraph(updateInfo.Serialize());
                    break;
                case eStep.RGB:
                    
                    temp.addGraph(updateRGB_T.Serialize());
                    temp.addGraph(updateRGB_B.Serialize());
                    temp.addGraph(updateGamut.Serialize());
                    temp.addGraph(updateGamutDetail.Serialize());
                    break;
                default:
                    break;
            }

            return temp.Serialize();
        }

        /// <summary>
        /// The SDR init set and SDR result set are always added. The HDR sets are added only when
        /// isHDR is true, and they serialize the very same objects. HDR entries therefore differ
        /// from SDR only in the flag passed to GraphDynamicRange.
        /// </summary>
        public string GetResultGraphJSON(bool isHDR)
        {
            EzcalGraphResult temp = new EzcalGraphResult(isHDR);
            
            
            GraphDynamicRange initSetSDR = new GraphDynamicRange(false);
            initSetSDR.AddGraph(resultIniGamma.Serialize());
            initSetSDR.AddGraph(resultIniRGB.Serialize());
            initSetSDR.AddGraph(resultIniDeltaE.Serialize());
            initSetSDR.AddGraph(resultIniAVG.Serialize());
            temp.AddInitValue(initSetSDR);

            
            GraphDynamicRange resultSDR = new GraphDynamicRange(false);
            resultSDR.AddGraph(resultValGamma.Serialize());
            resultSDR.AddGraph(resultValRGB.Serialize());
            resultSDR.AddGraph(resultValDeltaE.Serialize());
            // Colour accuracy takes the points last set on the gamut update graph. The assignment
            // happens before both SDR and HDR serialization, so both sets carry those points.
            resultValColorAccuracy.value.xy = updateGamut.value.xy;
            resultSDR.AddGraph(resultValColorAccuracy.Serialize());
            resultSDR.AddGraph(resultValAVG.Serialize());
            temp.AddResultValue(resultSDR);

            
            if (isHDR)
            {
                GraphDynamicRange initSetHDR = new GraphDynamicRange(true);
                initSetHDR.AddGraph(resultIniGamma.Serialize());
                initSetHDR.AddGraph(resultIniRGB.Serialize());
                initSetHDR.AddGraph(resultIniDeltaE.Serialize());
                initSetHDR.AddGraph(resultIniAVG.Serialize());
                temp.AddInitValue(initSetHDR);

                GraphDynamicRange resultHDR = new GraphDynamicRange(true);
                resultHDR.AddGraph(resultValGamma.Serialize());
                resultHDR.AddGraph(resultValRGB.Serialize());
                resultHDR.AddGraph(resultValDeltaE.Serialize());
                resultHDR.AddGraph(resultValColorAccuracy.Serialize());
                resultHDR.AddGraph(resultValAVG.Serialize());
                temp.AddResultValue(resultHDR);
            }

            return temp.Serialize();
        }
    }
}

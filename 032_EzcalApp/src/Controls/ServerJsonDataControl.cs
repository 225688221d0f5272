using EzcalApp.Configs;
using static EzcalApp.Configs.Enums;
using EzcalApp.Helpers;
using EzcalApp.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Controls
{
    /// <summary>
    /// The public properties are written only by GenerateServerJsonData and read through the
    /// singleton instance, so each call replaces what earlier calls stored.
    /// </summary>
    class ServerJsonDataControl : Singleton<ServerJsonDataControl>
    {
        /// <summary>
        /// Taken as-is from the deserialized settings, so it is null when the payload has no
        /// ColorTemperatureTarget.
        /// </summary>
        public ColorTemperatureTarget[] ColorTemperatureTargets { get; set; }
        public LuminanceGraphInfo LuminanceGraphInfo { get; set; }

        public GammaGraphInfo SDR_Gamma_22 { get; set; }

        public GammaGraphInfo SDR_Gamma_BT1886 { get; set; }

        public GammaGraphInfo HDR_SMPTE_STD { get; set; }

        public GammaGraphInfo HDR_Max_ToneMap { get; set; }


        public RGBGraphInfo RGBGraphInfo { get; set; }


        public ResultInfo SdrResultInfo { get; set; }


        public ResultInfo HdrResultInfo { get; set; }

        /// <summary>
        /// If the payload cannot be read, every property keeps the value from the previous call.
        /// This includes a missing calSettings member: the indexer yields null and ToString throws
        /// inside the try. After that, each section is parsed and stored on its own; a section that
        /// fails to parse becomes null without affecting the rest.
        /// </summary>
        public void GenerateServerJsonData(dynamic value)
        {
			FSLogger.Error("GenerateServerJsonData");
			CalSettings calSettings = null;
            ResultInfo[] results;
			try
			{
				JObject valueJson = new JObject(value);
				calSettings = JsonConvert.DeserializeObject<CalSettings>(valueJson["calSettings"].ToString());
			}
			catch (Exception e)
			{
				FSLogger.Exception(
						new Exception(
								string.Format("fail to parse SetServerJson. {0}", e)));
				return;
			}

			// DeserializeObject can succeed and still return null, for example when calSettings
			// holds the JSON literal null.
			if (calSettings == null)
			{
				FSLogger.Error("calSettings is null. skip GenerateServerJsonData");
				return;
			}

			FSLogger.Error("========================================================================================");
			FSLogger.Error("[ServerJsonData][CAL_SETTINGS] versionInfo: " + calSettings.versionInfo + ", author: " + calSettings.author);
			FSLogger.Error("========================================================================================");

			ColorTemperatureTargets = calSettings.ColorTemperatureTarget;
			// If ColorTemperatureTarget is missing from the payload, the property is null and
			// nothing is logged for it.
			foreach (var item in ColorTemperatureTargets ?? new ColorTemperatureTarget[0])
			{
				item?.Dump("[ServerJsonData][CAL_SETTINGS]");
			}

			FSLogger.Error("========================================================================================");

            // The luminance graph comes from the CALBCAM section; only its first luminance item is
            // used.
            LuminanceGraphInfo = ParseGammaLuminanceGraphInfo(calSettings.CALBCAM);
            LuminanceGraphInfo?.Dump("[ServerJsonData][CAL_SETTINGS]");

			FSLogger.Error("========================================================================================");

			// The four gamma curves share one parser and are assigned before any are logged. A
			// failure in one leaves only that property null.
			SDR_Gamma_22 = ParseGammaGraphInfo(calSettings.WB_SDR_Gamma_22);
            SDR_Gamma_BT1886 = ParseGammaGraphInfo(calSettings.WB_SDR_Gamma_BT1886);
            HDR_SMPTE_STD = ParseGammaGraphInfo(calSettings.HDR_SMPTE_STD);
            HDR_Max_ToneMap = ParseGammaGraphInfo(calSettings.HDR_Max_ToneMap);

            SDR_Gamma_22?.Dump("[ServerJsonData][CAL_SETTINGS][SDR_Gamma_22]");

			FSLogger.Error("========================================================================================");

			SDR_Gamma_BT1886?.Dump("[ServerJsonData][CAL_SETTINGS][SDR_Gamma_BT1886]");

			FSLogger.Error("========================================================================================");

			HDR_SMPTE_STD?.Dump("[ServerJsonData][CAL_SETTINGS][HDR_SMPTE_STD]");

			FSLogger.Error("========================================================================================");

			HDR_Max_ToneMap?.Dump("[ServerJsonData][CAL_SETTINGS][HDR_Max_ToneMap]");

			FSLogger.Error("========================================================================================");

			RGBGraphInfo = ParseRGBGraphInfo(calSettings.RGB);
            RGBGraphInfo?.Dump("[ServerJsonData][CAL_SETTINGS]");

			FSLogger.Error("========================================================================================");

			// When RESULT is missing or fails to parse, results is null. SdrResultInfo and
			// HdrResultInfo then keep whatever an earlier call stored, unlike the other
			// properties, which are overwritten with null.
			results = ParseResultInfo(calSettings.RESULT);
            if (results != null)
            {
                // ParseResultInfo always returns exactly two entries when non-null: index 0 is SDR
                // and index 1 is HDR.
                SdrResultInfo = results[0];
                HdrResultInfo = results[1];

                SdrResultInfo?.Dump("[ServerJsonData][RESULT_SDR]");

				FSLogger.Error("========================================================================================");

				HdrResultInfo?.Dump("[ServerJsonData][RESULT_HDR]");

				FSLogger.Error("========================================================================================");
			}
        }

        /// <summary>
        /// Returns on the first item whose graphType equals the luminance enum name; later items
        /// are ignored. Only Min and Interval are carried over, and the other two constructor
        /// arguments are fixed at zero. If no item matches, or the section is not enumerable, the
        /// result is null.
        /// </summary>
        private LuminanceGraphInfo ParseGammaLuminanceGraphInfo(dynamic LuminanceGraphObj)
        {
            if (LuminanceGraphObj == null)
            {
                return null;
            }

            try
            {
                // The cast sits inside the try, so a section that is a single object rather than a
                // list is logged and yields null.
                foreach (dynamic graphItem in (IEnumerable)LuminanceGraphObj)
                {
                    if (graphItem.graphType == GRAPH_TYPE.luminance.ToString())
                    {
                        // Serializing the dynamic item and deserializing it again converts it into
                        // the typed GraphCALBCAMObj so its fields can be read statically.
                        GraphCALBCAMObj item = JsonConvert.DeserializeObject<GraphCALBCAMObj>(JsonConvert.SerializeObject(graphItem));
						return new LuminanceGraphInfo(CommonHelper.ToDouble(item.Value.Min), 0, CommonHelper.ToDouble(item.Value.Interval), 0);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(
                        new Exception(
                                string.Format("fail to parse CALBCAM. {0}", e)));
                return null;
            }
            return null;
        }

        /// <summary>
        /// Scans every item. A wbGraph item supplies the white-balance curve, and an rgbGraph item
        /// supplies the gamma interval. If a type repeats, the last item wins. If neither type
        /// appears, the result is a GammaGraphInfo built from default-constructed parts, not null.
        /// </summary>
        private GammaGraphInfo ParseGammaGraphInfo(dynamic gammaGraphObj)
        {
            if (gammaGraphObj == null)
            {
                return null;
            }

            try
            {
                WBGraph WBGraph = new WBGraph();
                MinMaxInterval gammaInterval = new MinMaxInterval();

                foreach (dynamic graphItem in (IEnumerable)gammaGraphObj)
                {
                    if (graphItem.graphType == GRAPH_TYPE.wbGraph.ToString())
                    {
                        GraphWBObj wbGraph = JsonConvert.DeserializeObject<GraphWBObj>(JsonConvert.SerializeObject(graphItem));

                        MinMaxInterval xInfo = new MinMaxInterval(
                            CommonHelper.ToDouble(wbGraph.Value.AxisX.Min),
                            CommonHelper.ToDouble(wbGraph.Value.AxisX.Max),
                            CommonHelper.ToDouble(wbGraph.Value.AxisX.Interval));

                        // Only the Y-axis minimum is read; its max and interval are fixed at zero.
                        MinMaxInterval yInfo = new MinMaxInterval(CommonHelper.ToDouble(wbGraph.Value.AxisY.Min), 0, 0);

                        List<XY> xys = new List<XY>();
                        // Points keep their payload order. For example, XYs of
                        // (0,0),(50,22),(100,100) become three XY entries in that sequence.
                        foreach (GraphXYObj xy in wbGraph.Value.XYs)
                        {
                            xys.Add(new XY(CommonHelper.ToDouble(xy.X), CommonHelper.ToDouble(xy.Y)));
                        }
                        WBGraph = new WBGraph(xInfo, yInfo, xys);
                    }
                    else if (graphItem.graphType == GRAPH_TYPE.rgbGraph.ToString())
                    {
                        GraphRGBObj gamaGraph = JsonConvert.DeserializeObject<GraphRGBObj>(JsonConvert.SerializeObject(graphItem));
                        gammaInterval = new MinMaxInterval(CommonHelper.ToDouble(gamaGraph.Value.Min), CommonHelper.ToDouble(gamaGraph.Value.Max), CommonHelper.ToDouble(gamaGraph.Value.Interval));
                    }
                }

                return new GammaGraphInfo(WBGraph, gammaInterval);
            }
            catch (Exception e)
            {
                FSLogger.Exception(
                        new Exception(
                                string.Format("fail to parse GammaGraphObj. {0}", e)));
                return null;
            }
        }

        /// <summary>
        /// The defaults are created before the loop so that any item type missing from the section
        /// still yields a usable RGBGraphInfo instead of null.
        /// </summary>
        private RGBGraphInfo ParseRGBGraphInfo(dynamic RgbGraphObj)
        {
            if (RgbGraphObj == null)
            {
                return null;
            }

            MinMaxInterval RInterval = new MinMaxInterval();
            MinMaxInterval GInterval = new MinMaxInterval();
            ImgIdInfo imgIdInfo = new ImgIdInfo();
            try
            {
                foreach (dynamic graphItem in (IEnumerable)RgbGraphObj)
                {
                    // rgbT fills RInterval, rgbB fills GInterval and gamutdetail fills the image
                    // id. Items with any other graphType are skipped.
                    if (graphItem.graphType == GRAPH_TYPE.rgbT.ToString())
                    {
                        GraphRGBObj item = JsonConvert.DeserializeObject<GraphRGBObj>(JsonConvert.SerializeObject(graphItem));
                        RInterval = new MinMaxInterval(CommonHelper.ToDouble(item.Value.Min), CommonHelper.ToDouble(item.Value.Max), CommonHelper.ToDouble(item.Value.Interval));
                    }
                    else if (graphItem.graphType == GRAPH_TYPE.rgbB.ToString())
                    {
                        GraphRGBObj item = JsonConvert.DeserializeObject<GraphRGBObj>(JsonConvert.SerializeObject(graphItem));
                        GInterval = new MinMaxInterval(CommonHelper.ToDouble(item.Value.Min), CommonHelper.ToDouble(item.Value.Max), CommonHelper.ToDouble(item.Value.Interval));
                    }
                    else if (graphItem.graphType == GRAPH_TYPE.gamutdetail.ToString())
                    {
                        ImgIdInfoObj item = JsonConvert.DeserializeObject<ImgIdInfoObj>(JsonConvert.SerializeObject(graphItem));
                        imgIdInfo = new ImgIdInfo(item.Value.ImgId);
                    }
                }

                return new RGBGraphInfo(RInterval, GInterval, imgIdInfo);
            }
            catch (Exception e)
            {
                FSLogger.Exception(
                        new Exception(
                                string.Format("fail to parse RGB. {0}", e)));
                return null;
            }
        }

        /// <summary>
        /// Sorts result items into SDR and HDR slots by graphType and then by dynamicRange. gamma
        /// goes to the gamma slot, rgb to the white-balance slot, deltaE to the RGB slot and avg to
        /// the SDR colour-temperature slot. Slots with no matching item keep their
        /// default-constructed values.
        /// </summary>
        private ResultInfo[] ParseResultInfo(dynamic resultObj)
        {
            if (resultObj == null)
            {
                return null;
            }

            MinMaxIntervalTarget SDRGammaInfo = new MinMaxIntervalTarget();
            MinMaxInterval SDRWhiteBalanceInfo = new MinMaxInterval();
            MinMaxInterval SDRRGBInfo = new MinMaxInterval();
            MinMaxInterval SDRColorTempInfo = new MinMaxInterval();


            MinMaxIntervalTarget HDRGammaInfo = new MinMaxIntervalTarget();
            MinMaxInterval HDRWhiteBalanceInfo = new MinMaxInterval();
            MinMaxInterval HDRRGBInfo = new MinMaxInterval();

            try
            {
                foreach (dynamic graphItem in (IEnumerable)resultObj)
                {
                    if (graphItem.graphType == GRAPH_TYPE.gamma.ToString())
                    {
                        GammaResultObj item = JsonConvert.DeserializeObject<GammaResultObj>(JsonConvert.SerializeObject(graphItem));
                        // Only the interval is taken from a gamma result; min, max and target are
                        // passed as zero.
                        MinMaxIntervalTarget graph = new MinMaxIntervalTarget(0, 0, CommonHelper.ToDouble(item.Value.Interval), 0);
                        // dynamicRange must be exactly "sdr" or "hdr"; an item with any other
                        // value is parsed and then discarded.
                        if (graphItem.dynamicRange == "sdr")
                        {
                            SDRGammaInfo = graph;
                        }
                        else if (graphItem.dynamicRange == "hdr")
                        {
                            HDRGammaInfo = graph;
                        }
                    }
                    else if (graphItem.graphType == GRAPH_TYPE.rgb.ToString())
                    {
                        CommonResultObj item = JsonConvert.DeserializeObject<CommonResultObj>(JsonConvert.SerializeObject(graphItem));
                        MinMaxInterval graph = new MinMaxInterval(CommonHelper.ToDouble(item.Value.Min), CommonHelper.ToDouble(item.Value.Max), CommonHelper.ToDouble(item.Value.Interval));
                        if (graphItem.dynamicRange == "sdr")
                        {
                            SDRWhiteBalanceInfo = graph;
                        }
                        else if (graphItem.dynamicRange == "hdr")
                        {
                            HDRWhiteBalanceInfo = graph;
                        }
                    }
                    else if (graphItem.graphType == GRAPH_TYPE.deltaE.ToString())
                    {
                        CommonResultObj item = JsonConvert.DeserializeObject<CommonResultObj>(JsonConvert.SerializeObject(graphItem));
                        MinMaxInterval graph = new MinMaxInterval(CommonHelper.ToDouble(item.Value.Min), CommonHelper.ToDouble(item.Value.Max), CommonHelper.ToDouble(item.Value.Interval));
                        if (graphItem.dynamicRange == "sdr")
                        {
                            SDRRGBInfo = graph;
                        }
                        else if (graphItem.dynamicRange == "hdr")
                        {
                            HDRRGBInfo = graph;
                        }
                    }
                    else if (graphItem.graphType == GRAPH_TYPE.avg.ToString())
                    {
                        // avg is stored as SDR colour temperature whatever its dynamicRange,
                        // because the HDR result has no colour-temperature slot.
                        CommonResultObj item = JsonConvert.DeserializeObject<CommonResultObj>(JsonConvert.SerializeObject(graphItem));
                        SDRColorTempInfo = new MinMaxInterval(CommonHelper.ToDouble(item.Value.Min), CommonHelper.ToDouble(item.Value.Max), CommonHelper.ToDouble(item.Value.Interval));
                    }
                }

                // The entry order here is relied on by GenerateServerJsonData, which reads index 0
                // as SDR and index 1 as HDR. The HDR entry's colour-temperature argument is always
                // null.
                return new ResultInfo[2]
                    {
                    new ResultInfo(SDRGammaInfo, SDRWhiteBalanceInfo, SDRRGBInfo, SDRColorTempInfo),
                    new ResultInfo(HDRGammaInfo, HDRWhiteBalanceInfo, HDRRGBInfo, null)
                    };
            }
            catch (Exception e)
            {
                FSLogger.Exception(
                        new Exception(
                                string.Format("fail to parse RESULT. {0}", e)));
                return null;
            }
        }
    }
}

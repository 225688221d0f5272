/*
 * Defines the JSON payload models for the calibration flow, all serialized with Newtonsoft.Json.
 * The parsing constructors take any object, serialize it, deserialize the text into a temporary
 * instance of the same type and copy its fields, logging failures instead of throwing. The custom
 * preset types nest optional SDR and HDR parts, with fixed-size arrays that are filled by index.
 * The graph types pair a step name with a JArray of entries that each carry a graphType and a
 * value; EzcalGraphUpdate finds and replaces entries by graphType, and EzcalGraphResult keeps SDR
 * in slot 0 and HDR in slot 1. Every class has a Serialize method that returns compact JSON, and
 * the Dump methods log fields through FSLogger.Error.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.Common; // FSLogger
using EzcalApp.Helpers;
using static EzcalApp.Configs.Enums;

namespace EzcalApp.Models
{
    /// <summary>
    /// Every member is a public field with an explicit JsonProperty name, so the JSON keys match
    /// the field names exactly. Rgb starts as an empty instance while White_xy starts null, which
    /// is why Dump guards only White_xy.
    /// </summary>
    public class TargetMathParam
    {
        // RGB
        [JsonProperty("Rgb")]
        public RGB Rgb = new RGB();

        // White xy
        [JsonProperty("White_xy")]
        public XY White_xy = null;

        // White Temp K
        [JsonProperty("WhiteTemperature")]
        public int WhiteTemperature = 0;

        // White Luminance
        [JsonProperty("WhiteLuminance")]
        public Double WhiteLuminance = 0;

        // Gamma
        [JsonProperty("Gamma")]
        public Double Gamma = 0;

        // Max Rgb
        [JsonProperty("RgbMax")]
        public int RgbMax = 0;

        // ColorSpace
        [JsonProperty("ColorSpace")]
        public COLOR_SPACE_TYPE ColorSpace;

        // isHdr
        [JsonProperty("IsHDR")]
        public bool IsHDR = false;

        /// <summary>
        /// Leaves every field at its initializer: Rgb empty, White_xy null, the numbers zero and
        /// IsHDR false.
        /// </summary>
        public TargetMathParam() { }

        /// <summary>
        /// Builds the instance from any object whose JSON form uses these keys, such as a JObject.
        /// Failures never escape the constructor; they are logged, and the instance keeps whatever
        /// values were set up to that point.
        /// </summary>
        public TargetMathParam(object obj)
        {
            try
            {
                // Serializing obj and then deserializing the text maps any source with matching
                // property names onto this type. Keys that are absent keep the initializer values
                // of the temporary instance.
                TargetMathParam temp = JsonConvert.DeserializeObject<TargetMathParam>(JsonConvert.SerializeObject(obj));

                // A missing Rgb is treated like a missing payload: nothing is copied, so the
                // result equals a default-constructed instance.
                if (temp == null || temp.Rgb == null)
                {
                   FSLogger.Exception(new Exception($"Fail to Deserialize TargetMathParam. config is null"));

                    return;
                }
                // Rgb
                Rgb = new RGB(temp.Rgb.R, temp.Rgb.G, temp.Rgb.B);

                // White xy
                if (temp.White_xy != null)
                {
                    // White_xy is copied only when the source has it, so a payload without
                    // White_xy leaves the field null and Dump skips it.
                    this.White_xy = new XY(temp.White_xy.X, temp.White_xy.Y);
                }

                // White
                this.WhiteTemperature = temp.WhiteTemperature;
                this.WhiteLuminance = temp.WhiteLuminance;

                // Gamma
                this.Gamma = temp.Gamma;

                // RGB Max
                this.RgbMax = temp.RgbMax;

                // Color Space
                this.ColorSpace = temp.ColorSpace;

                // isHdr
                this.IsHDR = temp.IsHDR;
            }
            catch (Exception err)
            {
                // Exceptions from the round trip, such as a JSON value that does not convert to a
                // field's type, are logged. Fields assigned before the throw keep their copied
                // values, and the rest keep their defaults.
                FSLogger.Exception(new Exception($"Fail to Deserialize TargetMathParam. err: {err}"));
            }
        }

        /// <summary>
        /// Logs each field at error level except IsHDR. Rgb is dereferenced without a guard, so it
        /// must not have been set to null.
        /// </summary>
        public void Dump()
        {
            Rgb.Dump("[TargetMathParam]");
            White_xy?.Dump("[TargetMathParam]");
            FSLogger.Error($"[TargetMathParam] WhiteTemperature: {WhiteTemperature}");
            FSLogger.Error($"[TargetMathParam] WhiteLuminance: {WhiteLuminance}");
            FSLogger.Error($"[TargetMathParam] Gamma: {Gamma}");
            FSLogger.Error($"[TargetMathParam] RgbMax: {RgbMax}");
            FSLogger.Error($"[TargetMathParam] ColorSpace: {ColorSpace}");
        }

        /// <summary>
        /// Returns compact single-line JSON keyed by the JsonProperty names, including IsHDR.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Holds a maximum Y, three optional MinMaxInterval ranges, and a point count and gamma that
    /// default to 32 and 2.2.
    /// </summary>
    public class WbInitGraphParam
    {
        [JsonProperty("maxY")]
        public Double maxY = 0;
        [JsonProperty("wbX")]
        public MinMaxInterval wbX = null;
        [JsonProperty("wbY")]
        public MinMaxInterval wbY = null;
        [JsonProperty("rgb")]
        public MinMaxInterval rgb = null;
        /// <summary>
        /// This default survives parsing when the source omits numOfPoint, because the temporary
        /// instance starts from this initializer.
        /// </summary>
        [JsonProperty("numOfPoint")]
        public int numOfPoint = 32;
        /// <summary>
        /// The same applies to gamma: a payload without it yields 2.2.
        /// </summary>
        [JsonProperty("gamma")]
        public Double gamma = 2.2;

        public WbInitGraphParam() { }

        /// <summary>
        /// Uses the same round-trip parse as TargetMathParam, but only a null payload aborts, and
        /// missing ranges simply stay null. Example: obj = {"maxY": 100} gives maxY 100, numOfPoint
        /// 32, gamma 2.2, and null wbX, wbY and rgb.
        /// </summary>
        public WbInitGraphParam(object obj)
        {
            try
            {
                WbInitGraphParam temp = JsonConvert.DeserializeObject<WbInitGraphParam>(JsonConvert.SerializeObject(obj));

                if (temp == null)
                {
                    FSLogger.Exception(new Exception($"Fail to Deserialize WbInitGraphParam. config is null"));
                    return;
                }

                this.numOfPoint = temp.numOfPoint;
                this.gamma = temp.gamma;
                this.maxY = temp.maxY;

                // wbX
                if (temp.wbX != null)
                {
                    // Each range is rebuilt from its Min, Max and Interval into a new
                    // MinMaxInterval, so this instance holds its own range objects rather than the
                    // temporary's.
                    this.wbX = new MinMaxInterval(temp.wbX.Min, temp.wbX.Max, temp.wbX.Interval);
                }
                // wbY
                if (temp.wbY != null)
                {
                    this.wbY = new MinMaxInterval(temp.wbY.Min, temp.wbY.Max, temp.wbY.Interval);
                }

                // rgb
                if (temp.rgb != null)
                {
                    this.rgb = new MinMaxInterval(temp.rgb.Min, temp.rgb.Max, temp.rgb.Interval);
                }
            }
            catch (Exception err)
            {
                // Any exception is logged, and the values assigned before it stay in place.
                FSLogger.Exception(new Exception($"Fail to Deserialize WbInitGraphParam. err: {err}"));
            }
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

    }

    /// <summary>
    /// Stores a model code, a preset name and a preset type, plus optional measured and created
    /// blocks that are each split into SDR and HDR parts. The two strings default to "unknown".
    /// </summary>
    class CustomData
    {
        [JsonProperty("modelCode")]
        public string modelCode = "unknown";

        [JsonProperty("presetName")]
        public string presetName = "unknown";

        [JsonProperty("presetType")]
        public CUSTOM_PRESET_TYPE presetType = CUSTOM_PRESET_TYPE.CREATE;

        [JsonProperty("measureData")]
        public CustomMeasureData measureData = null;

        [JsonProperty("createData")]
        public CustomCreateData createData = null;


        public CustomData()
        {}
        /// <summary>
        /// Parses from any JSON-shaped object. Unlike TargetMathParam, it keeps the measureData and
        /// createData instances that the deserializer built instead of rebuilding them field by
        /// field.
        /// </summary>
        public CustomData(object obj)
        {
            try
            {
                CustomData temp = JsonConvert.DeserializeObject<CustomData>(JsonConvert.SerializeObject(obj));
                // The null-coalescing covers both a null temp (for example JSON null input) and
                // explicit null keys in the payload, so either case yields "unknown". A key that
                // is missing already keeps "unknown" from the initializer.
                this.modelCode = temp?.modelCode ?? "unknown";
                this.presetName = temp?.presetName ?? "unknown";
                // presetType is a non-nullable enum, so the ?? 0 fallback applies only when temp
                // itself is null; it then yields the enum member whose value is 0.
                this.presetType = temp?.presetType ?? 0;
                this.measureData = temp?.measureData ?? null;
                this.createData = temp?.createData ?? null;
            }
            catch (Exception err)
            {
                // The exception can only come from the JSON round trip, which runs before any
                // assignment, so on failure every field keeps its initializer value.
                FSLogger.Error($"Fail to Parse CustomData. err: {err}");
            }
        }

        /// <summary>
        /// Replaces the whole measured block, SDR and HDR together. Passing null clears it, and
        /// Dump then skips it.
        /// </summary>
        public void SetMeasureData(CustomMeasureData _measureData)
        {
            this.measureData = _measureData;
        }

        /// <summary>
        /// Logs the names and the type, then the created and measured blocks when they are present.
        /// </summary>
        public void Dump()
        {
            FSLogger.Error("[CustomData] modelCode: " + modelCode);
            FSLogger.Error("[CustomData] presetName: " + presetName);
            FSLogger.Error($"[CustomData] presetType: {presetType}");

            createData?.Dump();
            measureData?.Dump();
        }


        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Produces the same content as Serialize but indented across multiple lines.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }

    /// <summary>
    /// sdrInfo and hdrInfo are independent, and either one may be null.
    /// </summary>
    class CustomMeasureData
    {
        [JsonProperty("sdrInfo")]
        public CustomMeasureDataInfo sdrInfo = null;

        [JsonProperty("hdrInfo")]
        public CustomMeasureDataInfo hdrInfo = null;

        public CustomMeasureData() { }

        /// <summary>
        /// The "SDR" and "HDR" prefixes tag each block in the log.
        /// </summary>
        public void Dump()
        {
            sdrInfo?.Dump("SDR");
            hdrInfo?.Dump("HDR");
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Holds one dynamic range's measured data. The fixed-length arrays are filled by index: 10
    /// white xyY readings with matching ratios, 6 color-space readings, 20 WhiteBalance20P entries
    /// and 6 RGB values.
    /// </summary>
    class CustomMeasureDataInfo
    {
        [JsonProperty("pictureMode")]
        public string pictureMode;

        [JsonProperty("sharpness")]
        public int sharpness;

        [JsonProperty("colorTemperature")]
        public int colorTemperature;

        [JsonProperty("backlight")]
        public int backlight;

        [JsonProperty("gamma")]
        public string gamma;

        [JsonProperty("localDimming")]
        public string localDimming;

        [JsonProperty("dicomMode")]
        public int dicomMode;

        [JsonProperty("xyY_2p")]
        public XYY xyY_2p;

        [JsonProperty("xyY_20p")]
        public XYY[] xyY_20p;

        [JsonProperty("ratio_20p")]
        public Double[] ratio_20p;

        [JsonProperty("xyY_colorspace")]
        public XYY[] xyY_colorspace;

        [JsonProperty("wb2p")]
        public WhiteBalance2P wb2p;

        [JsonProperty("wb20p")]
        public WhiteBalance20P[] wb20p;

        [JsonProperty("colorRGB")]
        public RGB[] colorRGB;

        /// <summary>
        /// Allocates every array at its fixed size so the Set methods can write by index.
        /// pictureMode, gamma and localDimming start null, and the integers start at 0.
        /// </summary>
        public CustomMeasureDataInfo()
        {
            this.xyY_2p = new XYY();
            this.xyY_20p = new XYY[10];
            this.ratio_20p = new Double[10];
            this.xyY_colorspace = new XYY[6];
            this.wb2p = new WhiteBalance2P();
            this.wb20p = new WhiteBalance20P[20];
            this.colorRGB = new RGB[6];
        }

        /// <summary>
        /// Stores wb2p, wb20p and colorRGB as passed, so the caller's arrays are shared and their
        /// lengths are not checked. The xyY and ratio arrays are allocated here at the same sizes
        /// as in the default constructor.
        /// </summary>
        public CustomMeasureDataInfo(string _pictureMode, int _sharpness, int _colorTemperature, int _backlight, string _gamma, string _localDimming, int _dicomMode, WhiteBalance2P _wb2p, WhiteBalance20P[] _wb20p, RGB[] _colorRGB)
        {
            this.pictureMode = _pictureMode;
            this.sharpness = _sharpness;
            this.colorTemperature = _colorTemperature;
            this.backlight = _backlight;
            this.gamma = _gamma;
            this.localDimming = _localDimming;
            this.dicomMode = _dicomMode;
            this.wb2p = _wb2p;
            this.wb20p = _wb20p;
            this.colorRGB = _colorRGB;
            this.xyY_2p = new XYY();
            this.xyY_20p = new XYY[10];
            this.ratio_20p = new Double[10];
            this.xyY_colorspace = new XYY[6];
        }


        /// <summary>
        /// index must be 0 to 9, the length of both arrays, or the first write throws
        /// IndexOutOfRangeException and nothing is stored. Dump labels index 0 as ire 100 and index
        /// 9 as ire 10.
        /// </summary>
        public void SetCustomDataWhiteXYY(int index, XYY xyY, Double ratio)
        {
            this.xyY_20p[index] = xyY;
            this.ratio_20p[index] = ratio;
        }

        /// <summary>
        /// index must be 0 to 5 because xyY_colorspace has six slots.
        /// </summary>
        public void SetCustomDataColorXYY(int index, XYY xyY)
        {
            this.xyY_colorspace[index] = xyY;
        }

        /// <summary>
        /// Any exception raised while logging is caught and only its message is logged, so the
        /// lines after the failing one are skipped.
        /// </summary>
        public void Dump(string prefix = "")
        {
            try
            {
                FSLogger.Error($"[CustomMeasureData][" + prefix + "] pictureMode: " + pictureMode);
                FSLogger.Error($"[CustomMeasureData][{prefix}] sharpness: {sharpness}");
                FSLogger.Error($"[CustomMeasureData][{prefix}] colorTemperature: {colorTemperature}");
                FSLogger.Error($"[CustomMeasureData][{prefix}] backlight: {backlight}");
                FSLogger.Error($"[CustomMeasureData][" + prefix + "] gamma: " + gamma);
                FSLogger.Error($"[CustomMeasureData][" + prefix + "] localDimming: " + localDimming);
                FSLogger.Error($"[CustomMeasureData][{prefix}] dicomMode: {dicomMode}");
                FSLogger.Error($"[CustomMeasureData][{prefix}][xyY_2p] x: {CommonHelper.Pad(xyY_2p.x, 4)}, y: {CommonHelper.Pad(xyY_2p.y, 4)}, Y: {CommonHelper.Pad(xyY_2p.Y, 4)}");

                // The label counts down from the index: (10 - index) * 10 gives 100 for index 0,
                // 50 for index 5 and 10 for index 9.
                foreach ((var xyY, int index) in xyY_20p.Select((value, index) => (value, index)))
                {
                    FSLogger.Error($"[CustomMeasureData][xyY_20p][ire: {(10 - index) * 10}] x: {CommonHelper.Pad(xyY.x, 4)}, y: {CommonHelper.Pad(xyY.y, 4)}, Y: {CommonHelper.Pad(xyY.Y, 4)}");
                }

                // The ratios use the same labels, so ratio_20p[i] lines up with xyY_20p[i] in the
                // log.
                foreach ((var ratio, int index) in ratio_20p.Select((value, index) => (value, index)))
                {
                    FSLogger.Error($"[CustomMeasureData][ratio_20p][ire: {(10 - index) * 10}] ratio: {CommonHelper.Pad(ratio, 4)}");
                }

                // Color-space entries are labeled by their raw index, 0 to 5.
                foreach ((var xyY, int index) in xyY_colorspace.Select((value, index) => (value, index)))
                {
                    FSLogger.Error($"[CustomMeasureData][xyY_colorspace][index: {index}] x: {CommonHelper.Pad(xyY.x, 4)}, y: {CommonHelper.Pad(xyY.y, 4)}, Y: {CommonHelper.Pad(xyY.Y, 4)}");
                }

                wb2p.Dump();
                foreach (var item in colorRGB)
                {
                    // RGB.Dump receives a null prefix here.
                    item.Dump(null);
                }

                foreach (var item in wb20p)
                {
                    item.Dump();
                }
            }
            catch (Exception err)
            {
                FSLogger.Error($"Dump err: " + err.Message);
            }
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }



    /// <summary>
    /// Splits the created settings the same way CustomMeasureData splits the measured ones, into
    /// optional SDR and HDR parts.
    /// </summary>
    class CustomCreateData
    {
        [JsonProperty("sdrInfo")]
        public CustomCreateDataInfo sdrInfo = null;

        [JsonProperty("hdrInfo")]
        public CustomCreateDataInfo hdrInfo = null;

        public CustomCreateData()
        { }

        public void Dump()
        {
            sdrInfo?.Dump("SDR");
            hdrInfo?.Dump("HDR");
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Holds color temperature, luminance and sharpness as integers, and gamma and colorSpace as
    /// free-form strings.
    /// </summary>
    class CustomCreateDataInfo
    {
        [JsonProperty("colorTemperature")]
        public int colorTemperature;

        [JsonProperty("luminance")]
        public int luminance;

        [JsonProperty("gamma")]
        public string gamma;

        [JsonProperty("colorSpace")]
        public string colorSpace;

        [JsonProperty("sharpness")]
        public int sharpness;

        public CustomCreateDataInfo()
        {}

        /// <summary>
        /// prefix names the dynamic range in each log line.
        /// </summary>
        public void Dump(string prefix = "")
        {
            FSLogger.Error($"[CustomCreateDataInfo][{prefix}] colorTemperature: {colorTemperature}");
            FSLogger.Error($"[CustomCreateDataInfo][{prefix}] luminance: {luminance}");
            FSLogger.Error($"[CustomCreateDataInfo][" + prefix + "] gamma: " + gamma);
            FSLogger.Error($"[CustomCreateDataInfo][" + prefix + "] colorSpace: " + colorSpace);
            FSLogger.Error($"[CustomCreateDataInfo][{prefix}] sharpness: {sharpness}");
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Carries a step name as text and a JArray of initial graphs.
    /// </summary>
    class EzcalGraphInit
    {
        [JsonProperty("step")]
        public string step { get; set; }

        [JsonProperty("initValue")]
        public Newtonsoft.Json.Linq.JArray initValue { get; set; }

        public EzcalGraphInit()
        {
            this.step = "";
            this.initValue = new Newtonsoft.Json.Linq.JArray();
        }

        /// <summary>
        /// eStep.ToString() stores the member's name, not its numeric value.
        /// </summary>
        public EzcalGraphInit(eStep step)
        {
            this.step = step.ToString();
            this.initValue = new Newtonsoft.Json.Linq.JArray();
        }

        /// <summary>
        /// Adding a string puts a JSON string value into the array, so a graph already serialized
        /// to JSON is emitted as an escaped string inside initValue rather than as a nested object.
        /// </summary>
        public void addGraph(string obj)
        {
            this.initValue.Add(obj);
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Holds result graphs for one step and supports looking up and replacing entries by graphType.
    /// </summary>
    class EzcalGraphUpdate
    {
        [JsonProperty("step")]
        public string step { get; set; }

        [JsonProperty("resultValue")]
        public Newtonsoft.Json.Linq.JArray resultValue { get; set; }

        public EzcalGraphUpdate(eStep step)
        {
            this.step = step.ToString();
            this.resultValue = new Newtonsoft.Json.Linq.JArray();
        }

        public void addGraph(string obj)
        {
            this.resultValue.Add(obj);
        }

        /// <summary>
        /// Returns the first entry whose graphType equals the enum name, or null when none matches.
        /// The loop's cast requires every entry to be a JObject, and each entry is round-tripped
        /// into a GraphDynamic only to read graphType.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject getValueObj(eGraphType graphType)
        {
            foreach (Newtonsoft.Json.Linq.JObject item in resultValue)
            {
                GraphDynamic gd = JsonConvert.DeserializeObject<GraphDynamic>(JsonConvert.SerializeObject(item));
                if (gd?.graphType == graphType.ToString())
                {
                    return item;
                }
            }

            return null;

        }

        /// <summary>
        /// Replaces the first entry whose graphType matches with graph parsed as a JObject and
        /// returns true. graph must be JSON object text. When nothing matches, it returns false and
        /// does not append anything.
        /// </summary>
        public bool setValueObj(eGraphType graphType, string graph)
        {
            for (var i = 0; i < resultValue.Count; i++)
            {
                GraphDynamic gd = JsonConvert.DeserializeObject<GraphDynamic>(JsonConvert.SerializeObject(resultValue[i]));

                if (gd?.graphType == graphType.ToString())
                {
                    resultValue[i] = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(graph);
                    return true;
                }
            }

            return false;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }


    /// <summary>
    /// step is always "RESULT", and each array has one slot per dynamic range.
    /// </summary>
    class EzcalGraphResult
    {
        [JsonProperty("step")]
        public string step{ get; set; }

        [JsonProperty("initValue")]
        public GraphDynamicRange[] initValue{ get; set; }

        [JsonProperty("resultValue")]
        public GraphDynamicRange[] resultValue{ get; set; }

        public EzcalGraphResult(bool isHDR)
        {
            this.step = "RESULT";

            // HDR results get two slots (index 0 for SDR, index 1 for HDR), and SDR results get
            // one. Slots that are never filled serialize as null.
            if (isHDR)
            {
                this.initValue = new GraphDynamicRange[2];
                this.resultValue = new GraphDynamicRange[2];
            }
            else
            {
                this.initValue = new GraphDynamicRange[1];
                this.resultValue = new GraphDynamicRange[1];
            }
        }

        /// <summary>
        /// The slot is chosen by an exact, case-sensitive match on "hdr", and any other value goes
        /// to slot 0. dynamicRange must be non-null for the Equals call. In a result built with
        /// isHDR false the array has one slot, so an hdr graph throws IndexOutOfRangeException. A
        /// later graph for the same range overwrites the earlier one.
        /// </summary>
        public void AddInitValue(GraphDynamicRange graph)
        {
            if (graph.dynamicRange.Equals("hdr"))
            {
                this.initValue[1] = graph;
            }
            else
            {
                this.initValue[0] = graph;
            }
        }

        /// <summary>
        /// Applies the same slot rule as AddInitValue, but to resultValue.
        /// </summary>
        public void AddResultValue(GraphDynamicRange graph)
        {
            if (graph.dynamicRange.Equals("hdr"))
            {
                this.resultValue[1] = graph;
            }
            else
            {
                this.resultValue[0] = graph;
            }
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Pairs a graphType name with an untyped value. EzcalGraphUpdate deserializes entries into
    /// this type only to read graphType.
    /// </summary>
    class GraphDynamic
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public object value { get; set; }

        public GraphDynamic(string graphType, object value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// dynamicRange is set to "hdr" or "sdr", the strings EzcalGraphResult checks when choosing a
    /// slot.
    /// </summary>
    class GraphDynamicRange
    {
        [JsonProperty("dynamicRange")]
        public string dynamicRange { get; set; }

        [JsonProperty("graph")]
        public Newtonsoft.Json.Linq.JArray graph { get; set; }

        public GraphDynamicRange(bool isHDR)
        {
            if (isHDR)
            {
                this.dynamicRange = "hdr";
            }
            else
            {
                this.dynamicRange = "sdr";
            }

            this.graph = new Newtonsoft.Json.Linq.JArray();
        }

        /// <summary>
        /// Like EzcalGraphInit.addGraph, this adds the text as a JSON string value.
        /// </summary>
        public void AddGraph(string obj)
        {
            this.graph.Add(obj);
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// The Graph classes from here on all serialize as graphType plus value, the shape GraphDynamic
    /// reads, so a parsed entry can be matched by EzcalGraphUpdate.
    /// </summary>
    class GraphMinMax
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeMinMax value { get; set; }

        /// <summary>
        /// The value defaults to three "0" strings.
        /// </summary>
        public GraphMinMax(string graphType)
        {
            this.graphType = graphType;
            this.value = new ValTypeMinMax("0", "0", "0");
        }

        public GraphMinMax(string graphType, ValTypeMinMax value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    class GraphMinMaxTarget
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeMinMaxTarget value { get; set; }

        /// <summary>
        /// The value defaults to four "0" strings.
        /// </summary>
        public GraphMinMaxTarget(string graphType)
        {
            this.graphType = graphType;
            this.value = new ValTypeMinMaxTarget("0", "0", "0", "0");
        }

        public GraphMinMaxTarget(string graphType, ValTypeMinMaxTarget value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    class GraphLuminance
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeLumi value { get; set; }

        /// <summary>
        /// The value defaults to a single "0" string.
        /// </summary>
        public GraphLuminance(string graphType)
        {
            this.graphType = graphType;
            this.value = new ValTypeLumi("0");
        }

        public GraphLuminance(string graphType, ValTypeLumi value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    class GraphAXIS_XY
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeAXIS_XY value { get; set; }

        /// <summary>
        /// A value is created only for "wbGraph". Any other type leaves value null, which
        /// serializes as null.
        /// </summary>
        public GraphAXIS_XY(string graphType)
        {
            this.graphType = graphType;
            if (graphType == "wbGraph")
            {
                this.value = new ValTypeAXIS_XY(11);
            }
        }
        public GraphAXIS_XY(string graphType, ValTypeAXIS_XY value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    class GraphAXIS_Target
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeAXIS_XY2 value { get; set; }

        /// <summary>
        /// The value is always created here, unlike in GraphAXIS_XY.
        /// </summary>
        public GraphAXIS_Target(string graphType)
        {
            this.graphType = graphType;
            this.value = new ValTypeAXIS_XY2();
        }
        public GraphAXIS_Target(string graphType, ValTypeAXIS_XY2 value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    class GraphAXIS
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeAXIS_XY1 value { get; set; }

        /// <summary>
        /// The value is always created, whatever the graphType.
        /// </summary>
        public GraphAXIS(string graphType)
        {
            this.graphType = graphType;
            this.value = new ValTypeAXIS_XY1();
        }

        public GraphAXIS(string graphType, ValTypeAXIS_XY1 value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}

/*
 * Builds JSON payloads for two kinds of graph: a white-balance graph with x and y axis ranges plus
 * a list of points, and an RGB graph with a single min/max/interval range. Constructors turn each
 * number into a string with the invariant culture, so the JSON always uses a dot as the decimal
 * separator whatever the device locale. Serialize writes a whole group through Newtonsoft's
 * JsonConvert, with graphType going out next to the value. Dump walks down the nesting and logs
 * every part through FSLogger.Error.
 */
using System.Globalization;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    public class WBGraphInitWBGroup
    {
        /// <summary>
        /// Defaults to "wbGraph" and is serialized with the value, which marks this payload apart
        /// from the "rgbGraph" group.
        /// </summary>
        [JsonProperty("graphType")]
        public string graphType = "wbGraph";
        [JsonProperty("value")]
        public GraphValueWBInitXYCurveData value;

        public void Dump(string prefix = null)
        {
            // value must be assigned before Dump is called, because a null value throws
            // NullReferenceException here.
            value.Dump("[" + graphType + "][WBGraphInitWBGroup]");
        }

        public string Serialize()
        {
            // Output keys come from the JsonProperty names, giving a shape like
            // {"graphType":"wbGraph","value":{"x_axis":...,"y_axis":...,"xy":[...]}}.
            string jsonString = JsonConvert.SerializeObject(this);
            return jsonString;
        }
    }

    /// <summary>
    /// Same shape as the white-balance group, but tagged "rgbGraph" and carrying one
    /// min/max/interval range instead of axes and points.
    /// </summary>
    class WBGraphInitRGBGroup
    {
        [JsonProperty("graphType")]
        public string graphType = "rgbGraph";
        [JsonProperty("value")]
        public GraphValueMinMaxInterval value;

        public void Dump(string prefix = null)
        {
            value.Dump("[" + graphType + "][WBGraphInitRGBGroup]");
        }

        public string Serialize()
        {
            string jsonString = JsonConvert.SerializeObject(this);
            return jsonString;
        }
    }

    public class GraphValueWBInitXYCurveData
    {
        [JsonProperty("x_axis")]
        public GraphWBMinMaxInterval x_axis;
        [JsonProperty("y_axis")]
        public GraphWBMinMaxInterval y_axis;
        [JsonProperty("xy")]
        public GraphCommonXY[] xy;

        public void Dump(string prefix = null)
        {
            // x_axis, y_axis and xy are dereferenced without checks, so all three must be
            // non-null; an empty xy array logs only the two axis lines.
            FSLogger.Error(prefix + " x_axis: " + this.x_axis.ToString());
            FSLogger.Error(prefix + " y_axis: " + this.y_axis.ToString());
            foreach (GraphCommonXY xyitem in this.xy)
                xyitem.Dump(prefix + "[xy] " + xy.ToString());
        }
    }

    public class GraphWBMinMaxInterval
    {
        [JsonProperty("min_wb")]
        public string min_wb;
        [JsonProperty("max_wb")]
        public string max_wb;
        [JsonProperty("interval_wb")]
        public string interval_wb;

        /// <summary>
        /// For example, (0.25, 1, 0.05) stores "0.25", "1" and "0.05", and a locale that writes
        /// decimals with a comma still produces "0.25".
        /// </summary>
        public GraphWBMinMaxInterval(double min, double max, double interval)
        {
            this.min_wb = min.ToString(CultureInfo.InvariantCulture);
            this.max_wb = max.ToString(CultureInfo.InvariantCulture);
            this.interval_wb = interval.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Supplies the axis lines that GraphValueWBInitXYCurveData.Dump logs.
        /// </summary>
        public override string ToString()
        {
            return "min_wb: " + min_wb
                   + ", max_wb: " + max_wb
                   + ", interval_wb: " + interval_wb;
        }

        public void Dump(string prefix = null)
        {
            FSLogger.Error(prefix + " min_wb: " + min_wb
                        + ", max_wb: " + max_wb
                        + ", interval_wb: " + interval_wb);
        }
    }

    public class GraphValueMinMaxInterval
    {
        [JsonProperty("min")]
        public string min;
        [JsonProperty("max")]
        public string max;
        [JsonProperty("interval")]
        public string interval;

        /// <summary>
        /// Formats its numbers the same way as GraphWBMinMaxInterval but serializes under the keys
        /// "min", "max" and "interval".
        /// </summary>
        public GraphValueMinMaxInterval(double min, double max, double interval)
        {
            this.min = min.ToString(CultureInfo.InvariantCulture);
            this.max = max.ToString(CultureInfo.InvariantCulture);
            this.interval = interval.ToString(CultureInfo.InvariantCulture);
        }

        public void Dump(string prefix = null)
        {
            FSLogger.Error(prefix + " min: " + this.min + ", max: " + this.max + ", interval: " + this.interval);
        }
    }

    public class GraphCommonXY
    {
        [JsonProperty("x")]
        public string x;
        [JsonProperty("y")]
        public string y;

        /// <summary>
        /// Only y is multiplied by convertRatio before formatting, and x is kept as given; x=2,
        /// y=0.5, convertRatio=100 stores x "2" and y "50".
        /// </summary>
        public GraphCommonXY(double x, double y, double convertRatio = 1)
        {
            this.x = x.ToString(CultureInfo.InvariantCulture);
            this.y = (y * convertRatio).ToString(CultureInfo.InvariantCulture);
        }

        public void Dump(string prefix = null)
        {
            FSLogger.Error(prefix + " x: " + this.x + ", y: " + this.y);
        }
    }
}

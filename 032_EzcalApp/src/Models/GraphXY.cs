/*
 * Builds JSON payloads for graphs: each Graph class pairs a graphType string with a value object,
 * and Serialize writes the pair as {"graphType":...,"value":...} under the JsonProperty names. The
 * single-argument constructors create a default value; for GraphXY and GraphRGB the graphType
 * string also fixes how many points the list holds. Callers then fill slots by index with setXY or
 * setRGB before serializing. The ValType classes hold only strings, so numbers travel as JSON
 * strings such as "-1" rather than numerals. The two-argument constructors store the given value
 * object itself, so later changes to it show up in the output.
 */
using Newtonsoft.Json;



namespace EzcalApp.Models
{
    class GraphXY
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeXYList value { get; set; }

        /// <summary>
        /// The point count follows graphType: wbGraph gives 11, avg, coloraccuracy and gamut give
        /// 7, and deltaE and gamma give 10, all starting at (-1, -1). Matching is exact and
        /// case-sensitive, and any other string leaves value null. setXY therefore only works after
        /// one of these names or after the two-argument constructor.
        /// </summary>
        public GraphXY(string graphType)
        {
            this.graphType = graphType;

            if (graphType == "wbGraph")
                this.value = new ValTypeXYList(11);
            else if (graphType == "avg" || graphType == "coloraccuracy" || graphType == "gamut")
                this.value = new ValTypeXYList(7);
            else if (graphType == "deltaE" || graphType == "gamma")
                this.value = new ValTypeXYList(10);
        }

        public GraphXY(string graphType, ValTypeXYList value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        /// <summary>
        /// Replaces the slot at idx with a new point. idx must lie in 0..length-1 of the list the
        /// constructor made, for example 0..9 for gamma, or the array access throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void setXY(int idx, string x, string y)
        {
            this.value.xy[idx] = new ValTypeXY(x, y);
        }

        public string Serialize()
        {
            string param = JsonConvert.SerializeObject(this);
            return param;
        }
    }

    class GraphRGB
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeRGBList value { get; set; }

        /// <summary>
        /// rgbT, rgbB and rgbGraph hold a single entry and rgb holds 11, each starting at (0, 0,
        /// 0); any other name leaves value null, in the same way as GraphXY.
        /// </summary>
        public GraphRGB(string graphType)
        {
            this.graphType = graphType;

            if (graphType == "rgbT" || graphType == "rgbB" || graphType == "rgbGraph")
                this.value = new ValTypeRGBList(1);
            else if (graphType == "rgb")
                this.value = new ValTypeRGBList(11);
        }

        public GraphRGB(string graphType, ValTypeRGBList value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        /// <summary>
        /// Same index rule as setXY: 0 is the only valid slot for the one-entry types, and 0..10
        /// for rgb.
        /// </summary>
        public void setRGB(int idx, string R, string G, string B)
        {
            this.value.rgb[idx] = new ValTypeRGB(R, G, B);
        }

        public string Serialize()
        {
            string param = JsonConvert.SerializeObject(this);
            return param;
        }
    }

    class GraphColorCoord
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeColorCoord value { get; set; }

        /// <summary>
        /// Starts with all five coordinate fields set to the string 0, so a freshly built object
        /// already has a value for every key.
        /// </summary>
        public GraphColorCoord(string graphType)
        {
            this.graphType = graphType;
            this.value = new ValTypeColorCoord("0", "0", "0", "0", "0");
        }

        public GraphColorCoord(string graphType, ValTypeColorCoord value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            string param = JsonConvert.SerializeObject(this);
            return param;
        }
    }

    class GraphImgId
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeImgId value { get; set; }

        public GraphImgId(string graphType)
        {
            this.graphType = graphType;
            this.value = new ValTypeImgId("");
        }

        public GraphImgId(string graphType, ValTypeImgId value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            string param = JsonConvert.SerializeObject(this);
            return param;
        }
    }

    class GraphImgId_XY
    {
        [JsonProperty("graphType")]
        public string graphType { get; set; }

        [JsonProperty("value")]
        public ValTypeImgId_XY value { get; set; }

        /// <summary>
        /// The default value holds one point at (0, 0), not the (-1, -1) used by ValTypeXYList.
        /// </summary>
        public GraphImgId_XY(string graphType)
        {
            this.graphType = graphType;
            this.value = new ValTypeImgId_XY();
        }

        public GraphImgId_XY(string graphType, ValTypeImgId_XY value)
        {
            this.graphType = graphType;
            this.value = value;
        }

        public string Serialize()
        {
            string param = JsonConvert.SerializeObject(this);
            return param;
        }
    }

    /// <summary>
    /// The parameterless constructor gives (0, 0), while the list classes below fill their slots
    /// with (-1, -1), so which default appears depends on how the point was created.
    /// </summary>
    class ValTypeXY
    {
        [JsonProperty("x")]
        public string x { get; set; }
        [JsonProperty("y")]
        public string y { get; set; }

        public ValTypeXY()
        {
            this.x = "0";
            this.y = "0";
        }

        public ValTypeXY(string x, string y)
        {
            this.x = x;
            this.y = y;
        }
    }

    class ValTypeXYList
    {
        [JsonProperty("xy")]
        public ValTypeXY[] xy { get; set; }

        /// <summary>
        /// Fills each slot with its own new (-1, -1) point, so no two slots share an object and
        /// changing one slot's x or y leaves the others alone. Size 0 gives an empty array, and a
        /// negative size throws when the array is created.
        /// </summary>
        public ValTypeXYList(int size)
        {
            xy = new ValTypeXY[size];

            for (int i = 0; i < size; i++)
            {
                xy[i] = new ValTypeXY("-1", "-1");
            }
        }

        /// <summary>
        /// Keeps the caller's array reference without copying, so edits to that array after
        /// construction appear in the serialized output.
        /// </summary>
        public ValTypeXYList(ValTypeXY[] xy)
        {
            this.xy = xy;
        }
    }

    class ValTypeRGB
    {
        [JsonProperty("R")]
        public string R { get; set; }
        [JsonProperty("G")]
        public string G { get; set; }
        [JsonProperty("B")]
        public string B { get; set; }

        /// <summary>
        /// Resets all three channels to the string 0; the constructor does not call it, so it only
        /// takes effect when called explicitly.
        /// </summary>
        public void initialize()
        {
            this.R = "0";
            this.G = "0";
            this.B = "0";
        }

        public ValTypeRGB(string R, string G, string B)
        {
            this.R = R;
            this.G = G;
            this.B = B;
        }
    }

    class ValTypeRGBList
    {
        [JsonProperty("rgb")]
        public ValTypeRGB[] rgb { get; set; }

        /// <summary>
        /// Same pattern as ValTypeXYList, but each slot starts at (0, 0, 0) instead of (-1, -1).
        /// </summary>
        public ValTypeRGBList(int size)
        {
            rgb = new ValTypeRGB[size];

            for (int i = 0; i < size; i++)
            {
                rgb[i] = new ValTypeRGB("0", "0", "0");
            }
        }

        public ValTypeRGBList(ValTypeRGB[] rgb)
        {
            this.rgb = rgb;
        }
    }

    /// <summary>
    /// Carries the same three values as ValTypeAXIS but writes them under the min_wb, max_wb and
    /// interval_wb keys, so the two classes are not interchangeable in the JSON.
    /// </summary>
    class ValTypeAXIS_WB
    {
        [JsonProperty("min_wb")]
        public string min_wb { get; set; }
        [JsonProperty("max_wb")]
        public string max_wb { get; set; }
        [JsonProperty("interval_wb")]
        public string interval_wb { get; set; }

        public ValTypeAXIS_WB(string min_wb, string max_wb, string interval_wb)
        {
            this.min_wb = min_wb;
            this.max_wb = max_wb;
            this.interval_wb = interval_wb;
        }
    }
    class ValTypeAXIS
    {
        [JsonProperty("min")]
        public string min { get; set; }
        [JsonProperty("max")]
        public string max { get; set; }
        [JsonProperty("interval")]
        public string interval { get; set; }

        public ValTypeAXIS(string min, string max, string interval)
        {
            this.min = min;
            this.max = max;
            this.interval = interval;
        }
    }

    class ValTypeAXIS_Target
    {
        [JsonProperty("min")]
        public string min { get; set; }
        [JsonProperty("max")]
        public string max { get; set; }
        [JsonProperty("target")]
        public string target { get; set; }
        [JsonProperty("interval")]
        public string interval { get; set; }

        /// <summary>
        /// The argument order here is min, max, target, interval, while ValTypeMinMaxTarget takes
        /// interval before target. Swapping one class for the other without reordering the
        /// arguments puts values under the wrong keys.
        /// </summary>
        public ValTypeAXIS_Target(string min, string max, string target, string interval)
        {
            this.min = min;
            this.max = max;
            this.target = target;
            this.interval = interval;
        }
    }

    class ValTypeColorCoord
    {
        [JsonProperty("CCT")]
        public string CCT { get; set; }
        [JsonProperty("x")]
        public string x { get; set; }
        [JsonProperty("y")]
        public string y { get; set; }
        [JsonProperty("Y")]
        public string Y { get; set; }
        [JsonProperty("dE")]
        public string dE { get; set; }

        public ValTypeColorCoord(string CCT, string x, string y, string Y, string dE)
        {
            this.CCT = CCT;
            this.x = x;
            this.y = y;
            this.Y = Y;
            this.dE = dE;
        }
    }

    /// <summary>
    /// Produces the same JSON shape as ValTypeAXIS: min, max and interval.
    /// </summary>
    class ValTypeMinMax
    {
        [JsonProperty("min")]
        public string min { get; set; }
        [JsonProperty("max")]
        public string max { get; set; }
        [JsonProperty("interval")]
        public string interval { get; set; }

        public ValTypeMinMax(string min, string max, string interval)
        {
            this.min = min;
            this.max = max;
            this.interval = interval;
        }
    }

    class ValTypeMinMaxTarget
    {
        [JsonProperty("min")]
        public string min { get; set; }

        [JsonProperty("max")]
        public string max { get; set; }
        /// <summary>
        /// The blank line between the attribute and the property does not matter; the attribute
        /// still applies to the next declaration.
        /// </summary>
        [JsonProperty("interval")]

        public string interval { get; set; }
        [JsonProperty("target")]

        public string target { get; set; }
        public ValTypeMinMaxTarget(string min, string max, string interval, string target)
        {
            this.min = min;
            this.max = max;
            this.interval = interval;
            this.target = target;
        }
    }

    class ValTypeImgId
    {
        [JsonProperty("imgId")]
        public string imgId { get; set; }

        public ValTypeImgId(string imgId)
        {
            this.imgId = imgId;
        }
    }

    class ValTypeImgId_XY
    {
        [JsonProperty("imgId")]
        public string imgId { get; set; }
        [JsonProperty("xy")]
        public ValTypeXY[] xy { get; set; }

        /// <summary>
        /// Both constructors build a one-element xy array. This one places a (0, 0) point in it,
        /// while the second stores the point passed in, which may be null.
        /// </summary>
        public ValTypeImgId_XY()
        {
            this.imgId = "";
            this.xy = new ValTypeXY[1];
            this.xy[0] = new ValTypeXY();
        }

        public ValTypeImgId_XY(string imgId, ValTypeXY xy)
        {
            this.imgId = imgId;
            this.xy = new ValTypeXY[1];
            this.xy[0] = xy;
        }
    }

    class ValTypeLumi
    {
        [JsonProperty("valueLumi")]
        public string valueLumi { get; set; }

        public ValTypeLumi(string valueLumi)
        {
            this.valueLumi = valueLumi;
        }
    }

    class ValTypeAXIS_XY
    {
        [JsonProperty("x_axis")]
        public ValTypeAXIS_WB x_axis { get; set; }

        [JsonProperty("y_axis")]
        public ValTypeAXIS_WB y_axis { get; set; }

        [JsonProperty("xy")]
        public ValTypeXY[] xy { get; set; }

        /// <summary>
        /// The axis limits all start as the string 0 and the points as (-1, -1), matching a
        /// ValTypeXYList of the given size.
        /// </summary>
        public ValTypeAXIS_XY(int size)
        {
            x_axis = new ValTypeAXIS_WB("0", "0", "0");
            y_axis = new ValTypeAXIS_WB("0", "0", "0");

            xy = new ValTypeXY[size];

            for (int i = 0; i < size; i++)
            {
                xy[i] = new ValTypeXY("-1", "-1");
            }
        }

        public ValTypeAXIS_XY(ValTypeAXIS_WB x_axis, ValTypeAXIS_WB y_axis, ValTypeXY[] xy)
        {
            this.x_axis = x_axis;
            this.y_axis = y_axis;
            this.xy = xy;
        }
    }

    class ValTypeAXIS_XY1
    {
        [JsonProperty("x_axis")]
        public ValTypeAXIS x_axis { get; set; }

        [JsonProperty("y_axis")]
        public ValTypeAXIS y_axis { get; set; }

        public ValTypeAXIS_XY1()
        {
            x_axis = new ValTypeAXIS("0", "0", "0");
            y_axis = new ValTypeAXIS("0", "0", "0");

        }

        public ValTypeAXIS_XY1(ValTypeAXIS x_axis, ValTypeAXIS y_axis)
        {
            this.x_axis = x_axis;
            this.y_axis = y_axis;
        }
    }

    /// <summary>
    /// Like ValTypeAXIS_XY1, but the y axis also carries a target value; both axes default to all
    /// zeros.
    /// </summary>
    class ValTypeAXIS_XY2
    {
        [JsonProperty("x_axis")]
        public ValTypeAXIS x_axis { get; set; }

        [JsonProperty("y_axis")]
        public ValTypeAXIS_Target y_axis { get; set; }

        public ValTypeAXIS_XY2()
        {
            x_axis = new ValTypeAXIS("0", "0", "0");
            y_axis = new ValTypeAXIS_Target("0", "0", "0", "0");
        }

        public ValTypeAXIS_XY2(ValTypeAXIS x_axis, ValTypeAXIS_Target y_axis)
        {
            this.x_axis = x_axis;
            this.y_axis = y_axis;
        }
    }

}

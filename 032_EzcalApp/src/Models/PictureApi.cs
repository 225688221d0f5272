/*
 * JSON wrappers that pair a graphType string with a typed value payload; two of them also carry a
 * dynamicRange string. They differ only in the payload class: GraphValueType1, GraphValueType2,
 * GraphValueType3 or ImgIdObj. Each uses auto-properties whose PascalCase names JsonProperty maps
 * to camelCase JSON keys.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    /// <summary>
    /// Uses GraphValueType1 as its payload, as GammaResultObj does.
    /// </summary>
    internal class GraphCALBCAMObj
    {
        [JsonProperty("graphType")]
        public string GraphType
        {
            get;
            set;
        }

        [JsonProperty("value")]
        public GraphValueType1 Value { 
            get;
            set;
        }
    }

    internal class GraphWBObj
    {
        [JsonProperty("graphType")]
        public string GraphType
        {
            get;
            set;
        }

        [JsonProperty("value")]
        public GraphValueType3 Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Uses GraphValueType2 as CommonResultObj does; the two differ only in CommonResultObj's extra
    /// dynamicRange.
    /// </summary>
    internal class GraphRGBObj
    {
        [JsonProperty("graphType")]
        public string GraphType
        {
            get;
            set;
        }

        [JsonProperty("value")]
        public GraphValueType2 Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Its payload is ImgIdObj, unlike the graph value types used by the other wrappers.
    /// </summary>
    internal class ImgIdInfoObj
    {
        [JsonProperty("graphType")]
        public string GraphType
        {
            get;
            set;
        }

        [JsonProperty("value")]
        public ImgIdObj Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Same shape as GraphCALBCAMObj, plus a dynamicRange key.
    /// </summary>
    internal class GammaResultObj
    {
        [JsonProperty("dynamicRange")]
        public string DynamicRange
        {
            get;
            set;
        }

        [JsonProperty("graphType")]
        public string GraphType
        {
            get;
            set;
        }

        [JsonProperty("value")]
        public GraphValueType1 Value
        {
            get;
            set;
        }
    }

    internal class CommonResultObj
    {
        [JsonProperty("dynamicRange")]
        public string DynamicRange
        {
            get;
            set;
        }

        [JsonProperty("graphType")]
        public string GraphType
        {
            get;
            set;
        }

        [JsonProperty("value")]
        public GraphValueType2 Value
        {
            get;
            set;
        }
    }
}

/*
 * Collects small value types for colour measurement: RGB triples, xyY and XYZ coordinates, an x, y
 * pair with a luminance, numeric ranges, an image id, progress and luminance figures. Most carry
 * Newtonsoft JSON keys, and each can log itself at error level. XYZ and xyL convert into each
 * other through x = X/(X+Y+Z) and y = Y/(X+Y+Z) and their inverse, with L carrying Y. RGB can also
 * be rebuilt from any object by round-tripping it through JSON.
 */
using System;
using Newtonsoft.Json;
using EzcalApp.Configs;
using Tizen.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using static EzcalApp.Configs.Enums;

namespace EzcalApp.Models
{
    /// <summary>
    /// Bundles one capture result. The parameterless constructor gives zeroed RGB and XYY
    /// instances, so Dump prints zeros. The other constructor stores its arguments as given, and
    /// the null-conditional calls in Dump skip a null rgb or xyY.
    /// </summary>
    public class TakePictureRet
    {
        public RGB rgb = new RGB();
        public XYY xyY = new XYY();
        public double cct;

        public TakePictureRet() { }

        public TakePictureRet(RGB rgb, XYY xyY, double cct)
        {
            this.rgb = rgb;
            this.xyY = xyY;
            this.cct = cct;
        }

        public void Dump()
        {
            this.rgb?.Dump();
            this.xyY?.Dump();
            FSLogger.Error($"CCT: {this.cct}");
        }
    }

    public class RGB
    {
        [JsonProperty("r")]
        public double R;
        [JsonProperty("g")]
        public double G;
        [JsonProperty("b")]
        public double B;

        public RGB() { }

        /// <summary>
        /// Copies R, G and B from any object whose JSON form has r, g and b keys, such as a
        /// dictionary with those keys; Newtonsoft also matches keys that differ only in case. A
        /// null argument serializes to "null", which deserializes to null and takes the logged
        /// branch. On that branch, or on any exception, the fields stay 0 and the constructor does
        /// not throw.
        /// </summary>
        public RGB(object obj)
        {
            try
            {
                RGB converted = JsonConvert.DeserializeObject<RGB>(JsonConvert.SerializeObject(obj));
                if (converted == null)
                {
                    FSLogger.Exception(new Exception("Fail to Deserialize RGB. rgb is null"));
                    return;
                }
                R = converted.R;
                G = converted.G;
                B = converted.B;
            }
            catch (Exception err)
            {
                FSLogger.Exception(new Exception($"Fail to Deserialize RGB. err: {err}"));
            }
        }

        public RGB(double r, double g, double b)
        {
            R = r;
            G = g;
            B = b;
        }

        public void Dump(string prefix = null)
        {
            FSLogger.Error(prefix + "[RGB][r: " + this.R.ToString() + ", g: " + this.G.ToString() + ", b: " + this.B.ToString() + "]");
        }

        public override string ToString() { return ("r: " + this.R.ToString() + ", g: " + this.G.ToString() + ", b: " + this.B.ToString() + "]"); }

    }

    public class XYY
    {
        [JsonProperty("x")]
        public double x;
        [JsonProperty("y")]
        public double y;
        [JsonProperty("Y")]
        public double Y;

        public XYY() { }

        public XYY(double x, double y, double Y)
        {
            this.x = x;
            this.y = y;
            this.Y = Y;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public void Dump(string prefix = null)
        {
            FSLogger.Error(prefix + (" x: " + this.x.ToString() + ", y: " + this.y.ToString() + ", Y: " + this.Y.ToString() + "]"));
        }

        public override string ToString() { return ("x: " + this.x.ToString() + ", y: " + this.y.ToString() + ", Y: " + this.Y.ToString() + "]"); }
    }

    public class XYZ
    {
        /// <summary>
        /// The keys are lowercase x, y and z, so a serialized XYZ reuses the x and y key names of
        /// XYY even though the values mean different things.
        /// </summary>
        [JsonProperty("x")]
        public double X;
        [JsonProperty("y")]
        public double Y;
        [JsonProperty("z")]
        public double Z;

        public XYZ() { }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public void Dump(string prefix = null)
        {
            FSLogger.Error($"{prefix}[XYZ] X: {X}, Y: {Y}, Z: {Z}]");
        }

        public override string ToString() { return ("x: " + this.X.ToString() + ", y: " + this.Y.ToString() + ", z: " + this.Z.ToString() + "]"); }

        /// <summary>
        /// Divides each component by the sum. For X 0.3, Y 0.4 and Z 0.3 the sum is 1.0, giving x
        /// 0.3, y 0.4 and L 0.4; L keeps the unscaled Y. If all three are 0, multi is infinity and
        /// x and y come out NaN.
        /// </summary>
        public xyL To_xYL()
        {
            double sum = 0;
            sum += X;
            sum += Y;
            sum += Z;
            double multi = 1.0 / sum;

            return new xyL(X * multi, Y * multi, Y);
        }
    }

    public class xyL
    {
        [JsonProperty("x")]
        public double x;
        [JsonProperty("y")]
        public double y;
        [JsonProperty("L")]
        public double L;
        /// <summary>
        /// There is no parameterless constructor; L is 0 unless it is passed.
        /// </summary>
        public xyL(double x, double y, double L = 0)
        {
            this.x = x;
            this.y = y;
            this.L = L;
        }

        public void Dump(string prefix = null)
        {
            FSLogger.Error($"{prefix}[xyL] x: {x}, y: {y}, L: {L}]");
        }

        /// <summary>
        /// Accepts only x in (0, 0.8), y in (0, 0.9) and a non-negative L. NaN fails every
        /// comparison, so the NaN result from an all-zero XYZ is rejected.
        /// </summary>
        public bool IsValid()
        {
            return (x > 0 && x < 0.8 && y > 0 && y < 0.9 && L >= 0);
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Inverse of To_xYL: Y = L, X = xL/y and Z = (1-x-y)L/y. For example, x 0.3, y 0.4 and L
        /// 0.4 give back X 0.3, Y 0.4 and Z 0.3. When y is 0 the divisions give infinities, or NaN
        /// when L is also 0.
        /// </summary>
        public XYZ To_XYZ()
        {
            double YValue = L;
            double XValue = x * YValue / y;
            double ZValue = (1 - x - y) * YValue / y;

            return new XYZ(XValue, YValue, ZValue);
        }
    }

    public class MinMaxInterval
    {
        [JsonProperty("min")]
        public double Min;
        [JsonProperty("max")]
        public double Max;
        [JsonProperty("interval")]
        public double Interval;

        public MinMaxInterval() { }

        public MinMaxInterval(double min, double max, double interval)
        {
            Min = min;
            Max = max;
            Interval = interval;
        }

        public void Dump(string prefix)
        {
            FSLogger.Error($"{prefix} Min: {Min}, Max: {Max}, Interval: {Interval}");
        }
    }

    /// <summary>
    /// Adds a Target to the range in MinMaxInterval. It has no JsonProperty keys, so any
    /// serialization uses the field names.
    /// </summary>
    public class MinMaxIntervalTarget
    {
        public double Min;
        public double Max;
        public double Interval;
        public double Target;
        public MinMaxIntervalTarget() { }

        public MinMaxIntervalTarget(double min, double max, double interval, double target)
        {
            Min = min;
            Max = max;
            Interval = interval;
            Target = target;
        }

        public void Dump(string prefix)
        {
            FSLogger.Error($"{prefix} Min: {Min}, Max: {Max}, Interval: {Interval}");
        }
    }

    /// <summary>
    /// There is no parameterless constructor, so both bounds must be given. Nothing checks that Min
    /// is at most Max.
    /// </summary>
    public class MinMax
    {
        public double Min;
        public double Max;
        public MinMax(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public void Dump(string prefix)
        {
            FSLogger.Error($"{prefix} Min: {Min}, Max: {Max}");
        }
    }

    public class ImgIdInfo
    {
        public string ImgId = "";

        public ImgIdInfo() { }
        public ImgIdInfo(string imgId)
        {
            ImgId = imgId;
        }

        public void Dump(string prefix)
        {
            FSLogger.Error(prefix + "[ImgIdInfo] ImgId: " + this.ImgId);
        }
    }

    public class XY
    {
        [JsonProperty("x")]
        public double X;
        [JsonProperty("y")]
        public double Y;

        public XY() { }

        public XY(double x, double y)
        {
            X = x;
            Y = y;
        }

        public void Dump(string prefix = null)
        {
            FSLogger.Error($"{prefix}[XY] x: {X}, y: {Y}");
        }

        public override string ToString() { return ("x: " + this.X.ToString() + ", y: " + this.Y.ToString()); }
    }

    public class ColorSpaceTarget
    {
        public MATRIX_TYPE Type = MATRIX_TYPE.COLORSPACE_RED;
        public XYY XYY = new XYY();
        /// <summary>
        /// Stores xyY as given and replaces the initial empty XYY, so passing null leaves XYY null.
        /// </summary>
        public ColorSpaceTarget(MATRIX_TYPE type, XYY xyY)
        {
            this.Type = type;
            this.XYY = xyY;
        }
    }

    public class Progress
    {
        [JsonProperty("progress")]
        public int progress;
        [JsonProperty("max")]
        public int max;

        public Progress() { }

        public Progress(int progress, int max)
        {
            this.progress = progress;
            this.max = max;
        }

        public void Dump()
        {
            FSLogger.Error($"[Progress] progress: {progress}, max: {max}");
        }

        /// <summary>
        /// Produces {"progress":n,"max":m}. Nothing checks that progress stays between 0 and max.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class FmsLuminacneInfo
    {
        [JsonProperty("lumiDefault")]
        public int lumiDefault;
        [JsonProperty("lumiMax")]
        public int lumiMax;

        public FmsLuminacneInfo() { }

        public FmsLuminacneInfo(int lumiDefault, int lumiMax)
        {
            this.lumiDefault = lumiDefault;
            this.lumiMax = lumiMax;
        }

        public void Dump()
        {
            FSLogger.Error($"[FmsLuminacneInfo] lumiDefault: {lumiDefault}, lumiMax: {lumiMax}");
        }

        /// <summary>
        /// Produces {"lumiDefault":d,"lumiMax":m} using the JsonProperty keys above.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}

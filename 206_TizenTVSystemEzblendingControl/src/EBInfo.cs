/*
 * Describes one device's blending setup and converts it to and from comma-separated text. The
 * setup is a device ID, four points, an image style, two sizes, two Location values and a blending
 * pixel and gain. ToString writes 18 fields in the order that the string and string[] constructors
 * read back, so a record with defined enum values survives a round trip. Merge joins several
 * records. Split reads them back once a leading current-device field has been placed in front of
 * them. WarpingPoints and EBGain write shorter field lists built from the points and the blending
 * values.
 */
using System;
using System.Text;
using System.Drawing;

namespace Tizen.TV.System.EzblendingControl
{
    /// <summary>
    /// Because this is a struct, every assignment or array read copies all of its fields. Changing
    /// an element after taking it from an EBInfo[] into a local does not change the array.
    /// </summary>
    public struct EBInfo
    {
        public int DeviceID;
        /// <summary>
        /// LT, RT, LB and RB hold four points. When they are not read from text they default to
        /// (0,0), (1919,0), (0,1079) and (1919,1079), the outermost pixel positions of a 1920 by
        /// 1080 frame.
        /// </summary>
        public PointF LT;
        public PointF RT;
        public PointF LB;
        public PointF RB;
        public ImageStyle ImageStyle;
        /// <summary>
        /// When the text gives fewer than 18 fields, EBViewingSizeF defaults to 0 by 0 and
        /// EBCalculatedSizeF to 1920 by 1080.
        /// </summary>
        public SizeF EBViewingSizeF;
        public SizeF EBCalculatedSizeF;

        public Location CurrentLocation;
        public Location BlendingPosition;
        /// <summary>
        /// EBGain writes BlendingPixel twice. BlendingGain is only carried through ToString and the
        /// parsers, and its default is 2.25.
        /// </summary>
        public float BlendingPixel;
        public float BlendingGain;

        /// <summary>
        /// Takes the device ID, the image style, both sizes and both Location values from the
        /// arguments.
        /// </summary>
        public EBInfo(int deviceID, PointF lt, PointF rt, PointF lb, PointF rb, ImageStyle imageStyle, SizeF ebviewingSizef, SizeF ebcalculatedSizeF, Location pl, Location bp, float bPixel, float bGain)
        {
            DeviceID = deviceID;
            // The points start at the same full-frame defaults that the string constructors use.
            LT = new PointF(0.0f, 0.0f);
            RT = new PointF(1920.0f - 1.0f, 0.0f);
            LB = new PointF(0.0f, 1080.0f - 1.0f);
            RB = new PointF(1920.0f - 1.0f, 1080.0f - 1.0f);

            ImageStyle = imageStyle;

            EBViewingSizeF = ebviewingSizef;
            EBCalculatedSizeF = ebcalculatedSizeF;

            CurrentLocation = pl;
            BlendingPosition = bp;
            BlendingPixel = 0;
            BlendingGain = 2.25f;
        }

        /// <summary>
        /// Splits the text on commas and chooses a layout by field count. 18 fields is the full
        /// ToString layout. 12 fields holds the eight coordinates, then CurrentLocation,
        /// BlendingPosition, BlendingPixel and BlendingGain. 8 fields holds only the coordinates.
        /// Any other count gives all defaults. A field that fails to parse becomes 0, or the zero
        /// value of its enum, instead of throwing.
        /// </summary>
        public EBInfo(string strEBInfo)
        {
            string[] strs = strEBInfo.Split(',');
            int deviceid = 0;
            float x, y;
            ImageStyle imagestyle = ImageStyle.Landscape;
            Location location = Location.None;

            // Indices follow ToString: 0 is the device ID, 1 to 8 are the x,y pairs of LT, RT, LB
            // and RB, 9 is ImageStyle, 10 to 13 are the two sizes, 14 and 15 are the Locations, 16
            // is the pixel value and 17 is the gain.
            if (strs.Length == 18)
            {
                DeviceID = NumericUtil.TryParse(strs[0], out deviceid) ? deviceid : 0;
                LT = new PointF(NumericUtil.TryParse(strs[1], out x) ? x : 0, NumericUtil.TryParse(strs[2], out y) ? y : 0);
                RT = new PointF(NumericUtil.TryParse(strs[3], out x) ? x : 0, NumericUtil.TryParse(strs[4], out y) ? y : 0);
                LB = new PointF(NumericUtil.TryParse(strs[5], out x) ? x : 0, NumericUtil.TryParse(strs[6], out y) ? y : 0);
                RB = new PointF(NumericUtil.TryParse(strs[7], out x) ? x : 0, NumericUtil.TryParse(strs[8], out y) ? y : 0);
                // Enum.TryParse accepts the member name that ToString writes through Enum.GetName,
                // and it also accepts a numeric string.
                ImageStyle = Enum.TryParse(strs[9], out imagestyle) ? imagestyle : 0;
                EBViewingSizeF = new SizeF(NumericUtil.TryParse(strs[10], out x) ? x : 0, NumericUtil.TryParse(strs[11], out y) ? y : 0);
                EBCalculatedSizeF = new SizeF(NumericUtil.TryParse(strs[12], out x) ? x : 0, NumericUtil.TryParse(strs[13], out y) ? y : 0);
                CurrentLocation = Enum.TryParse(strs[14], out location) ? location : 0;
                BlendingPosition = Enum.TryParse(strs[15], out location) ? location : 0;
                BlendingPixel = NumericUtil.TryParse(strs[16], out x) ? x : 0;
                BlendingGain = NumericUtil.TryParse(strs[17], out x) ? x : 0;
            }
            else if (strs.Length == 12)
            {
                // The 12-field layout has no device ID, image style or sizes, so those members
                // take defaults and the later indices shift down: the Locations sit at 8 and 9.
                DeviceID = 0;
                LT = new PointF(NumericUtil.TryParse(strs[0], out x) ? x : 0, NumericUtil.TryParse(strs[1], out y) ? y : 0);
                RT = new PointF(NumericUtil.TryParse(strs[2], out x) ? x : 0, NumericUtil.TryParse(strs[3], out y) ? y : 0);
                LB = new PointF(NumericUtil.TryParse(strs[4], out x) ? x : 0, NumericUtil.TryParse(strs[5], out y) ? y : 0);
                RB = new PointF(NumericUtil.TryParse(strs[6], out x) ? x : 0, NumericUtil.TryParse(strs[7], out y) ? y : 0);
                ImageStyle = ImageStyle.Landscape;
                EBViewingSizeF = new SizeF(0, 0);
                EBCalculatedSizeF = new SizeF(1920, 1080);
                CurrentLocation = Enum.TryParse(strs[8], out location) ? location : 0;
                BlendingPosition = Enum.TryParse(strs[9], out location) ? location : 0;
                BlendingPixel = NumericUtil.TryParse(strs[10], out x) ? x : 0;
                // In this branch an unparsable gain becomes 0, while the 8-field and fallback
                // branches set 2.25.
                BlendingGain = NumericUtil.TryParse(strs[11], out x) ? x : 0;
            }
            else if (strs.Length == 8)
            {
                // With 8 fields only the points come from the text, and every other member keeps
                // its default.
                DeviceID = 0;
                LT = new PointF(NumericUtil.TryParse(strs[0], out x) ? x : 0, NumericUtil.TryParse(strs[1], out y) ? y : 0);
                RT = new PointF(NumericUtil.TryParse(strs[2], out x) ? x : 0, NumericUtil.TryParse(strs[3], out y) ? y : 0);
                LB = new PointF(NumericUtil.TryParse(strs[4], out x) ? x : 0, NumericUtil.TryParse(strs[5], out y) ? y : 0);
                RB = new PointF(NumericUtil.TryParse(strs[6], out x) ? x : 0, NumericUtil.TryParse(strs[7], out y) ? y : 0);
                ImageStyle = ImageStyle.Landscape;
                EBViewingSizeF = new SizeF(0, 0);
                EBCalculatedSizeF = new SizeF(1920, 1080);
                CurrentLocation = Location.None;
                BlendingPosition = Location.None;
                BlendingPixel = 0;
                BlendingGain = 2.25f;
            }
            else
            {
                // Any other field count gives the full-frame defaults, so a malformed line
                // produces a record instead of an exception.
                DeviceID = 0;
                LT = new PointF(0.0f, 0.0f);
                RT = new PointF(1920.0f - 1.0f, 0.0f);
                LB = new PointF(0.0f, 1080.0f - 1.0f);
                RB = new PointF(1920.0f - 1.0f, 1080.0f - 1.0f);
                ImageStyle = ImageStyle.Landscape;
                EBViewingSizeF = new SizeF(0, 0);
                EBCalculatedSizeF = new SizeF(1920, 1080);
                CurrentLocation = Location.None;
                BlendingPosition = Location.None;
                BlendingPixel = 0;
                BlendingGain = 2.25f;
            }
        }

        /// <summary>
        /// Uses the same layouts and defaults as the string constructor, but works on fields that
        /// are already split. Split passes 18-element slices to this constructor.
        /// </summary>
        public EBInfo(string[] strs)
        {
            int deviceid = 0;
            float x, y;
            ImageStyle imagestyle = ImageStyle.Landscape;
            Location location = Location.None;

            if (strs.Length == 18)
            {
                DeviceID = NumericUtil.TryParse(strs[0], out deviceid) ? deviceid : 0;
                LT = new PointF(NumericUtil.TryParse(strs[1], out x) ? x : 0, NumericUtil.TryParse(strs[2], out y) ? y : 0);
                RT = new PointF(NumericUtil.TryParse(strs[3], out x) ? x : 0, NumericUtil.TryParse(strs[4], out y) ? y : 0);
                LB = new PointF(NumericUtil.TryParse(strs[5], out x) ? x : 0, NumericUtil.TryParse(strs[6], out y) ? y : 0);
                RB = new PointF(NumericUtil.TryParse(strs[7], out x) ? x : 0, NumericUtil.TryParse(strs[8], out y) ? y : 0);
                ImageStyle = Enum.TryParse(strs[9], out imagestyle) ? imagestyle : 0;
                EBViewingSizeF = new SizeF(NumericUtil.TryParse(strs[10], out x) ? x : 0, NumericUtil.TryParse(strs[11], out y) ? y : 0);
                EBCalculatedSizeF = new SizeF(NumericUtil.TryParse(strs[12], out x) ? x : 0, NumericUtil.TryParse(strs[13], out y) ? y : 0);
                CurrentLocation = Enum.TryParse(strs[14], out location) ? location : 0;
                BlendingPosition = Enum.TryParse(strs[15], out location) ? location : 0;
                BlendingPixel = NumericUtil.TryParse(strs[16], out x) ? x : 0;
                BlendingGain = NumericUtil.TryParse(strs[17], out x) ? x : 0;
            }
            else if (strs.Length == 12)
            {
                DeviceID = 0;
                LT = new PointF(NumericUtil.TryParse(strs[0], out x) ? x : 0, NumericUtil.TryParse(strs[1], out y) ? y : 0);
                RT = new PointF(NumericUtil.TryParse(strs[2], out x) ? x : 0, NumericUtil.TryParse(strs[3], out y) ? y : 0);
                LB = new PointF(NumericUtil.TryParse(strs[4], out x) ? x : 0, NumericUtil.TryParse(strs[5], out y) ? y : 0);
                RB = new PointF(NumericUtil.TryParse(strs[6], out x) ? x : 0, NumericUtil.TryParse(strs[7], out y) ? y : 0);
                ImageStyle = ImageStyle.Landscape;
                EBViewingSizeF = new SizeF(0, 0);
                EBCalculatedSizeF = new SizeF(1920, 1080);
                CurrentLocation = Enum.TryParse(strs[8], out location) ? location : 0;
                BlendingPosition = Enum.TryParse(strs[9], out location) ? location : 0;
                BlendingPixel = NumericUtil.TryParse(strs[10], out x) ? x : 0;
                BlendingGain = NumericUtil.TryParse(strs[11], out x) ? x : 0;
            }
            else if (strs.Length == 8)
            {
                DeviceID = 0;
                LT = new PointF(NumericUtil.TryParse(strs[0], out x) ? x : 0, NumericUtil.TryParse(strs[1], out y) ? y : 0);
                RT = new PointF(NumericUtil.TryParse(strs[2], out x) ? x : 0, NumericUtil.TryParse(strs[3], out y) ? y : 0);
                LB = new PointF(NumericUtil.TryParse(strs[4], out x) ? x : 0, NumericUtil.TryParse(strs[5], out y) ? y : 0);
                RB = new PointF(NumericUtil.TryParse(strs[6], out x) ? x : 0, NumericUtil.TryParse(strs[7], out y) ? y : 0);
                ImageStyle = ImageStyle.Landscape;
                EBViewingSizeF = new SizeF(0, 0);
                EBCalculatedSizeF = new SizeF(1920, 1080);
                CurrentLocation = Location.None;
                BlendingPosition = Location.None;
                BlendingPixel = 0;
                BlendingGain = 2.25f;
            }
            else
            {
                DeviceID = 0;
                LT = new PointF(0.0f, 0.0f);
                RT = new PointF(1920.0f - 1.0f, 0.0f);
                LB = new PointF(0.0f, 1080.0f - 1.0f);
                RB = new PointF(1920.0f - 1.0f, 1080.0f - 1.0f);
                ImageStyle = ImageStyle.Landscape;
                EBViewingSizeF = new SizeF(0, 0);
                EBCalculatedSizeF = new SizeF(1920, 1080);
                CurrentLocation = Location.None;
                BlendingPosition = Location.None;
                BlendingPixel = 0;
                BlendingGain = 2.25f;
            }
        }

        /// <summary>
        /// Joins each record's 18-field ToString output with commas and adds no leading device
        /// field, so two records give 36 fields. An empty array makes the final index
        /// EBInfos.Length-1 equal to -1, and that access throws.
        /// </summary>
        public static string Merge(EBInfo[] EBInfos)
        {
            StringBuilder ebinfos = new StringBuilder();
            string ret;

            // The loop stops one short so that the last record is appended without a trailing
            // comma.
            for (int n = 0; n < EBInfos.Length-1; n++)
            {
                ebinfos.Append(EBInfos[n].ToString() + ",");
            }
            ebinfos.Append(EBInfos[EBInfos.Length-1].ToString());
            ret = ebinfos.ToString();

            return ret;
        }

        /// <summary>
        /// Reads text laid out as one current-device ID field followed by whole 18-field records,
        /// and returns that ID through currentDeviceID. For 37 fields, (37 - 1) / 18 gives 2
        /// records, taken from indices 1 to 18 and 19 to 36. Merge output alone has a multiple of
        /// 18 fields, so a current-device field must be put in front of it first.
        /// </summary>
        public static EBInfo[] Split(string mergedString, out int currentDeviceID)
        {
            string[] strs = mergedString.Split(',');
            int stringcount = (strs.Length - 1) / 18;

            // A field count that is not 1 plus a multiple of 18 throws. For example, 36 fields
            // leaves 35 % 18 = 17.
            if ((strs.Length - 1) % 18 != 0)
            {
                throw (new Exception("Counting Error from EBInfo. stringcount is " + strs.Length.ToString()));
            }

            int deviceid = 0;
            // An unparsable leading field gives currentDeviceID 0 instead of an error.
            currentDeviceID = NumericUtil.TryParse(strs[0], out deviceid) ? deviceid : 0;
            EBInfo[] ebInfoArray = new EBInfo[stringcount];
            for (int n = 0; n < ebInfoArray.Length; n++)
            {
                string[] tmp = new string[18];
                // Record n starts at index 18 * n + 1, which skips the leading field.
                Array.Copy(strs, 18 * n + 1, tmp, 0, 18);
                ebInfoArray[n] = new EBInfo(tmp);
            }

            return ebInfoArray;
        }

        /// <summary>
        /// Writes the eight coordinates in the order LT, RT, LB, RB, with x before y. The default
        /// format "0" rounds to whole numbers, so a point at (12.6, 3.4) is written as 13,3.
        /// </summary>
        public string WarpingPoints(string format = "0")
        {
            return (LT.X.ToString(format) + "," + LT.Y.ToString(format) + "," + RT.X.ToString(format) + "," + RT.Y.ToString(format) + "," + LB.X.ToString(format) + "," + LB.Y.ToString(format) + "," + RB.X.ToString(format) + "," + RB.Y.ToString(format));
        }

        /// <summary>
        /// Writes four flags for Left, Right, Top and Bottom, with a 1 in the slot of
        /// BlendingPosition, then BlendingPixel twice and a closing 1. BlendingPosition Right with
        /// BlendingPixel 120 gives 0,1,0,0,120,120,1. None, or any other value, leaves all four
        /// flags at 0.
        /// </summary>
        public string EBGain()
        {
            string gain;
            switch (BlendingPosition)
            {
                case Location.Left:
                    gain = "1,0,0,0";
                    break;
                case Location.Right:
                    gain = "0,1,0,0";
                    break;
                case Location.Top:
                    gain = "0,0,1,0";
                    break;
                case Location.Bottom:
                    gain = "0,0,0,1";
                    break;
                case Location.None:
                default:
                    gain = "0,0,0,0";
                    break;
            }

            return (gain + "," + BlendingPixel.ToString() + "," + BlendingPixel.ToString() + ",1");
        }

        /// <summary>
        /// Writes 18 comma-separated fields in the order that the 18-field parsers expect, with
        /// enums written by member name.
        /// </summary>
        public override string ToString()
        {
            return (DeviceID.ToString() + "," + LT.X.ToString() + "," + LT.Y.ToString() + "," + RT.X.ToString() + "," + RT.Y.ToString() + "," + LB.X.ToString() + "," + LB.Y.ToString() + "," + RB.X.ToString() + "," + RB.Y.ToString() + "," + Enum.GetName(typeof(ImageStyle), ImageStyle) + "," + EBViewingSizeF.Width.ToString() + "," + EBViewingSizeF.Height.ToString() + "," + EBCalculatedSizeF.Width.ToString() + "," + EBCalculatedSizeF.Height.ToString() + "," + Enum.GetName(typeof(Location), CurrentLocation) + "," + Enum.GetName(typeof(Location), BlendingPosition) + "," + BlendingPixel.ToString() + "," + BlendingGain.ToString()); 
        }
    }
}

/*
 * Maps matte strings such as "modern_black" to a matte type, a color, a display color and
 * string-resource IDs. It also decides which mattes an image can use from its pixel size, the
 * panel resolution and the rotation. Static tables link string keys, MatteType and MatteColor
 * values, colors and resource IDs, and the static constructor joins them into a cache of MatteInfo
 * records keyed by "type_color". Lookups by string or by type and color go through GetMatteInfo,
 * which falls back to a no-matte record on a miss. Other helpers build resource paths for
 * thumbnails and preview images.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class MatteControl
    {
        /// <summary>
        /// Landscape panel sizes in pixels. GetResolution picks the 2K pair on an FHD panel and the
        /// 4K pair otherwise, and collage mattes accept only content of exactly that size.
        /// </summary>
        internal static readonly int Artwork4KWidth = 3840;
        internal static readonly int Artwork4KHeight = 2160;

        internal static readonly int Artwork2KWidth = 1920;
        internal static readonly int Artwork2KHeight = 1080;

        /// <summary>
        /// Smallest content size, per dimension, that allows a flexible matte. IsAvailableCompose
        /// and GetUSBContentMatteType both test width and height separately, so 300x299 fails.
        /// </summary>
        internal static readonly int FlexibleMinWidth = 300;
        internal static readonly int FlexibleMinHeight = 300;
        /// <summary>
        /// Smallest content size, per dimension, that allows a shadowbox matte. It is checked in
        /// the same way as the flexible limits and is lower, so 200x200 fits a shadowbox but not a
        /// flexible matte.
        /// </summary>
        internal static readonly int ShadowboxMinWidth = 180;
        internal static readonly int ShadowboxMinHeight = 180;

        /// <summary>
        /// Relative paths, resolved through Config.GetResourcePath. Field initializers run in
        /// textual order, so this base path is already set when the four paths below concatenate
        /// it.
        /// </summary>
        internal static readonly string mattePreviewPath = "art/mat/Preview/";
        internal static readonly string mattePreviewBGPath = mattePreviewPath +"BG/";
        internal static readonly string mattePreviewBGPortraitPath = mattePreviewPath + "BG_portrait/";
        internal static readonly string mattePreviewModernPath = mattePreviewPath + "lifestyle_mat_preview_modern.9.webp";
        internal static readonly string mattePreviewShadowBoxPath = mattePreviewPath + "lifestyle_mat_preview_shadowbox.9.webp";

        /// <summary>
        /// Shared instance for the instance methods; every table those methods read is static, so
        /// all callers see the same data.
        /// </summary>
        public static MatteControl Instance { get; } = new MatteControl();

        /// <summary>
        /// Both strings match cache keys built by the static constructor (type key, "_", color
        /// key), and GetUSBContentMatteType returns them as they are.
        /// </summary>
        public static readonly string defaultMatteType = "flexible_polar";
        public static readonly string shadowboxPolarType = "shadowbox_polar";

        /// <summary>
        /// Filled once by the static constructor with 9 types × 16 colors = 144 entries such as
        /// "shadowbox_navy", plus one "none" entry. Keys such as "modern_none" or "none_black" are
        /// never added.
        /// </summary>
        static Dictionary<string, MatteInfo> matteInfoDic = new Dictionary<string, MatteInfo>();

        #region Info
        /// <summary>
        /// All static field initializers run before this body, including those written below it, so
        /// matteTypeDic and matteColorDic are already filled when it enumerates them.
        /// </summary>
        static MatteControl()
        {
            ArtLog.I("+");

            MatteInfo noneMatteInfo = new MatteInfo();
            SetMatteInfo(ref noneMatteInfo, MatteType.None, MatteColor.None);
            // The no-matte record is stored once under "none" rather than once per color. Its
            // MatteStr is also "none" because MatteColor.None has no color key.
            matteInfoDic.Add("none", noneMatteInfo);

            foreach (KeyValuePair<string, MatteType> typeKVP in matteTypeDic)
            {
                MatteType matteType = MatteType.None;
                matteTypeDic.TryGetValue(typeKVP.Key, out matteType);

                // Skipping the "none" type means no "none_<color>" keys exist, which matches
                // GetMatteString mapping MatteType.None straight to "none".
                if (typeKVP.Key == "none")
                {
                    continue;
                }

                foreach (KeyValuePair<string, MatteColor> colorKVP in matteColorDic)
                {
                    string matteStr = typeKVP.Key + "_" + colorKVP.Key;

                    MatteColor matteColor = MatteColor.None;
                    matteColorDic.TryGetValue(colorKVP.Key, out matteColor);

                    MatteInfo info = new MatteInfo();
                    SetMatteInfo(ref info, matteType, matteColor);

                    // Add throws if two type and color combinations ever produce the same string,
                    // so the keys of both tables must combine uniquely.
                    matteInfoDic.Add(matteStr, info);

                    ArtLog.D($"ADD item : {matteStr}, info : {info.MatteType.ToString()}, {info.MatteColor.ToString()}");
                }
            }

            ArtLog.I("-");
        }

        /// <summary>
        /// The keys are the type part of matte strings; ConvertFromMatteTypeToString searches this
        /// table by value to go back from a type to its key.
        /// </summary>
        internal static readonly Dictionary<string, MatteType> matteTypeDic = new Dictionary<string, MatteType>() {
            { "none",       MatteType.None},
            { "modernthin", MatteType.ModernThin },
            { "modern",     MatteType.Modern },
            { "modernwide", MatteType.ModernWide },
            { "flexible",   MatteType.Flexible },
            { "shadowbox",  MatteType.Shadowbox },
            { "panoramic",  MatteType.Panoramic },
            { "triptych",   MatteType.Triptych },
            { "mix",        MatteType.Mixed },
            { "squares",    MatteType.Squares },
        };

        /// <summary>
        /// Keyed by type string because IsCollageMatte tests MatteInfo.MatteTypeStr against it;
        /// GetSupportMatteTypeList and IsAvailableCompose single out the same four types by enum
        /// value.
        /// </summary>
        internal static readonly Dictionary<string, MatteType> collageMatteDic = new Dictionary<string, MatteType>() {
            { "panoramic",  MatteType.Panoramic },
            { "triptych", MatteType.Triptych },
            { "mix",        MatteType.Mixed },
            { "squares",    MatteType.Squares },
        };

        /// <summary>
        /// There is no entry for MatteColor.None, so converting None to a string fails and yields
        /// an empty string; SetMatteInfo and GetMatteString rely on that.
        /// </summary>
        internal static readonly Dictionary<string, MatteColor> matteColorDic = new Dictionary<string, MatteColor>() {
            { "black",      MatteColor.Black },
            { "neutral",    MatteColor.Neutral },
            { "antique",    MatteColor.Antique },
            { "warm",       MatteColor.Warm },
            { "polar",      MatteColor.Polar },
            { "sand",       MatteColor.Sand },
            { "seafoam",    MatteColor.Seafoam },
            { "sage",       MatteColor.Sage },
            { "burgandy",   MatteColor.Burgandy },
            { "navy",       MatteColor.Navy },
            { "apricot",    MatteColor.Apricot },
            { "byzantine",  MatteColor.Byzantine },
            { "lavender",   MatteColor.Lavender },
            { "redorange",  MatteColor.Redorange },
            { "skyblue",    MatteColor.Skyblue },
            { "turquoise",  MatteColor.Turquoise },
        };
        #endregion

        #region RGB
        /// <summary>
        /// Channel values keyed by color string, read by GetMatteColor and handed out whole by
        /// GetMatteColorRGBDictionary; it holds the same 16 keys as matteColorDic.
        /// </summary>
        internal static readonly Dictionary<string, RGB> matteRGBDic = new Dictionary<string, RGB>() {
            { "black", new RGB(34, 34, 33) },
            { "neutral", new RGB(137, 136, 134) },
            { "antique", new RGB(224, 219, 210) },
            { "warm", new RGB(231, 231, 223) },
            { "polar", new RGB(232, 230, 231) },
            { "sand", new RGB(164, 145, 113) },
            { "seafoam", new RGB(90, 104, 101)},
            { "sage", new RGB(170, 176, 141) },
            { "burgandy", new RGB(98, 39, 46) },
            { "navy", new RGB(39, 53, 74) },
            { "apricot", new RGB(239, 188, 96) },
            { "byzantine", new RGB(136, 86, 137) },
            { "lavender", new RGB(182, 171, 177)},
            { "redorange", new RGB(219, 103, 66) },
            { "skyblue", new RGB(105, 192, 211) },
            { "turquoise", new RGB(46, 150, 141) },
        };

        /// <summary>
        /// Plain mutable holder for three channel values, with no range check.
        /// </summary>
        public class RGB
        {
            public RGB(int r, int g, int b)
            {
                R = r;
                G = g;
                B = b;
            }
            public int R { get; set; }
            public int G { get; set; }
            public int B { get; set; }
        }
        #endregion

        #region Color/Type to SID
        /// <summary>
        /// Copied into MatteInfo.HexColor by SetMatteInfo; None maps to Color.Transparent, so the
        /// no-matte record carries a transparent color.
        /// </summary>
        internal static readonly Dictionary<MatteColor, Color> dicMatteColorRGB = new Dictionary<MatteColor, Color>() {
            { MatteColor.None,      Color.Transparent},
            { MatteColor.Black,     Utility.Hex2Color(0x222221)},
            { MatteColor.Neutral,   Utility.Hex2Color(0x898886)},
            { MatteColor.Antique,   Utility.Hex2Color(0xE0DBD2)},
            { MatteColor.Warm,      Utility.Hex2Color(0xE7E7DF)},
            { MatteColor.Polar,     Utility.Hex2Color(0xE8E6E7)},
            { MatteColor.Sand,      Utility.Hex2Color(0xA49171)},
            { MatteColor.Seafoam,   Utility.Hex2Color(0x5A6865)},
            { MatteColor.Sage,      Utility.Hex2Color(0xAAB08D)},
            { MatteColor.Burgandy,  Utility.Hex2Color(0x62272E)},
            { MatteColor.Navy,      Utility.Hex2Color(0x27354A)},
            { MatteColor.Apricot,   Utility.Hex2Color(0xEFBC60)},
            { MatteColor.Byzantine, Utility.Hex2Color(0x885689)},
            { MatteColor.Lavender,  Utility.Hex2Color(0xB6ABB1)},
            { MatteColor.Redorange, Utility.Hex2Color(0xDB6742)},
            { MatteColor.Skyblue,   Utility.Hex2Color(0x69C0D3)},
            { MatteColor.Turquoise, Utility.Hex2Color(0x2E968D)},
        };

        /// <summary>
        /// Resource IDs for type names, copied into MatteInfo.SIDMatte; every MatteType in
        /// matteTypeDic has an entry here.
        /// </summary>
        internal static readonly Dictionary<MatteType, string> dicMatteTypeSID = new Dictionary<MatteType, string>()
        {
            { MatteType.None, "COM_TV_SID_FRAMETV20_NO_MAT" },
            { MatteType.ModernThin, "TV_SID_FRAME_MODERN_MAT_THIN" },
            { MatteType.Modern, "COM_TV_SID_FRAMETV20_MODERN_MAT" },
            { MatteType.ModernWide, "TV_SID_FRAME_MODERN_MAT_WIDE" },
            { MatteType.Flexible, "TV_SID_FRAME_CAJUL_MODERN_MAT_AUTO" },
            { MatteType.Shadowbox, "COM_TV_SID_FRAMETV20_SHADOWBOX_MAT" },
            { MatteType.Panoramic, "TV_SID_FRAMETV20_PANORAMIC_MAT" },
            { MatteType.Triptych, "TV_SID_FRAMETV20_TRIPTYCH_MAT" },
            { MatteType.Mixed, "TV_SID_FRAMETV20_MIXED_MAT" },
            { MatteType.Squares, "TV_SID_FRAMETV20_SQUARES_MAT" },
        };

        /// <summary>
        /// None maps to an empty ID, so the no-matte record has no color text.
        /// </summary>
        internal static readonly Dictionary<MatteColor, string> dicMatteColorSID = new Dictionary<MatteColor, string>()
        {
            { MatteColor.None, ""},
            { MatteColor.Black, "COM_SID_BLACK_KR_FRAMETV" },
            { MatteColor.Neutral, "COM_TV_SID_FRAMETV_NEUTRAL_KR_FRAMEMOBILE" },
            { MatteColor.Antique, "COM_TV_SID_FRAMETV_ANTIQUE" },
            { MatteColor.Warm, "TV_SID_HOTEL_WARM" },
            { MatteColor.Polar, "COM_TV_SID_FRAMETV_POLAR" },
            { MatteColor.Sand, "TV_SID_AMBIENT_SAND" },
            { MatteColor.Seafoam, "COM_TV_SID_FRAMETV_SLATE" },
            { MatteColor.Sage, "COM_TV_SID_FRAMETV_SAGE" },
            { MatteColor.Burgandy, "COM_TV_SID_FRAMETV_BURANDY" },
            { MatteColor.Navy, "COM_IDS_CLR_NAVY" },
            { MatteColor.Apricot, "TV_SID_AMBIENT_APRICOT" },
            { MatteColor.Byzantine, "TV_SID_AMBIENT_BYZANTINE" },
            { MatteColor.Lavender, "TV_SID_AMBIENT_LAVENDER" },
            { MatteColor.Redorange, "COM_SID_ORANGE" },
            { MatteColor.Skyblue, "TV_SID_AMBIENT_SKY_BLUE" },
            { MatteColor.Turquoise, "TV_SID_AMBIENT_TURQUOISE" },
        };

        private static readonly List<MatteColor> supportedMatteColorList = new List<MatteColor>()
        {
            MatteColor.Black,
            MatteColor.Neutral,
            MatteColor.Antique,
            MatteColor.Warm,
            MatteColor.Polar,
            MatteColor.Sand,
            MatteColor.Seafoam,
            MatteColor.Sage,
            MatteColor.Burgandy,
            MatteColor.Navy,
            MatteColor.Apricot,
            MatteColor.Byzantine,
            MatteColor.Lavender,
            MatteColor.Redorange,
            MatteColor.Skyblue,
            MatteColor.Turquoise,
        };
        #endregion

        #region Methods

        /// <summary>
        /// Fills every field of a record from a type and a color, using the reverse string lookups
        /// and the color and resource-ID tables. The static constructor calls it to build the
        /// cache, and GetMatteInfo calls it to build the fallback record.
        /// </summary>
        internal static void SetMatteInfo(ref MatteInfo defaultInfo, MatteType type, MatteColor color)
        {
            string matteTypeString;
            ConvertFromMatteTypeToString(type, out matteTypeString);
            string matteColorString;
            ConvertMatteColorToString(color, out matteColorString);

            Color color_hex;
            // A missing key does not fail here; it leaves the out value at its type's default,
            // which is then stored in the record.
            dicMatteColorRGB.TryGetValue(color, out color_hex);
            string sid_type;
            dicMatteTypeSID.TryGetValue(type, out sid_type);
            string sid_color;
            dicMatteColorSID.TryGetValue(color, out sid_color);

            defaultInfo.MatteType = type;
            defaultInfo.MatteColor = color;
            defaultInfo.MatteTypeStr = matteTypeString;
            defaultInfo.MatteColorStr = matteColorString;
            // Example: (Modern, Black) gives "modern_black", while (None, None) gives "none"
            // because the color string is empty.
            defaultInfo.MatteStr = string.IsNullOrEmpty(matteColorString) ? matteTypeString : matteTypeString + "_" + defaultInfo.MatteColorStr;
            defaultInfo.HexColor = color_hex;
            defaultInfo.SIDMatte = sid_type;
            defaultInfo.SIDColor = sid_color;
        }

        /// <summary>
        /// Resolves the matte string to its cached record, then looks up the channel values by the
        /// record's color string. All three outputs are zeroed first, so they stay 0 whenever the
        /// result is false.
        /// </summary>
        internal bool GetMatteColor(string matteID, out int r, out int g, out int b)
        {
            r = 0; g = 0; b = 0;

            MatteInfo matteInfo;
            // "none" is refused before the lookup because its record has an empty color string,
            // which has no RGB entry.
            if (matteID == "none" || !GetMatteInfo(matteID, out matteInfo))
            {
                return false;
            }

            ArtLog.E($"matteID : {matteID}, matteInfo.MatteColorStr : {matteInfo.MatteColorStr}");
            // Example: "shadowbox_navy" has color string "navy", which gives 39, 53, 74 and
            // returns true. Every cached key except "none" has a color present in matteRGBDic.
            if (matteRGBDic.TryGetValue(matteInfo.MatteColorStr, out var rgb))
            {
                r = rgb.R;
                g = rgb.G;
                b = rgb.B;
                ArtLog.I($"{matteInfo.MatteColorStr}  : {r} , {g}, {b}");
                return true;
            }
            return false;
        }

        /// <summary>
        /// A matte string is a collage matte when its cached type string is one of the four keys in
        /// collageMatteDic. For example, "mix_polar" gives "mix" and returns true, while an unknown
        /// string returns false before the type is checked.
        /// </summary>
        public bool IsCollageMatte(string matteID)
        {
            MatteInfo matteInfo;
            if (!GetMatteInfo(matteID, out matteInfo))
            {
                return false;
            }
            ArtLog.E($"matteID : {matteID} , matteInfo.MatteTypeStr : {matteInfo.MatteTypeStr}");
            if (collageMatteDic.ContainsKey(matteInfo.MatteTypeStr))
            {
                ArtLog.E("IsCollageMatte true");
                return true;
            }
            ArtLog.E("IsCollageMatte false");
            return false;
        }

        /// <summary>
        /// Always hands back a filled record: a copy of the cached entry when the string is found,
        /// otherwise the no-matte record. The return value tells the two cases apart.
        /// </summary>
        internal bool GetMatteInfo(string matteStr, out MatteInfo matteInfo)
        {
            ArtLog.I($"matte Str : {matteStr}");
            bool ret = false;

            // The fresh record is filled field by field, so changes the caller makes to its fields
            // do not reach the cached entry.
            MatteInfo info = new MatteInfo();

            if (string.IsNullOrEmpty(matteStr) == false && matteInfoDic.TryGetValue(matteStr, out var item))
            {
                info.MatteType = item.MatteType;
                info.MatteTypeStr = item.MatteTypeStr;
                info.MatteColor = item.MatteColor;
                info.MatteColorStr = item.MatteColorStr;
                info.MatteStr = item.MatteStr;
                info.HexColor = item.HexColor;
                info.SIDMatte = item.SIDMatte;
                info.SIDColor = item.SIDColor;

                ret = true;
            }
            else
            {
                ArtLog.E($"Cannot find key[{matteStr}] in matteinfo dictionary. Use default info");
                // Null, empty and unknown strings all fall back here; the record then has
                // MatteType.None and MatteStr "none", but the method still returns false.
                SetMatteInfo(ref info, MatteType.None, MatteColor.None);
            }

            matteInfo = info;
            return ret;
        }

        /// <summary>
        /// Builds the cache key from the enum pair and then does the string lookup, so (Modern,
        /// Black) is read from the "modern_black" entry.
        /// </summary>
        public bool GetMatteInfo(MatteType type, MatteColor color, out MatteInfo matteInfo)
        {
            string matteStr;
            GetMatteString(type, color, out matteStr);
            return GetMatteInfo(matteStr, out matteInfo);
        }

        /// <summary>
        /// MatteType.None always gives "none", whatever the color. Any other type is joined to its
        /// color string with "_", so the result matches the static constructor's keys.
        /// </summary>
        public void GetMatteString(MatteType type, MatteColor color, out string matteString)
        {
            ArtLog.I($"type :" + type.ToString() + ", color : " + color.ToString());

            if (type == MatteType.None)
            {
                matteString = "none";
                return;
            }

            string matteTypeString;
            ConvertFromMatteTypeToString(type, out matteTypeString);
            string matteColorString;
            ConvertMatteColorToString(color, out matteColorString);

            // MatteColor.None has no color key, so it falls back to black: (Shadowbox, None) gives
            // "shadowbox_black", which exists in the cache.
            if (string.IsNullOrEmpty(matteColorString) || matteColorString == "none")
            {
                matteColorString = "black";
            }

            matteString = matteTypeString + "_" + matteColorString;
        }

        /// <summary>
        /// Clears the list and refills it with the types the content may switch to. A collage matte
        /// is kept on its own; otherwise each of the six single-image types is tested against the
        /// content size, the current rotation and the photo flag. An unknown matte ID resolves to
        /// None and so takes the single-image path.
        /// </summary>
        public bool GetSupportMatteTypeList(Content content, ref List<MatteType> matteTypeList)
        {
            bool ret = true;

            uint contentWidth = content.ImageWidth;
            uint contentHeight = content.ImageHeight;
            string matteID = content.MatteType;

            MatteInfo info;
            GetMatteInfo(matteID, out info);

            ArtLog.I($"matteID = {matteID}, matteType = {info.MatteType.ToString()}, matteColor = {info.MatteColor.ToString()}, size = {contentWidth} x {contentHeight}");

            matteTypeList.Clear();

            // Collage mattes require content of exactly panel size, so no other type is offered
            // for them.
            if (info.MatteType == MatteType.Mixed || info.MatteType == MatteType.Squares || info.MatteType == MatteType.Panoramic || info.MatteType == MatteType.Triptych)
            {
                matteTypeList.Add(info.MatteType);
            }
            else
            {
                List<MatteType> supportMatteType = new List<MatteType>();
                supportMatteType.Add(MatteType.None);
                supportMatteType.Add(MatteType.ModernThin);
                supportMatteType.Add(MatteType.Modern);
                supportMatteType.Add(MatteType.ModernWide);
                supportMatteType.Add(MatteType.Flexible);
                supportMatteType.Add(MatteType.Shadowbox);

                foreach (MatteType item in supportMatteType)
                {
                    // Example on a 4K landscape panel: 3840x2160 passes all six checks, while
                    // 1000x800 fails the 16:9 test for None and the Modern types and keeps only
                    // Flexible and Shadowbox.
                    if (IsAvailableCompose(contentWidth, contentHeight, item, PanelInfo.IsPortraitMode(), content.IsMyPhotoContentType()))
                    {
                        ArtLog.I($"CurrentRotation:{PanelInfo.CurrentRotation},width:{contentWidth},height:{contentHeight},type:{item} is added to list");
                        matteTypeList.Add(item);
                    }
                }
            }

            ArtLog.I($"List size = {matteTypeList.Count}");
            // ret is never changed, so the result is always true and only the list carries
            // information.
            return ret;
        }

        /// <summary>
        /// Replaces the list contents with the 16 colors of matteColorDic. MatteColor.None is never
        /// included because that table has no entry for it.
        /// </summary>
        public bool GetSupportMatteColorList(ref List<MatteColor> matteColorList)
        {
            ArtLog.I("");
            matteColorList.Clear();

            foreach (KeyValuePair<string, MatteColor> item in matteColorDic)
            {
                MatteColor color = item.Value;
                matteColorList.Add(color);
            }
            return true;
        }

        /// <summary>
        /// Returns a new list of all ten type keys, including "none" and the four collage keys.
        /// </summary>
        public void GetSupportMatteTypeList(out List<string> matteTypeList)
        {
            matteTypeList = new List<string>(matteTypeDic.Keys);
        }

        /// <summary>
        /// Returns the shared static table itself rather than a copy, so any change a caller makes
        /// to it is also seen by GetMatteColor.
        /// </summary>
        public Dictionary<string, RGB> GetMatteColorRGBDictionary()
        {
            return matteRGBDic;
        }

        /// <summary>
        /// Modern has an empty suffix and gives "lifestyle_style_mat.webp". None, the collage types
        /// and any other value all get "_none".
        /// </summary>
        public string GetMatteTypeThumbnailPath(MatteType matType)
        {
            string fileName = "";

            switch (matType)
            {
                case MatteType.Modern:
                    fileName = "";
                    break;
                case MatteType.ModernThin:
                    fileName = "_modern_thin";
                    break;
                case MatteType.ModernWide:
                    fileName = "_modern_wide";
                    break;
                case MatteType.Flexible:
                    fileName = "_modern_auto";
                    break;
                case MatteType.Shadowbox:
                    fileName = "_shadowbox";
                    break;
                case MatteType.None:
                default:
                    fileName = "_none";
                    break;
            }

            return Config.GetResourcePath("/art/style/" + "lifestyle_style_mat" + fileName + ".webp");
        }

        /// <summary>
        /// Throws for MatteColor.None or any color that has no string key. For example, Sage gives
        /// "art/style/lifestyle_style_mat_color_sage.svg".
        /// </summary>
        public string GetMatteColorThumbnailPath(MatteColor color)
        {
            string colorString;
            if (!ConvertMatteColorToString(color, out colorString))
            {
                throw new Exception(string.Format("invalid color {0}", color));
            }

            return Config.GetResourcePath("art/style/lifestyle_style_mat_color_" + colorString + ".svg");
        }

        /// <summary>
        /// Picks a default matte string by size alone. 400x400 gives "flexible_polar"; 250x400
        /// misses the flexible minimum but meets the shadowbox one and gives "shadowbox_polar";
        /// 100x500 gives an empty string.
        /// </summary>
        public string GetUSBContentMatteType(int contentWidth, int contentHeight)
        {
            if (contentWidth >= FlexibleMinWidth && contentHeight >= FlexibleMinHeight)
            {
                return defaultMatteType;
            }
            else if (contentWidth >= ShadowboxMinWidth && contentHeight >= ShadowboxMinHeight)
            {
                return shadowboxPolarType;
            }

            return string.Empty;
        }

        internal static bool GetMatteColorRGB(MatteColor color, out Color hexColor)
        {
            return dicMatteColorRGB.TryGetValue(color, out hexColor);
        }

        /// <summary>
        /// The three Modern variants and Flexible share one preview image, Shadowbox has its own,
        /// and every other type, collage types included, throws.
        /// </summary>
        internal static string GetNinePathResourcePath(MatteType type)
        {
            string resourcePath = "";

            switch (type)
            {
                case MatteType.Flexible:
                case MatteType.Modern:
                case MatteType.ModernThin:
                case MatteType.ModernWide:
                    resourcePath = mattePreviewModernPath;
                    break;
                case MatteType.Shadowbox:
                    resourcePath = mattePreviewShadowBoxPath;
                    break;
                default:
                    throw new Exception(string.Format("invalid type {0}", type));
            }

            ArtLog.E($"{type} {resourcePath}");

            return Config.GetResourcePath(resourcePath);
        }

        /// <summary>
        /// The folder and the file suffix both follow the current rotation. For example, "navy"
        /// gives "BG/lifestyle_preview_navy.webp" in landscape and
        /// "BG_portrait/lifestyle_preview_navy_p.webp" in portrait.
        /// </summary>
        internal static string GetColorBGResourcePath(string color)
        {
            string resourcePath = "";

            switch (PanelInfo.CurrentRotation)
            {
                case PanelInfo.RotationState.Landscape:
                case PanelInfo.RotationState.LandscapeReverse:
                    resourcePath = mattePreviewBGPath;
                    break;
                case PanelInfo.RotationState.Portrait:
                case PanelInfo.RotationState.PortraitReverse:
                default:
                    resourcePath = mattePreviewBGPortraitPath;
                    break;
            }

            resourcePath += "lifestyle_preview_" + color;

            switch (PanelInfo.CurrentRotation)
            {
                case PanelInfo.RotationState.Portrait:
                case PanelInfo.RotationState.PortraitReverse:
                    resourcePath += "_p";
                    break;
                case PanelInfo.RotationState.Landscape:
                case PanelInfo.RotationState.LandscapeReverse:
                default:
                    break;
            }

            resourcePath += ".webp";

            ArtLog.E(color + " " + resourcePath);

            return Config.GetResourcePath(resourcePath);
        }

        /// <summary>
        /// Always returns a landscape size, 1920x1080 on an FHD panel and 3840x2160 otherwise;
        /// GetDisplaySize swaps it for portrait.
        /// </summary>
        internal static void GetResolution(out int width, out int height)
        {
            width = PanelInfo.IsFHDResolution() ? MatteControl.Artwork2KWidth : MatteControl.Artwork4KWidth;
            height = PanelInfo.IsFHDResolution() ? MatteControl.Artwork2KHeight : MatteControl.Artwork4KHeight;
        }

        /// <summary>
        /// In portrait the panel size is swapped, so a 4K panel gives 2160x3840, which lets the
        /// ratio and size checks compare content in its displayed orientation.
        /// </summary>
        internal static void GetDisplaySize(out int displayWidth, out int displayHeight, bool isPortraitMode)
        {
            int width, height;
            GetResolution(out width, out height);

            displayWidth = width;
            displayHeight = height;
            if (isPortraitMode)
            {
                displayWidth = height;
                displayHeight = width;
            }
        }

        /// <summary>
        /// Derives the display size for the given rotation and delegates to the rule-based overload
        /// below.
        /// </summary>
        internal static bool IsAvailableCompose(uint width /*px*/, uint height /*px*/, MatteType matteType, bool isPortraitMode, bool isMyPhotoContentType)
        {
            int displayWidth, displayHeight; // px
            GetDisplaySize(out displayWidth, out displayHeight, isPortraitMode);

            ArtLog.I(string.Format("isPortraitMode({0}), matteType({1}), contentWidth({2}), contentHeight({3}), displayWidth({4}), displayHeight({5}), isMyPhotoContentType({6})",
                 isPortraitMode, matteType, width, height, displayWidth, displayHeight, isMyPhotoContentType));

            return IsAvailableCompose(matteType, width /*px*/, height /*px*/, displayWidth /*px*/, displayHeight /*px*/, isPortraitMode, isMyPhotoContentType);
        }

        /// <summary>
        /// Applies one rule per type. None and the Modern types need an exact 16:9 (or 9:16 in
        /// portrait) image at least as large as the display. Flexible and Shadowbox need only the
        /// minimum sizes. Collage types need exactly the landscape panel resolution, even in
        /// portrait mode. Any other type is rejected.
        /// </summary>
        internal static bool IsAvailableCompose(MatteType matteType, uint contentWidth /*px*/, uint contentHeight /*px*/, int displayWidth /*px*/, int displayHeight /*px*/, bool isPortraitMode, bool isMyPhotoContentType)
        {
            bool ret = true;

            switch (matteType)
            {
                case MatteType.None:
                    // Only None has a fallback here, and only for photo content; the Modern types
                    // below have none.
                    if (!CheckGeneralRatio(contentWidth, contentHeight, isPortraitMode) || contentWidth < displayWidth || contentHeight < displayHeight)
                    {
                        ret = false;
                        if (isMyPhotoContentType)
                        {
                            int maxWidth = PanelInfo.IsFHDResolution() ? MatteControl.Artwork2KWidth : MatteControl.Artwork4KWidth;
                            ArtLog.I(string.Format("[MyPhotoContentType] isPortraitMode({0}), matteType({1}), maxWidth({2}),contentWidth({3}), contentHeight({4}), displayWidth({5}), displayHeight({6}), isMyPhotoContentType({7})",
                                isPortraitMode, matteType, maxWidth, contentWidth, contentHeight, displayWidth, displayHeight, isMyPhotoContentType));

                            // && binds tighter than ||, so this reads as (orientation matches the
                            // mode and fills the display) or (square and at least maxWidth on each
                            // side). On a 4K landscape panel, a 4000x3000 photo passes the first
                            // part, 4000x4000 passes the second, and 3000x3000 fails.
                            if (((contentWidth > contentHeight && !isPortraitMode)
                                || (contentWidth < contentHeight && isPortraitMode))
                                && (contentWidth >= displayWidth && contentHeight >= displayHeight)
                                || (contentWidth == contentHeight && contentWidth >= maxWidth && contentHeight >= maxWidth))
                            {
                                ret = true;
                            }
                        }
                    }
                    break;
                case MatteType.ModernThin:
                case MatteType.Modern:
                case MatteType.ModernWide:
                    // The same test as for None, without the photo fallback, so 3840x2160 passes
                    // on a 4K landscape panel and 3840x2161 fails.
                    if (!CheckGeneralRatio(contentWidth, contentHeight, isPortraitMode) || contentWidth < displayWidth || contentHeight < displayHeight)
                    {
                        ret = false;
                    }
                    break;
                case MatteType.Flexible:
                    if (contentWidth < FlexibleMinWidth || contentHeight < FlexibleMinHeight)
                    {
                        ArtLog.E("Not supported flexible matte!!");
                        ret = false;
                    }
                    break;
                case MatteType.Shadowbox:
                    if (contentWidth < ShadowboxMinWidth || contentHeight < ShadowboxMinHeight)
                    {
                        ArtLog.E("Not supported shadowbox matte!!");
                        ret = false;
                    }
                    break;
                case MatteType.Panoramic:
                case MatteType.Triptych:
                case MatteType.Mixed:
                case MatteType.Squares:
                    // Compared with the landscape resolution, not with the display size, so on a
                    // 4K panel only 3840x2160 passes, in either rotation, and 7680x4320 is
                    // rejected.
                    int width, height;
                    GetResolution(out width, out height);
                    if (contentWidth != width || contentHeight != height)
                    {
                        ret = false;
                    }
                    break;
                default:
                    ArtLog.E("Not supported matte type");
                    ret = false;
                    break;
            }

            ArtLog.I($"ret({ret}) : matteType({matteType.ToString()}), contentWidth({contentWidth}), contentHeight({contentHeight}), displayWidth({displayWidth}), displayHeight({displayHeight}), isPortraitMode({isPortraitMode})");

            return ret;
        }

        /// <summary>
        /// Selects the exact-ratio test for the current rotation, so a 9:16 image passes only in
        /// portrait mode and a 16:9 image only in landscape.
        /// </summary>
        private static bool CheckGeneralRatio(uint width, uint height, bool isPortraitMode)
        {
            if (isPortraitMode)
            {
                return CheckPortraitGeneralRatio(width, height);
            }
            else
            {
                return CheckLandscapeGeneralRatio(width, height);
            }
        }

        /// <summary>
        /// Cross-multiplies so that no rounding is involved: 1920x1080 gives 17280 on both sides
        /// and passes, while 1920x1081 gives 17280 against 17296 and fails.
        /// </summary>
        private static bool CheckLandscapeGeneralRatio(uint width, uint height)
        {
            if ((9 * width) != (16 * height))
            {
                ArtLog.E(string.Format("It is not 16:9 image!! ( 9 x width:{0} ) != ( 16 x height:{1} )", (9 * width), (16 * height)));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The portrait mirror of the landscape test: 1080x1920 gives 17280 on both sides and
        /// passes.
        /// </summary>
        private static bool CheckPortraitGeneralRatio(uint width, uint height)
        {
            if ((16 * width) != (9 * height))
            {
                ArtLog.E(string.Format("It is not 9:16 image!! ( 16 x width:{0} ) != ( 9 x height:{1} ) ", (16 * width), (9 * height)));
                return false;
            }
            return true;
        }

        internal static bool ConvertFromMatteTypeToSID(MatteType matteType, out string matteTypeSID)
        {
            return dicMatteTypeSID.TryGetValue(matteType, out matteTypeSID);
        }

        /// <summary>
        /// Reverse lookup by linear search, returning the key whose value matches; MatteType.None
        /// gives "none". A type with no key leaves an empty string and returns false.
        /// </summary>
        internal static bool ConvertFromMatteTypeToString(MatteType matteType, out string matteTypeStr)
        {
            matteTypeStr = string.Empty;

            foreach (KeyValuePair<string, MatteType> item in matteTypeDic)
            {
                if (item.Value == matteType)
                {
                    matteTypeStr = item.Key;
                    break;
                }
            }

            if (string.IsNullOrEmpty(matteTypeStr))
            {
                return false;
            }

            return true;
        }

        internal static bool ConvertMatteColorToSID(MatteColor matteColor, out string matteColorSID)
        {
            return dicMatteColorSID.TryGetValue(matteColor, out matteColorSID);
        }

        /// <summary>
        /// Reverse lookup by linear search. MatteColor.None has no entry, so it returns false with
        /// an empty string, which lets SetMatteInfo build "none" and makes GetMatteString fall back
        /// to black.
        /// </summary>
        internal static bool ConvertMatteColorToString(MatteColor matteColor, out string matteColorStr)
        {
            matteColorStr = string.Empty;

            foreach (KeyValuePair<string, MatteColor> item in matteColorDic)
            {
                if (item.Value == matteColor)
                {
                    matteColorStr = item.Key;
                    break;
                }
            }

            if (string.IsNullOrEmpty(matteColorStr))
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}

/*
 * Resolves mat resources and layout data for a compose mode. Resource folders come from
 * Config.GetResourcePath, and the methods join them with fixed file-name pieces chosen by mat
 * type, mat color and orientation. GetMatteInfo maps a ComposeMode to one of four MatteBase
 * layouts, while the path methods build bevel, flexible-bevel and uncut mat file names, and only
 * GetMattePath checks that its file exists. The lookup tables are static readonly fields built
 * once per type. The shadow-box paths rely on SHADOWBOX_PATH being initialized before them, which
 * C# guarantees because static initializers run in textual order.
 */
using System.Collections.Generic;
using System.IO;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class Matte
    {
        /// <summary>
        /// Folder holding the plain uncut mat backgrounds, to which GetMattePath appends a
        /// dicMatteFileName entry.
        /// </summary>
        internal static readonly string MATTE_PATH = Config.GetResourcePath("art/mat/Original/Uncut_mat/");
        /// <summary>
        /// Root of the bevel overlays; GetMatteBevelPath and GetFlxibleBeveResourcePath add a
        /// per-type subfolder and file prefix under it.
        /// </summary>
        internal static readonly string MATTE_BEVEL_PATH = Config.GetResourcePath("art/mat/Original/Bevel/");
        internal static readonly string SHADOWBOX_PATH = Config.GetResourcePath("art/mat/Original/shadowbox/");

        #region matte background path
        /// <summary>
        /// Maps 16 mat colors to their uncut background JPEG; a color with no entry here makes
        /// GetMattePath throw, as traced there.
        /// </summary>
        internal static readonly Dictionary<MatteColor, string> dicMatteFileName = new Dictionary<MatteColor, string>()
        {
            {MatteColor.Antique,     "lifestyle_uncutmat_antique.jpg"},
            {MatteColor.Black,      "lifestyle_uncutmat_black.jpg"},
            {MatteColor.Burgandy,    "lifestyle_uncutmat_burgandy.jpg" },
            {MatteColor.Navy,       "lifestyle_uncutmat_navy.jpg"},
            {MatteColor.Neutral,    "lifestyle_uncutmat_neutral.jpg" },
            {MatteColor.Polar,      "lifestyle_uncutmat_polar.jpg"},
            {MatteColor.Sage,       "lifestyle_uncutmat_sage.jpg"},
            {MatteColor.Sand,       "lifestyle_uncutmat_sand.jpg" },
            {MatteColor.Seafoam,    "lifestyle_uncutmat_seafoam.jpg"},
            {MatteColor.Warm,       "lifestyle_uncutmat_warm.jpg" },
            {MatteColor.Apricot,    "lifestyle_uncutmat_apricot.jpg" },
            {MatteColor.Byzantine,  "lifestyle_uncutmat_byzantine.jpg" },
            {MatteColor.Lavender,   "lifestyle_uncutmat_lavender.jpg" },
            {MatteColor.Redorange,   "lifestyle_uncutmat_redorange.jpg" },
            {MatteColor.Skyblue,    "lifestyle_uncutmat_skyblue.jpg" },
            {MatteColor.Turquoise,   "lifestyle_uncutmat_turquoise.jpg" }
        };
        #endregion

        /// <summary>
        /// Eight shadow-box pieces in the order top-left, top-centre, top-right, centre-left,
        /// centre-right, bottom-left, bottom-centre, bottom-right.
        /// </summary>
        internal static
        readonly string[] shadowsResourcePath = new string[] {
            SHADOWBOX_PATH + "SB_ARTWORK_SHDW_TopLt.webp",
            SHADOWBOX_PATH + "SB_ARTWORK_SHDW_TopCtr.webp",
            SHADOWBOX_PATH + "SB_ARTWORK_SHDW_TopRt.webp",
            SHADOWBOX_PATH + "SB_ARTWORK_SHDW_CenterLt.webp",
            SHADOWBOX_PATH + "SB_ARTWORK_SHDW_CenterRt.webp",
            SHADOWBOX_PATH + "SB_ARTWORK_SHDW_BottomLt.webp",
            SHADOWBOX_PATH + "SB_ARTWORK_SHDW_BottomCtr.webp",
            SHADOWBOX_PATH + "SB_ARTWORK_SHDW_BottomRt.webp"
        };

        /// <summary>
        /// Suffixes for the eight flexible bevel pieces, in the same position order as
        /// shadowsResourcePath, so one index from 0 to 7 picks the same edge or corner in both
        /// arrays.
        /// </summary>
        internal static readonly string[] flexibleBevelsResourcePostFix = new string[] {
            "_TopLt.webp",
            "_TopCtr.webp",
            "_TopRt.webp",
            "_CenterLt.webp",
            "_CenterRt.webp",
            "_bottomLt.webp",
            "_bottomCtr.webp",
            "_bottomRt.webp"
        };

        /// <summary>
        /// Get the Matte Information by ComposeMode.
        /// </summary>
        /// <param name="mode">Compose Mode enum value.</param>
        /// <param name="info">Return Matte Information.</param>
        /// <returns>whether use matte mode.</returns>
        internal static bool GetMatteInfo(ComposeMode mode, out MatteBase info)
        {
            // Only the four 2K/4K portrait and landscape modes have layouts; any other mode
            // returns false with info set to null, so callers must check the result before
            // touching info.
            switch (mode)
            {
                case ComposeMode.Portrait_2K:
                    info = new MatteInfo2KPortrait(mode);
                    break;
                case ComposeMode.Landscape_2K:
                    info = new MatteInfo2KLandscape(mode);
                    break;
                case ComposeMode.Portrait_4K:
                    info = new MatteInfo4KPortrait(mode);
                    break;
                case ComposeMode.Landscape_4K:
                    info = new MatteInfo4KLandscape(mode);
                    break;
                default:
                    info = null;
                    return false;
            }
            info.GetType().ToString().Log();
            return true;
        }

        internal static string GetMatteBevelPath(MatteType type, MatteColor color, ComposeMode mode)
        {
            string tail = string.Empty;
            // Portrait modes pick the _P variant of the bevel image; every other mode, including
            // ones GetMatteInfo rejects, gets the plain .webp name.
            if (ComposeMode.Portrait_4K == mode || ComposeMode.Portrait_2K == mode)
            {
                tail = "_P.webp";
            }
            else
            {
                tail = ".webp";
            }

            string typeStr = "";
            // The subfolder and file prefix repeat the type name, except Mixed, which uses the
            // shorter Mix.
            switch (type)
            {
                case MatteType.Mixed:
                    typeStr = "Mix/Mix_Bevel_";
                    break;
                case MatteType.ModernThin:
                    typeStr = "ModernThin/ModernThin_Bevel_";
                    break;
                case MatteType.Modern:
                    typeStr = "Modern/Modern_Bevel_";
                    break;
                case MatteType.ModernWide:
                    typeStr = "ModernWide/ModernWide_Bevel_";
                    break;
                case MatteType.Panoramic:
                    typeStr = "Panoramic/Panoramic_Bevel_";
                    break;
                case MatteType.Squares:
                    typeStr = "Squares/Squares_Bevel_";
                    break;
                case MatteType.Triptych:
                    typeStr = "Triptych/Triptych_Bevel_";
                    break;
                default:
                    "Not supported".E();
                    break;
            }

            // Example: Modern, Navy, Portrait_4K gives MATTE_BEVEL_PATH +
            // "Modern/Modern_Bevel_Dark_P.webp"; the file's existence is not checked here.
            string bevelPath = MATTE_BEVEL_PATH + typeStr + GetMatteResourceType(color) + tail;
            ("bevelPath : " + bevelPath).Log();
            return bevelPath;
        }

        /// <summary>
        /// Sorts colors into two bevel shades: the nine listed colors use the Dark artwork, and
        /// every color not listed falls back to Light.
        /// </summary>
        private static string GetMatteResourceType(MatteColor color)
        {
            switch (color)
            {
                case MatteColor.Apricot:
                case MatteColor.Black:
                case MatteColor.Burgandy:
                case MatteColor.Byzantine:
                case MatteColor.Lavender:
                case MatteColor.Navy:
                case MatteColor.Polar:
                case MatteColor.Skyblue:
                case MatteColor.Warm:
                    return "Dark";
                default:
                    return "Light";
            }
        }

        /// <summary>
        /// Builds one flexible bevel piece path from the color's shade and a piece index, which
        /// must be 0 to 7 or the array access throws IndexOutOfRangeException. Example: Sage with
        /// index 6 gives ...Flexible/Flexible_Bevel_Light_bottomCtr.webp. Unlike GetMatteBevelPath
        /// there is no portrait variant.
        /// </summary>
        internal static string GetFlxibleBeveResourcePath(MatteColor color, int index)
        {
            string bevelPath = MATTE_BEVEL_PATH + "Flexible/Flexible_Bevel_" + GetMatteResourceType(color) + flexibleBevelsResourcePostFix[index];
            ("Flxible bevelPath : " + bevelPath).Log();
            return bevelPath;
        }

        /// <summary>
        /// The file name depends only on the color, and this is the only path method that checks
        /// the file exists before returning.
        /// </summary>
        internal static string GetMattePath(ComposeMode mode, MatteColor matteColor)
        {
            string file;
            // If the color has no entry, file stays null and the concatenation yields the bare
            // folder path, which File.Exists reports as false, so the exception below is raised.
            dicMatteFileName.TryGetValue(matteColor, out file);
            string mattePath = MATTE_PATH + file;
            ("mattePath: " + mattePath).Log();
            // Callers therefore receive either the path of an existing file or an
            // ImageProcessingException.
            if (!File.Exists(mattePath))
            {
                throw new ImageProcessingException(mattePath + " isn't existance");
            }
            return mattePath;
        }
    }
}

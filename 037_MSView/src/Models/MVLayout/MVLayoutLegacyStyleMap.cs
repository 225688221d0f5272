/*
 * Turns a legacy style name into an MVLayout layout ID by looking it up in one of two fixed
 * dictionaries, one for landscape and one for portrait, chosen by the caller's orientation flag. A
 * style missing from the chosen map falls back to that orientation's default two-screen ID, so
 * callers always get a non-null ID for a non-null style. The class derives from Singleton and
 * keeps no state besides the two read-only tables. Each lookup is written to FSLogger on both the
 * hit and the miss path.
 */
using System.Collections.Generic;
using MSView.Common;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Models.MVLayout
{
    /// <summary>
    /// Both maps are instance fields, so every lookup goes through the single shared instance.
    /// </summary>
    public class MVLayoutLegacyStyleMap : Singleton<MVLayoutLegacyStyleMap>
    {
        // OCFChangeLayout에서 받은 style을 MVLayout의 LayoutJson으로 변환한다.
        internal string GetLayouID(string style, bool isVerticalState = false)
        {
            // The flag defaults to false, so callers that omit it always get landscape IDs.
            if (isVerticalState)
            {
                return GetPortraitLayoutID(style);
            }
            else
            {
                return GetLandscapeLayoutID(style);
            }
        }

        // OCF Legacy Stlye과 대응되는 MVLayout을 지정한다.
        private Dictionary<string, string> LandscapeMap = new Dictionary<string, string>()
        {
            { "CPAP_MM",                             "L_Screen2_DEFAULT_LL" },
            { "CPAP_LS",                             "L_Screen2_LS_LL" },
            { "CPAP_SL",                             "L_Screen2_SL_LL" },

            { "CPIP_1",                              "L_PIP_SL_TOPLEFT_LL" },
            { "CPIP_2",                              "L_PIP_SL_BOTTOMLEFT_LL" },
            { "CPIP_3",                              "L_PIP_SL_BOTTOMRIGHT_LL" },
            { "CPIP_4",                              "L_PIP_SL_TOPRIGHT_LL" },

            { "PIP_1_REVERSE",                       "L_PIP_LS_TOPLEFT_LL" },
            { "PIP_2_REVERSE",                       "L_PIP_LS_BOTTOMLEFT_LL" },
            { "PIP_3_REVERSE",                       "L_PIP_LS_BOTTOMRIGHT_LL" },
            { "PIP_4_REVERSE",                       "L_PIP_LS_TOPRIGHT_LL" },

            { "ThreeScreen_None_None_None",          "L_Screen3_EVEN_LLL" },
            { "ThreeScreen_None_Large_None",         "L_Screen3_DEFAULT_LLL" },

            { "FourScreen_None_None_None",           "L_Screen4_EVEN_LLLL" },
            { "FourScreen_None_Large_None",          "L_Screen4_DEFAULT_LLLL" },

            { "FiveScreen_None_None_None",           "L_Screen5_DEFAULT_LLLLL" },
            
            { "PAM_SL",                              "L_Screen2_SL_LP" },
            { "PAM_LS",                              "L_Screen2_LS_LP" },
            
            { "ThreeScreen_Portrait_Large_None",     "L_Screen3_DEFAULT_LLP" },
            { "FourScreen_Portrait_Large_None",      "L_Screen4_DEFAULT_LLLP" },
            { "FourScreen_Portrait_None_None",       "L_Screen5_DEFAULT_LLLLP" },
        };
        /// <summary>
        /// Smaller than the landscape table: the three-, four- and five-screen styles have no
        /// portrait entry and resolve to P_Screen2_DEFAULT_LL. All three CPAP styles map to that
        /// same ID in portrait.
        /// </summary>
        private Dictionary<string, string> PortraitMap = new Dictionary<string, string>()
        {
            { "CPAP_MM",                             "P_Screen2_DEFAULT_LL" },
            { "CPAP_LS",                             "P_Screen2_DEFAULT_LL" },
            { "CPAP_SL",                             "P_Screen2_DEFAULT_LL" },
        
            { "CPIP_1",                              "P_PIP_SL_TOPLEFT_LL" },
            { "CPIP_2",                              "P_PIP_SL_BOTTOMLEFT_LL" },
            { "CPIP_3",                              "P_PIP_SL_BOTTOMRIGHT_LL" },
            { "CPIP_4",                              "P_PIP_SL_TOPRIGHT_LL" },
        
            { "PIP_1_REVERSE",                       "P_PIP_LS_TOPLEFT_LL" },
            { "PIP_2_REVERSE",                       "P_PIP_LS_BOTTOMLEFT_LL" },
            { "PIP_3_REVERSE",                       "P_PIP_LS_BOTTOMRIGHT_LL" },
            { "PIP_4_REVERSE",                       "P_PIP_LS_TOPRIGHT_LL" },
            
            { "PAM_SL",                              "P_Screen2_SL_LP" },
            { "PAM_LS",                              "P_Screen2_LS_LP" },
        };

        /// <summary>
        /// Lookup is by exact, case-sensitive key because the dictionary uses the default string
        /// comparer. For example, "CPIP_3" returns "L_PIP_SL_BOTTOMRIGHT_LL", while "cpip_3" misses
        /// and returns the default. A null style makes ContainsKey throw ArgumentNullException.
        /// </summary>
        private string GetLandscapeLayoutID(string style)
        {
            if (LandscapeMap.ContainsKey(style))
            {
                // Records the resolved mapping before returning it, so the log shows which ID each
                // incoming style produced.
                FSLogger.Error($"Change MMOStyle[{style.ToString()}] -> MVLayout[{LandscapeMap[style]}]");

                return LandscapeMap[style.ToString()];
            }
            else
            {
                FSLogger.Error($"Change MMOStyle[{style.ToString()}] -> Error!!!!!");
                // Fallback for unmapped styles: the landscape default two-screen layout.
                return "L_Screen2_DEFAULT_LL";
            }
        }


        /// <summary>
        /// Same lookup as the landscape version, against the portrait table.
        /// </summary>
        private string GetPortraitLayoutID(string style)
        {
            if (PortraitMap.ContainsKey(style))
            {
                FSLogger.Error($"Change MMOStyle[{style.ToString()}] -> MVLayout[{PortraitMap[style]}]");

                return PortraitMap[style.ToString()];
            }
            else
            {
                FSLogger.Error($"Change MMOStyle[{style.ToString()}] -> Error!!!!!");
                // Fallback for unmapped styles: the portrait default two-screen layout.
                return "P_Screen2_DEFAULT_LL";
            }
        }
    }
}

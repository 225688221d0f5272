/*
 * Chooses which multi-view layouts to offer for a given maximum screen count and orientation.
 * Fixed static lists hold the portrait and landscape choices, which grow with the screen count.
 * GetDataSet picks one list and, on a smart monitor whose panel is not 16:9, removes the
 * picture-in-picture entries by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    public static class MMOLayoutDataSet
    {
        static List<MMOLayout> Screen2PortraitSet = new List<MMOLayout>
        {
            MMOLayout.P_Screen2_DEFAULT_LL,
            MMOLayout.P_PIP_LS_TOPRIGHT_LL,
        };

        static List<MMOLayout> Screen3PortraitSet = new List<MMOLayout>
        {
            MMOLayout.P_Screen2_DEFAULT_LL,
            MMOLayout.P_PIP_LS_TOPRIGHT_LL,
            MMOLayout.P_Screen3_DEFAULT_LLL,
        };

        static List<MMOLayout> Screen2Set = new List<MMOLayout>
        {
            MMOLayout.L_Screen2_DEFAULT_LL,
            MMOLayout.L_PIP_LS_TOPRIGHT_LL,
        };

        static List<MMOLayout> Screen3Set = new List<MMOLayout>
        {
            MMOLayout.L_Screen2_DEFAULT_LL,
            MMOLayout.L_PIP_LS_TOPRIGHT_LL,
            MMOLayout.L_Screen3_DEFAULT_LLL,
            MMOLayout.L_Screen3_EVEN_LLL,
        };

        static List<MMOLayout> Screen4Set = new List<MMOLayout>
        {
            MMOLayout.L_Screen2_DEFAULT_LL,
            MMOLayout.L_PIP_LS_TOPRIGHT_LL,
            MMOLayout.L_Screen3_DEFAULT_LLL,
            MMOLayout.L_Screen3_EVEN_LLL,
            MMOLayout.L_Screen4_DEFAULT_LLLL,
            MMOLayout.L_Screen4_EVEN_LLLL,
        };

        static List<MMOLayout> Screen5Set = new List<MMOLayout>
        {
            MMOLayout.L_Screen2_DEFAULT_LL,
            MMOLayout.L_PIP_LS_TOPRIGHT_LL,
            MMOLayout.L_Screen3_DEFAULT_LLL,
            MMOLayout.L_Screen3_EVEN_LLL,
            MMOLayout.L_Screen4_DEFAULT_LLLL,
            MMOLayout.L_Screen4_EVEN_LLLL,
        };

        /// <summary>
        /// For portrait, a count of exactly 2 gives the two-entry list, and any other count,
        /// including 1 or 5, gives the three-entry portrait list. For landscape, the checks run
        /// from the top down: 5 or more, then 4, then 3, and anything else, including 0 or a
        /// negative count, gives Screen2Set. For example, maxScreen 3 in landscape returns
        /// Screen3Set with four layouts.
        /// </summary>
        public static List<MMOLayout> GetDataSet(int maxScreen, bool isPortrait)
        {
            List<MMOLayout> ret;

            if (isPortrait)
            {
                ret = maxScreen == 2 ? Screen2PortraitSet : Screen3PortraitSet;
            }
            else
            {
                if (maxScreen >= 5)
                {
                    ret = Screen5Set;
                }
                else if (maxScreen == 4)
                {
                    ret = Screen4Set;
                }
                else if (maxScreen == 3)
                {
                    ret = Screen3Set;
                }
                else
                {
                    ret = Screen2Set;
                }
            }

            // The filter matches any enum name that contains "PIP", so both the L_ and P_
            // picture-in-picture layouts are dropped. RemoveAll edits the chosen static list in
            // place rather than a copy, and that same list is what gets returned.
            if (SupportConfig.IsSmartMonitorSupport && ResolutionConfig.PanelResolutionRatioType != ResolutionRatioType.Ratio_16_9)
            {
                FSLogger.Error("delete pip layout because it's smart monitor and not 16:9 resolution.");
                ret.RemoveAll(data => data.ToString().Contains("PIP"));
            }

            return ret;
        }
    }
}

/*
 * Works out, once per process, the highest video resolution each multi-view screen position can
 * carry, and answers whether an app may launch on a given position. Every position starts at FHD
 * and the configured 4K-capable position setting upgrades some or all of them to UHD; the launch
 * check then compares an app's declared minimum resource and Android status against that table.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.Controls
{
    internal class ScreenResourceControl : Singleton<ScreenResourceControl>
    {
        private Dictionary<MVScreenPosition, MVResource> screenMaxResourceMap = new Dictionary<MVScreenPosition, MVResource>();
        /// <summary>
        /// Members are ordered by capability, so the less-than comparisons below mean a screen
        /// offers less than an app needs.
        /// </summary>
        public enum MVResource
        {
            NONE = 0,
            FHD = 1,
            UHD = 2,
        }
        private ScreenResourceControl()
        {
            CheckResources();
        }

        private void CheckResources()
        {
            FSLogger.Error("CheckResources");
            // The loop increments the enum itself, so it covers every MVScreenPosition value from
            // FIRST up to the one whose number equals NUM_OF_VIEWS.
            MVScreenPosition MAX_NUM = (MVScreenPosition)MMOConfig.NUM_OF_VIEWS;

            // Check HW resource
            for (MVScreenPosition pos = MVScreenPosition.FIRST; pos <= MAX_NUM; ++pos)
            {
                screenMaxResourceMap[pos] = MVResource.FHD;
            }

            switch (ResolutionConfig.MV4KSupportPosition)
            {
                case MV4KScreenPosition.NONE:
                    FSLogger.Error("This is NikeL or KantSU2 model");
                    /// NOP
                    break;
                case MV4KScreenPosition.ALL:
                    // Oscar
                    FSLogger.Error("This is OscarS or OscarP model");
                    for (MVScreenPosition pos = MVScreenPosition.FIRST; pos <= MAX_NUM; ++pos)
                    {
                        screenMaxResourceMap[pos] = MVResource.UHD;
                    }
                    break;
                // For example, with two views this leaves FIRST at FHD and SECOND at UHD.
                case MV4KScreenPosition.TWOSCREEN_RIGHT:
                    // NikeM2,
                    FSLogger.Error("This is NikeM2 or PontusM model");
                    screenMaxResourceMap[MVScreenPosition.SECOND] = MVResource.UHD;
                    break;
                case MV4KScreenPosition.TWOSCREEN_LEFT:
                    // AOT
                    FSLogger.Error("This is AOT model");
                    screenMaxResourceMap[MVScreenPosition.FIRST] = MVResource.UHD;
                    break;
                default:
                    FSLogger.Error("Invalid");
                    break;
            }
        }

        public bool IsAppCanBeLaunchedOnScreen(MVScreenPosition pos, AppsItemData appItem)
        {
            FSLogger.Error($"IsAppCanBeLaunchedOnScreen pos:[{pos}] appID:[{appItem.appID}]");
            if (pos == MVScreenPosition.NONE)
            {
                FSLogger.Error("ScreenPosition is invalid.");
                return false;
            }
            // Graphic app does not have resource. Just launch it.
            if (appItem.minResource.Contains("graphic"))
            {
                FSLogger.Error("Show graphic app");
                return true;
            }

            // A position missing from the table makes TryGetValue fail, which skips the check and
            // lets the app through; an unrecognized Android setting maps to NONE, which no screen
            // is below. Example: an Android minimum of UHD on an FHD position gives FHD < UHD, so
            // the launch is refused.
            if (appItem.isAndroidApp && screenMaxResourceMap.TryGetValue(pos, out var resource) && resource < GetAndroidAppMinResource())
            {
                FSLogger.Error($"{appItem.appID} is Android app. Need to use {GetAndroidAppMinResource()} resource.");
                return false;
            }

            // minResource must not be null, since Contains is called on it, and the match is
            // case-sensitive; the graphic test above runs first, so a value containing both words
            // launches on any valid position.
            if (appItem.minResource.Contains("UHD") && screenMaxResourceMap.TryGetValue(pos, out var requiredResource) && requiredResource < MVResource.UHD)
            {
                FSLogger.Error($"{appItem.appID} needs {appItem.minResource} resource. {pos} supports up to {requiredResource}");
                return false;
            }

            return true;
        }

        private MVResource GetAndroidAppMinResource()
        {
            switch (CommonConfig.AndroidAppMinResource)
            {
                case CommonConfig.MVAndroidAppMinResource.UHD:
                    return MVResource.UHD;
                case CommonConfig.MVAndroidAppMinResource.FHD:
                    return MVResource.FHD;
                default:
                    return MVResource.NONE;
            }
        }
    }
}

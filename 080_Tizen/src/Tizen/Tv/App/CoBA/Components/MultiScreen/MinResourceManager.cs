/*
 * Works out an installed app's minimum multiview resource level (NONE, FHD, FHD_PLUS or UHD) from
 * its metadata, and whether that level calls for a UHD check. Public entry points either take an
 * app id directly or first turn a store id into an app id through WebAppCommon. Both then share
 * one lookup path. Apps recognised as Android-based ignore the metadata value and take their level
 * from a shared Common setting instead. Every failure on the way, whether missing info, missing
 * metadata or an exception, ends as NONE, which callers read as not needing UHD.
 */
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    static class MinResourceManager
    {
        private const string META_DATA_MIN_RESOURCE = "multiview_min_resource";
        private const string META_DATA_ANDROID_APP = "http://quavilor.com/tv/metadata/application/android";

        /// <summary>
        /// Members are declared in ascending size so that &gt;= comparisons work; FHD_PLUS and UHD
        /// both count as needing UHD.
        /// </summary>
        public enum MVResource
        {
            NONE,
            FHD,
            FHD_PLUS,
            UHD
        }

        /// <summary>
        /// Returns true only when the shared 4K support position is TWOSCREEN_RIGHT and the app's
        /// minimum is FHD_PLUS or higher. Any other position returns false without reading app
        /// metadata.
        /// </summary>
        public static bool IsNeedToCheckUHDResource(string appId)
        {
            if (Common.MV4KSupportPosition != Common.MV4KScreenPosition.TWOSCREEN_RIGHT)
            {
                return false;
            }
            else if (!IsAppNeedUHDResourceByAppId(appId))
            {
                return false;
            }
           
            return true;
        }

        public static bool IsAppNeedUHDResourceByInstanceId(string instanceId)
        {
            FSLogger.Error(instanceId);
            return GetAppMinResourceByInstanceId(instanceId) >= MVResource.FHD_PLUS;
        }

        private static bool IsAppNeedUHDResourceByAppId(string appId)
        {
            return GetAppMinResourceByAppId(appId) >= MVResource.FHD_PLUS;
        }

        /// <summary>
        /// A null or empty id gives NONE, and so does any exception in the store-id lookup, such as
        /// no matching installed app.
        /// </summary>
        private static MVResource GetAppMinResourceByInstanceId(string instanceId)
        {
            try
            {
                if (string.IsNullOrEmpty(instanceId))
                {
                    return MVResource.NONE;
                }

                string appId = Singleton<WebAppCommon>
                    .GetInstance()
                    .GetInstalledApplicationByStoreId(instanceId)
                    .ApplicationId;

                return GetAppMinResourceByAppId(appId);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.Message);
                return MVResource.NONE;
            }

        }

        /// <summary>
        /// Checks run in a fixed order. Missing info or metadata gives NONE. Next, the launcher id
        /// and any app carrying the Android metadata key both use the shared Android setting. Only
        /// after that is the min-resource entry read.
        /// </summary>
        private static MVResource GetAppMinResourceByAppId(string appId)
        {
            try
            {
                using (ApplicationInfo applicationInfo = ApplicationManager.GetInstalledApplication(appId)) 
                {
                    FSLogger.Error("GetAppMinResource " + appId);

                    if (applicationInfo == null)
                    {
                        FSLogger.Error("Fail to get App Info");
                        return MVResource.NONE;
                    }

                    if (applicationInfo.Metadata == null)
                    {
                        FSLogger.Error("Metadata is Null");
                        return MVResource.NONE;
                    }

                    if (appId.Equals("com.quavilor.tv.android-launcher"))
                    {
                        FSLogger.Error("com.quavilor.tv.android-launcher supports " + GetAndroidAppMinResource().ToString() + " resource.");
                        return GetAndroidAppMinResource();
                    }

                    string value;
                    if (applicationInfo.Metadata.TryGetValue(META_DATA_ANDROID_APP, out value))
                    {
                        FSLogger.Error(appId + " supports " + GetAndroidAppMinResource().ToString() + " resource because this is android app.");
                        return GetAndroidAppMinResource();
                    }

                    string minResource;
                    if (!applicationInfo.Metadata.TryGetValue(META_DATA_MIN_RESOURCE, out minResource))
                    {
                        FSLogger.Error("Metadata doesn't contain min resource.");
                        return MVResource.NONE;
                    }

                    // UHD is tested before the literal "FHD*", so a value containing both gives
                    // UHD. A value containing "FHD*" gives FHD_PLUS, and any other present value,
                    // such as "FHD", falls through to FHD.
                    if (minResource.Contains("UHD"))
                    {
                        FSLogger.Error(appId + " needs UHD");
                        return MVResource.UHD;
                    }
                    else if(minResource.Contains("FHD*"))
                    {
                        FSLogger.Error(appId + " needs FHD+");
                        return MVResource.FHD_PLUS;
                    }
                   
                    FSLogger.Error(appId + " needs FHD");
                    return MVResource.FHD;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.Message);
                return MVResource.NONE;
            }
        }

        /// <summary>
        /// Only the UHD and FHD settings are recognised, so Android apps never report FHD_PLUS, and
        /// any other setting gives NONE.
        /// </summary>
        private static MVResource GetAndroidAppMinResource()
        {
            switch(Common.AndroidAppMinResource)
            {
                case Common.MVAndroidAppMinResource.UHD:
                    return MVResource.UHD;
                case Common.MVAndroidAppMinResource.FHD:
                    return MVResource.FHD;               
                default:
                    return MVResource.NONE;
            }
        }

    }
}

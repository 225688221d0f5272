/*
 * Supplies the ordered child component ids for the apps layer. GetItems first builds the default
 * list: supported app tiles, unless apps are placed on the LEFT, then the Mobile and PC tiles,
 * then a USB camera tile when a camera is supported. It then reorders that list by
 * RecentAppsManager's reference list, and it always returns true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.ScreenOnScreen.AppData.RecentApps;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    class CompMultiScreenAppsLayerList : ComponentCache
    {
        /// <summary>
        /// This is a separate PreviewManager instance, not the GetInstance singleton, and it is
        /// used here only to log each app's data.
        /// </summary>
        private PreviewManager pm = new PreviewManager();
        private string packageName = null;

        public CompMultiScreenAppsLayerList(Component component) : base(component)
        {
            // Falls back to the instance id when no package name can be resolved; in this class
            // the value is only logged.
            if (!Singleton<WebAppCommon>.GetInstance().GetPackageName2(component.InstanceID, ref packageName))
            {
                packageName = component.InstanceID;
            }

            FSLogger.Debug("[MVP] storeid:" + component.InstanceID + " packageName:" + packageName);
        }

        public override bool GetItems(out string[] items)
        {
            FSLogger.Debug("[MVP] ");

            var itemList = new List<string>();

            BuildTileList(ref itemList);

            OrderTileList(ref itemList);

            items = itemList.ToArray();

            return true;
        }

        private void BuildTileList(ref List<string> itemList)
        {
            // Apps
            if (!Common.GetAppsSupportPosition().Equals(AppsSupportPosition.LEFT))
            {
                List<string> appStoreIdList;

                Singleton<SupportedAppManager>.GetInstance().GetSupportedAppList(out appStoreIdList);

                foreach (string storeId in appStoreIdList)
                {
                    // The data is read only for the debug log; every supported app gets a tile
                    // whether or not it has data.
                    string appData = pm.Data(storeId);

                    FSLogger.Debug("[MVP] AppData: " + storeId + "|" + appData);

                    itemList.Add(ComponentID(CompMultiScreenAppTile.CLASS_ID, storeId));
                }
            }

            // Mobile/PC
            itemList.Add(ComponentID("s/mvmobile.tile", "Mobile"));
            itemList.Add(ComponentID("s/mvmobile.tile", "PC"));

            // Camera
            if (Common.IsCameraSupport)
            {
                itemList.Add(ComponentID("s/usbcam.tile", "USBCAM"));
            }
        }

        /// <summary>
        /// OrderBy is stable, so ids missing from the reference list keep their built order at the
        /// end. For example, items [A, B, Mobile, PC] with refList [B, A] give [B, A, Mobile, PC].
        /// </summary>
        private void OrderTileList(ref List<string> itemList)
        {
            try
            {
                if (Singleton<RecentAppsManager>.GetInstance().GetOrderingReferenceList(out List<string> refList))
                {
                    if (refList != null)
                    {
                        FSLogger.Debug("[MVP] == Start");
                        refList.ForEach(item => FSLogger.Error("[MVP]  " + item));
                        FSLogger.Debug("[MVP] == End");

                        var guideItemList = itemList.OrderBy(id =>
                        {
                            SeperateComponentID(id, out string classId, out string storeId);
                            // Matching uses the id part of each component id, so fixed tiles such
                            // as "Mobile" match only if that exact string is in the reference
                            // list.
                            int idx = refList.IndexOf(storeId);

                            // not found
                            if (idx == -1) return Int32.MaxValue;

                            return idx;
                        }).ToList();

                        // The list is replaced only after ordering succeeds; any exception, or a
                        // false or null reference list, leaves the built order in place.
                        itemList = guideItemList;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
        }
    }
}

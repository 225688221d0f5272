/*
 * Supplies the child component IDs for one list, chosen by the instance ID captured at
 * construction. Outside workMode every list holds exactly one layer component for its own ID. In
 * workMode "device" first refreshes device data and adds edit and how-to-use layers, and
 * "communication" adds a personal layer only for certain regions.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Tizen.Network.Bluetooth;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Config;
using static Tizen.TV.Service.CoBA.Core.Component;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    internal class CompPConScreenList : ComponentCache
    {
        private string InstanceId { get; set; }

        public CompPConScreenList(Component component) : base(component)
        {
            this.InstanceId = component.InstanceID;
        }

        /// <summary>
        /// Always returns true, and items is never null; it holds one to three IDs.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            if (!ResourcePConScreen.workMode)
            {
                items = new string[] {
                ComponentID(CompPConScreenLayer.CLASS_ID, InstanceId),
                };
            }
            else
            {
                List<string> ComponentList = new List<string>();
                if (InstanceId.Equals("device"))
                {
                    // Device data is refreshed before the list is built, so the device layer
                    // reflects the current device list when it is created.
                    DeviceDataManager.UpdateDeviceList();
                }
                if (InstanceId.Equals("device"))
                {

                    ComponentList.Add(ComponentID(CompPConScreenLayer.CLASS_ID, InstanceId));
                    ComponentList.Add("d/pconscreen.edit.layer");
                    ComponentList.Add("d/pconscreen.layer@howtouse");
                }
                else if (InstanceId.Equals("communication"))
                {
                    ComponentList.Add(ComponentID(CompPConScreenLayer.CLASS_ID, InstanceId));
                    // The region string is read on every call. Only exactly "KOR" or "US" adds the
                    // personal layer; any other value, including null, leaves just the
                    // communication layer.
                    string locationinfo = system_info.GetString(SystemInfoKeye.TVTOOL_LOCATION_SET_INFO_CHECK_APP_LIST_REGION);
                    if (locationinfo == "KOR" || locationinfo == "US")
                    {
                        ComponentList.Add("d/pconscreen.layer@personal");
                    }
                }
                else
                {
                    ComponentList.Add(ComponentID(CompPConScreenLayer.CLASS_ID, InstanceId));
                }
                items = ComponentList.ToArray();
            }
            return true;
        }

    }
}

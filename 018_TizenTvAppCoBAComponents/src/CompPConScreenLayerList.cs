/*
 * Supplies item IDs for a pconscreen layer, picking a data manager by the instance ID given at
 * construction; an unknown ID yields an empty array and false. The device and how-to-use paths
 * also set visibility on this component or its parent and call UpdateItem, so filling the list
 * changes the display. The device path reads ResourcePConScreen.CountDevice after
 * DeviceDataManager.GetDeviceItemList has filled the list.
 */
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
	public class CompPConScreenLayerList : ComponentCache
	{
        List<string> listPackageId = new List<string>();
        private string InstanceId { get; set; }

        private Component component = null;

        public CompPConScreenLayerList(string componentID, Component comp)
        {
            InstanceId = componentID;
            component = comp;
        }

		public void GetDeviceItemList(ref List<string> ItemList)
		{
			// The first-voice-guide check is taken before the list is refreshed, and its result is
			// passed on only when devices exist.
			bool first = DeviceDataManager.CheckFirstVoiceGuideItemIsDevice();
			DeviceDataManager.GetDeviceItemList(ref ItemList);
			if (component.Parent == null)
			{
				FSLogger.Error($"component.Parent :{component.Parent}");
			}
			else
			{
				bool focusStatus = component.Parent.Visible;
                // With devices present, the parent layer is shown outside work mode. In work mode
                // the "d/pconscreen.tcmp" item is dropped and this component is shown instead.
                if (ResourcePConScreen.CountDevice != 0)
                {
                    ResourceUtil.SetFirstVoiceGuide(ResourcePConScreen.CountDevice, focusStatus, first);
                    if (!ResourcePConScreen.workMode)
                    {
                        component.Parent.Visible = true;
                        component.Parent.UpdateItem();
                    }
                    else
                    {
                        if (ItemList.Contains("d/pconscreen.tcmp"))
                        {
                           FSLogger.Debug($"GetDeviceItemList11 - deviceCnt={ResourcePConScreen.CountDevice} -yh9");
                            ItemList.Remove("d/pconscreen.tcmp");
                        }
                        component.Visible = true;
                        component.UpdateItem();
                    }
                }
                else
                {
                    // With no devices, the parent is hidden outside work mode. In work mode
                    // "d/pconscreen.tcmp" is appended and this component is hidden. In both modes
                    // the first-device record and the voice guide are then reset.
                    if (!ResourcePConScreen.workMode)
                    {
                        component.Parent.Visible = false;
                        component.Parent.UpdateItem();
                    }
                    else
                    {
                            FSLogger.Debug($"GetDeviceItemList22 - deviceCnt={ResourcePConScreen.CountDevice} -yh9");
                            ItemList.Add("d/pconscreen.tcmp");
                        component.Visible = false;
                        component.UpdateItem();
                    }
                    AppControlUtil.FirstDevice = "";
                    ResourceUtil.SetFirstVoiceGuide(ResourcePConScreen.CountDevice, focusStatus, false);
                }
            }
        }

        public override bool GetItems(out string[] items)
		{
			List<string> itemList = new List<string>();

			switch (InstanceId)
			{
				case "service":
                    int isEditMode = ResourcePConScreen.workMode ? 1 : 0;
                    ServiceDataManager.UpdateServiceList(ref itemList, isEditMode);
                    // In work mode, if there is a connection history, UpdateServiceList runs a
                    // second time with mode 0 on the same list.
                    if (ResourcePConScreen.workMode)
                    {
                        if (component.Parent != null)
                        {
                            bool hasConnHistory = DeviceListUtil.CheckConnHistory();
                            if (hasConnHistory)
                            {
                                ServiceDataManager.UpdateServiceList(ref itemList, 0);
                            }
                        }
                    }
                    break;
				case "web":
					WebDataManager.UpdateWebList(ref itemList);
					break;
				case "device":
					GetDeviceItemList(ref itemList);
					break;
				case "personal":
					PersonalAppsDataManager.UpdateAppList(ref itemList);
					break;
                case "communication":
                    CommunicationDataManager.UpdateAppList(ref itemList);
                    break;
				case "howtouse":
					// isConnHistory holds the negation of CheckConnHistory. The how-to-use list is
					// shown and filled only when there is no connection history; otherwise its
					// data is cleared and the component is hidden.
					bool isConnHistory = !(DeviceListUtil.CheckConnHistory());
					if (isConnHistory) {
						component.Visible = true;
						component.UpdateItem();
						HowtoUseManager.UpdateServiceList(ref itemList);
					} else {
						HowtoUseManager.ClearDictionary();
						component.Visible = false;
						component.UpdateItem();
					}
					break;
				default:
					items = new string[] { };
					return false;
			}
			items = itemList.ToArray();
			return true;
        }

        public void SetItems(List<string> list)
        {
            listPackageId = list;
        }
    }
}

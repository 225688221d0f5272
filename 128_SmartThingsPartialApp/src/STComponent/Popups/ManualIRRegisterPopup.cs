/*
 * Runs a popup that walks the user from a device type to a brand and then hands the matching IR
 * devices to IRControlPopup. CreatePopupComponent shows a loading indicator and starts the
 * device-type fetch. Each fetch result sets iViewType and the matching list, then ShowList fills
 * the bridge and swaps the loading indicator for the list. A row click clears the list, shows
 * loading again and uses iViewType to decide whether to fetch brands or devices. The device step
 * closes this popup and either opens IRControlPopup or exits the app, as does the Cancel button.
 */
using SmartThingsPartialApp.Common;
using SmartThingsPartialApp.Common.STComponent.Popups;
using SmartThingsPartialApp.SmartThingsCore;
using SmartThingsPartialApp.STComponent.IRControl;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.GarvaVel;
using SmartThingsAppResources.TextResources;
using Tizen.Applications;

namespace SmartThingsPartialApp.STComponent.Popups
{
    /// <summary>
    /// One list row: its kind (device type or brand) and the text shown on the tile.
    /// </summary>
    class ManualIRItemData
    {
        public enum ItemType
        {
            DEVICE,
            BRAND
        }
        public ItemType itemType { get; set; }
        public string Name { get; set; }
        public ManualIRItemData(ItemType _type, string _Name)
        {
            itemType = _type;
            Name = _Name;
        }
    }

    /// <summary>
    /// Adapter that feeds a single-group ListV from a mutable list. AddItem and RemoveAll tell the
    /// list about each change so it redraws.
    /// </summary>
    class ManualIRRegisterBridge : Bridge
    {
        private List<ManualIRItemData> _dataList = null;
        private string GroupTitle = "";
        public ManualIRRegisterBridge(List<ManualIRItemData> dataList)
        {
            _dataList = dataList;
        }
        /// <summary>
        /// groupIndex is ignored everywhere in this bridge because there is only this one group.
        /// </summary>
        public override int GetGroupCount()
        {
            return 1;
        }
        public override int GetItemCount(int groupIndex)
        {
            return _dataList.Count;
        }

        /// <summary>
        /// Reads straight from the backing list, so an itemIndex outside 0..Count-1 throws from the
        /// List indexer.
        /// </summary>
        public ManualIRItemData GetItem(
          int groupIndex,
          int itemIndex)
        {
            return _dataList[itemIndex];
        }

        public void AddItem(ManualIRItemData data)
        {
            _dataList.Add(data);
            // Each append is reported on its own, so filling N rows sends N notifications.
            this.NotifyDataAdded(0, 1);
        }

        public override void OnBindItemView(
          Tizen.TV.FLUX.Component.Component itemView,
          int groupIndex,
          int itemIndex)
        {
            // Name and MainText both take the row text, so the tile's view name matches what is
            // displayed.
            if (itemView is TextTileSingleLine)
            {
                TextTileSingleLine textTileSingleLine = itemView as TextTileSingleLine;
                textTileSingleLine.Name = _dataList[itemIndex].Name;
                textTileSingleLine.MainText = _dataList[itemIndex].Name;
                textTileSingleLine.UpdateLayout();
            }
        }

        /// <summary>
        /// Returns "DEVICE" or "BRAND", but OnCreateItemView builds the same tile for either value.
        /// </summary>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            return _dataList[itemIndex].itemType.ToString(); ;
        }

        public override Tizen.TV.FLUX.Component.Component OnCreateItemView(
          string viewType)
        {
            Logger.Start();
            Logger.Info("viewType [" + viewType + "]");

            TextTileSingleLine textTileSingleLine = new TextTileSingleLine("C_TextTileSingleLine_01")
            {
                Name = "",
                UnitSize = new UnitSize(92, 11),
                MainText = "",
                ImageBoxVisibility = false,
                CheckBoxVisibility = false,
                MainTextHorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin,
                CornerRadius = new Tizen.NUI.Vector4(16, 16, 16, 16)
            };

            return textTileSingleLine;
        }

        public override void OnDestroyItemView(
          Tizen.TV.FLUX.Component.Component itemView)
        {
            Logger.Start();
        }

        /// <summary>
        /// Left empty, and OnCreateGroupTitle returns null, so the list shows no group header.
        /// </summary>
        public override void OnBindGroupTitle(
          Tizen.TV.FLUX.Component.Component titleView,
          int groupIndex)
        {

        }

        public override Tizen.TV.FLUX.Component.Component OnCreateGroupTitle(string titleType)
        {
            Logger.Start();

            return null;
        }

        /// <summary>
        /// Called before each new step so rows from the previous step do not mix with the new ones.
        /// </summary>
        public void RemoveAll()
        {
            _dataList.Clear();
            this.NotifyDataReset();
        }
    }

    class ManualIRRegisterPopup : STPopupBase
    {
        private Tizen.NUI.BaseComponents.View prevFocusedView = null;
        private PopupBottom newManualIRPopup;
        private Layout customRootLayout;
        private ListV listVSingleGroup;
        private ManualIRRegisterBridge bridgeManualIRRegister;
        /// <summary>
        /// Step marker: 0 before device types arrive, 1 while device types are listed, 2 while
        /// brands are listed, 3 after devices are fetched. It picks the list that a click indexes
        /// into and the message ShowList displays.
        /// </summary>
        private int iViewType = 0;

        List<IrDeviceType> deviceList = new List<IrDeviceType>();
        List<string> brandList = new List<string>();
        List<IrDeviceParam> manualDeviceList = new List<IrDeviceParam>();
        Loading loadingObj;

        public ManualIRRegisterPopup(Tizen.NUI.BaseComponents.View currentFocusedView) : base(currentFocusedView)
        {
            Logger.Start();
            this.prevFocusedView = currentFocusedView;
            // Passed on to IRControlPopup when the device step finishes.
            this.appRunning = true;
        }

        public bool appRunning { get; set; }

        protected override void CreatePopupComponent()
        {
            this.newManualIRPopup = new PopupBottom("P_PopupLargeRight_01")
            {
                Name = "Manual IR Popup",
                UnitSize = new UnitSize(161, 97),
                ButtonCount = 1,
                TitleText = Resources.TV_SID_DEVICEGRAPH_CAAUG_ADD_DEVICE,
                MessageText = Resources.TV_SID_DEVICEGRAPH_INFO_FOUND_NOT_MATCH_DEVICE_TYPE,
                CustomHeight = 52
            };
            this.newManualIRPopup.SetButtonText(0, Resources.COM_SID_CANCEL_ABBR_6);
            // The popup has one button, index 0, labelled Cancel; pbOKButtonEvent treats it as
            // close-and-exit.
            this.newManualIRPopup.ButtonEvent += new EventHandler<PopupBase.ButtonEventArgs>(this.pbOKButtonEvent);

            // The custom layout must exist before the fetch below, because ShowList removes
            // loadingObj from it and adds the list to it.
            CreateCustomLayout();

            // Add
            this.popupLayout.Add(this.newManualIRPopup);
            popupLayout.UpdateLayout();

            // Not awaited; the returned task is discarded and any exception is caught and logged
            // inside the method.
            this.GetManualDeviceTypesAsync();
        }

        private void CreateCustomLayout()
        {
            this.customRootLayout = new Layout(LayoutTypes.LinearVertical)
            {
                BackgroundColor = Tizen.NUI.Color.Transparent,
                UnitSize = new UnitSize(109, 52),
                MinimumUnitSize = new UnitSize(109, 52),
                MaximumUnitSize = new UnitSize(109, 52)
            };
            customRootLayout.LayoutParam.Align = Aligns.CenterHorizontal | Aligns.VerticalFill;
            customRootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            customRootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            customRootLayout.LayoutParam.Padding.All = 0;
            customRootLayout.LayoutParam.ItemGap = 0;

            loadingObj = new Loading("C_Loading_01")
            {
                UnitSize = new UnitSize(30, 18),
                Name = "loading"
            };
            
            this.listVSingleGroup = new ListV("P_ListV_01")
            {
                Name = "ListV",
                PressFeedbackEnabled = true,
                BounceBackWithFocusMovementEnabled = true,
                Padding = new Tizen.NUI.Extents(6, 6, 2, 2),
                ItemDividerGap = 1,
                ExpandingClippingArea = new ListBase.ClippingArea { ExpandingType = "Fixed", ClippingUnitArea = new Tizen.NUI.Extents(4, 4, 0, 0) },
                LayoutParam = new FluxLayoutParam() { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT, HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN }
            };

            bridgeManualIRRegister = new ManualIRRegisterBridge(new List<ManualIRItemData>());
            this.listVSingleGroup.SetBridge(this.bridgeManualIRRegister);
            this.listVSingleGroup.ItemClickEvent += this.OnItemClickEventAsync;
            // On first creation deviceList is still empty, so the loading indicator is shown and
            // ShowList adds the list once the fetch completes.
            if (deviceList.Count == 0)
            {
                customRootLayout.Add(loadingObj);
            }
            else
            {
                customRootLayout.Add(listVSingleGroup);
                listVSingleGroup.SetFocusTo(0, 0);
            }
            // Add
            this.newManualIRPopup.AddToCustom(this.customRootLayout);
        }

        /// <summary>
        /// async void click handler. It swaps the list for the loading indicator, clears the rows
        /// and moves focus to the Cancel button, then fetches the next step. e.ItemIndex lines up
        /// with deviceList or brandList because ShowList added rows in the same order as those
        /// lists. With iViewType 3 no fetch is started.
        /// </summary>
        private async void OnItemClickEventAsync(object sender, Tizen.TV.FLUX.Component.ListBase.ItemClickEventArgs e)
        {
            if (sender is ListV)
            {
                customRootLayout.Remove(listVSingleGroup);
                bridgeManualIRRegister?.RemoveAll();
                customRootLayout.Add(loadingObj);
                SetFocus();

                if (iViewType == 1)
                {
                    await this.SetTypeAndGetManualBrandsAsync(deviceList[e.ItemIndex]);
                }
                else if (iViewType == 2)
                {
                    await this.SetBrandAndGetManualDevicesAsync(brandList[e.ItemIndex]);
                }
            }
        }

        /// <summary>
        /// On success it moves to step 1 and shows the device types. On an exception it logs,
        /// returns null and leaves the loading indicator in place.
        /// </summary>
        public async Task<List<IrDeviceType>> GetManualDeviceTypesAsync()
        {
            try
            {
                Logger.Start();
                List<IrDeviceType> result = await FrameworkController.GetInstance().STClient.Service.Ir.GetManualDeviceTypesAsync();
                Logger.Info(string.Format("GetManualDeviceTypesAsync() Task Done result: {0}", result));
                iViewType = 1;
                deviceList = result;
                this.ShowList();
                Logger.End();
                return result;
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }
            Logger.End();
            return null;
        }

        /// <summary>
        /// Passes the chosen type to the IR service and shows the returned brands as step 2. Errors
        /// are logged and give null.
        /// </summary>
        public async Task<List<string>> SetTypeAndGetManualBrandsAsync(IrDeviceType device_type)
        {
            try
            {
                List<string> result = await FrameworkController.GetInstance().STClient.Service.Ir.SetTypeAndGetManualBrandsAsync(device_type);
                Logger.Info(string.Format("SetTypeAndGetManualBrandsAsync() Task Done result: {0}", result));
                iViewType = 2;
                brandList = result;
                this.ShowList();
                return result;
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Each returned IIr becomes a hidden IrDeviceParam whose name is the device name, a space
        /// and the type's display string. The type is also converted to its API string.
        /// </summary>
        public async Task<List<IIr>> SetBrandAndGetManualDevicesAsync(string brand_name)
        {
            try
            {
                List<IIr> result = await FrameworkController.GetInstance().STClient.Service.Ir.SetBrandAndGetManualDevicesAsync(brand_name);
                Logger.Info(string.Format("SetBrandAndGetManualDevicesAsync() Task Done result: {0}", result));
                iViewType = 3;

                result.ForEach(item =>
                {
                    IrDeviceParam irdevice = new IrDeviceParam();
                    irdevice.Codeset = item.Codeset;
                    irdevice.Name = item.Name + " " + IRUtils.ConvertTypeToSIDString(item.DeviceType);
                    irdevice.DeviceType = IRUtils.ConvertTypeToAPIString(item.DeviceType);
                    irdevice.DetectionType = item.DetectionType;
                    irdevice.ControlState = (int)item.ControlState;
                    irdevice.Index = item.Index;
                    irdevice.Visible = false;

                    manualDeviceList.Add(irdevice);
                });

                Logger.Info(string.Format("manual device list Count: {0}", manualDeviceList.Count));
                // This popup is closed before the next one opens, whether or not any devices were
                // found.
                this.Deactivate();

                // With no devices there is nothing to control, so the app exits instead of showing
                // an empty IRControlPopup.
                if (manualDeviceList.Count > 0)
                {
                    // manualDeviceList is the list that ForEach filled; prevFocusedView is passed
                    // on so later focus can go back to the view that opened this flow.
                    IRControlPopup irPopup = new IRControlPopup(1, manualDeviceList, prevFocusedView);
                    irPopup.appRunning = this.appRunning;
                    irPopup.Activate();
                }
                else
                {
                    Logger.Error("Exit App");
                    Application.Current.Exit();
                }

                return result;
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }
            return null;
        }

        private void ShowList()
        {
            Logger.Start();

            // Step 1 shows the device-type message; any other step shows the select-brand message.
            newManualIRPopup.MessageText = iViewType == 1 ? Resources.TV_SID_DEVICEGRAPH_INFO_FOUND_NOT_MATCH_DEVICE_TYPE : Resources.TV_SID_DEVICEGRAPH_SELECT_DEVICE_BRAND;
            customRootLayout.Remove(loadingObj);

            // Step 1 rows show the display string of each IrDeviceType; step 2 rows show the brand
            // names as returned.
            if (iViewType == 1)
            {
                deviceList.ForEach(item =>
                {
                    bridgeManualIRRegister.AddItem(new ManualIRItemData(ManualIRItemData.ItemType.DEVICE, IRUtils.ConvertTypeToSIDString(item)));
                });
            }
            else if (iViewType == 2)
            {
                brandList.ForEach(item =>
                {
                    bridgeManualIRRegister.AddItem(new ManualIRItemData(ManualIRItemData.ItemType.BRAND, item));
                });
            }

            customRootLayout.Add(listVSingleGroup);
            customRootLayout.UpdateLayout();
            // Focus goes to the first row of group 0 once the list is back in the layout.
            listVSingleGroup.SetFocusTo(0, 0);
        }

        /// <summary>
        /// Handles only a Clicked event on button 0 (Cancel), which closes the popup and ends the
        /// app.
        /// </summary>
        void pbOKButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            if (sender is PopupBase)
            {
                if (e.EventType == PopupBase.EventTypes.Clicked)
                {
                    Logger.Info(string.Format("Clicked [{0}]", e.ButtonIndex));
                    if (e.ButtonIndex == 0)
                    {
                        Deactivate();
                        Application.Current.Exit();
                    }
                }
            }
        }

        /// <summary>
        /// Moves focus to the Cancel button, for example while the loading indicator replaces the
        /// list.
        /// </summary>
        protected override void SetFocus()
        {
            newManualIRPopup.FocusedButtonIndex = 0;
        }
    }
}

/*
 * Shows a bottom popup that scans for mobile devices, lists them and starts mirroring with the one
 * the user picks. The constructor builds the list, the loading indicator and a "not found" guide
 * text box. StartScan and RefreshScan clear the bridge data, restart a one-shot 15-second timer,
 * put the list back in place and show the loading indicator. AddDevice hides the indicator and
 * appends each result to group 0. If the timer fires with no devices, the list is swapped for the
 * guide text. Focus and list events are passed to TTSControl with the title, message, item count
 * and button text.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using MSView.Controls.Mobile;
using Tizen.TV.Service.CoBA.Common;
using MSView.Utils;
using MSView.Controls.Voice;
using MSView.TextResource;

namespace MSView.Views.PopupState
{
    /// <summary>
    /// The component for Connect Mobile View.
    /// </summary>
    internal class ConnectMobileView : PopupBottom
    {
        /// <summary>
        /// List of found devices, with its data supplied by connectMobileBridge; it also hosts
        /// loadingProgress as a child.
        /// </summary>
        private ListV connectMobileList = null;
        /// <summary>
        /// Container added to the popup's custom area; it holds either connectMobileList or
        /// noDeviceGuideTextBox, and code that swaps them keeps only one attached at a time.
        /// </summary>
        private Layout connectMobileLayout = null;
        /// <summary>
        /// Created in CreateBaseLayout but attached only when a scan times out with zero devices.
        /// </summary>
        private TextBox noDeviceGuideTextBox = null;
        /// <summary>
        /// One-shot scan timeout; StartScanTimer replaces it on every scan, so at most one is live.
        /// </summary>
        private Timer connectMobileScanTimer = null;
        private ConnectMobileBridge connectMobileBridge;
        private Loading loadingProgress;
        private string oneUIVersion = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAOCT_ONE_UI_VERSION, "3.1");
        private string popupTitle = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_CONNECT_A, TextResource.TextResource.Resources.COM_IDWS_MOIP_MOBILE_KR_MO);

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectMobileView"/> class.
        /// </summary>
        public ConnectMobileView() : base("P_PopupBasicRight_01")
        {
            // The constructor needs the base layout to exist before UpdateLayout, so
            // CreateBaseLayout runs first.
            FSLogger.Error("ConnectMobileView", ".ctor");

            // create components
            CreateBaseLayout();

            // update components
            UpdateLayout();
        }

        /// <summary>
        /// Dispose components owned by this class
        /// </summary>
        /// <param name="type">Dispose type</param>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose", "Dispose");

            // Child views and the timer are released only on explicit disposal; other dispose
            // types go straight to the base.
            if (type == DisposeTypes.Explicit)
            {
                // release managed resources
                EraseUtil.DisposeAndErase(ref this.connectMobileList);
                EraseUtil.DisposeAndErase(ref this.connectMobileLayout);
                EraseUtil.DisposeAndErase(ref this.noDeviceGuideTextBox);
                EraseUtil.DisposeAndErase(ref this.loadingProgress);

                // The timer is stopped before disposal so it cannot tick again while the view is
                // being torn down.
                if (connectMobileScanTimer != null)
                {
                    connectMobileScanTimer.Stop();
                    connectMobileScanTimer.Dispose();
                    connectMobileScanTimer = null;
                }
            }

            // call the base method
            base.Dispose(type);
        }

        private void CreateBaseLayout()
        {
            // The popup carries two buttons: index 0 is Refresh and index 1 is Skip, and focus
            // starts on Refresh.
            UnitSize = new UnitSize(121, 94);
            Focusable = true;
            TitleText = popupTitle;
            ButtonCount = 2;

            MessageText = string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CADEC_MIRRORING_MOBILE_SELELCT_LIST_MSG, oneUIVersion);

            SetButtonText(0, TextResource.TextResource.Resources.COM_TV_SID_REFRESH);
            SetButtonText(1, TextResource.TextResource.Resources.COM_SID_SKIP);
            FocusedButtonIndex = 0;
            ShowWithAppearAnimation();

            // The layout's height of 49 units matches the CustomHeight set at the end, so the
            // custom area fits the list.
            connectMobileLayout = new Layout(LayoutTypes.Simple);
            connectMobileLayout.Name = " inputFieldLayout";
            connectMobileLayout.UnitSize = new UnitSize(69, 49);
            connectMobileLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            connectMobileLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            connectMobileLayout.LayoutParam.Align = Aligns.Center;
            connectMobileLayout.BackgroundColor = Color.Transparent;

            this.connectMobileList = new ListV("P_ListV_01");
            this.connectMobileList.Name = "ListV[SingleGroup]";
            this.connectMobileList.BackgroundColor = new Color(0, 0, 0, 0.4f);
            // Auto focus is off, so opening the list does not move focus off the popup buttons.
            this.connectMobileList.AutoFocusEnabled = false;
            this.connectMobileList.BounceBackEnabled = true;
            this.connectMobileList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.connectMobileList.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            // The bridge owns the device data. The list reads from it, and the event handlers use
            // it to map group and item indexes back to a DeviceListItemData.
            connectMobileBridge = new ConnectMobileBridge();
            connectMobileList.SetBridge(connectMobileBridge);
            connectMobileList.ListEvent += ConnectMobileListListEvent;
            connectMobileList.ItemClickEvent += ConnectMobileListClickEvent;

            this.loadingProgress = new Loading("C_Loading_01");
            this.loadingProgress.UnitSize = new UnitSize(61, 18);
            this.loadingProgress.ParentOrigin = ParentOrigin.Center;
            this.loadingProgress.PivotPoint = PivotPoint.Center;
            this.loadingProgress.PositionUsesPivotPoint = true;
            this.loadingProgress.Text1 = TextResource.TextResource.Resources.TV_SID_MVIEW_CADEC_DEVICE_SEARCHING_DOT;
            TextBox textBox = this.loadingProgress.GetElement("MainText") as TextBox;
            if (null != textBox)
            {
                textBox.UnitSizeWidth = 61;
            }

            // The loading indicator sits inside the list, centred on it. RaiseToTop keeps it drawn
            // above any item views added later.
            connectMobileList.Add(loadingProgress);
            loadingProgress.RaiseToTop();
            loadingProgress.UpdateLayout();

            // The guide text box is built ahead of time so the timeout handler only has to swap it
            // in.
            noDeviceGuideTextBox = new TextBox("C_TextBoxMultiLine_01");
            noDeviceGuideTextBox.Name = "NoDeviceGuideTextBox";
            noDeviceGuideTextBox.UnitSize = new UnitSize(61, 42);
            noDeviceGuideTextBox.PointSize = Constant.T28;
            noDeviceGuideTextBox.ThemeTextColorChip = "CC_Basic180";
            noDeviceGuideTextBox.OverflowOption = 2;
            noDeviceGuideTextBox.TextWeight = "QuavilorOneUI_400";
            noDeviceGuideTextBox.HorizontalAlign = HorizontalAlignment.Begin;
            noDeviceGuideTextBox.VerticalAlign = VerticalAlignment.Center;
            noDeviceGuideTextBox.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CANOV_NOT_FOUND_MIRRORING_MOBILE;

            connectMobileLayout.Add(connectMobileList);
            connectMobileLayout.UpdateLayout();
            AddToCustom(connectMobileLayout);
            CustomHeight = 49;
        }

        #region Calls from ConnectMobileControl.cs
        /// <summary>
        /// Show Popup
        /// </summary>
        public void ShowPopup()
        {
            Show();
        }

        /// <summary>
        /// Hide Popup
        /// </summary>
        public void HidePopup()
        {
            Hide();
        }

        /// <summary>
        /// Start Scan
        /// </summary>
        public void StartScan()
        {
            FSLogger.Error("StartScan", "StartScan");
            // Stale results are cleared before the timer restarts, so the timeout's zero-count
            // check only sees devices from this scan.
            connectMobileBridge.ResetData();
            StartScanTimer();
            SetListAndLoadingLayout();
        }

        /// <summary>
        /// Refresh Scan
        /// </summary>
        public void RefreshScan()
        {
            FSLogger.Error("RefreshScan", "RefreshScan");
            // Follows the same sequence as StartScan, so a refresh can also recover from the "not
            // found" state.
            connectMobileBridge.ResetData();
            StartScanTimer();
            SetListAndLoadingLayout();
        }

        /// <summary>
        /// Callback function for device scan result
        /// </summary>
        /// <param name="deviceName">Device Name</param>
        /// <param name="deviceAddress">Device Address</param>
        /// <param name="deviceUniqueID">Device Unique ID</param>
        public void AddDevice(string deviceName, string deviceAddress, string deviceUniqueID)
        {
            FSLogger.Error("AddDevice " + deviceName + " " + deviceAddress + " " + deviceUniqueID, "AddDevice");
            // Any result ends the waiting state: the Refresh button is enabled again and the
            // spinner is hidden. The timer keeps running, but its callback skips the swap because
            // the count is no longer zero.
            UpdateRefreshButton(true);
            this.loadingProgress.Hide();
            // Every device goes into group 0, the only group this popup uses.
            connectMobileBridge.AddData(0, deviceName, deviceAddress, deviceUniqueID);
        }

        /// <summary>
        /// Set focus.
        /// </summary>
        /// <param name="index">index of Popup</param>
        public void SetFocus(int index)
        {
            FSLogger.Error(string.Format("SetFocus {0}", index), "SetFocus");
            FocusedButtonIndex = index;
        }

        /// <summary>
        /// Notify the index of button when it is changed.
        /// </summary>
        /// <param name="index">index of Popup</param>
        public void NotifyButtonFocusChanged(int index, bool isFirstEnter)
        {
            // On first entry the whole popup is read out, with the device count added to the
            // message; later focus moves only read the focused button. With 3 devices the suffix
            // is ", 3" plus the plural items text. With 1 device it uses the singular item text.
            // With none it is just ", ".
            if (isFirstEnter)
            {
                string mobileListCount = ", ";
                if (connectMobileBridge.GetItemCount(0) > 0)
                {
                    mobileListCount = mobileListCount + connectMobileBridge.GetItemCount(0).ToString();
                    if (connectMobileBridge.GetItemCount(0) == 1)
                    {
                        mobileListCount = mobileListCount + TextResource.TextResource.Resources.COM_ITEM;
                    }
                    else
                    {
                        mobileListCount = mobileListCount + TextResource.TextResource.Resources.COM_TV_SID_ITEMS;
                    }
                }

                Singleton<TTSControl>.GetInstance().NotifyPopupShow(TitleText, MessageText + mobileListCount, GetButtonText(index));
            }
            else
            {
                Singleton<TTSControl>.GetInstance().NotifyButtonFocusChanged(GetButtonText(index));
            }
        }

        private void ConnectMobileListListEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.Error(string.Format("ConnectMobileListListEvent [GroupIndex] : {0} [ItemIndex] : {1}", e.param[2], e.param[3]), "ConnectMobileListListEvent");
            ListV listView = sender as ListV;

            // Only focus changes in a ListV are read aloud; all other list events are ignored.
            if (listView == null || e.EventType != ListBase.ListEventType.FocusedItemChanged)
            {
                return;
            }

            int groupIndex = e.param[2];
            int itemIndex = e.param[3];
            // A negative group or item index means no item is focused, so there is nothing to look
            // up.
            if (groupIndex < 0 || itemIndex < 0)
            {
                return;
            }

            DeviceListItemData data = connectMobileBridge.GetDeviceListItemData(groupIndex, itemIndex);

            Singleton<TTSControl>.GetInstance().NotifyListSelectChanged(data.Name);
        }

        /// <summary>
        /// Callback for click event
        /// </summary>
        private void ConnectMobileListClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            //  handle mobile device selection here.
            DeviceListItemData data = connectMobileBridge.GetDeviceListItemData(e.GroupIndex, e.ItemIndex);

            // The spinner is shown on the clicked tile before pairing is requested, so the user
            // sees feedback right away.
            ShowLoadingProgress(e.ItemIndex);

            // initiating pairing here;
            Singleton<ReversedMirroringControl>.GetInstance().RequestInitiating(data.Address, "");
        }

        private void SetListAndLoadingLayout()
        {
            // The guide may have been swapped in by an earlier timeout, so it is removed and the
            // list re-added before the layouts are refreshed.
            connectMobileLayout.Remove(noDeviceGuideTextBox);
            connectMobileLayout.Add(connectMobileList);
            connectMobileList.UpdateLayout();
            connectMobileLayout.UpdateLayout();

            // Refresh stays disabled while the scan runs; AddDevice or the timeout enables it
            // again.
            UpdateRefreshButton(false);
            loadingProgress.Show();
            loadingProgress.UpdateLayout();
        }

        private void StartScanTimer()
        {
            // The old timer's handler is detached before it is stopped and disposed, so a pending
            // tick cannot reach OnMobileScanTimerCB a second time.
            if (connectMobileScanTimer != null)
            {
                connectMobileScanTimer.Tick -= OnMobileScanTimerCB;
                connectMobileScanTimer.Stop();
                connectMobileScanTimer.Dispose();
            }
            // The NUI Timer interval is in milliseconds, so this is a 15-second scan window.
            connectMobileScanTimer = new Timer(15000u);
            connectMobileScanTimer.Tick += OnMobileScanTimerCB;
            connectMobileScanTimer.Start();

            FSLogger.Error(string.Format("StartScanTimer Timeout:{0}", 15000), "StartScanTimer");
        }

        private void ShowLoadingProgress(int index)
        {
            FSLogger.Error(string.Format("ShowLoadingProgress index:{0}", index), "ShowLoadingProgress");

            // This lookup finds only item views that are currently loaded in group 0. If the tile
            // is not loaded, nothing is shown.
            TextTileSingleLine selectedDevice = connectMobileList.GetLoadedItemView(0, index) as TextTileSingleLine;

            if (null != selectedDevice)
            {
                // Focus is cleared so the tile being paired cannot be activated again while its
                // spinner shows.
                FocusManager.Instance.ClearFocus();
                Loading slotLoading = new Loading("C_Loading_01");
                slotLoading.Name = "Loading";
                slotLoading.UnitSize = new UnitSize(4, 4);
                slotLoading.IndicatorSize = Loading.IndicatorSizeType.Small;
                slotLoading.UpdateLayout();

                selectedDevice.UpdateLayout();
                (selectedDevice.GetElement("ComponentArea") as View).Add(slotLoading);
                (selectedDevice.GetElement("ComponentArea") as View).Show();
                slotLoading.Show();
            }
        }

        /// <summary>
        /// Returning false from a NUI Timer tick stops the timer, so this handler runs at most once
        /// per scan.
        /// </summary>
        private bool OnMobileScanTimerCB(object source, Timer.TickEventArgs e)
        {
            // UI handling when it is popup display mobile list after finished to running popup.
            FSLogger.Error(string.Format("OnMobileScanTimerCB Timeout:{0}", connectMobileBridge?.GetTotalCount() ?? 999), "OnMobileScanTimerCB");

            // The swap to the guide happens only when the scan found nothing. Otherwise the device
            // list stays as it is.
            if(null != connectMobileBridge && connectMobileBridge.GetTotalCount() == 0)
            {
                UpdateRefreshButton(true);
                loadingProgress.Hide();
                connectMobileLayout.Remove(connectMobileList);
                connectMobileLayout.Add(noDeviceGuideTextBox);
                noDeviceGuideTextBox.UpdateLayout();
                connectMobileLayout.UpdateLayout();
            }

            //Timer run once
            return false;
        }

        /// <summary>
        /// Update popup's refresh button
        /// </summary>
        /// <param name="enable">boolean type for enable</param>
        private void UpdateRefreshButton(bool enable)
        {
            // When Refresh is disabled, focus is first moved to button index 1 (Skip) so it does
            // not rest on a disabled, unfocusable button.
            ButtonBase refreshButton = GetElement("Button1") as ButtonBase;
            if (null != refreshButton)
            {
                if (!enable)
                {
                    FocusedButtonIndex = 1;
                }
                refreshButton.Disabled = !enable;
                refreshButton.Focusable = enable;
                refreshButton.UpdateLayout();
            }
        }
        #endregion Calls from ConnectMobileControl.cs
    }
}

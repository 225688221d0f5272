/*
 * Shows a popup for choosing a mobile device when saving a Multi View layout, or for saving the
 * layout alone. The constructor builds a dimmed root layout around a right-side popup with two
 * buttons. It then adds a custom area that later holds one of three views: a loading indicator, a
 * device list or a no-device text. Show subscribes to the shared MobileListData singleton and to
 * rotation changes, and Hide removes both subscriptions, so the two calls must come in pairs. Scan
 * events then swap the custom area's content, and the outcome reaches the caller through OnFinish.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    class MobileSelectView : IDisposable
    {
        /// <summary>
        /// selected is false only when Back is pressed; mobileId is the clicked tile's Name, or
        /// empty when no device was picked.
        /// </summary>
        public delegate void PopupFinishEvent(bool selected, string mobileId);
        /// <summary>
        /// Starts with an empty handler so the event always has at least one target when invoked.
        /// </summary>
        public event PopupFinishEvent OnFinish = delegate (bool e, string o)
        {

        };

        RootLayout rootLayout = null;
        PopupRight basePopup = null;
        Layout customLayout;
        Loading cLoading;
        ListV cListV;
        TextBox cTextBox;

        /// <summary>
        /// Supplies the rows of cListV. Its total count decides whether the first found device must
        /// first swap in the list view, and whether a stopped scan falls back to the no-device
        /// text.
        /// </summary>
        MobileSelectListBridge cListBridge;

        /// <summary>
        /// Built once per instance from a resource format and the configured One UI version; Show
        /// passes it as a format argument to both message texts.
        /// </summary>
        string oneUIVersion = string.Format(Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTIVIEW_MIX_CAOCT_ONE_UI_VERSION,
                         MMOConfig.TIM_SUPPORT_ONE_UI_VERSION);

        /// <summary>
        /// The order matters because InitializeCustom adds its layout to basePopup, which
        /// Initialize creates.
        /// </summary>
        public MobileSelectView()
        {
            Initialize();
            InitializeCustom();
        }

        /// <summary>
        /// Only logs; the layouts and the singleton subscriptions are not released here, so Hide is
        /// still what detaches the handlers.
        /// </summary>
        public void Dispose()
        {
            FSLogger.Error("Dispose");
        }

        private void Initialize()
        {
            // Root Layout
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LayoutFrame)
            {
                Name = "PopupRootLayout",
                BackgroundColor = Utility.Hex2Color(0x131d22, 0.4F),
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                Focusable = true,
            };
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.VCenter | Aligns.HCenter;

            // Button index 0 is Refresh and index 1 saves the layout only; OnButtonClicked and the
            // focus changes in Show and UpdateRefreshButton rely on this order.
            basePopup = new PopupRight("P_PopupBasicRight_01")
            {
                UnitSize = new UnitSize(121, 94),
                Focusable = true,
                TitleText = "",
                MessageText = "",
                ButtonCount = 2,
                FocusedButtonIndex = 0,
            };

            basePopup.SetButtonText(0, Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_TV_SID_REFRESH);
            basePopup.SetButtonText(1, Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MVIEW_CBAUG_SAVE_LAYOUT_ONLY);
            basePopup.ButtonEvent += OnButtonClicked;
            basePopup.KeyEvent += OnKeyEvent;
            rootLayout.Add(basePopup);
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Reflects the root layout's visibility, which Show and Hide switch.
        /// </summary>
        internal bool IsVisibility()
        {
            return rootLayout.Visibility;
        }

        private void InitializeCustom()
        {
            customLayout = new Layout(LayoutTypes.LayoutFrame)
            {
                Name = " MobileSelectPopup-CustomLayout",
                UnitSize = new UnitSize(69, 49),
                ThemeBackgroundColorChip = "CC_BG210",
            };
            customLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Free;
            customLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            customLayout.LayoutParam.Align = Aligns.VCenter | Aligns.HCenter;
            customLayout.LayoutParam.Padding.Left = 3;
            customLayout.LayoutParam.Padding.Right = 3;
            customLayout.LayoutParam.Padding.Top = 2;

            cListV = new ListV("P_ListV_01")
            {
                Name = "MobileSelectListV",
                AutoFocusEnabled = false,
                BounceBackEnabled = true,
            };
            cListV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Free;
            cListV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Minimum;
            cListBridge = new MobileSelectListBridge();
            cListV.SetBridge(cListBridge);
            cListV.ListEvent += OnListEvent;
            cListV.ItemClickEvent += OnItemClicked;

            cLoading = new Loading("C_Loading_01")
            {
                UnitSize = new UnitSize(61, 18),
                Text1 = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MVIEW_CADEC_DEVICE_SEARCHING_DOT,
            };

            // If the loading template exposes a MainText element, it is widened to the loading
            // view's 61 units; otherwise its default width stays.
            TextBox text = cLoading.GetElement("MainText") as TextBox;
            if (text != null)
            {
                text.UnitSizeWidth = 61;
            }

            cTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "NoDeviceGuideTextBox",
                UnitSize = new UnitSize(61, 42),
                PointSize = Constant.T28,
                ThemeTextColorChip = "CC_Basic180",
                OverflowOption = TextBox.OverflowType.Truncate,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MVIEW_CADEC_NOT_FOUND,
            };

            // Only the empty custom layout is attached here. ShowLoading, ShowMobileList and
            // ShowNoDeviceFoundText later insert one content view each, after removing the other
            // two.
            basePopup.AddToCustom(customLayout);
            basePopup.CustomHeight = 49;
        }

        public void Show(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition currentScreenPosition)
        {
            FSLogger.Error("Show popup");

            // Subscribes on every Show; Hide unsubscribes, so list events are handled once while
            // the popup is up.
            Singleton<MobileListData>.GetInstance().OnMobileListEventCB += new MobileListData.MobileListEventCB(OnMobileListEvent);

            rootLayout.Show();
            FocusManager.Instance.SetCurrentFocusView(basePopup);
            // Focus starts on the save-layout-only button, index 1.
            basePopup.FocusedButtonIndex = 1;

            // With an empty list, no scan is started and the no-device text appears at once beside
            // the mirror-screen message. Otherwise the old rows are cleared and a scan starts,
            // whose events drive the view through OnMobileListEvent.
            if (Singleton<MobileListData>.GetInstance().GetRdmList().Count == 0)
            {
                basePopup.TitleText = string.Format(Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MVIEW_MIX_CBAUG_SAVE_MVIEW, Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_IDWS_MOIP_MOBILE_KR_MO);
                basePopup.MessageText = string.Format(Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MVIEW_MIX_CBAUG_SAVE_LAYOUT_ONLY_MIRROR_SCREEN_MSG,
                    Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE,
                    oneUIVersion);
                ShowNoDeviceFoundText();
            }
            else
            {
                basePopup.TitleText = string.Format(Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MVIEW_MIX_CBAUG_SAVE_MVIEW, Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.COM_IDWS_MOIP_MOBILE_KR_MO);
                basePopup.MessageText = string.Format(Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MVIEW_MIX_CBAUG_SELELCT_MOBILE_SAVE_MSG,
                    oneUIVersion,
                    Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE
                );

                cListBridge.ResetData();
                Singleton<MobileListData>.GetInstance().StartScan();
            }
            // Subscribed on each Show and removed in Hide, like the list callback above.
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
        }

        /// <summary>
        /// Before disabling, focus moves to button 1 so it does not stay on a control that is
        /// becoming unfocusable. If the Button1 element is not found, nothing changes.
        /// </summary>
        private void UpdateRefreshButton(bool enable)
        {
            ButtonBase button = basePopup.GetElement("Button1") as ButtonBase;
            if (button != null)
            {
                if (!enable) basePopup.FocusedButtonIndex = 1;
                button.Disabled = !enable;
                button.Focusable = enable;
                button.UpdateLayout();
            }
        }

        /// <summary>
        /// Removing a freshly created delegate works because delegate removal matches on target and
        /// method, not on the instance.
        /// </summary>
        public void Hide()
        {
            FSLogger.Error("Hide popup");
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;
            Singleton<MobileListData>.GetInstance().OnMobileListEventCB -= new MobileListData.MobileListEventCB(OnMobileListEvent);
            rootLayout?.Hide();
        }

        /// <summary>
        /// Saves the focused button index before refocusing the popup and restores it afterwards,
        /// so the same button stays focused after a rotation.
        /// </summary>
        private void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            int idx = basePopup.FocusedButtonIndex;
            FocusManager.Instance.SetCurrentFocusView(basePopup);
            basePopup.FocusedButtonIndex = idx;
        }
        /// <summary>
        /// Shows the no-device text only if no device was added during the scan; otherwise the list
        /// stays visible.
        /// </summary>
        private void OnScanStop()
        {
            FSLogger.Error("OnScanStop");
            if (cListBridge.GetTotalCount() == 0)
            {
                ShowNoDeviceFoundText();
            }
        }

        /// <summary>
        /// The view swap happens before AddData, while the count is still 0. For example, the first
        /// device finds a count of 0, so the list replaces the loading view and then gets one row;
        /// every later device only adds a row.
        /// </summary>
        private void OnDeviceFound(MobileItemData mobileItem)
        {
            FSLogger.Error("OnDeviceFound");
            if (cListBridge.GetTotalCount() == 0)
            {
                ShowMobileList();
            }
            cListBridge.AddData(mobileItem.realTitle, mobileItem.deviceID, mobileItem.deviceUniqueID);
        }

        /// <summary>
        /// Refresh is disabled while loading, and the list and no-device views are removed before
        /// the loading view is added and shown.
        /// </summary>
        private void ShowLoading()
        {
            FSLogger.Error("ShowLoading");
            UpdateRefreshButton(false);

            customLayout.Remove(cListV);
            customLayout.Remove(cTextBox);
            customLayout.Add(cLoading);
            customLayout.UpdateLayout();

            cLoading.Show();
            cLoading.UpdateLayout();
            basePopup.UpdateLayout();
        }

        /// <summary>
        /// Re-enables Refresh and puts the list in place of the loading view or the text.
        /// </summary>
        private void ShowMobileList()
        {
            FSLogger.Error("ShowMobileList");
            UpdateRefreshButton(true);

            customLayout.Remove(cTextBox);
            customLayout.Remove(cLoading);
            customLayout.Add(cListV);
            customLayout.UpdateLayout();

        }

        /// <summary>
        /// Re-enables Refresh and puts the no-device text in place of the list or the loading view.
        /// </summary>
        private void ShowNoDeviceFoundText()
        {
            FSLogger.Error("ShowNoDeviceFoundText");
            UpdateRefreshButton(true);
            customLayout.Remove(cListV);
            customLayout.Remove(cLoading);
            customLayout.Add(cTextBox);
            customLayout.UpdateLayout();
        }

        /// <summary>
        /// Only the Back key-down is handled: it reports (false, "") and returns true to consume
        /// the key. All other keys and key-ups return false.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Error($"e.Key.KeyPressedName: + {e.Key.KeyPressedName} e.Key.State {e.Key.State}");
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        OnFinish?.Invoke(false, "");
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The clicked tile's Name is passed on as the mobile id; a clicked view that is not a
        /// TextTileSingleLine reports nothing.
        /// </summary>
        private void OnItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.Error($"OnItemClicked {e.ItemIndex}");
            TextTileSingleLine tile = e.ItemView as TextTileSingleLine;

            if (tile != null)
            {
                OnFinish?.Invoke(true, tile.Name);
            }
        }

        /// <summary>
        /// Only logs the event type; CompleteAppearing has no action.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.Error($"OnListEvent {e.EventType}");

            switch (e.EventType)
            {
                case ListBase.ListEventType.CompleteAppearing:
                    break;
            }
        }

        /// <summary>
        /// Acts only on Up, that is release; Down and other event types do nothing. Refresh clears
        /// the rows and asks MobileListData to refresh, and save reports selected as true with an
        /// empty id.
        /// </summary>
        private void OnButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {

            switch (e.EventType)
            {
                case PopupBase.EventTypes.Up:
                {
                    FSLogger.Error($"ButtonClicked Index : {e.ButtonIndex}, e : {e}");
                    switch (e.ButtonIndex)
                    {
                        case 0:
                        {
                            cListBridge.ResetData();
                            Singleton<MobileListData>.GetInstance().Refresh();
                            break;
                        }
                        case 1:
                        {
                            OnFinish?.Invoke(true,"");
                            break;
                        }
                        default:
                        {
                            FSLogger.Error($"Invalid index {e.ButtonIndex}");
                            break;
                        }
                    }
                    break;
                }
                case PopupBase.EventTypes.Down:
                {
                    switch (e.ButtonIndex)
                    {

                    }
                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// mobileItem is used only for DeviceFound; the log uses ?. because it can be null for the
        /// other events.
        /// </summary>
        private void OnMobileListEvent(MobileListDataEvent e, MobileItemData mobileItem)
        {
            FSLogger.Error($"OnMobileListEvent {e} {mobileItem?.realTitle}");
            switch (e)
            {
                case MobileListDataEvent.ScanStart:
                    ShowLoading();
                    break;
                case MobileListDataEvent.ScanStop:
                    OnScanStop();
                    break;
                case MobileListDataEvent.DeviceFound:
                    OnDeviceFound(mobileItem);
                    break;
                default:
                    break;
            }
        }
    }
}

/*
 * Shows a popup where the user picks a USB storage device to send the selected items to.
 * RenderView reads the item count and total size from the navigation parameter before the base
 * render runs, and later steps format and speak those values. RenderContentView builds a summary
 * line, a divider, and either a device list or a "no storage devices" message. Device connect and
 * disconnect events go through a 300 ms timer that rebuilds the list. Choosing an enabled device
 * routes back twice and raises the "SendToUSB" event with its mount path. A disabled device shows
 * an insufficient-storage toast instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;

namespace Tizen.TV.Service.MyContents
{
    using TextResources = global::TextResources.TextResources;

    class MCSendToUsbPopupView : MCBasePopupView
    {
        private TextBox descripText;
        private Layout customerLayout;
        /// <summary>
        /// Raw device list from the provider, before any entry is removed by mount path.
        /// </summary>
        private List<object> deviceList;
        private string titleTxt;
        private string descriptionTxt;
        private string itemCountTxt;
        private string totalSizeTxt;
        /// <summary>
        /// Combined size of the selected items. It is parsed from the navigation parameter and
        /// compared against each device's scaled available size.
        /// </summary>
        private long totalSize;
        private string ttsStrTotalSize;
        private DeviceListBridge adapter;
        private Layout dividLayout;
        private Divider divider;
        BasePopupPara popupParam = null;
        private LitJson.JsonData parameter = null;
        private ListV deviceListView = null;
        private TextBox noDeviceView = null;
        /// <summary>
        /// Devices offered for selection, built by checkList. playVoiceGuide reads its first entry,
        /// so checkList must run before the voice guide when more than one USB device exists.
        /// </summary>
        List<object> list = null;
        private Timer updateListTimer = null;
        /// <summary>
        /// Cleared by the first FocusChange or by the no-device voice guide. This keeps the first
        /// focus change from speaking over the guide, which already announces the first device.
        /// </summary>
        private bool firstIn = true;
        public MCSendToUsbPopupView()
        {
            MCLogger.E("construct");
            titleTxt = TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE;
            descriptionTxt = TextResources.Resources.COM_SID_CHOOSE_WHERE_SEND_THIS_FILE;
        }

        private void onShowToast()
        {
           MCLogger.E("");
           MCToastPopupView.Instance.ShowView("P_PopupToast_01", TextResources.Resources.TV_SID_INSUFFICIENT_STORAGE_AVAIL);
        }

        private void onHideToast()
        {
            MCLogger.E("");
            MCToastPopupView.Instance.HideView();
        }

        public override void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("render View");
            // The listener is registered before the argument checks, so it stays registered even
            // when rendering stops early. DestroyView removes it.
            MCDeviceProvider.GetInstance().RegisterListener(onDeviceConnect, onDeviceDisconnect, deviceUpdate);
            if (null == viewInfo)
            {
                MCLogger.E("null view infor in send to usb popup");
                return;
            }

            // The parameter must be a BasePopupPara whose Param is LitJson JsonData. Otherwise the
            // method returns before anything is drawn.
            if(null != viewInfo.navigateViewInfo.Parameter)
            {
                popupParam = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            }

            if(null != popupParam)
            {
                parameter = popupParam.Param as LitJson.JsonData;
            }

            if(null == parameter)
            {
                MCLogger.E("error: null params");
                return;
            }
            // Both values are parsed with the invariant culture, so "selectItemcount" and
            // "selectTotalSize" must hold plain integer text, or Parse throws.
            int itemCount = Int32.Parse(parameter["selectItemcount"].ToString(), CultureInfo.InvariantCulture);
            totalSize = Int64.Parse(parameter["selectTotalSize"].ToString(), CultureInfo.InvariantCulture);
            MCLogger.E("count =" + itemCount + ", totalSize = "  + totalSize);
            // The same raw size text is formatted twice: once for speech here, and once for
            // display by ConvertSizeToText below.
            ttsStrTotalSize = MCUtility.GetInstance().FormatSizeForTTS(parameter["selectTotalSize"].ToString());
            MCLogger.E("...... ttsStrTotalSize = [" + ttsStrTotalSize + "]");
            itemCountTxt = itemCount.ToString();
            totalSizeTxt = MCUtility.GetInstance().ConvertSizeToText(totalSize);
            MCLogger.E("itemCountTxt = " + itemCountTxt + ", totalSizeTxt = " + totalSizeTxt);
            base.RenderView(viewInfo);
            RenderMsgView(descriptionTxt);
            // The key handler is attached here and detached in DestroyView.
            baseBgLayout.KeyEvent += KeyEventHandler;
            playVoiceGuide();
        }

        /// <summary>
        /// Rebuilds the list of selectable devices, leaving out the one whose mount path matches
        /// the launch mount path. On first entry, or when no list view exists yet, it creates the
        /// list view; later calls reuse the adapter and only reset its data.
        /// </summary>
        void checkList(bool firstEnter)
        {
            hideNoDeviceView();
            MCLogger.E("Device count: " + deviceList.Count);
            // The check compares each device's mount path with the launch mount path. For example,
            // if the provider returns two devices and one has the launch mount path, list ends up
            // with one entry.
            list = new List<object>();
            for (int i = 0; i < deviceList.Count; i++)
            {
                MCLogger.E("device: " + i + " name: " + ((MCDeviceModel)deviceList[i]).DisplayName);
                if (((MCDeviceModel)deviceList[i]).MountPath != MCLaunchParamters.GetInstance().MountPath)
                {
                    list.Add(deviceList[i]);
                }
            }
            if (list != null)
            {
                // A new list view is built on the first call or when none exists yet. Both
                // createList and an update after the no-device state can reach this branch.
                if (firstEnter || null == deviceListView)
                {
                    createdeviceList(list);
                    MCCommonFunction.UpdateLayout(MCLayoutControl.GetPopupParent());
                }
                else
                {
                    MCLogger.E("to reset devicelist data");
                    // Later calls reuse the adapter and list view made earlier.
                    adapter.ResetData(list);
                    // The view may have been hidden by createNoDevice, so it is shown again here.
                    deviceListView.Show();
                }
            }
            else
            {
                MCLogger.E("Usb device list is null");
            }
        }

        void hideNoDeviceView()
        {
            // The message is removed from the layout before it is disposed. Setting the field to
            // null makes repeated calls do nothing.
            if (noDeviceView != null)
            {
                noDeviceView.Hide();
                customerLayout.Remove(noDeviceView);
                noDeviceView.Dispose();
                noDeviceView = null;
            }
        }

        void createNoDevice()
        {
            MCLogger.E("");
            // The list view is only hidden, not disposed, so a later refresh can reuse it through
            // adapter.ResetData.
            deviceListView?.Hide();
            hideNoDeviceView();
            noDeviceView = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "noDeviceText",
                Text = TextResources.Resources.TV_SID_NO_STORAGE_DEVICES_FOUND,
                TextColor = Tizen.NUI.Color.White,
                Focusable = false
            };
            noDeviceView.UnitSizeWidth = MCOSDDefines.POPUP_RIGHT_LIST_WIDTH;
            noDeviceView.UnitSizeHeight = MCOSDDefines.POPUP_RIGHT_ITEM_HEIGHT;
            noDeviceView.HorizontalAlign = HorizontalAlignment.Center;
            noDeviceView.VerticalAlign = VerticalAlignment.Center;
            noDeviceView.ParentOrigin = ParentOrigin.Center;
            noDeviceView.PivotPoint = PivotPoint.Center;
            noDeviceView.PositionUsesPivotPoint = true;
            noDeviceView.MultiLine = true;
            customerLayout.Add(noDeviceView);
            MCCommonFunction.UpdateLayout(MCLayoutControl.GetPopupParent());
            // Focus moves to the Cancel button only when no list view was ever created. Otherwise
            // focus stays where the list put it.
            if (basePopup != null && null == deviceListView)
            {
                MCLogger.E("set focus on popup button");
                basePopup.FocusedButtonIndex = 0;
            }
        }

        /// <summary>
        /// Returns true when the selection does not fit on the device at mountPath.
        /// </summary>
        bool checkDevStorgaeFull(string mountPath)
        {
            MCLogger.E("mountPath:" + mountPath);
            bool result = false;
            long availSize = 0;
            MCDeviceModel deviceModel = MCDeviceProvider.GetInstance().GetDeviceModel(mountPath);
            if (deviceModel != null)
            {
                // AvailableSize is multiplied by 1024 before the comparison. If the provider has
                // no model for the path, availSize stays 0, so the device counts as full.
                availSize = deviceModel.AvailableSize * 1024;
            }

            MCLogger.E("availSize = " + availSize);
            MCLogger.E("selectSize = " + totalSize);
            // The check is strict, so an exact fit counts as full. For example, AvailableSize 100
            // gives 102400; a totalSize of 102399 fits, and a totalSize of 102400 is full.
            if (totalSize < availSize)
            {
                result = false;
            }
            else
            {
                result = true;
            }

            return result;
        }

        private void playVoiceGuide()
        {
            MCLogger.E("");
            // The spoken text is the title, description, item count and total size, followed by
            // either the selectable-device summary or the no-device message.
            int usbListcount = MCDeviceProvider.GetInstance().GetUsbCount();
            String ttsStr = TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE + ", " +
                             TextResources.Resources.COM_SID_CHOOSE_WHERE_SEND_THIS_FILE + ", " +
                             TextResources.Resources.COM_TV_SID_SELECTED_ITEMS + ", " +
                             itemCountTxt + ", " +
                             TextResources.Resources.TV_SID_TOTAL_SIZE + ", " +
                             ttsStrTotalSize + ", ";
            // The spoken number is the USB count minus one. A count of 2 says "1, item", and a
            // count of 4 says "3, items". This matches the check that keeps any device with the
            // launch mount path out of the list.
            if (usbListcount > 1)
            {
                MCDeviceModel deviceModel = list[0] as MCDeviceModel;
                if (usbListcount == 2)
                {
                    ttsStr = ttsStr + 1 + ", " +
                         TextResources.Resources.COM_ITEM + ", ";
                }
                else
                {
                    ttsStr = ttsStr + (usbListcount - 1) + ", " +
                         TextResources.Resources.COM_TV_SID_ITEMS + ", ";
                }

                if (deviceModel != null)
                {
                    // Only the first listed device is described: its name, its spoken available
                    // size, and "available". "Disabled" is added when checkDevStorgaeFull reports
                    // it full.
                    ttsStr = ttsStr + deviceModel.DisplayName + ", " +
                     MCUtility.GetInstance().FormatSizeForTTS((deviceModel.AvailableSize * 1024).ToString()) + ", " +
                      TextResources.Resources.COM_TV_SID_AVAILABLE_UPPER;
                    bool isFull = checkDevStorgaeFull(deviceModel.MountPath);
                    if (isFull)
                    {
                       ttsStr = ttsStr + ", " + TextResources.Resources.TV_SID_DISABLED;
                    }
                    MCLogger.E("current device is full, text = [" + ttsStr + "]");
                }
            }
            else
            {
                ttsStr = ttsStr + TextResources.Resources.TV_SID_NO_STORAGE_DEVICES_FOUND + ", " +
                         TextResources.Resources.COM_SID_CANCEL + ", " +
                         TextResources.Resources.TV_SID_BUTTON;
                MCLogger.E("no device could be selected, device list is null");
                // With nothing to focus, no first focus change will need to be skipped, so the
                // flag is cleared here.
                firstIn = false;
            }

            MCLogger.E("voice text: " + ttsStr);
            MCTts.Play(ttsStr, false);
        }

        private void deviceUpdate(object o)
        {
            MCLogger.E("");
        }

        private void onDeviceConnect(object o)
        {
            MCLogger.E("");
            SetUpdateListTimer();
        }

        private bool updateListTimerTick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("");
            // The one-shot timer is torn down before the refresh, so a new device event can start
            // a fresh timer without conflict.
            if (updateListTimer != null)
            {
                updateListTimer.Stop();
                updateListTimer.Tick -= updateListTimerTick;
                updateListTimer.Dispose();
                updateListTimer = null;
            }

            // If the list view was never created, the refresh below creates it when a device is
            // available.
            if (null == deviceListView)
            {
                MCLogger.E("devicelist is null!");
            }

            updateList();
            // Returning false tells the NUI timer not to fire again.
            return false;
        }

        private void onDeviceDisconnect(object o)
        {
            MCLogger.E("");
            SetUpdateListTimer();
        }

        /// <summary>
        /// A refresh runs 300 ms after a device event. A second event before the tick stops the
        /// earlier timer and starts a new one, so only one refresh runs.
        /// </summary>
        private void SetUpdateListTimer()
        {
            if (updateListTimer != null)
            {
                updateListTimer.Stop();
                updateListTimer.Tick -= updateListTimerTick;
                updateListTimer.Dispose();
                updateListTimer = null;
            }

            // For example, a disconnect followed 100 ms later by a connect leaves only the second
            // timer, which refreshes once, 300 ms after the connect.
            updateListTimer = new Timer(300);
            updateListTimer.Tick += updateListTimerTick;
            updateListTimer.Start();
        }

        void updateList()
        {
            MCLogger.E("");
            deviceList = MCDeviceProvider.GetInstance().GetUsbDeviceList();
            // The same rule as createList applies: more than one provider entry is needed, or the
            // no-device message replaces the list.
            if (deviceList != null && deviceList.Count > 1)
            {
                MCLogger.E("to update list");
                checkList(false);
            }
            else
            {
                createNoDevice();
            }
        }
        protected override void RenderContentView()
        {
            MCLogger.E("send to USB, RenderContentView");
            // The vertical layout fills the custom area of the popup. It holds, top to bottom, the
            // summary text, the divider row, and then the list or the no-device message.
            customerLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                Name = "sendToUsbPopupLayout"
            };
            customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
            customerLayout.LayoutParam.Align = Aligns.Top;
            customerLayout.LayoutParam.ItemGap = 0;
            RenderText();
            basePopup.AddToCustom(customerLayout);
            basePopup.CustomHeight = MCOSDDefines.POPUP_RIGHT_CUSTOM_H + MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING;
            // The list is built after the layout is added to the popup, because the list and the
            // no-device message are both added to customerLayout.
            createList();
            MCCommonFunction.UpdateLayout(MCLayoutControl.GetPopupParent());
        }

        void RenderText()
        {
            MCLogger.E(" set text tile");
            descripText = new TextBox("C_TextBoxSingleLine_02")
            {
                Name = "SendDescriptionText",
                Focusable = false,
                MultiLine = true,
                PointSize = 28
            };
            descripText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // The summary reads "selected items : count | total size : size", using the text
            // formatted in RenderView.
            descripText.Text = TextResources.Resources.COM_TV_SID_SELECTED_ITEMS + " : " + itemCountTxt + "  |  " +
                                 TextResources.Resources.TV_SID_TOTAL_SIZE + " : " + totalSizeTxt;
            descripText.UnitSizeHeight = 12;
            descripText.ThemeTextColorPreset = "CP_Info1100";
            descripText.VerticalAlign = VerticalAlignment.Center;
            descripText.UnitPadding = new Extents((ushort)MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING,
                                                    (ushort)MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING, 0, 0);
            customerLayout.Add(descripText);
            dividLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                Name = "sendToUsbDeviderLayout"
            };
            dividLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            dividLayout.UnitSizeHeight = 1;
            dividLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
            dividLayout.LayoutParam.Align = Aligns.Bottom;
            dividLayout.LayoutParam.ItemGap = 0;
            // The divider row is one unit high and inset by the same padding as the summary text.
            dividLayout.LayoutParam.Padding.Left = MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING;
            dividLayout.LayoutParam.Padding.Right = MCOSDDefines.POPUP_RIGHT_CUSTOM_PADDING;
            divider = new Divider("I_DividerH_Center");
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            divider.UnitSizeHeight = 1;
            dividLayout.Add(divider);
            customerLayout.Add(dividLayout);
        }

        protected override void RenderButtonView()
        {
            MCLogger.E("");
            // Cancel is the only button, index 0. OnPopupButtonClicked routes back on a click of
            // it.
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, TextResources.Resources.COM_SID_CANCEL);
        }

        void createList()
        {
            MCLogger.E("");
            deviceList = MCDeviceProvider.GetInstance().GetUsbDeviceList();
            if (deviceList != null && deviceList.Count > 1)
            {
                MCLogger.E("Device count = " + deviceList.Count);
                checkList(true);
            }
            else
            {
                createNoDevice();
            }
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("");
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                if (e.ButtonIndex == 0)
                {
                    MCLogger.E("button 0 is clicked, route back");
                    MCRouter.GetInstance().Back();
                }
            }
        }

        protected override void SetFocusRule()
        {
            // When no list view exists, nothing is focused here. createNoDevice has already put
            // focus on the Cancel button.
            if (null != deviceListView)
            {
                MCLogger.E("set list focus to 0");
                deviceListView.SetFocusTo(0, 0);
            }
        }

        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("destroy view!");
            MCDeviceProvider.GetInstance().UnregisterListener(onDeviceConnect, onDeviceDisconnect, deviceUpdate);
            MCUtility.GetInstance().ComponentDispose(descripText);
            // ComponentDispose also receives fields that may be null, for example deviceListView
            // when only the no-device message was shown.
            MCUtility.GetInstance().ComponentDispose(deviceListView);
            MCUtility.GetInstance().ComponentDispose(noDeviceView);
            baseBgLayout.KeyEvent -= KeyEventHandler;
            // A pending refresh timer is stopped so that updateList cannot run against components
            // that were just disposed.
            if (updateListTimer != null)
            {
                updateListTimer.Stop();
                updateListTimer.Tick -= updateListTimerTick;
                updateListTimer.Dispose();
                updateListTimer = null;
            }

            base.DestroyView();
        }

        private bool onKeyPressedEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            MCLogger.E("key name:" + e.Key.KeyPressedName);
            bool result = false;

            // Back is handled on key down and routes back. Any other key, on key up, restarts the
            // base timer with 60000 and is marked handled.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    MCLogger.E("back");
                    MCRouter.GetInstance().Back();
                    result = true;
                }
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName != "XF86Back")
                {
                    StartTimer(60000);
                    result = true;
                }
            }

            return result;
        }

        public void createdeviceList(List<object> dataList)
        {
            MCLogger.E("createList");
            deviceListView = new ListV("P_ListV_01")
            {
                Name = "deviceListView",
                AutoFocusEnabled = false
            };
            deviceListView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            deviceListView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToExtra;
            deviceListView.ItemClickEvent += deviceListViewItemClickEvent;
            deviceListView.ListEvent += listViewListEvent;
            deviceListView.Padding=new Extents(5, 0, 0, 0);
            deviceListView.ScrollbarGap = 4;

            deviceListView.Show();
            customerLayout.Add(deviceListView);
            // The adapter gets the filtered devices together with the selection's total size.
            adapter = new DeviceListBridge(dataList, totalSize);
            deviceListView.SetBridge(adapter);
            MCLogger.E("createList end");
        }

        private void deviceListViewItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E("");
            int itemGroup = -1;
            int itemIndex = -1;
            // The target comes from the list's focused item, not from the click event arguments.
            deviceListView.GetFocusedItemIndex(out itemGroup, out itemIndex);
            if (itemGroup < 0 || itemIndex < 0)
            {
                MCLogger.E("return");
            }
            MCLogger.E("itemIndex :" + itemIndex);
            TextTileSingleLine itemView = deviceListView.GetLoadedItemView(itemGroup, itemIndex) as TextTileSingleLine;
            if (null == itemView)
            {
                MCLogger.E("itemView is null, return");
                return;
            }

            MCLogger.E("itemView.Disabled :" + itemView.Disabled);
            // A disabled tile triggers the insufficient-storage toast instead of sending.
            if (!itemView.Disabled)
            {
                MCDeviceModel devModel = adapter.GetData(itemGroup, itemIndex) as MCDeviceModel;
                if (devModel != null)
                {
                    MCLogger.E(" deviceListViewItemClickEvent  select device path :" + devModel.MountPath);
                    // The router goes back twice before the mount path is published through
                    // EventMediator under "SendToUSB".
                    MCRouter.GetInstance().Back();
                    MCRouter.GetInstance().Back();
                    EventMediator.Trigger("SendToUSB", devModel.MountPath);
                }
            }
            else
            {
                MCLogger.E(" itemView disabled to show toast!");
                onShowToast();
            }
        }

        private void listViewListEvent(object sender, ListBase.ListEventArgs e)
        {
            // param[0] and param[1] are the previous group and index, and param[2] and param[3]
            // are the new ones. Only focus changes are passed on, with data[1] as the sender.
            MCLogger.E("from: group = " + e.param[0] + ", index = " + e.param[1]);
            MCLogger.E("to: group = " + e.param[2] + ", index = " + e.param[3]);
            MCLogger.E("e.EventType = " + e.EventType);
            if (e.EventType == ListBase.ListEventType.FocusChange)
            {
                FocusChange(e.data[1], e.param[2], e.param[3]);
            }
        }

        public void FocusChange(object sender, Int32 group, Int32 index)
        {
            MCLogger.E("group = " + group + ", index = " + index);
            string ttsStr = "";
            // The toast is hidden on every focus move, including the first, before the firstIn
            // check returns.
            onHideToast();
            if (firstIn)
            {
                MCLogger.E(" first in send to USB, not play tts, return");
                firstIn = false;
                return;
            }
            object itemBase = adapter.GetData(group, index);
            MCDeviceModel model = itemBase as MCDeviceModel;
            if (model == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }

            if (null == deviceListView)
            {
                MCLogger.E("invalid device listView, return");
                return;
            }

            Component listItem = deviceListView.GetLoadedItemView(group, index);
            TextTileSingleLine itemView = listItem as TextTileSingleLine;
            if (itemView == null)
            {
                MCLogger.E("itemView is null, return");
                return;
            }

            MCLogger.E("itemView = [" + itemView.MainText + "]");
            // The spoken text is the tile's main text and first sub text, plus "disabled" when the
            // device cannot hold the selection.
            ttsStr = itemView.MainText + ", " + itemView.SubText1;

            bool isFull = checkDevStorgaeFull(model.MountPath);
            if (isFull)
            {
                ttsStr = ttsStr + ", " + TextResources.Resources.TV_SID_DISABLED;
            }

            MCLogger.E("voiceText: " + ttsStr);
            MCTts.Play(ttsStr, false);
        }
    }
}

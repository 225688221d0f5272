/*
 * Builds and runs the Options drop-down on the footer's option button in the My Contents view.
 * RenderView reads contentViewType from the navigation parameter and fills the parallel OptionText
 * and disableItemIndex arrays through createOptionText and its per-device helpers. It then loads
 * those labels into the button's ListOption, dims the disabled entries and subscribes to list, key
 * and click events, which DestroyView later unsubscribes. A click is matched by its label text
 * against resource strings and ends in a message box, a content-type popup, edit-mode navigation
 * or a Refresh trigger, and every branch calls MCRouter Back to leave this view. Focus changes are
 * spoken through MCTts, and HidePopup, RotationChanged, the Back key and, on touch or pointer
 * devices, the list becoming hidden also route back.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using TextResources.TextResources;
using static Tizen.TV.FLUX.Component.ListOption;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Implements the IBaseView lifecycle: the router is expected to call RenderView before
    /// ShowView, HideView or DestroyView, because only RenderView fills the list and attaches its
    /// handlers.
    /// </summary>
    public class MCOptionView : IBaseView
    {
        /// <summary>
        /// Labels in display order. An index here is the same as the list item index and the
        /// matching disableItemIndex slot.
        /// </summary>
        private string[] OptionText;

        /// <summary>
        /// True means the entry at that index is dimmed through DisableItem and spoken with the
        /// disabled suffix on focus.
        /// </summary>
        private bool[] disableItemIndex;

        /// <summary>
        /// Number of filled entries. The create helpers also use it as the write cursor: each
        /// writes at this index and then increments it.
        /// </summary>
        private int optionTextLen = 0;

        /// <summary>
        /// Stays ALL until RenderView parses the value passed in the navigation parameter.
        /// </summary>
        private MCCommonDefine.ContentViewType contentViewType = MCCommonDefine.ContentViewType.ALL;

        private string voiceText = "";

        /// <summary>
        /// Only the first announced focus change in an instance carries the options header, because
        /// this flag is cleared after that announcement.
        /// </summary>
        private bool firstEnter = true;

        public MCOptionView()
        {
            // Five slots cover the longest list the helpers can build: on USB that is the
            // play-selected entry, delete, send to USB drive and send to art mode, plus Refresh.
            disableItemIndex = new bool[5];
            OptionText = new string[5];
            // Registered at construction and removed in DestroyView, so these handlers are live
            // for as long as the view exists, not only while the list is shown.
            EventMediator.On("HidePopup", new _EventHandler(onHidePopup));
            EventMediator.On("RotationChanged", new _EventHandler(RotateChanged));
        }

        public void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("[RenderView Option view!]");
            JsonData jsonData = null;
            if (viewInfo != null)
            {
                // The parameter must be a JsonData with a contentViewType entry whose text parses
                // as an invariant-culture integer; otherwise int.Parse throws. The cast does no
                // range check, and a value that matches no case in createOptionText leaves the
                // list empty.
                jsonData = (JsonData)viewInfo.navigateViewInfo.Parameter;
                contentViewType = (MCCommonDefine.ContentViewType)int.Parse(jsonData["contentViewType"].ToString(), CultureInfo.InvariantCulture);
                // This must run before the list is built, because it is what fills OptionText,
                // disableItemIndex and optionTextLen.
                createOptionText();
                // Null-conditional chain: without a footer or option button nothing is rendered or
                // subscribed, but the arrays are still filled.
                ButtonDropDown buttonDropDown = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton();
                if (buttonDropDown != null)
                {
                    // Set to the number of entries that were built.
                    buttonDropDown.ListOptionMaxWrapItemNum = optionTextLen;
                    MCLogger.E("option text len = " + optionTextLen);
                    List<ItemData> list = new List<ItemData>();
                    for (int i = 0; i < optionTextLen; i++)
                    {
                        ItemData item = new ItemData
                        {
                            MainText = OptionText[i]
                        };
                        list.Add(item);
                    }
                    // ResetData replaces the items first, so the DisableItem calls below address
                    // indexes in the new data.
                    buttonDropDown.GetListOption()?.ResetData(list);
                    for (int j = 0; j < optionTextLen; j++)
                    {
                        // Only entries flagged by the create helpers are dimmed; for example a USB
                        // list with no content dims index 0, the play-selected entry.
                        if (disableItemIndex[j])
                        {
                            MCLogger.E("disableItemIndex[i] i = " + j);
                            buttonDropDown.GetListOption()?.DisableItem(j, true);
                        }
                    }
                    ListOption listOption = buttonDropDown.GetListOption();
                    if (listOption != null)
                    {
                        listOption.ListEvent += onOptionListEvent;
                        listOption.KeyEvent += onKeyPressedEvent;
                        listOption.ItemClickEvent += onItemClickEvent;
                        // VisibilityChanged is only attached on touch or pointer devices. Every
                        // detach in this class checks the same condition.
                        if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            listOption.VisibilityChanged += OptList_VisibilityChanged;
                        }
                    }
                    // Initial focus goes to the first item, which is what triggers the first
                    // FOCUS_CHANGED announcement.
                    buttonDropDown.ListOptionFocusedItemIndex = 0;
                }
            }
        }

        private void OptList_VisibilityChanged(object sender, View.VisibilityChangedEventArgs e)
        {
            MCLogger.E($"option list : {e.Visibility}");
            // Hiding the list closes this view through the router. The key, click and rotation
            // paths detach this handler before calling Back themselves, so Back is not called
            // twice.
            if (!e.Visibility)
            {
                MCLogger.E("route back");
                MCRouter.GetInstance().Back();
            }
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView!");
            // Delegates to the option button. If the footer or button is absent, nothing is shown.
            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.ShowListOption();
        }

        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.HideListOption();
        }

        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            // Mirrors the subscriptions made in RenderView. Removing a handler that an earlier
            // path already detached has no effect on a C# event.
            ListOption listOption = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.GetListOption();
            if (listOption != null)
            {
                listOption.ListEvent -= onOptionListEvent;
                listOption.KeyEvent -= onKeyPressedEvent;
                listOption.ItemClickEvent -= onItemClickEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    listOption.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }
            EventMediator.Remove("HidePopup", new _EventHandler(onHidePopup));
            EventMediator.Remove("RotationChanged", new _EventHandler(RotateChanged));
        }

        private bool hasContent()
        {
            bool result = false;
            // A deeper path level needs more than one item to count as content. For example, depth
            // 0 with ContentCount 1 gives true, while depth 2 with ContentCount 1 gives false.
            if ((MCGlobal.GetInstance().GetPathStackDepth() <= 0 && MCGlobal.GetInstance().ContentCount > 0) || (MCGlobal.GetInstance().GetPathStackDepth() > 0 && MCGlobal.GetInstance().ContentCount > 1))
            {
                result = true;
            }
            MCLogger.E("hasContent return value:" + result.ToString());
            return result;
        }

        private void createOptionText()
        {
            MCLogger.E("createOptionText  contentViewType:" + contentViewType.ToString());
            // VIDEO, MUSIC, PHOTO, DOCUMENT and RECORD share one builder. Any other value adds
            // nothing.
            switch (contentViewType)
            {
                case MCCommonDefine.ContentViewType.ALL:
                    createAllContentOptionText();
                    break;

                case MCCommonDefine.ContentViewType.VIDEO:
                case MCCommonDefine.ContentViewType.MUSIC:
                case MCCommonDefine.ContentViewType.PHOTO:
                case MCCommonDefine.ContentViewType.DOCUMENT:
                case MCCommonDefine.ContentViewType.RECORD:
                    createContentOptionText();
                    break;
            }
        }

        private void createContentOptionText()
        {
            // Device checks run in this order and the first match wins. If no device type matches,
            // the list holds only Refresh.
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                createUsbOptionText();
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                createDLNAOptionText();
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                createSmartViewOptionText();
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                createPtpOptionText();
            }
            // Refresh is always the last entry and is never disabled.
            OptionText[optionTextLen] = Resources.COM_TV_SID_REFRESH;
            disableItemIndex[optionTextLen] = false;
            optionTextLen++;
        }

        private void createAllContentOptionText()
        {
            MCLogger.E("createAllContentOptionText");
            // In the ALL view, device entries are only added when there is content, so an empty
            // view shows Refresh alone. The per-type builder above adds them regardless and relies
            // on dimming instead.
            if (hasContent())
            {
                if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    createUsbOptionText();
                }
                else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    createDLNAOptionText();
                }
                else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    createSmartViewOptionText();
                }
                else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    createPtpOptionText();
                }
            }
            OptionText[optionTextLen] = Resources.COM_TV_SID_REFRESH;
            disableItemIndex[optionTextLen] = false;
            optionTextLen++;
        }

        private void createUsbOptionText()
        {
            MCLogger.E("createUsbOptionText");
            // The COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT entry is always added first and is
            // dimmed when hasContent is false.
            OptionText[optionTextLen] = Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            disableItemIndex[optionTextLen] = !hasContent();
            optionTextLen++;
            // Delete is only offered when the record support flag is set. It is enabled only in
            // the RECORD view when content exists.
            if (MCUtility.GetInstance().GetRecordSupportFlag())
            {
                OptionText[optionTextLen] = Resources.COM_SID_DELETE;
                if (contentViewType != MCCommonDefine.ContentViewType.RECORD || !hasContent())
                {
                    disableItemIndex[optionTextLen] = true;
                }
                else
                {
                    disableItemIndex[optionTextLen] = false;
                }
                optionTextLen++;
            }
            if (MCUtility.GetInstance().GetCopySupportFlag())
            {
                OptionText[optionTextLen] = Resources.TV_SID_SEND_TO_USB_DRIVE;
                // Sending to a USB drive needs at least two USB devices, content present, and a
                // view other than RECORD. Failing any one of these dims the entry.
                if (MCGlobal.GetInstance().UsbDeviceCount < 2 || !hasContent() || contentViewType == MCCommonDefine.ContentViewType.RECORD)
                {
                    disableItemIndex[optionTextLen] = true;
                }
                else
                {
                    disableItemIndex[optionTextLen] = false;
                }
                optionTextLen++;
            }
            if (MCUtility.GetInstance().GetFrameTVFlag())
            {
                OptionText[optionTextLen] = Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                MCLogger.I("art mode CurrentFilter: " + MCGlobal.GetInstance().CurrentFilter);
                // Taken together, this enables the entry only when CurrentFilter equals the
                // COM_SID_PHOTOS resource and IsSystemAvailable returns true. A null or empty
                // filter dims it.
                if (string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentFilter) || (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentFilter) && MCGlobal.GetInstance().CurrentFilter != Resources.COM_SID_PHOTOS) || !MCThumbStorageUtil.IsSystemAvailable())
                {
                    MCLogger.E("current filter is not photo, disable art btn");
                    disableItemIndex[optionTextLen] = true;
                }
                else
                {
                    MCLogger.E(" copy to art app is supported");
                    disableItemIndex[optionTextLen] = false;
                }
                optionTextLen++;
            }
        }

        /// <summary>
        /// The DLNA, SmartView and PTP builders each add the same single play-selected entry with
        /// the same hasContent dimming.
        /// </summary>
        private void createDLNAOptionText()
        {
            OptionText[optionTextLen] = Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            disableItemIndex[optionTextLen] = !hasContent();
            optionTextLen++;
        }

        private void createSmartViewOptionText()
        {
            OptionText[optionTextLen] = Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            disableItemIndex[optionTextLen] = !hasContent();
            optionTextLen++;
        }

        private void createPtpOptionText()
        {
            OptionText[optionTextLen] = Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            disableItemIndex[optionTextLen] = !hasContent();
            optionTextLen++;
        }

        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("option list view e.KeyPressedName = " + e.Key.KeyPressedName);
            // Only XF86Back is acted on. VisibilityChanged is detached before Back so that hiding
            // the list does not route back a second time.
            if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                ListOption listOption = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.GetListOption();
                if (listOption != null)
                {
                    if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        MCLogger.E("remove optionlist event when response return key");
                        listOption.VisibilityChanged -= OptList_VisibilityChanged;
                    }
                    MCRouter.GetInstance().Back();
                }
            }
            // Returns true for every key, so the list option treats each key as handled, including
            // keys this method ignores.
            return true;
        }

        private void onOptionListEvent(object sender, ListBase.ListEventArgs e)
        {
            MCLogger.E("e.EventType = " + e.EventType.ToString());
            bool flag = false;
            ListBase.ListEventType eventType = e.EventType;
            ListBase.ListEventType listEventType = eventType;
            // Only FOCUS_CHANGED is handled. param[1] and param[3] are logged as the previous and
            // new item indexes, and the new index is bounds-checked against optionTextLen before
            // it is used.
            if (listEventType == ListBase.ListEventType.FOCUS_CHANGED)
            {
                MCLogger.E("focus changed from item " + e.param[1].ToString() + " to item " + e.param[3].ToString());
                if (e.param[3] >= 0 && e.param[3] < optionTextLen)
                {
                    flag = disableItemIndex[e.param[3]];
                    MCLogger.E("bDim = " + flag.ToString());
                    // A focused disabled entry is spoken as its label, a comma and the
                    // TV_SID_DISABLED resource. An enabled entry is spoken as its label alone.
                    voiceText = (flag ? (OptionText[e.param[3]] + "," + Resources.TV_SID_DISABLED) : OptionText[e.param[3]]);
                    if (firstEnter)
                    {
                        // On the first announcement with three entries, the spoken text is
                        // COM_SID_OPTIONS, then 3, then COM_TV_SID_ITEMS, then the item text, all
                        // joined by commas.
                        voiceText = Resources.COM_SID_OPTIONS + "," + optionTextLen.ToString() + "," + Resources.COM_TV_SID_ITEMS + "," + voiceText;
                        firstEnter = false;
                    }
                    MCLogger.E("voiceText = " + voiceText);
                    // continuousReading: true queues the speech instead of cutting off whatever is
                    // already being read.
                    MCTts.Play(voiceText, continuousReading: true);
                }
            }
        }

        /// <summary>
        /// Opens viewname as a full popup under the popup parent, adds to history instead of
        /// replacing it and requests destroy-on-leave. The clicked label is passed as the parameter
        /// and focusid as the widget to refocus.
        /// </summary>
        private void navigateSomeView(string focusid, string opertype, string viewname)
        {
            MCLogger.E("navigateSomeView focusid = " + focusid + ",  opertype = " + opertype);
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = MCLayoutControl.GetPopupParent();
            viewInfo.navigateViewInfo.IsReplaceHistory = false;
            viewInfo.navigateViewInfo.IsDestroyView = true;
            viewInfo.navigateViewInfo.ViewType = ViewType.FULL_POPUP;
            viewInfo.currentViewInfo.focusWidgetID = focusid;
            viewInfo.navigateViewInfo.Parameter = opertype;
            MCRouter.GetInstance().Navigate(viewname, viewInfo);
        }

        /// <summary>
        /// Shows a message box with msgBoxType 6 and the option label as its title.
        /// showFiterbyRecordPopup below does the same with msgBoxType 10.
        /// </summary>
        private void showNoContentPopup(string title)
        {
            JsonData popupJson = new JsonData();
            popupJson["msgBoxType"] = 6;
            popupJson["title"] = title;
            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popupJson);
        }

        private void showFiterbyRecordPopup(string title)
        {
            JsonData popupJson = new JsonData();
            popupJson["msgBoxType"] = 10;
            popupJson["title"] = title;
            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popupJson);
        }

        private void onItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E("OnItemClickEvent e.ItemIndex = " + e.ItemIndex.ToString());
            int itemIndex = e.ItemIndex;
            // The label selects the branch by comparing against the resource strings. The index is
            // used as given, without checking it against optionTextLen.
            string text = OptionText[itemIndex];
            // Detaches VisibilityChanged before any branch calls Back, for the same reason as in
            // the key handler.
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                ListOption listOption = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.GetListOption();
                if (listOption != null)
                {
                    MCLogger.I("remove opetion visbility event");
                    listOption.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }
            MCLogger.E("list item click index: " + itemIndex);
            // Each click is logged as a SELECT_OPTION KPI event carrying the label, the path depth
            // and the device type string.
            JsonData jsonData = new JsonData();
            jsonData["so"] = text;
            jsonData["depth"] = MCGlobal.GetInstance().GetPathStackDepth().ToString();
            jsonData["dv"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
            MCKpiLogger.AddEventLog("SELECT_OPTION", jsonData);
            // Click-time checks repeat the conditions that set the dimming. No content goes back
            // and shows the no-content box. SmartView removes the footer, folder path and tab
            // views before entering edit mode. The ALL view asks for a content type first, and any
            // other view enters edit mode directly.
            if (text == Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
            {
                MCLogger.E("hasContent =  " + hasContent().ToString());
                if (!hasContent())
                {
                    MCRouter.GetInstance().Back();
                    showNoContentPopup(text);
                    return;
                }
                if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCLogger.E("smartview enter edit mode");
                    MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                    MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();
                    MCGlobal.GetInstance().MainViewInstance.GetSmartView()?.RemoveTabView();
                    MCRouter.GetInstance().Back();
                    navigateSomeView("Options", text, "MCEditModeView");
                    return;
                }
                if (contentViewType == MCCommonDefine.ContentViewType.ALL)
                {
                    MCRouter.GetInstance().Back();
                    JsonData jsonData2 = new JsonData();
                    jsonData2["opertype"] = text;
                    // The label travels as opertype so the content type popup knows which
                    // operation it is choosing content for.
                    PopupController.ShowPopup(MCCommonDefine.PopupType.SelectContentTypePopup, null, jsonData2);
                }
                else
                {
                    MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                    MCRouter.GetInstance().Back();
                    navigateSomeView("Options", text, "MCEditModeView");
                }
            }
            else if (text == Resources.TV_SID_SEND_TO_USB_DRIVE)
            {
                if (!hasContent())
                {
                    MCRouter.GetInstance().Back();
                    showNoContentPopup(text);
                }
                else if (contentViewType == MCCommonDefine.ContentViewType.RECORD)
                {
                    MCRouter.GetInstance().Back();
                    showFiterbyRecordPopup(text);
                }
                else if (MCGlobal.GetInstance().UsbDeviceCount < 2)
                {
                    MCRouter.GetInstance().Back();
                    MCLogger.E("has content but usbDeviceCount < 2");
                    JsonData popupJson = new JsonData();
                    popupJson["msgBoxType"] = 7;
                    popupJson["title"] = text;
                    PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popupJson);
                }
                else
                {
                    MCRouter.GetInstance().Back();
                    MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                    navigateSomeView("Options", text, "MCEditModeView");
                }
            }
            else if (text == Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE)
            {
                MCLogger.E("to enter Send to Art Mode edit status");
                // With no content, the no-content box is shown only under the photos filter.
                // Otherwise the storage check picks msgBoxType 12 when IsSystemAvailable is false,
                // or 11 when it is true.
                if (!hasContent())
                {
                    MCLogger.E("to destroy option view before enter art mode");
                    MCRouter.GetInstance().Back();
                    if (MCGlobal.GetInstance().CurrentFilter == Resources.COM_SID_PHOTOS)
                    {
                        MCLogger.E(" no content in photo filter");
                        showNoContentPopup(text);
                    }
                    else
                    {
                        MCLogger.E("art, not photo filter, no content");
                        if (!MCThumbStorageUtil.IsSystemAvailable())
                        {
                            MCLogger.E("...... System storage is not more than 200M");
                            JsonData jsonData3 = new JsonData();
                            jsonData3["msgBoxType"] = 12;
                            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsonData3);
                        }
                        else
                        {
                            MCLogger.E("...... System storage is more than 200M, but filter is not photo");
                            JsonData jsonData4 = new JsonData();
                            jsonData4["msgBoxType"] = 11;
                            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsonData4);
                        }
                    }
                }
                else if (contentViewType != MCCommonDefine.ContentViewType.PHOTO)
                {
                    MCLogger.E("not photo filter, show popup");
                    MCRouter.GetInstance().Back();
                    MCLogger.E(" destroy option view end");
                    if (!MCThumbStorageUtil.IsSystemAvailable())
                    {
                        MCLogger.E("...... System storage is not more than 200M");
                        JsonData jsonData5 = new JsonData();
                        jsonData5["msgBoxType"] = 12;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsonData5);
                    }
                    else
                    {
                        MCLogger.E("...... system is more than 200M, but filter is not photo");
                        JsonData jsonData6 = new JsonData();
                        jsonData6["msgBoxType"] = 11;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsonData6);
                    }
                }
                else if (contentViewType == MCCommonDefine.ContentViewType.PHOTO)
                {
                    MCRouter.GetInstance().Back();
                    // In the PHOTO view, edit mode opens only when IsSystemAvailable is true;
                    // otherwise msgBoxType 12 is shown.
                    if (!MCThumbStorageUtil.IsSystemAvailable())
                    {
                        MCLogger.E("...... System storage is not more than 200M");
                        JsonData jsonData7 = new JsonData();
                        jsonData7["msgBoxType"] = 12;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsonData7);
                    }
                    else
                    {
                        MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                        MCLogger.E("...... System storage is more than 200M, photo filter, enter edit");
                        navigateSomeView("Options", text, "MCEditModeView");
                    }
                }
            }
            else if (text == Resources.COM_SID_DELETE)
            {
                // With content, a view other than RECORD shows msgBoxType 3 instead of deleting.
                // Only the RECORD view enters edit mode for deletion.
                if (!hasContent())
                {
                    MCRouter.GetInstance().Back();
                    showNoContentPopup(text);
                }
                else
                {
                    MCRouter.GetInstance().Back();
                    if (contentViewType != MCCommonDefine.ContentViewType.RECORD)
                    {
                        MCLogger.E("[OptionView] contentViewType != ContentViewType.RECORD");
                        JsonData popupJson2 = new JsonData();
                        popupJson2["msgBoxType"] = 3;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popupJson2);
                    }
                    else
                    {
                        MCLogger.E("[OptionView]contentViewType == ContentViewType.RECORD");
                        MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                        navigateSomeView("Options", text, "MCEditModeView");
                    }
                }
            }
            else if (text == Resources.COM_TV_SID_REFRESH)
            {
                // Closes the view first, then broadcasts Refresh through EventMediator to whatever
                // listeners are registered for it.
                MCRouter.GetInstance().Back();
                MCLogger.E("[optionView]OnOptionListKeyPressed refresh");
                EventMediator.Trigger("Refresh");
            }
        }

        /// <summary>
        /// Resume and pause do nothing; the list keeps the state RenderView built.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo = null)
        {
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
        }

        private void onHidePopup(object o)
        {
            MCLogger.E(" clear the SAF DeactiveFocusedView, not set focus through SAF");
            // Cleared before Back so that, as the log states, focus is not set through SAF when
            // this view closes.
            SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
            MCRouter.GetInstance().Back();
        }

        public void RotateChanged(object o)
        {
            MCLogger.E("Rotate destroy list!");
            ListOption listOption = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetOptionButton()?.GetListOption();
            // Detaches VisibilityChanged before Back, as the key and click paths do, so a rotation
            // closes the list with a single route back.
            if (listOption != null && (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport()))
            {
                listOption.VisibilityChanged -= OptList_VisibilityChanged;
            }
            MCRouter.GetInstance().Back();
        }
    }
}

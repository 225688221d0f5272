/*
 * Shows a popup that lets the user pick one content type for the launched device, then re-routes
 * the main view to the matching content view and reopens the edit mode overlay. The constructor
 * fills contentTypeISID from the device type. RenderView reads an operation type from the
 * navigation parameter and only then lets the base class build the popup, whose RenderContentView
 * and RenderList bind the list to a SelectListBridge over that same list. A focus change speaks
 * the focused label, with a longer introduction the first time. A click maps the label back to a
 * view name, navigates there and hands operationType on to the edit mode view, while DestroyView
 * disposes the list and detaches the key handler added in RenderView.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// The list entries are localized label strings, and OnItemClickEvent compares those same
    /// strings to choose a view, so the order and text set here decide both what is shown and where
    /// a click leads.
    /// </summary>
    internal class MCSelectContentTypePopupView : MCBasePopupView
    {
        private ListV typeListView;
        /// <summary>
        /// Labels in display order; a list item index equals the index here, and index + 1 is the
        /// value sent with FilterChange.
        /// </summary>
        private List<object> contentTypeISID = new List<object>();
        /// <summary>
        /// Taken from the "opertype" field of the JSON navigation parameter and stays null if that
        /// is absent, which makes RenderView skip base rendering.
        /// </summary>
        private string operationType;
        /// <summary>
        /// True until the first valid focus change, so the title, message and item count are spoken
        /// only once.
        /// </summary>
        private bool firstEnter = true;

        public MCSelectContentTypePopupView()
        {
            MCLogger.E("[SelectContentTypePopup!]");

            // USB gets videos, photos and music, plus recorded content when recording is
            // supported; DLNA gets the same three without recorded content; PTP gets photos only;
            // any other device type leaves the list empty.
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                contentTypeISID.Add(TextResources.TextResources.Resources.COM_SID_VIDEOS);
                contentTypeISID.Add(TextResources.TextResources.Resources.COM_SID_PHOTOS);
                contentTypeISID.Add(TextResources.TextResources.Resources.COM_TV_SID_MUSIC);

                if (MCUtility.GetInstance().GetRecordSupportFlag())
                {
                    contentTypeISID.Add(TextResources.TextResources.Resources.COM_RECORDED_KR_CONTENT);
                }
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                contentTypeISID.Add(TextResources.TextResources.Resources.COM_SID_VIDEOS);
                contentTypeISID.Add(TextResources.TextResources.Resources.COM_SID_PHOTOS);
                contentTypeISID.Add(TextResources.TextResources.Resources.COM_TV_SID_MUSIC);
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("ptp case, no need display video");
                contentTypeISID.Add(TextResources.TextResources.Resources.COM_SID_PHOTOS);
            }
        }

        protected override void RenderContentView()
        {
            MCLogger.E("[SelectContentTypePopup] RenderContentView");
            basePopup.Name = "SelectContentTypePopup";
            // The same message text is repeated in the first focus announcement built in
            // listViewListEvent.
            RenderMsgView(TextResources.TextResources.Resources.TV_SID_PLAY_ONE_TYPE_PLAY_SELECTED_OPTION_PLAY);
            RenderList();
        }

        protected override void RenderButtonView()
        {
            MCLogger.E(" RenderButtonView");
            // Only Cancel is shown, and OnPopupButtonClicked treats index 0 as that button.
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_CANCEL);
        }

        /// <summary>
        /// 设置popup中list的基本属性
        /// </summary>
        private void RenderList()
        {
            MCLogger.E("RenderList");
            typeListView = new ListV("P_ListV_01");
            typeListView.Name = "ContentTypeListView";
            typeListView.UnitSizeHeight = MCOSDDefines.POPUP_RIGHT_LIST_HEIGHT;
            typeListView.UnitSizeWidth = MCOSDDefines.POPUP_RIGHT_LIST_WIDTH;
            typeListView.BackgroundColor = Tizen.NUI.Color.Transparent;

            // The bridge wraps contentTypeISID as a single group, so group 0 item i is
            // contentTypeISID[i].
            SelectListBridge bridge = new SelectListBridge(contentTypeISID);
            typeListView.SetBridge(bridge);

            basePopup.AddToCustom(typeListView);
            basePopup.CustomHeight = MCOSDDefines.POPUP_RIGHT_CUSTOM_H;

            // Auto focus is off; SetFocusRule places focus on item 0 explicitly.
            typeListView.AutoFocusEnabled = false;
            typeListView.Focusable = true;

            typeListView.ItemClickEvent += this.OnItemClickEvent;
            typeListView.ListEvent += this.listViewListEvent;
        }

        private void listViewListEvent(object sender, ListBase.ListEventArgs e)
        {
            MCLogger.E("listViewListEvent e.EventType = " + e.EventType.ToString());
            string voiceText = null;
            // focus change
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                // param[3] holds the newly focused index; a negative value means no item has
                // focus, and indexing contentTypeISID with it would throw.
                MCLogger.E("focus changed to item " + e.param[3].ToString());
                if (e.param[3] < 0)
                {
                    MCLogger.E("focus changed to -1 Return");
                    return;
                }
                voiceText = contentTypeISID[e.param[3]].ToString();
                if (firstEnter)
                {
                    // For a USB device with recording support and focus on Videos, this reads the
                    // title, the play-option message, "4", the items word and then the Videos
                    // label, joined by commas.
                    voiceText = (basePopup.TitleText + "," +
                                    TextResources.TextResources.Resources.TV_SID_PLAY_ONE_TYPE_PLAY_SELECTED_OPTION_PLAY + "," +
                                    contentTypeISID.Count.ToString() + "," +
                                    TextResources.TextResources.Resources.COM_TV_SID_ITEMS + "," +
                                    voiceText);
                    firstEnter = false;
                }
                MCLogger.E(("OnListEvent voiceText:  " + voiceText));
            }
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// item click 事件，点击就进content View
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E("OnItemClickEvent e.ItemIndex = " + e.ItemIndex.ToString());
            int selectedIndex = e.ItemIndex;
            // The "as" cast yields null for a non-string entry; a null or empty label ends the
            // handler, but only after FilterChange has already fired.
            string selectType = contentTypeISID[selectedIndex] as string;
            // The filter index is one-based: Videos at position 0 sends 1, and on a PTP device
            // Photos, the only entry, also sends 1.
            Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("FilterChange", selectedIndex + 1);

            if (string.IsNullOrEmpty(selectType))
            {
                MCLogger.E("error: null text, return");
                return;
            }

            string viewName;

            // Any label other than videos, photos or music goes to the record view, which matches
            // the recorded-content entry that only USB devices can add.
            if (selectType.Equals(TextResources.TextResources.Resources.COM_SID_VIDEOS))
            {
                viewName = "MCVideoContentView";
            }
            else if (selectType.Equals(TextResources.TextResources.Resources.COM_SID_PHOTOS))
            {
                viewName = "MCPhotoContentView";
            }
            else if (selectType.Equals(TextResources.TextResources.Resources.COM_TV_SID_MUSIC))
            {
                viewName = "MCMusicContentView";
            }
            else
            {
                viewName = "MCRecordContentView";
            }

            // destroy content view when filter changed, InfoBar may be null
            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView(null);
            // This route replaces the history entry and destroys the view being left.
            Tizen.TV.Service.Flux.SAF.ViewInfo routeInfo = new Tizen.TV.Service.Flux.SAF.ViewInfo();
            routeInfo.navigateViewInfo.ParentView = MCLayoutControl.GetPopupParent();
            routeInfo.navigateViewInfo.IsReplaceHistory = true;
            routeInfo.navigateViewInfo.IsDestroyView = true;
            // Back runs before the focus is read on the next lines, so the captured FocusWidget is
            // whatever holds focus after this popup is left.
            MCRouter.GetInstance().Back();
            routeInfo.currentViewInfo.focusWidgetID = "Options";
            routeInfo.currentViewInfo.FocusWidget = Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().GetFocus();
            MCRouter.GetInstance().Navigate(viewName, routeInfo);
            // 设置filter后，修改当前MyContents位置
            MCGlobal.GetInstance().CurrentFilter = selectType;
            // The edit mode view opens as an overlay without replacing history and receives
            // operationType as its parameter.
            Tizen.TV.Service.Flux.SAF.ViewInfo editRouting = new Tizen.TV.Service.Flux.SAF.ViewInfo();
            editRouting.navigateViewInfo.ParentView = MCLayoutControl.GetPopupParent();
            editRouting.navigateViewInfo.IsReplaceHistory = false;
            editRouting.navigateViewInfo.ViewType = Tizen.TV.Service.Flux.SAF.ViewType.OVERLAY;
            editRouting.navigateViewInfo.IsDestroyView = true;
            editRouting.currentViewInfo.focusWidgetID = "Options";
            editRouting.currentViewInfo.FocusWidget = Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().GetFocus();
            editRouting.navigateViewInfo.Parameter = operationType;
            MCRouter.GetInstance().Navigate("MCEditModeView", editRouting);
        }

        /// <summary>
        /// popup中按钮响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E(" OnPopupButtonClicked");
            // Only a click on button 0, the Cancel button set in RenderButtonView, routes back;
            // all other events are ignored.
            if (e.EventType == PopupBase.EventTypes.Click)
            {
                // cancel button is clicked
                if (e.ButtonIndex == 0)
                {
                    MCLogger.E(" OnPopupButtonClicked button 0 is clicked, route back");
                    MCRouter.GetInstance().Back();
                    return;
                }
            }
        }

        protected override void SetFocusRule()
        {
            // typeListView is created during base rendering, which RenderView skips when
            // operationType is null, so it may still be null here.
            if (typeListView != null)
            {
                MCLogger.E("set list focus to 0");
                typeListView.SetFocusTo(0);
            }
        }

        public override void DestroyView(Flux.SAF.ViewInfo viewInfo = null)
        {
            MCLogger.E("destroy view");

            // The list is disposed before base teardown, and KeyEventHandler is removed to undo
            // the subscription made at the end of RenderView.
            MCUtility.GetInstance().ComponentDispose(typeListView);
            baseBgLayout.KeyEvent -= this.KeyEventHandler;
            base.DestroyView(viewInfo);
        }

        public override void RenderView(Flux.SAF.ViewInfo viewInfo = null)
        {
            MCLogger.E("render select content type popup");
            if (viewInfo == null)
            {
                MCLogger.E("null viewinfor, return");
                return;
            }

            // The parameter must be a BasePopupPara; a missing or differently typed parameter
            // returns before the key handler is attached.
            MCBasePopupView.BasePopupPara parameter = null;
            if (viewInfo.navigateViewInfo.Parameter != null)
            {
                parameter = viewInfo.navigateViewInfo.Parameter as MCBasePopupView.BasePopupPara;
            }
            if (parameter is null)
            {
                MCLogger.E("null operation type, return");
                return;
            }
            LitJson.JsonData caller = parameter.Param as LitJson.JsonData;
            if (caller != null)
            {
                operationType = (string)caller["opertype"];
                MCLogger.E("operationType = " + operationType);
            }
            // If the JSON has no "opertype", the popup body is not built, but the key handler
            // below is still attached.
            if (operationType != null)
            {
                base.RenderView(viewInfo);
            }
            baseBgLayout.KeyEvent += this.KeyEventHandler;
        }

        /// <summary>
        /// Adapts a list of groups to the list component: each group is a list of objects, and each
        /// object's ToString text becomes an item label.
        /// </summary>
        public class SelectListBridge : Bridge
        {
            private List<List<object>> mDatas;

            public SelectListBridge(List<List<object>> datas)
            {
                mDatas = datas;
            }

            public SelectListBridge(List<object> objects)
            {
                // Wraps a flat list as one group, so GetGroupCount returns 1.
                this.mDatas = new List<List<object>>() { objects };
            }

            public override Component OnCreateItemView(string viewType)
            {
                MCLogger.E("OnCreateItemView ... " + viewType);
                // Every item is the same single-line text tile, and viewType is only logged.
                TextTileSingleLine typeListItem = new TextTileSingleLine("C_TextTileSingleLine_02", true);
                typeListItem.Focusable = true;
                typeListItem.WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
                typeListItem.UnitSizeHeight = MCOSDDefines.POPUP_RIGHT_ITEM_HEIGHT;
                return typeListItem;
            }

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                MCLogger.E("OnBindItemView... groupIndex = " + groupIndex.ToString() + ", itemIndex = " + itemIndex.ToString());
                if (itemView == null)
                {
                    MCLogger.E("OnBindItemView itemview is null, return");
                    return;
                }
                TextTileSingleLine textTileSingleLine = itemView as TextTileSingleLine;
                if (null == textTileSingleLine)
                {
                    MCLogger.E("itemView  is null");
                    return;
                }
                // The image and sub text elements are hidden so that only MainText shows.
                textTileSingleLine.GetElement("MainImage")?.Hide();
                textTileSingleLine.GetElement("SubText1")?.Hide();
                MCLogger.E("itemView  is exist");
                object obj = mDatas[groupIndex][itemIndex];
                // Names follow the item index, e.g. ListItem0 for the first entry.
                textTileSingleLine.Name = "ListItem" + itemIndex.ToString();
                textTileSingleLine.MainText = obj.ToString();
                MCLogger.E("MusicListBridge obj.MainText = " + textTileSingleLine.MainText);
            }

            public override void OnDestroyItemView(Component tile)
            {
                MCLogger.E("OnDestroyItemView...");
                if (tile != null)
                {
                    // Tiles created in OnCreateItemView are disposed here when the list releases
                    // them.
                    tile.Dispose();
                }
            }

            public override int GetGroupCount()
            {
                return mDatas.Count;
            }

            public override int GetItemCount(int groupIndex)
            {
                return mDatas[groupIndex].Count;
            }
        }
    }
}

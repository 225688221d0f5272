/*
 * Shows a bottom popup holding a horizontal, checkable list of content providers and sends the
 * edited list back to whoever asked for it. Show sets the resource culture from the menu language,
 * stores the "data" JSON, the callback id and the reply callback, and parses the JSON into
 * preferDataList before the base popup is built and a timer is started. A click toggles a tile,
 * copies the new state into its model, appends a KPI record to objectList and speaks the result,
 * while selection changes speak the item and its state. Hide replies with the KPI records, the
 * reserialized list and the callback id, then tears down. One static instance and one static lock
 * are shared by every caller.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.BPI;
using ContentsBrowser.Common;

namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    public class PreferPopup : PopupEx
    {
        /// <summary>
        /// Instance
        /// </summary>
        private static PreferPopup instance = new PreferPopup();
        /// <summary>
        /// list view render lock
        /// </summary>
        private static object islistRender = new object();
        /// <summary>
        /// list view component
        /// </summary>
        private ListH listView;
        /// <summary>
        /// popview width
        /// </summary>
        private readonly int PopupWidth = 121;
        /// <summary>
        /// popview height
        /// </summary>
        private readonly int PopupHeight = 88;
        /// <summary>
        /// get the Listview height
        /// </summary>
        private readonly int CW_LISTVIEW_H = 30;
        /// <summary>
        /// popview width < actually same as Listview width>
        /// </summary>
        private readonly int CUSTOM_LAYOUT_W = 109;
        /// <summary>
        /// listview height
        /// </summary>
        private readonly int CUSTOM_LAYOUT_H = 30;
        /// <summary>
        /// Popup display status
        /// </summary>
        private bool bShowing = false;
        /// <summary>
        /// call back
        /// </summary>
        private static string callbackId = "";
        /// <summary>
        /// the first move focus to listView ,read it , it will be true
        /// </summary>
        private bool isFirstReadListTitle = true;
        /// <summary>
        /// CP list ,cache the value
        /// </summary>
        private string strCPCache = "";
        /// <summary>
        /// the callback 
        /// </summary>
        private ServiceManager.ReplyCallback callbackHandler;
        /// <summary>
        /// define the list for  user data 
        /// </summary>
        private List<Object> preferDataList = new List<object>();
        /// <summary>
        /// object list
        /// </summary>
        private List<IDictionary<string, Object>> objectList = new List<IDictionary<string, Object>>();

        public PreferPopup() : base()
        {
        }

        public static PreferPopup Instance
        {
            get
            {
                return instance;
            }
        }

        public List<Object> PreferDataList
        {
            get
            {
                return this.preferDataList;
            }
        }
        
        /// <summary>
        /// Expects "data" and "callbackId" keys in param. If either is missing, the indexer throws,
        /// the exception is caught and logged, and the popup is not built.
        /// </summary>
        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback replyCallback)
        {
            try
            {
                //setting text for different language
                string language = Vconf.GetString("db/menu_widget/language");

                FSLogger.InfoC(LogTag.HomeTag, $"menu language = {language}, TizenToDotnetLocale(menuLanguage) = {CommonFunctions.Instance.TizenToDotnetLocale(language)}");
                // Set before the popup is built, so resource strings read afterwards come out in
                // the menu language.
                CBTextResources.Resources.Culture = new global::System.Globalization.CultureInfo(CommonFunctions.Instance.TizenToDotnetLocale(language));
                this.strCPCache = param["data"]?.ToString();
                callbackId = param["callbackId"]?.ToString();
                this.callbackHandler = replyCallback;
                // Clears the click records left from the previous showing so they are not sent
                // again.
                this.objectList.Clear();
                MakePreferCPDataList();
                FSLogger.InfoC(LogTag.HomeTag, $"########## callbackId : {callbackId}");
                CreatePopupEx(PopupType.BottomNormalType);
                this.bShowing = true;
                // Restarted on every key focus or click below, so the timer counts from the last
                // interaction.
                StartTimer(60000);
                //register widget
                BPIFactory.GetInstance().RegisterWidget(this);
                BPIFactory.GetInstance().VisibleChange(true);
                foreach (KeyValuePair<string, string> pair in param)
                {
                    FSLogger.DebugC(LogTag.HomeTag, $"########## key = {pair.Key}, value = {pair.Value}");
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(LogTag.HomeTag, $"error is: {e.Message}");
            }
        }

        /// <summary>
        /// make CP list 
        /// </summary>
        private void MakePreferCPDataList()
        {
            // Cleared first, so a null parse result or an all-null list leaves the popup with no
            // items. Null entries are skipped; for example, three entries with one null give two
            // items.
            this.preferDataList.Clear();
            List<CPListItemModel> tempList = new List<CPListItemModel>();
            tempList = JsonMapper.ToObject<List<CPListItemModel>>(this.strCPCache);
            if (tempList != null)
            {
                foreach (var obj in tempList)
                {
                    CPListItemModel ListItemModel = obj;
                    if (ListItemModel != null)
                    {
                        this.preferDataList.Add(ListItemModel);
                        FSLogger.InfoC(LogTag.HomeTag, $"cp_name = {ListItemModel?.cp_name},app_id = {ListItemModel?.app_id},bChecked = {(ListItemModel?.bChecked == true ? "TRUE" : "FALSE")}");
                    }
                }
            }

        }

        /// <summary>
        /// create new view 
        /// </summary>
        protected override void CreateCustomArea()
        {
            try
            {
                // The title is the manage-format resource with its {0} replaced by the preference
                // text; if the format resource is null, the title is null.
                this.popup.UnitSize = new UnitSize(PopupWidth, PopupHeight);
                this.popup.TitleText = CBTextResources.Resources.TV_SID_EDEN_MIX_CBAPR_MANGE_CW?.Replace("{0}", CBTextResources.Resources.TV_SID_HOME_CBAUG_PREFERENCE?.ToString());
                this.popup.ButtonCount = 1;
                this.popup.SetButtonText(0, CBTextResources.Resources.COM_SID_CLOSE);
                this.popup.MessageText = CBTextResources.Resources.TV_SID_HOME_CBAUG_CHOOSE_CONTENT_PORVIDER_GET_MSG;
                // Matches the list height CW_LISTVIEW_H, so the custom area is one list row tall.
                this.popup.CustomHeight = this.CUSTOM_LAYOUT_H;
                this.popup.UpdateLayout();
                CreateListView();
            }
            catch (Exception ex)
            {
                FSLogger.InfoC(LogTag.HomeTag, $"error message: {ex.Message}");
            }
        }

        /// <summary>
        /// The view is built only when listView is null. Focus is still moved to group 0, item 0 on
        /// every call, even when the view already exists.
        /// </summary>
        private void CreateListView()
        {
            FSLogger.InfoC(LogTag.HomeTag, "CreateListView view function in");
            lock (islistRender)
            {
                if (this.listView == null)
                {

                    FSLogger.InfoC(LogTag.HomeTag, $"PreferDataList data count = {this.preferDataList.Count}");
                    // Refreshes the cache from the parsed list, so it is JSON of the models rather
                    // than the caller's raw string.
                    strCPCache = global::ContentsBrowser.Common.JsonMapper.ToJson(preferDataList);
                    this.listView = new ListH("P_ListH_01");
                    this.listView.Name = "prefer popup list";
                    this.listView.CacheSize = 4;
                    this.listView.Padding = new Extents(5, 3, 5, 5);
                    this.listView.Focusable = true;
                    this.listView.UnitSizeWidth = CUSTOM_LAYOUT_W;
                    this.listView.UnitSizeHeight = CW_LISTVIEW_H;
                    // Both handlers are removed again in Destory before the view is disposed.
                    this.listView.ItemClickEvent += listItemClick;
                    this.listView.ListEvent += listEvent;
                    // The bridge keeps a reference to preferDataList, so clicks that change models
                    // through it change the same objects the reply serializes.
                    ListHBridge pListBridge = new ListHBridge(this.preferDataList, ListHType.eListHPrefer);
                    this.listView.SetBridge(pListBridge);
                    this.popup.AddToCustom(this.listView);
                    this.listView.UpdateLayout();
                }
                this.listView.SetFocusTo(0, 0);
                this.listView.SetFocus();
            }
        }

        /// <summary>
        /// preferDataList is replaced first and the view gets a new bridge built on dataList.
        /// </summary>
        public void UpdateCpList(List<Object> dataList)
        {
            try
            {
                // When no view exists yet, only the list and the cache are replaced, and a later
                // CreateListView builds on the new list. An existing view gets a fresh bridge
                // because its old bridge points at the replaced list.
                lock (islistRender)
                {
                    FSLogger.InfoC(LogTag.HomeTag, "islistRender lock get");
                    this.preferDataList = dataList;
                    if (this.listView != null)
                    {
                        this.listView.SetBridge(new ListHBridge(this.preferDataList, ListHType.eListHPrefer));
                        listView?.UpdateLayout();
                    }
                    strCPCache = global::ContentsBrowser.Common.JsonMapper.ToJson(this.preferDataList);
                    FSLogger.InfoC(LogTag.HomeTag, "");
                }
            }
            catch (Exception e)
            {
                FSLogger.InfoC(LogTag.HomeTag, $"Error is: {e.Message}");
            }
        }

        protected override void Destory()
        {
            try
            {
                // Handlers are removed before disposal, and listView is nulled so the next
                // CreateListView builds a new view. VisibleChange(false) and UnregisterWidget undo
                // the two calls made in Show.
                if (this.bShowing)
                {
                    this.bShowing = false;
                    StopTimer();
                    if (this.listView != null)
                    {
                        this.listView.ItemClickEvent -= listItemClick;
                        this.listView.ListEvent -= listEvent;
                    }
                    ComponentDispose(this.listView);
                    this.listView = null;

                    BPIFactory.GetInstance().VisibleChange(false);
                    BPIFactory.GetInstance().UnregisterWidget(this);
                    base.Destory();
                }
            }
            catch (Exception ex)
            {
                FSLogger.InfoC(LogTag.HomeTag, $"error message : {ex.Message}");
            }
        }

        /// <summary>
        /// calback to server
        /// </summary>
        private void InvokeReplyCallback()
        {
            FSLogger.InfoC(LogTag.HomeTag, $"########## callbackId : {callbackId}");
            // "data" carries each model's bChecked as set by clicks, and "kpiData" carries the
            // per-click records in click order.
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                { "kpiData", objectList.ToJsonString() },
                { "data", global::ContentsBrowser.Common.JsonMapper.ToJson(this.preferDataList) },
                { "callbackId", callbackId }
            };
            this.callbackHandler?.Invoke(dictionary);
        }

        /// <summary>
        /// list selection
        /// </summary>
        private void listItemClick(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.InfoC(LogTag.HomeTag, $"group index ={e.GroupIndex} , item index ={e.ItemIndex}");
            // Ignores indices outside the data list, including negative ones.
            if (e.ItemIndex < 0 || e.ItemIndex >= this.preferDataList.Count)
            {
                return;
            }
            // Entries that are not CPListItemModel, which UpdateCpList can supply, cast to null
            // and are skipped.
            CPListItemModel tileInfo = this.preferDataList[e.ItemIndex] as CPListItemModel;
            if (tileInfo == null)
            {
                FSLogger.InfoC(LogTag.HomeTag, "ERROR!!!Get a null data!");
                return;
            }
            PreferPopupItemView tile = e.ItemView as PreferPopupItemView;
            if (tile != null)
            {
                string CBAccsess = tileInfo.cp_name;
                // Flips the tile and builds the speech text, for example "name, checked" when an
                // unchecked tile is clicked.
                if (tile.Checked)
                {
                    tile.Checked = false;
                    CBAccsess = CBAccsess + ", " + CBTextResources.Resources.COM_TV_SID_UNCHECKED;
                }
                else
                {
                    tile.Checked = true;
                    CBAccsess = CBAccsess + ", " + CBTextResources.Resources.COM_TV_SID_CHECKED;
                }
                tile.UpdateLikeImage(tile.Checked);
                FSLogger.InfoC(LogTag.HomeTag, $"tile.Checked= {(tile.Checked ? "TRUE" : "FALSE")}");
                Dictionary<string, object>objectDictionary = new Dictionary<string, object>();
                objectDictionary["appId"] = tileInfo.app_id;
                string status = "unset";
                if(tile.Checked==true)
                {
                    status = "set";
                }
                objectDictionary["checked"] = status;
                // Stored 1-based: ItemIndex 2 is recorded as "3".
                objectDictionary["index"] = (e.ItemIndex+1).ToString();
                objectList.Add(objectDictionary);
                CBTtsWrapper.Play(CBAccsess, false);
                // Copied back to the model so the reply's "data" reflects the toggle.
                tileInfo.bChecked = tile.Checked;
            }
            // waiting focus input
            StartTimer(60000);
        }

        private void listEvent(object sender, ListBase.ListEventArgs e)
        {
            if (e == null)
            {
                FSLogger.ErrorC(LogTag.HomeTag, "ListEventArgs is null");
                return;
            }
            // By this log's layout, param[0] and param[1] are the source group and item, and
            // param[2] and param[3] are the target group and item.
            FSLogger.InfoC(LogTag.HomeTag, $"from:  {e.param[0]}, {e.param[1]} to: {e.param[2]}, {e.param[3]}.");
            try
            {
                ListH dsListView = sender as ListH;
                if (dsListView != null && dsListView.GetBridge() != null)
                {
                    // Only item-selection events whose target item index falls inside the data
                    // list are handled.
                    if (e.EventType == ListBase.ListEventType.ListEventItemSelected && e.param[3] > -1 && e.param[3] < this.preferDataList.Count)
                    {

                        // The second data slot must hold the focused tile; otherwise nothing is
                        // spoken and the timer is not restarted.
                        ImageTileBasic item = e.data[1] as ImageTileBasic;
                        if (item == null)
                        {
                            return;
                        }

                        CPListItemModel tileInfo = this.preferDataList[e.param[3]] as CPListItemModel;
                        if (tileInfo != null)
                        {
                            if (e.param[2] > -1 && e.param[3] > -1)
                            {
                                string CBAccsess = "";
                                // The first selection also reads the title, the message and the
                                // item count. The singular resource is used only for exactly one
                                // item; for example, 5 items fill the plural resource's {0} with
                                // "5".
                                if (isFirstReadListTitle)
                                {
                                    CBAccsess = this.popup.TitleText + ", " + this.popup.MessageText + ", ";
                                    int totalCount = dsListView.GetBridge().GetItemCount(0);
                                    if (totalCount == 1)
                                    {
                                        CBAccsess = CBAccsess + CBTextResources.Resources.COM_TV_SID_MIX_ITEM?.Replace("{0}", totalCount.ToString()) + ", ";
                                    }
                                    else
                                    {
                                        CBAccsess = CBAccsess + CBTextResources.Resources.COM_TV_SID_MIX_ITEMS?.Replace("{0}", totalCount.ToString()) + ", ";
                                    }
                                    isFirstReadListTitle = false;
                                }
                                CBAccsess = CBAccsess + tileInfo.cp_name;
                                if (item.Checked)
                                {
                                    CBAccsess = CBAccsess + ", " + CBTextResources.Resources.COM_TV_SID_CHECKED;
                                }
                                else
                                {
                                    CBAccsess = CBAccsess + ", " + CBTextResources.Resources.COM_TV_SID_UNCHECKED;
                                }
                                CBTtsWrapper.Play(CBAccsess, false);
                            }
                            // waiting focus input
                            StartTimer(60000);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(LogTag.HomeTag, $"Error message is: {ex.Message}");
            }
        }

        /// <summary>
        /// The reply is sent before teardown, so the caller gets the list and records while the
        /// popup still exists.
        /// </summary>
        protected override void Hide()
        {
            InvokeReplyCallback();
            Destory();
        }

        protected override void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            FSLogger.InfoC(LogTag.HomeTag, $"e.EventType = {e.EventType.ToString()}");

            try
            {
                switch (e.EventType)
                {
                    case PopupBase.EventTypes.ButtonSelectFocus:
                        {
                            // Speaks the focused button's text followed by the "button" label and
                            // restarts the timer; negative button indexes are ignored.
                            if (this.popup != null && e.ButtonIndex >= 0)
                            {
                                CBTtsWrapper.Play(this.popup.GetButtonText(e.ButtonIndex) + "," + CBTextResources.Resources.TV_SID_BUTTON, false);
                                StartTimer(60000);
                            }
                        } 
                        break;
 
                    // The Close button tears down; Destory's VisibleChange(false) makes the host
                    // call OnHide, whose Hide replies to the caller.
                    case PopupBase.EventTypes.ButtonClicked:
                        {
                            Destory();
                        } 
                        break;
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(LogTag.HomeTag, $"error message : {ex.Message}");
            }
        }

        protected override bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.ErrorC(LogTag.HomeTag, "key is null");
                return false;
            }
            // Only the Back key-down is consumed, by asking for the widget to be hidden; all other
            // keys and states return false and pass on.
            if (e.Key.State == Key.StateType.Down && "XF86Back" == e.Key.KeyPressedName)
            {
                //only for clicked XF86Back ,XF86Home still need
                BPIFactory.GetInstance().VisibleChange(false);
                return true;
            }
            return false;
        }
    }

}

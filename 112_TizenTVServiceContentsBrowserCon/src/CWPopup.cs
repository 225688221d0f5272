/*
 * Shows a single shared bottom popup where the user toggles which content providers feed a
 * continue-watching list, then sends the result back to the caller. Show parses the "data" JSON
 * into cwAppList, creates the popup and registers the widget with BPIFactory. CreateCustomArea
 * builds the text and calls CreateListView, which binds a ListH to that same list. Item clicks
 * flip a provider's bChecked and append a record to objectList, and focus and button events speak
 * text through CBTtsWrapper. Hide sends cwAppList and objectList back through the stored callback,
 * then Destory tears everything down once, guarded by bShowing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using ContentsBrowser.Common;
using Tizen.TV.System;

using BaseView = Tizen.NUI.BaseComponents.View;
using ImageView = Tizen.NUI.BaseComponents.ImageView;
using ServiceManager = Tizen.TV.Service.CoBA.Core.ServiceManager;
using CB_RESOURCES = CBTextResources.Resources;

namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    internal class CWPopup : PopupEx
    {
        /// <summary>
        /// Single shared instance whose Show CWPopupInfo subscribes to, so the fields below keep
        /// their values from one showing to the next.
        /// </summary>
        private static CWPopup instance = new CWPopup();
        private ListH listView;
        /// <summary>
        /// Set by Show and cleared by Destory, so a second Destory call (for example Hide followed
        /// by a HideEvent) skips the teardown.
        /// </summary>
        private bool bShowing = false;
        /// <summary>
        /// Static, so InvokeReplyCallback echoes the id from the most recent Show.
        /// </summary>
        private static string callbackId = "";
        private ServiceManager.ReplyCallback callbackHandler;
        /// <summary>
        /// Width and height passed to UnitSize in CreateCustomArea; CW_LISTVIEW_H becomes the
        /// list's UnitSizeHeight.
        /// </summary>
        private readonly int PopupWidth = 121;
        private readonly int PopupHeight = 88;
        private readonly int CW_LISTVIEW_H = 30;

        /// <summary>
        /// Gates the one-time spoken header (title, message, item count) to the first qualifying
        /// focus event.
        /// </summary>
        private bool isFirstReadListTitle = true;

        /// <summary>
        /// Holds the raw "data" JSON from Show; CreateListView overwrites it with cwAppList
        /// re-serialized.
        /// </summary>
        private string strCPCache = "";
        private readonly List<object> cwAppList = new List<object>();
        /// <summary>
        /// Click records gathered since the last Show, returned as "kpiData".
        /// </summary>
        private readonly List<IDictionary<string, object>> objectList = new List<IDictionary<string, object>>();

        public CWPopup()
        {
        }

        public static CWPopup Instance => instance;

        /// <summary>
        /// Only for reference. Does not include all data of passed by parameter(e.g.callbackId, uiJson).
        /// There is a param named "data" generally.
        /// {
        /// data: [{"cp_name":"Provider 01","app_id":"com.provider_\\u0031","bChecked":false},
        //            {"cp_name":"Provider 02","app_id":"com.provider_\\u0032","bChecked":true},
        //            {"cp_name":"Provider 03","app_id":"com.provider_\\u0033","bChecked":false},
        //            {"cp_name":"Provider 04","app_id":"com.provider_\\u0034","bChecked":true},
        //            {"cp_name":"Provider 05","app_id":"com.provider_\\u0035","bChecked":true}]
        /// }
        /// </summary>
        /// <param name="param">show param</param>
        /// <param name="replyCallback">reply callback</param>
        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback replyCallback)
        {
            string menuLanguage = Vconf.GetString("db/menu_widget/language");
            FSLogger.InfoC("[CBHome] menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage));
            // The resource culture is switched from the menu language value before any popup text
            // is read, so later resource lookups use it; this step runs outside the try block.
            CBTextResources.Resources.Culture = new CultureInfo(CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage));
            try
            {
                // A missing "data" or "callbackId" key throws KeyNotFoundException, which the
                // catch logs, so no popup is created and the callback is not stored.
                strCPCache = param["data"]?.ToString();
                callbackId = param["callbackId"]?.ToString();
                callbackHandler = replyCallback;
                // objectList is reset so kpiData covers only this showing; cwAppList is parsed
                // before the popup is created.
                objectList.Clear();
                MakeCWAppListData();
                CreatePopupEx(PopupType.BottomLargeType);
                bShowing = true;
                // Show, list focus, item clicks and button clicks all call StartTimer with this
                // same 60000 value.
                StartTimer(60000u);
                BPIFactory.GetInstance().RegisterWidget(this);
                BPIFactory.GetInstance().VisibleChange(true, true, DimType.DIM_SHOW_ALWAYS, false);
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] CW data is not valid, error message is " + ex.Message);
            }
        }

        /// <summary>
        /// Replaces cwAppList with the entries parsed from strCPCache. A JSON null yields an empty
        /// list and null elements are skipped, so indices can shift: [null, A] puts A at index 0.
        /// </summary>
        private void MakeCWAppListData()
        {
            cwAppList.Clear();
            var buildModelList = new List<CPListItemModel>();
            buildModelList = JsonMapper.ToObject<List<CPListItemModel>>(strCPCache);
            if (buildModelList != null)
            {
                foreach (object obj in buildModelList)
                {
                    CPListItemModel cpListItemModel = obj as CPListItemModel;
                    if (cpListItemModel != null)
                    {
                        FSLogger.InfoC("[CBHome] cp_name = " + cpListItemModel?.cp_name + ", app_id = " + cpListItemModel?.app_id
                            + ", bChecked = " + (cpListItemModel.bChecked ? "TRUE" : "FALSE"));
                        cwAppList.Add(cpListItemModel);
                    }
                }
            }
        }

        /// <summary>
        /// Sets size, title, message and a single Close button, then adds the list; any exception
        /// is logged and returns, possibly before the list is created.
        /// </summary>
        protected override void CreateCustomArea()
        {
            try
            {
                popup.UnitSize = new UnitSize(PopupWidth, PopupHeight);
                // The title resource's "{0}" placeholder is filled with the continue-watching
                // string; with ?. a missing title resource leaves the title null.
                popup.TitleText = CB_RESOURCES.TV_SID_EDEN_MIX_CBAPR_MANGE_CW?
                    .Replace("{0}", CB_RESOURCES.TV_SID_TVPLUS_CAJUN_CONTINUE_WATCHING?.ToString());

                popup.Name = "CW popup";
                popup.ButtonCount = 1;
                popup.SetButtonText(0, CB_RESOURCES.COM_SID_CLOSE);

                FSLogger.InfoC("[CBHome]");

                // The message is two resource lines joined by "\n", each with the same placeholder
                // substitution.
                StringBuilder sbMsg = new StringBuilder();
                sbMsg.Append(CB_RESOURCES.TV_SID_HOME_MIX_CBAUG_CHOOSE_PROVIDERS_CONTINUE_WATCHING_MSG?.Replace("{0}", CB_RESOURCES.TV_SID_TVPLUS_CAJUN_CONTINUE_WATCHING?.ToString()));
                sbMsg.Append("\n");
                sbMsg.Append(CB_RESOURCES.TV_SID_HOME_MIX_CBAUG_USE_UPDATE_APP_LATEST?.Replace("{0}", CB_RESOURCES.TV_SID_TVPLUS_CAJUN_CONTINUE_WATCHING?.ToString()));

                popup.MessageText = sbMsg?.ToString();

                popup.UpdateLayout();

                CreateListView();

            }
            catch (Exception ex)
            {
                FSLogger.InfoC("[CBHome] error message: " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Builds the list view only when none exists (Destory nulls it, so each showing builds a
        /// new one), then sets focus to group 0, item 0 on every call.
        /// </summary>
        private void CreateListView()
        {
            FSLogger.InfoC("[CBHome] CreateListView view function in");
            if (listView == null)
            {
                // strCPCache becomes the JSON of cwAppList, with null entries already dropped.
                strCPCache = JsonMapper.ToJson(cwAppList);
                listView = new ListH("P_ListH_01");
                listView.Name = "continue watching list";
                listView.PositionUsesPivotPoint = true;
                listView.PivotPoint = Tizen.NUI.PivotPoint.CenterLeft;
                listView.ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
                listView.Padding = new Tizen.NUI.Extents(5, 3, 5, 5);
                listView.Focusable = true;
                listView.UnitSizeHeight = CW_LISTVIEW_H;
                listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                listView.ItemClickEvent += CWListItemClick;
                listView.ListEvent += CWListEvent;
                listView.ScrollBarEnable = false;
                // The bridge receives cwAppList itself, the same list whose models click handling
                // changes and InvokeReplyCallback serializes.
                ListHBridge listHBridge = new ListHBridge(cwAppList, ListHType.eListHContinueWathing);
                listView.SetBridge(listHBridge);
                popup.AddToCustom(listView);
                listView.UpdateLayout();
            }
            listView.SetFocusTo(0, 0);
            listView.SetFocus();
        }

        /// <summary>
        /// Teardown order: stop the timer, unhook the list handlers, dispose and drop the list,
        /// hide and unregister from BPIFactory, then run the base teardown. Exceptions are logged,
        /// not rethrown.
        /// </summary>
        protected override void Destory()
        {
            try
            {
                if (bShowing)
                {
                    bShowing = false;
                    StopTimer();
                    if (listView != null)
                    {
                        listView.ItemClickEvent -= CWListItemClick;
                        listView.ListEvent -= CWListEvent;
                    }
                    ComponentDispose(listView);
                    listView = null;

                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.DIM_SHOW_ALWAYS, false);
                    BPIFactory.GetInstance().UnregisterWidget(this);
                    base.Destory();
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] error message : " + ex.Message);
            }
        }

        /// <summary>
        /// Detaches a view from its parent, then invokes a public method named Dispose found by
        /// reflection, so it accepts any object type; null does nothing.
        /// </summary>
        public static void ComponentDispose(object obj)
        {
            if (obj != null)
            {
                BaseView view = obj as BaseView;
                if (null != view)
                {
                    if (null != view.GetParent())
                    {
                        view.GetParent().Remove(view);
                    }
                }
                MethodInfo disposeMethodInfo = obj.GetType().GetMethod("Dispose");
                if (null != disposeMethodInfo)
                {
                    disposeMethodInfo.Invoke(obj, null);
                }
            }
        }

        /// <summary>
        /// Speaks the focused item. e.param[3] indexes cwAppList and must lie in [0, Count);
        /// param[2] must also be non-negative for speech, although the timer restarts either way
        /// once the model is found.
        /// </summary>
        private void CWListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (e == null)
            {
                FSLogger.ErrorC("[CBHome] ListEventArgs is null");
                return;
            }

            try
            {
                ListH List = sender as ListH;
                if ((int)e.EventType == (int)ListBase.ListEventType.eGainedFocusEvent
                    && List != null && List.GetBridge() != null && e.param[3] > -1
                    && e.param[3] < cwAppList?.Count)
                {
                    CPListItemModel cPListItemModel = cwAppList[e.param[3]] as CPListItemModel;
                    if (cPListItemModel != null)
                    {
                        if (e.param[2] > -1 && e.param[3] > -1)
                        {
                            string sayItemTitle = "";
                            // On the first such event only, title, message and item count are
                            // spoken before the item.
                            if (isFirstReadListTitle)
                            {
                                isFirstReadListTitle = false;
                                sayItemTitle = popup.TitleText + ", " + popup.MessageText + ", ";
                                // Chooses singular or plural: a count of 1 uses
                                // COM_TV_SID_MIX_ITEM, while 5 uses COM_TV_SID_MIX_ITEMS with
                                // "{0}" replaced by "5".
                                if (List.GetBridge().GetItemCount(0) == 1)
                                {
                                    sayItemTitle = sayItemTitle + CB_RESOURCES.COM_TV_SID_MIX_ITEM?.Replace("{0}", List.GetBridge().GetItemCount(0).ToString()) + ", ";
                                }
                                else
                                {
                                    sayItemTitle += CB_RESOURCES.COM_TV_SID_MIX_ITEMS?.Replace("{0}", List.GetBridge().GetItemCount(0).ToString()) + ", ";
                                }
                            }

                            // The provider name is followed by its checked or unchecked label,
                            // taken from the model's bChecked.
                            sayItemTitle += cPListItemModel.cp_name;
                            if (cPListItemModel.bChecked)
                            {
                                sayItemTitle = sayItemTitle + ", " + CB_RESOURCES.COM_TV_SID_CHECKED;
                            }
                            else
                            {
                                sayItemTitle = sayItemTitle + ", " + CB_RESOURCES.COM_TV_SID_UNCHECKED;
                            }
                            CBTtsWrapper.Play(sayItemTitle, false);
                        }

                        StartTimer(60000u);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] Error message is: " + ex.Message);
            }
        }
        /// <summary>
        /// Toggles the clicked tile, records the change and keeps the model in step. An empty list,
        /// an out-of-range index or a null model returns without restarting the timer.
        /// </summary>
        private void CWListItemClick(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.InfoC("[CBHome] group index =%d1 , item index =%d2", e.GroupIndex, e.ItemIndex);
            if (cwAppList == null || cwAppList.Count <= 0)
            {
                return;
            }
            if (e.ItemIndex < 0 || e.ItemIndex >= cwAppList.Count)
            {
                return;
            }
            CPListItemModel cpListItemModel = cwAppList[e.ItemIndex] as CPListItemModel;
            if (cpListItemModel == null)
            {
                FSLogger.InfoC("[CBHome] ERROR!!!Get a null data!");
                return;
            }
            // Only ImageTileBasic item views are toggled; any other view only restarts the timer.
            ImageTileBasic tile = e.ItemView as ImageTileBasic;
            if (tile != null)
            {
                string sayItemTitle = cpListItemModel.cp_name;
                if (tile.Checked)
                {
                    tile.Checked = false;
                    sayItemTitle = sayItemTitle + ", " + CB_RESOURCES.COM_TV_SID_UNCHECKED;
                }
                else
                {
                    tile.Checked = true;
                    sayItemTitle = sayItemTitle + ", " + CB_RESOURCES.COM_TV_SID_CHECKED;
                }
                FSLogger.InfoC("[CBHome] tile.Checked= " + (tile.Checked ? "TRUE" : "FALSE"));
                // One record per click, so toggling an item twice adds two records. index is
                // 1-based (ItemIndex 0 is sent as "1"), and checked is "set" or "unset".
                Dictionary<string, object> param = new Dictionary<string, object>();
                param["cpName"] = cpListItemModel.cp_name;
                param["appId"] = cpListItemModel.app_id;
                string checkState = "unset";
                if (tile.Checked)
                {
                    checkState = "set";
                }
                param["checked"] = checkState;
                param["index"] = (e.ItemIndex + 1).ToString();
                objectList.Add(param);
                CBTtsWrapper.Play(sayItemTitle, false);
                // The model is synced to the tile so the "data" reply and later focus speech
                // report the new state.
                cpListItemModel.bChecked = tile.Checked;
            }
            StartTimer(60000u);
        }

        protected override void Hide()
        {
            // The reply is sent before teardown; in this class it is the only caller of
            // InvokeReplyCallback.
            InvokeReplyCallback();
            Destory();
        }

        /// <summary>
        /// Replies with three keys: kpiData (the click records as JSON), data (cwAppList with
        /// current bChecked values) and the stored callbackId. Nothing is sent when no callback was
        /// stored.
        /// </summary>
        private void InvokeReplyCallback()
        {
            FSLogger.InfoC("[CBHome] ########## callbackId : " + callbackId);
            Dictionary<string, string> retParam = new Dictionary<string, string>()
            {
                { "kpiData", (objectList as IList<IDictionary<string, object>>).ToJsonString() },
                { "data", JsonMapper.ToJson(cwAppList) },
                { "callbackId", callbackId },
            };
            callbackHandler?.Invoke(retParam);
        }

        /// <summary>
        /// A button click speaks the button's text followed by the button label; a HideEvent goes
        /// straight to Destory without sending the reply.
        /// </summary>
        protected override void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            FSLogger.InfoC("[CBHome] e.EventType = " + FSLogger.GetEnumName(e.EventType));
            try
            {
                switch (e.EventType)
                {
                    case PopupBase.EventTypes.ButtonClickedEvent:
                        if (popup != null && e.ButtonIndex >= 0)
                        {
                            CBTtsWrapper.Play(popup?.GetButtonText(e.ButtonIndex)
                                + "," + CB_RESOURCES.TV_SID_BUTTON, false);
                            StartTimer(60000u);
                        }

                        break;
                    case PopupBase.EventTypes.HideEvent:
                        Destory();
                        break;

                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] error message : " + ex.Message);
            }
        }

        /// <summary>
        /// Handles only a Back key press-down: it asks BPIFactory to hide the widget and returns
        /// true. Any other key, null arguments or an exception returns false.
        /// </summary>
        protected override bool PopupKeyEventHandler(object source, BaseView.KeyEventArgs e)
        {
            try
            {
                if (e != null && e.Key != null)
                {
                    if (e.Key.State == Key.StateType.Down)
                    {
                        if ("XF86Back" == e.Key.KeyPressedName)
                        {
                            BPIFactory.GetInstance().VisibleChange(false, true, DimType.DIM_SHOW_ALWAYS, false);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] error message : " + ex.Message);
            }
            return false;
        }

    }
}

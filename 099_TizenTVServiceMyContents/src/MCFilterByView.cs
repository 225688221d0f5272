/*
 * Runs the filter drop-down on the main view's footer. RenderView fills the filter button's list
 * with the global filter texts, preselects the last-used filter and subscribes list, key and click
 * handlers, plus a visibility handler on touch or pointer devices. Focus changes are spoken
 * through TTS. A click records the previous and current filter globally and routes back; if the
 * choice differs, it fires "FilterChange" and navigates to the content view that matches the
 * chosen text. The Back key, a hidden list, the "HidePopup" event and rotation all route back, and
 * DestroyView removes the subscriptions made by the constructor and RenderView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.Flux.SAF;
using TextResources.TextResources;
using Tizen.TV.FLUX;
using LitJson;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Tizen.NUI.BaseComponents;
namespace Tizen.TV.Service.MyContents
{
    public class MCFilterByView : IBaseView
    {
        /// <summary>
        /// Filter texts taken from the global store in RenderView; focus, click and getViewType all
        /// index into it by list position.
        /// </summary>
        private string[] filterByText;
        /// <summary>
        /// Count of filter entries, used as the number of visible list items and as the bound for
        /// focus indexes.
        /// </summary>
        private int filterByLength = 0;
        private string voiceText = "";
        /// <summary>
        /// Stays true until the first valid focus change, which gets the longer announcement;
        /// nothing here sets it back, so that happens once per instance.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// These two subscriptions stay registered until DestroyView removes them.
        /// </summary>
        public MCFilterByView()
        {
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("RotationChanged", RotateChanged);
        }

        /// <summary>
        /// With a null viewInfo, only a log is written and the list is left untouched.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("RenderView");
            if (viewInfo != null)
            {
                JsonData navigateParam = (JsonData)viewInfo.navigateViewInfo.Parameter;

                filterByText = MCGlobal.GetInstance().getFilterByText();
                filterByLength = MCGlobal.GetInstance().getFilterByText().Length;
                MCLogger.E("filterByLength = " + filterByLength);

                // If the foot view or its filter button is missing, the whole list setup is
                // skipped.
                ButtonDropDown filterButton = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton();
                if (filterButton != null)
                {
                    //Set the max count of the visible list items.
                    filterButton.ListOptionMaxWrapItemNum = filterByLength;

                    List<ListOption.ItemData> filterByList = new List<ListOption.ItemData>();
                    // One item per filter text, in the same order, so a list index equals a
                    // filterByText index, which the focus and click handlers rely on.
                    for (int i = 0; i < filterByLength; i++)
                    {
                        ListOption.ItemData item = new ListOption.ItemData()
                        {
                            MainText = filterByText[i],
                        };
                        filterByList.Add(item);
                    }
                    filterButton.GetListOption()?.ResetData(filterByList);

                    ListOption OptList = filterButton.GetListOption();
                    //Name to debug key error
                    if (OptList != null)
                    {
                        OptList.Name = "filterList";
                        // The last chosen filter is preselected and, at the end, also focused.
                        OptList.SelectItemIndex = MCGlobal.GetInstance().FilterByLastIndex;
                        OptList.ListEvent += onOptionListEvent;
                        OptList.KeyEvent += onKeyPressedEvent;
                        OptList.ItemClickEvent += onItemClickEvent;
                        // The visibility handler is attached only on touch or pointer devices,
                        // where it turns a hidden list into a route back.
                        if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            OptList.VisibilityChanged += OptList_VisibilityChanged;
                        }
                    }
                    filterButton.ListOptionFocusedItemIndex = MCGlobal.GetInstance().FilterByLastIndex;
                }
            }
            else
            {
                MCLogger.E("viewInfo is null");
            }
        }

        /// <summary>
        /// Every other path in this class that calls Back detaches this handler first, on the
        /// devices where it was attached.
        /// </summary>
        private void OptList_VisibilityChanged(object sender, View.VisibilityChangedEventArgs e)
        {
            MCLogger.E(string.Format("filter list vis : {0}", e.Visibility));
            if (e.Visibility == false)
            {
                MCLogger.E("route back");
                MCRouter.GetInstance().Back();
            }
        }

        /// <summary>
        /// Opens the drop-down list of the footer's filter button, if that button exists.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView");
            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.ShowListOption();
        }

        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.HideListOption();
        }

        /// <summary>
        /// The visibility handler is removed under the same device check that attached it in
        /// RenderView.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            ListOption playButtonList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.GetListOption();
            if (playButtonList != null)
            {
                MCLogger.E("unregister list event!");
                playButtonList.ListEvent -= onOptionListEvent;
                playButtonList.KeyEvent -= onKeyPressedEvent;
                playButtonList.ItemClickEvent -= onItemClickEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    playButtonList.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }

            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("RotationChanged", RotateChanged);
        }

        /// <summary>
        /// Only FOCUS_CHANGED is acted on. Per the log, param[1] is the previous item and param[3]
        /// the newly focused one.
        /// </summary>
        private void onOptionListEvent(object sender, ListEventArgs e)
        {
            MCLogger.E(string.Format("OnOptionListEvent e.EventType = [{0}]", e.EventType));

            switch (e.EventType)
            {
                case ListEventType.FOCUS_CHANGED:
                    MCLogger.E(string.Format("OnOptionListEvent focus changed from item [{0}] to item [{1}]", e.param[1], e.param[3]));
                    // An out-of-range index returns before filterByText is read.
                    if ((e.param[3] < 0) || (e.param[3] >= filterByLength))
                    {
                        MCLogger.E("invalid index, return");
                        return;
                    }
                    voiceText = filterByText[e.param[3]];
                    if (firstEnter)
                    {
                        // On first focus with 3 filters, the text is the filter label, "3", the
                        // items label and the focused text, joined by commas; later focus changes
                        // speak only the item text.
                        voiceText = Resources.UID_FILTER + "," + filterByLength + "," + Resources.COM_TV_SID_ITEMS + "," + voiceText;
                        firstEnter = false;
                    }
                    MCLogger.E("voiceText is [" + voiceText + "]");
                    MCTts.Play(voiceText);
                    break;
            }

        }

        /// <summary>
        /// Returns true for every key, so each key is reported as handled, but only XF86Back acts.
        /// It routes back only when the list option can be found.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("e.KeyPressedName = [" + e.Key.KeyPressedName + "]");

            if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                ListOption optList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.GetListOption();
                if (optList != null)
                {
                    if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        MCLogger.E("remove filterlist event when response return key");
                        optList.VisibilityChanged -= OptList_VisibilityChanged;
                    }
                    MCRouter.GetInstance().Back();
                }
            }
            return true;
        }

        /// <summary>
        /// A click detaches the visibility handler before routing back, records previous and
        /// current filter, and then either just closes (same filter) or switches the content view.
        /// </summary>
        private void onItemClickEvent(object sender, ItemClickEventArgs e)
        {
            int selectIndex = e.ItemIndex;
            string selectFilterText = filterByText[selectIndex];
            MCLogger.I("list item click index: " + selectIndex + "filterBy text: " + selectFilterText);
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                ListOption optList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.GetListOption();
                if (optList != null)
                {
                    MCLogger.I("remove visbility event");
                    optList.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }

            {
                // The previous filter is read from FilterByLastIndex, which this class does not
                // change.
                MCGlobal.GetInstance().PrevoiusFilter = filterByText[MCGlobal.GetInstance().FilterByLastIndex];
                MCGlobal.GetInstance().CurrentFilter = filterByText[selectIndex];

                MCLogger.I("MCGlobal.GetInstance().PrevoiusFilter:" + MCGlobal.GetInstance().PrevoiusFilter);
                MCLogger.I("MCGlobal.GetInstance().CurrentFilter:" + MCGlobal.GetInstance().CurrentFilter);
            }


            // Choosing the already active filter only closes the list and announces the selection;
            // no FilterChange is fired and no view is navigated.
            if (MCGlobal.GetInstance().FilterByLastIndex == selectIndex)
            {
                MCLogger.E("filter by Same index");
                MCRouter.GetInstance().Back();
                voiceText = Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE?.Replace("{0}", selectFilterText + ", " + Resources.COM_SID_FILTER_BY + ", " + selectFilterText);
                MCLogger.E("voiceText: " + voiceText + " & not request data, return");

                MCTts.Play(voiceText);
            }
            else
            {
                // FilterChange is fired before any navigation, for every index that differs from
                // the last one.
                EventMediator.Trigger("FilterChange", selectIndex);

                // A negative index skips navigation, but the selection is still announced below.
                if (selectIndex >= 0)
                {
                    ViewInfo viewInfo = new ViewInfo();
                    // The new content view replaces the current history entry, and the current
                    // view is destroyed.
                    viewInfo.navigateViewInfo.IsReplaceHistory = true;
                    viewInfo.navigateViewInfo.IsDestroyView = true;

                    MCRouter.GetInstance().Back();
                    string viewType = getViewType(selectIndex);
                    MCLogger.E("sortByLastIndex != channel, viewType = " + viewType);

                    // A sort index of 2 is kept only for the record view. For any other target,
                    // sort resets to 0 and the sort button shows the first sort text, e.g. "Sort
                    // by : " followed by sortByToken[0].
                    if (MCGlobal.GetInstance().SortByLastIndex == 2 && viewType != "MCRecordContentView")
                    {
                        MCGlobal.GetInstance().SortByLastIndex = 0;
                        string[] sortByToken = MCGlobal.GetInstance().getSortText();
                        if (MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton() != null)
                        {
                            MCLogger.E("sortButton is not null");
                            MCGlobal.GetInstance().MainViewInstance.GetFootView().GetSortButton().Text = Resources.TV_SID_SORT_BY + " : " + sortByToken[0];
                        }
                    }
                    // Navigation comes after Back, so the filter list is closed first.
                    MCRouter.GetInstance().Navigate(viewType, viewInfo);
                }

                voiceText = Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE?.Replace("{0}", selectFilterText + ", " + Resources.COM_SID_FILTER_BY + ", " + selectFilterText);
                MCLogger.E("voiceText: " + voiceText);

                MCTts.Play(voiceText);
            }
        }

        /// <summary>
        /// Maps a filter by its text, not its position, by comparing it with the resource strings.
        /// Text that matches none of them falls back to the all-content view.
        /// </summary>
        private string getViewType(int index)
        {
            MCLogger.I("getViewType index: [" + index + "]" + ", filterByLength = [" + filterByLength + "]" + " filterByText[index] = [" + filterByText[index] + "]");
            if (index < 0 || index > filterByLength)
                return "MCAllContentView";
            else if (filterByText[index] == Resources.COM_SID_VIDEOS)
                return "MCVideoContentView";
            else if (filterByText[index] == Resources.COM_SID_PHOTOS)
                return "MCPhotoContentView";
            else if (filterByText[index] == Resources.COM_TV_SID_MUSIC)
                return "MCMusicContentView";
            else if (filterByText[index] == Resources.COM_RECORDED_KR_CONTENT)
                return "MCRecordContentView";
            else if (filterByText[index] == Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT)
                return "MCWpsContentView";
            else
                return "MCAllContentView";
        }

        /// <summary>
        /// Resume and pause need no work for this list.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo = null)
        {

        }

        public void PauseView(ViewInfo viewInfo = null)
        {

        }

        /// <summary>
        /// Shared by the hide-popup and rotation paths so the visibility handler does not route
        /// back a second time when they call Back.
        /// </summary>
        private void detachVisibilityHandler()
        {
            ListOption optList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.GetListOption();
            if (optList != null)
            {
                optList.VisibilityChanged -= OptList_VisibilityChanged;
            }
        }

        private void onHidePopup(object o)
        {
            // set the SAF DeactiveFocusedView to null
            // So the view focus will not be deactivated when route back and not set the focus to other views through SAF
            MCLogger.E(" clear the SAF DeactiveFocusedView, not set focus through SAF");
            SAFFocusMgr.GetInstance().DeactiveFocusedView = null;

            // The handler is detached before Back.
            detachVisibilityHandler();
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// Rotation closes the list instead of laying it out again; the visibility handler is
        /// detached first, as in onHidePopup.
        /// </summary>
        public void RotateChanged(object o)
        {
            MCLogger.E("Rotate destroy list!");
            detachVisibilityHandler();
            MCRouter.GetInstance().Back();
        }
    }
}

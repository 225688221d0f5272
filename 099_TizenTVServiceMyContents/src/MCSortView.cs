/*
 * Drives the sort-by drop-down list on the main view's footer sort button. RenderView fills the
 * list with labels from MCGlobal, disables the third entry unless FilterByLastIndex is 4, and
 * hooks the list events; it must run before any item click or focus event, because those handlers
 * read sortText, sortTextLength and dimIndex. A click logs a KPI event, routes back through
 * MCRouter, and then either triggers "SortChange" or, for the disabled entry, opens a message box.
 * Spoken feedback goes through MCTts. DestroyView removes the handlers that the constructor and
 * RenderView added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.Flux.SAF;
using TextResources.TextResources;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListOption;
using static Tizen.TV.FLUX.Component.ListBase;

namespace Tizen.TV.Service.MyContents
{
    public class MCSortView : IBaseView
    {
        /// <summary>
        /// Labels captured in RenderView; onItemClickEvent indexes this array by list item index,
        /// so it is null until RenderView has run with a non-null viewInfo.
        /// </summary>
        private string[] sortText;
        private int sortTextLength;
        private string voiceText = "";
        /// <summary>
        /// Only the first ContentChanged event gets the longer announcement with the item count;
        /// nothing resets this flag.
        /// </summary>
        private Boolean firstEnter = true;
        /// <summary>
        /// Disabled flags that run parallel to sortText; only index 2 is ever set to true.
        /// </summary>
        private Boolean[] dimIndex;

        public MCSortView()
        {
            MCLogger.E("[SortView!]");
            // Both subscriptions last until DestroyView, and both handlers respond by navigating
            // back.
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("RotationChanged", RotateChanged);
        }

        public void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("[RenderView Sort  by view!]");

            if (viewInfo != null)
            {
                JsonData viewParam = (JsonData)viewInfo.navigateViewInfo.Parameter;

                sortText = MCGlobal.GetInstance().getSortText();
                sortTextLength = sortText.Length;
                MCLogger.E("sortTextLength = " + sortTextLength);

                ButtonDropDown optButton = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton();

                if (optButton != null)
                {
                    optButton.ListOptionMaxWrapItemNum = sortTextLength;

                    List<ItemData> itemDatas = new List<ItemData>();
                    ItemData itemData;

                    for (int i = 0; i < sortTextLength; i++)
                    {
                        itemData = new ItemData { MainText = sortText[i] };
                        itemDatas.Add(itemData);                        
                    }
                    // One ItemData per label in sortText order, so a list item index matches the
                    // same index in sortText and dimIndex.
                    optButton.GetListOption()?.ResetData(itemDatas);
                    // Rebuilt on every render, so every flag starts false.
                    dimIndex = new Boolean[sortTextLength];
                    MCLogger.E("dimIndex = " + dimIndex);

                    // Index 2 exists only with at least three labels; with two labels nothing is
                    // disabled.
                    if(sortTextLength > 2)
                    {
                        // When the filter index is not 4, item 2 is disabled and flagged so focus
                        // announcements add the disabled text; otherwise it is explicitly enabled
                        // and dimIndex[2] stays false.
                        if(MCGlobal.GetInstance().FilterByLastIndex != 4)
                        {
                            optButton.GetListOption()?.DisableItem(2, true);
                            dimIndex[2] = true;
                            MCLogger.E("make channel disable");
                        }
                        else
                        {
                            MCLogger.E("filter by is not record, make sortBy channel enable");
                            optButton.GetListOption()?.DisableItem(2, false);
                        }
                    }

                    ListOption listOption = optButton.GetListOption();

                    if (listOption != null)
                    {
                        // Selection and focus both start at SortByLastIndex, so the list opens on
                        // the current sort.
                        listOption.SelectItemIndex = MCGlobal.GetInstance().SortByLastIndex;
                        listOption.ListEvent += onOptionListEvent;
                        listOption.KeyEvent += onKeyPressedEvent;
                        listOption.ItemClickEvent += onItemClickEvent;
                        // VisibilityChanged is hooked only on touch or pointer devices; every
                        // removal of it checks the same condition.
                        if(MCGlobal.GetInstance().IsTouchSupport()||MCGlobal.GetInstance().IsMousePointingSupport())
                            listOption.VisibilityChanged += OptList_VisibilityChanged;
                    }

                    optButton.ListOptionFocusedItemIndex = MCGlobal.GetInstance().SortByLastIndex;
                }
            }
            else
            {
                MCLogger.E("viewInfo is null");
            }
        }

        /// <summary>
        /// On touch or pointer devices, the list reporting itself hidden navigates back. The click
        /// and Back-key handlers detach this handler first, so their own Back call does not cause a
        /// second one.
        /// </summary>
        private void OptList_VisibilityChanged(object sender, View.VisibilityChangedEventArgs e)
        {
            MCLogger.E($"sort list : {e.Visibility}");
            if(!e.Visibility)
            {
                MCLogger.E("route back");
                MCRouter.GetInstance().Back();
            }
        }
        /// <summary>
        /// The null-conditional calls make Show and Hide do nothing when the footer or sort button
        /// is missing.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("[ShowView!]");
                MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton()?.ShowListOption();
        }

        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
                MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton()?.HideListOption();
        }

        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");

            // Unhooking mirrors RenderView, using the same touch or pointer condition for
            // VisibilityChanged.
            ListOption optionList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton()?.GetListOption();
            if (optionList != null)
            {
                optionList.ListEvent -= onOptionListEvent;
                optionList.KeyEvent -= onKeyPressedEvent;
                optionList.ItemClickEvent -= onItemClickEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                    optionList.VisibilityChanged -= OptList_VisibilityChanged;
            }
            // The mediator subscriptions from the constructor are removed here and nowhere else.
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("RotationChanged", RotateChanged);
        }

        /// <summary>
        /// Acts only on XF86Back and returns true for every key.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("[SortView.cs@OonKeyPressedEvent] e.KeyPressedName = " + e.Key.KeyPressedName);
            if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                ListOption optionList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton()?.GetListOption();
                if (optionList != null)
                {
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    MCLogger.E("remove sortlist event when response return key");
                    // Detached before Back so that hiding the list during navigation does not
                    // trigger OptList_VisibilityChanged and a second Back.
                    optionList.VisibilityChanged -= OptList_VisibilityChanged;
                }
                    MCRouter.GetInstance().Back();
                }
            }

                return true;
        }

        private void onItemClickEvent(object sender, ItemClickEventArgs e)
        {
            int focusIndex = e.ItemIndex;
            // Depends on list items matching sortText order from RenderView; a click before
            // RenderView would fail on the null array.
            string focusText = sortText[focusIndex];
            MCLogger.E("Sort view click index: " + focusIndex + "focus text: " + focusText);
            if(MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
            ListOption optionList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton()?.GetListOption();
            if (optionList != null)
            {
                MCLogger.I("remove sort visbility event");
                optionList.VisibilityChanged -= OptList_VisibilityChanged;
            }
            }

            // kpi logging
            string logData;
            // The KPI "ss" value is "date" only when the label equals the date resource; every
            // other label logs "Title".
            if (!string.IsNullOrEmpty(focusText) && focusText.Equals(Resources.COM_SID_DATE)) 
            { 
                logData = "date"; 
            }
            else                                                                                
            { 
                logData = "Title"; 
            }
            LitJson.JsonData logInfo = new LitJson.JsonData();
            logInfo["ss"] = (LitJson.JsonData)logData;
            logInfo["depth"] = (LitJson.JsonData)MCGlobal.GetInstance().GetPathStackDepth().ToString();
            logInfo["dv"] = (LitJson.JsonData)MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
            MCKpiLogger.AddEventLog("SELECT_SORT", logInfo);

            // Re-selecting the current sort only closes the list, with no SortChange.
            if (MCGlobal.GetInstance().SortByLastIndex == focusIndex)
            {
                MCLogger.E(" Sort View, same index");
                MCRouter.GetInstance().Back();
                // Simplifies to FilterByLastIndex == 4 or SortByLastIndex != 2. For example,
                // filter 1 with sort 2 closes silently, while filter 4 with sort 2 speaks.
                if (MCGlobal.GetInstance().FilterByLastIndex == 4 || (MCGlobal.GetInstance().FilterByLastIndex != 4 && !(MCGlobal.GetInstance().SortByLastIndex == 2)))
                {
                    voiceText = Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE?.Replace(
                    "{0}",
                      focusText + ", " + Resources.TV_SID_SORT_BY + ", " + focusText);
                    MCLogger.E("[SortView.cs@OnOptionListKeyPressed] voiceText: " + voiceText + " & not request data, return");
                    MCTts.Play(voiceText);
                }
            }
            else
            {
                // Outside filter index 4, index 2 is the disabled entry. Choosing it shows message
                // box type 2 instead of changing the sort, and other indices trigger SortChange
                // only when the content view exists.
                if (MCGlobal.GetInstance().FilterByLastIndex != 4)
                {
                    MCLogger.E("filterByLastIndex: " + MCGlobal.GetInstance().FilterByLastIndex + "focusIndex:" + focusIndex);
                    MCRouter.GetInstance().Back(); 
                    if(focusIndex == 2)
                    {
                        MCLogger.E("focusIndex == channel, show popup info");
                        JsonData msgBoxViewParam = new JsonData();
                        msgBoxViewParam["msgBoxType"] = 2;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, msgBoxViewParam);
                    }
                    else
                    {
                    MCLogger.E("focusIndex != channel && filterByLastIndex = " + MCGlobal.GetInstance().FilterByLastIndex);
                        if (MCGlobal.GetInstance().MainViewInstance.GetContentView() != null)
                        {
                            EventMediator.Trigger("SortChange", focusIndex);
                        }
                        else
                            MCLogger.E("onOptionListKeyPressed focus != 4 getContentView is null error");
                    }
                }
                else
                {
                    // With filter index 4 every entry, including index 2, triggers SortChange
                    // directly.
                    MCLogger.E("filterByLastIndex = " + MCGlobal.GetInstance().FilterByLastIndex + "focusIndex = " + focusIndex);
                    MCRouter.GetInstance().Back(); 
                    EventMediator.Trigger("SortChange", focusIndex);
                    MCLogger.E("trigger sort change end");
                }
                // Speech is skipped exactly when the message box path above was taken.
                if (( MCGlobal.GetInstance().FilterByLastIndex != 4 && focusIndex == 2))
                {
                    MCLogger.E("not play voiceText");
                }
                else
                {
                    // Fills {0} with "label, sort-by text, label"; if the guide resource is null,
                    // voiceText becomes null.
                    voiceText = Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE?.Replace(
                    "{0}",
                      focusText + ", " + Resources.TV_SID_SORT_BY + ", " + focusText);
                    MCLogger.E("voiceText: " + voiceText + " & not request data, return");
                    MCTts.Play(voiceText);
                }
                
            }
        }

        /// <summary>
        /// Handles only ContentChanged. Per the log, param[1] is the previous item and param[3] the
        /// newly focused one, which is bounds-checked before indexing dimIndex and sortText.
        /// </summary>
        private void onOptionListEvent(object o, ListEventArgs e)
        {
            MCLogger.E("OnOptionListEvent e.EventType = " + e.EventType);
            Boolean disabled = false;

            switch (e.EventType)
            {
                case ListEventType.ContentChanged:
                    {
                        MCLogger.E("OnOptionListEvent focus changed from item " + e.param[1] + " to item " + e.param[3]);
                        if(e.param[3] >=0 && e.param[3] < sortTextLength)
                        {
                            disabled = dimIndex[e.param[3]];
                            if(disabled)
                                voiceText = sortText[e.param[3]]+ "," + Resources.TV_SID_DISABLED;
                            else
                                voiceText = sortText[e.param[3]];          

                            // The first focus replaces the plain text with the sort title, the
                            // label count, the items word and the label. With three labels focused
                            // on the first, that is sort title, 3, items word, first label.
                            if(firstEnter)
                            {
                                voiceText = Resources.COM_SID_SORT + "," + sortTextLength + "," + Resources.COM_TV_SID_ITEMS + "," + sortText[e.param[3]];
                                firstEnter = false;
                            }
                            MCLogger.E("voiceText" + voiceText);
                            MCTts.Play(voiceText);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Resume and Pause have no effect on this view.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo = null)
        {
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
        }

        private void onHidePopup(Object o)
        {
            MCLogger.E(" clear the SAF DeactiveFocusedView, not set focus through SAF");
            // Per the log, clearing DeactiveFocusedView stops SAF from restoring focus before the
            // router navigates back.
            SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
            MCRouter.GetInstance().Back();
        }
        /// <summary>
        /// Rotation closes the list by navigating back rather than laying it out again.
        /// </summary>
        public void RotateChanged(Object o)
        {
            MCLogger.E("Rotate destroy list!");
            MCRouter.GetInstance().Back();
        }

    }
}

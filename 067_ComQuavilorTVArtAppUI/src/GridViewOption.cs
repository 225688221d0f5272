/*
 * Builds the option button row above a grid of art content and swaps it between a default icon row
 * and an edit-mode text row used to select and delete items. GetGridOption takes a button set from
 * GridOptionData and wires this class's select and focus callbacks into it, and ChangeOption
 * pushes that set into the one shared Option widget. CreateOption must run first, because it
 * stores the grid and TTS helpers that later handlers dereference. OnButtonSelected routes each
 * press to slideshow requests, mode changes, select or deselect all, delete popups or partner
 * details. Deleting from "MY-C0004" sends one favorites command, while "MY-C0002" removes items
 * one at a time, and each completion posted to the main context requests the next one.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Widget = Tizen.TV.FLUX.Component.Component;
using static Com.Quavilor.TV.ArtApp.DataManagement.KPILog;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// menu option 영역에 사용할 옵션 버튼 관련
    /// </summary>
    internal class GridViewOption : IDisposable
    {
        /// <summary>
        /// The single Option widget, created by the first CreateOption call and reused afterwards;
        /// ChangeOption replaces its buttons rather than building a new widget.
        /// </summary>
        public Option optionList = null;
        internal GridOptionData gridOptionData = null;
        /// <summary>
        /// Records the mode of the most recent GetGridOption call.
        /// </summary>
        internal GridOptionMode gridOptionMode = GridOptionMode.Default;
        /// <summary>
        /// The button set most recently applied; SendButtonClickKPI uses its Count as the total in
        /// the reported button position.
        /// </summary>
        private List<OptionButton> currentOptionButtons = null;
        Category CurrentCategory = null;
        List<string> ContentList = null;

        /// <summary>
        /// Grid and TTS helpers stay null until CreateOption stores them; handlers that use them
        /// without a null check depend on that call having happened.
        /// </summary>
        ArtGridV grid = null;
        GridViewTTS tts = null;
        /// <summary>
        /// IDs checked for deletion in the current removal; for "MY-C0002" a null value also tells
        /// OnMyContentRemoved that the user cancelled.
        /// </summary>
        List<string> removeRequestedContentList = null;
        /// <summary>
        /// Number of "MY-C0002" items removed so far, which is also the index of the next ID to
        /// request from removeRequestedContentList.
        /// </summary>
        int removedContentCount = 0;
        /// <summary>
        /// Running total of the FileSize values reported by successful removals, sent as UsedMem in
        /// the delete KPI.
        /// </summary>
        long removedFileSize = 0;
        /// <summary>
        /// Set by Dispose so that removal callbacks already posted to the main context return
        /// without touching the grid.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Normal or Edit; ChangeMode compares against it to skip repeats, and RefreshOption only
        /// acts in Normal.
        /// </summary>
        public GridMode GridMode { get; set; }

        /// <summary>
        /// Raised by ChangeOption only when UpdateButtons reports that the widget changed.
        /// </summary>
        public EventHandler OptionUpdatedHandler = null;
        /// <summary>
        /// Raised after every non-null button press, once the action for that button has run.
        /// </summary>
        public EventHandler<OptionButton> OptionButtonSelectedHandler = null;
        /// <summary>
        /// Receives the IDs of removed items: the whole favorites list at once, or one ID per
        /// completed "MY-C0002" removal.
        /// </summary>
        public EventHandler<List<string>> GridItemRemovedHandler = null;

        /// <summary>
        /// Stores category and content list only; no widgets are created until CreateOption.
        /// </summary>
        public GridViewOption(Category category, List<string> list)
        {
            gridOptionData = new GridOptionData();
            this.CurrentCategory = category;
            this.ContentList = list;
        }

        /// <summary>
        /// Disposes the option widget, drops any pending removal list and sets the flag that stops
        /// posted removal callbacks.
        /// </summary>
        public void Dispose()
        {
            UIUtil.DisposeAndErase(ref optionList);

            if (this.removeRequestedContentList != null)
            {
                removeRequestedContentList.Clear();
                removeRequestedContentList = null;
            }

            this.disposed = true;
        }

        /// <summary>
        /// Only affects button sets built later; the buttons already shown are not rebuilt.
        /// </summary>
        internal void UpdateContentList(List<string> list)
        {
            this.ContentList = list;
        }

        /// <summary>
        /// Both remove modes get text buttons wired only to OnButtonSelected; every other mode gets
        /// the default set built from the category and content list, which is also wired to the
        /// focus callbacks.
        /// </summary>
        internal List<OptionButton> GetGridOption(GridOptionMode optionMode, OptionAction action)
        {
            ArtLog.I($"optionMode:{optionMode}");
            gridOptionMode = optionMode;
            if (optionMode == GridOptionMode.RemoveSelectAll || optionMode == GridOptionMode.RemoveDeselectAll)
            {
                return gridOptionData.GetRemoveOptions(optionMode, new OptionButton.OptionButtonSelectHandler(OnButtonSelected));
            }
            else
            {
                return gridOptionData.GetDefaultOption(CurrentCategory, ContentList
                                ,new OptionButton.OptionButtonSelectHandler(OnButtonSelected)
                                ,new OptionButton.OptionButtonFocusGainedHandler(OnButtonFocusGained)
                                ,new OptionButton.OptionButtonFocusLostHandler(OnButtonFocusLost)
                                );
            }
        }

        /// <summary>
        /// Keeps the passed grid and TTS helpers for later handlers. The widget is created only on
        /// the first call; later calls return the existing widget, while currentOptionButtons still
        /// records the freshly built set.
        /// </summary>
        internal Option CreateOption(ref ArtGridV gridComp, ref GridViewTTS tts)
        {
            this.grid = gridComp;
            this.tts = tts;
            List<OptionButton> options = GetGridOption(GridOptionMode.Default, OptionAction.None);
            if (this.optionList == null)
            {
                optionList = new Option(options, new OptionButtonInfo(OptionButtonType.Icon));
            }
            currentOptionButtons = options;
            return optionList;
        }

        /// <summary>
        /// Returns before CreateOption has built the widget, and in that case currentOptionButtons
        /// is left unchanged.
        /// </summary>
        internal void ChangeOption(List<OptionButton> options, OptionButtonType type)
        {
            ArtLog.E("+");
            if (this.optionList == null)
            {
                ArtLog.E("optionList is null!");
                return;
            }
            foreach(OptionButton button in options)
            {
                ArtLog.I($"{button.DisplayName}, {button.Action}");
            }
            // The button type sets how the row is drawn: Icon for the default row, Text1 for the
            // edit rows.
            OptionButtonInfo info = new OptionButtonInfo(type);
            if (optionList.UpdateButtons(options, info))
            {
                OptionUpdatedHandler?.Invoke(this, null);
            }
            currentOptionButtons = options;
        }

        /// <summary>
        /// Has no effect in Edit mode, so the delete controls are not replaced. An empty or null
        /// default set is stored in currentOptionButtons but not pushed to the widget.
        /// </summary>
        internal void RefreshOption()
        {
            if (this.GridMode == GridMode.Normal)
            {
                optionList?.ResetUI();
                currentOptionButtons = GetGridOption(GridOptionMode.Default, OptionAction.None);
                if (currentOptionButtons != null && currentOptionButtons.Count > 0)
                {
                    ArtLog.I("+");
                        ChangeOption(currentOptionButtons, OptionButtonType.Icon);
                }
            }
        }

        /// <summary>
        /// Called after a grid item is toggled in edit mode. With any item checked, the
        /// deselect-all set is shown with delete enabled, and with none checked the select-all set
        /// is shown with delete disabled; for example, 3 of 10 checked gives DeselectAll plus an
        /// enabled Delete. allItemCount is only logged.
        /// </summary>
        internal void HandleEditModeGridItemPressed()
        {
            int checkedItemCount = grid.GetCheckedCount();
            int allItemCount = GetItemCount();
            ArtLog.I($"checkedItemCount({checkedItemCount}), allItemCount({allItemCount})");
            List<OptionButton> options;
            if (checkedItemCount > 0)
            {
                options = GetGridOption(GridOptionMode.RemoveDeselectAll, OptionAction.None);
                options.Find(x => x.Action == OptionAction.GridDelete).Disabled = false;
            }
            else
            {
                options = GetGridOption(GridOptionMode.RemoveSelectAll, OptionAction.None);
                options.Find(x => x.Action == OptionAction.GridDelete).Disabled = true;
            }

            ChangeOption(options, OptionButtonType.Text1);
        }

        /// <summary>
        /// True when the option widget itself or any of its children holds focus; false before the
        /// widget exists.
        /// </summary>
        internal bool HasFocusOption()
        {
            if (this.optionList != null && this.optionList.HasFocusIncludeChild())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal void SetFocusOption()
        {
            // Does nothing until CreateOption has built the widget.
            if (this.optionList != null)
            {
                FocusControl.Instance.SetCurrentFocusView(this.optionList);
            }
        }

        /// <summary>
        /// The button set is swapped first so that focus can be put on the deselect-all button in
        /// the new row, which keeps focus on the slot the user just pressed. Every grid item is
        /// then checked and the visible items are redrawn.
        /// </summary>
        internal void HandleSelectAllButtonSelected()
        {
            ArtLog.I("HandleSelectAllButtonSelected");
            List<OptionButton> options = GetGridOption(GridOptionMode.RemoveDeselectAll, OptionAction.None);

            var deleteButton = options.Find(x => x.Action == OptionAction.GridDelete);
            var deselectAllButton = options.Find(x => x.Action == OptionAction.GridDeselectAll);

            deleteButton.Disabled = false;
            ChangeOption(options, OptionButtonType.Text1);

            deselectAllButton.IsFocus = true;
            optionList.UpdateOptionButton(deselectAllButton);

            grid.SetAllChecked(true);
            grid.UpdateVisibleItem();
        }

        /// <summary>
        /// Mirror of HandleSelectAllButtonSelected: the select-all row is shown with delete
        /// disabled, select-all takes focus, and every grid item is unchecked.
        /// </summary>
        internal void HandleDeselectAllButtonSelected()
        {
            ArtLog.I("HandleDeselectAllButtonSelected");
            List<OptionButton> options = GetGridOption(GridOptionMode.RemoveSelectAll, OptionAction.None);

            var deleteButton = options.Find(x => x.Action == OptionAction.GridDelete);
            var selectAllButton = options.Find(x => x.Action == OptionAction.GridSelectAll);

            deleteButton.Disabled = true;
            ChangeOption(options, OptionButtonType.Text1);

            selectAllButton.IsFocus = true;
            optionList.UpdateOptionButton(selectAllButton);

            grid.SetAllChecked(false);
            grid.UpdateVisibleItem();
        }

        /// <summary>
        /// A request for the current mode is ignored. The GridMode property is assigned after the
        /// switch, so any mode other than Normal or Edit only updates the property.
        /// </summary>
        internal void ChangeMode(GridMode mode)
        {
            if (this.GridMode == mode)
            {
                ArtLog.I($"same mode :{mode}");
                return;
            }

            if (mode == GridMode.Normal)
            {
                // When leaving edit mode, the last default button gets focus. Checks are cleared
                // and checkboxes are hidden, and focus is set on the option row.
                List<OptionButton> options = GetGridOption(GridOptionMode.Default, OptionAction.None);
                if (options.Count > 0)
                {
                    options[options.Count - 1].IsFocus = true;
                }
                ChangeOption(options, OptionButtonType.Icon);
                grid?.SetAllChecked(false);
                FocusControl.Instance.SetCurrentFocusView(this.optionList);
                this.grid?.SetCheckBoxVisibility(false);
            }
            else if (mode == GridMode.Edit)
            {
                // The button at index 1 starts disabled because edit mode begins with nothing
                // checked.
                List<OptionButton> options = GetGridOption(GridOptionMode.RemoveSelectAll, OptionAction.None);
                options[1].Disabled = true;
                ChangeOption(options, OptionButtonType.Text1);
                grid?.SetCheckBoxVisibility(true);
            }

            this.GridMode = mode;
        }

        /// <summary>
        /// Builds an App-requested slideshow request that uses the stored slideshow interval. It
        /// stops early if the category or the saved full-screen info is missing.
        /// </summary>
        private void ResumeSlideShow(SaveFullScreenType type)
        {
            if (this.CurrentCategory == null)
            {
                ArtLog.E("CurrentCategory is null.");
                return;
            }
            ArtLog.E("CategoryID:" + CurrentCategory.CategoryID + ", RepresentativeContentID:" + CurrentCategory.RepresentativeContentID);

            RequestFullScreenType requestFullScreenType = RequestFullScreenType.SlideShow;
            SaveFullScreen fullScreenInfo;
            if (!DataAPI.GetFullScreenInfo(out fullScreenInfo))
            {
                ArtLog.E("GetFullScreenInfo is false!");
                return;
            }

            DataAPI.GetSlideShowInterval(out int interval);
            RequestFullScreen requestFullScreen = new RequestFullScreen(CurrentCategory, null,
                                                FullScreenRequester.App,
                                                requestFullScreenType,
                                                null,
                                                null,
                                                interval);
            // The saved full-screen content is used when DataAPI can still resolve its ID;
            // otherwise the grid is scanned for a usable item.
            Content content;
            if (DataAPI.GetContentItem(out content, fullScreenInfo.Content?.ContentID))
            { 
                requestFullScreen.Content = content;
            }
            else
            {
                // Handling when first item in grid view does not support slideshow mode.
                var gridBridge = this.grid.GetBridge() as ArtGridBridge;
                if (gridBridge != null)
                {
                    // Scans section 0 of the bridge in order and takes the first item that
                    // supports slideshow; if none does, Content stays null and the method returns
                    // below.
                    for (int i = 0; i < gridBridge.GetItemCount(0); i++)
                    {
                        Content item = gridBridge.GetItem(i)?.ContentInfo;

                        if (item != null && item.IsSupportSlideshow())
                        {
                            ArtLog.E("found " + item.ContentID);
                            requestFullScreen.Content = item;
                            break;
                        }
                    }
                }
            }

            if (requestFullScreen.Content == null)
            {
                ArtLog.E("requestFullScreen Content is null!");
                return;
            }
            else
            {
                ArtLog.I($"ContentID({requestFullScreen.Content.ContentID})");
            }


            // The comparison uses null-conditional access, so two null category IDs count as
            // equal. Either a category change or a saved entry that is not a slideshow starts a
            // new slideshow; otherwise LaunchContent resumes the saved one.
            if (requestFullScreen.Category?.CategoryID != fullScreenInfo.Category?.CategoryID
                || !fullScreenInfo.IsSlideShowType())
            {
                UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.StartSlideShow, requestFullScreen), typeof(ContentControl));
                ArtLog.E("exception handling code! not resume case");
            }
            else
            {
                UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, requestFullScreen), typeof(ContentControl));
            }
        }

        /// <summary>
        /// Start sends a request with no content, requester None and interval -1. Resume unboxes
        /// ExtraData into SaveFullScreenType, so ExtraData must hold that enum type, or the cast
        /// throws.
        /// </summary>
        public void SlideShowOptionAction(OptionButton button)
        {
            if (button?.Action is OptionAction action)
            {
                if (action == OptionAction.GridStartSlideShow)
                {
                    UIEventManager.Instance.SendEvent(
                        new LaunchContentEventArgs(
                            UIEventType.StartSlideShow,
                            new RequestFullScreen(CurrentCategory,
                                                    null,
                                                    FullScreenRequester.None,
                                                    RequestFullScreenType.SlideShow,
                                                    null,
                                                    null,
                                                    -1
                                                  )), typeof(ContentControl));
                }
                else if (action == OptionAction.GridResumeSlideShow)
                {
                    ArtLog.E($"button selected index : DisplayText:{button?.DisplayName}, OptionType:{button?.Action}, KPIName:{button?.KPIName}, {button?.ExtraData}");
                    ResumeSlideShow((SaveFullScreenType)button.ExtraData);
                }
            }
        }

        /// <summary>
        /// Both KPI events are sent before the action runs, and OptionButtonSelectedHandler fires
        /// afterwards for every non-null button, including actions that have no case here.
        /// </summary>
        private void OnButtonSelected(Widget obj, OptionButton button, int index)
        {
            if (button == null)
            {
                ArtLog.Exception(new Exception("button is null"));
                return;
            }
            ArtLog.E($"button selected index : {index}, DisplayText:{button.DisplayName}, OptionType:{button.Action}, KPIName:{button.KPIName}, ExtraData:{button.ExtraData}");

            SendGridViewOptionSelectedKPI(button);
            SendButtonClickKPI(button, index);

            switch (button.Action)
            {
                case OptionAction.GridShowDeleteOption:
                    ChangeMode(GridMode.Edit);
                    break;

                case OptionAction.GridStartSlideShow:
                case OptionAction.GridResumeSlideShow:
                    ArtLog.E($"button selected index : {index}, DisplayText:{button.DisplayName}, OptionType:{button.Action}, KPIName:{button.KPIName}, {button.ExtraData}");
                    SlideShowOptionAction(button);
                    // Focus is cleared once the slideshow request is sent, and the TTS helper is
                    // told which button started it.
                    FocusControl.Instance.ClearFocus();
                    this.tts.PlaySlideShowStartTTS(button, CurrentCategory, gridOptionData);
                    break;

                case OptionAction.GridCancel:
                    ChangeMode(GridMode.Normal);
                    break;

                case OptionAction.GridSelectAll:
                    HandleSelectAllButtonSelected();
                    break;

                case OptionAction.GridDeselectAll:
                    HandleDeselectAllButtonSelected();
                    break;

                case OptionAction.GridDelete:
                    // Deletion is offered only for these two category IDs; any other category just
                    // logs the request.
                    if (this.CurrentCategory.CategoryID == "MY-C0004" 
                        || this.CurrentCategory.CategoryID == "MY-C0002")
                    {
                        List<Popup.PopupButton> options = new List<Popup.PopupButton>();
                        options.Add(new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_YES, OnSelectedRemove, null));
                        options.Add(new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_NO, OnSelectedCancel, null));

                        // The plural message is chosen when more than one item is checked; Yes
                        // leads to OnSelectedRemove and No to OnSelectedCancel.
                        string deleteMessage = this.grid.GetCheckedCount() > 1 ? ArtAppTextResources.Resources.TV_SID_FRAMETV_SURE_WANT_TO_DELETE_SELECTED_KR_20
                                                                               : ArtAppTextResources.Resources.TV_SID_HOMELS_CBAUG_SURE_DELELTE_SELECTED_IMAGE;
                        Popup popup = new Popup(ArtAppTextResources.Resources.COM_SID_DELETE, deleteMessage, options, 0, PopupType.CustomBasic);

                        ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, userData: popup));
                    }
                    else
                    {
                        ArtLog.E("not support GridRemove - categoryID : " + this.CurrentCategory.CategoryID);
                    }
                    break;

                case OptionAction.GridMoreInfo:
                    // The limited-exhibition detail view opens when partner info has both a start
                    // and an end date; otherwise the partner detail view opens.
                    if (DataAPI.GetPartnerInfo(out PartnerInfo partnerinfo, CurrentCategory))
                    {
                        if (!string.IsNullOrEmpty(partnerinfo.StartDate) && !string.IsNullOrEmpty(partnerinfo.EndDate))
                        {
                            ViewControl.Instance.CreateView(new DetailViewInfo(ViewTypes.LimitedExhibitionDetail, this.CurrentCategory));
                        }
                        else
                        {
                            ViewControl.Instance.CreateView(new DetailViewInfo(ViewTypes.PartnerDetail, this.CurrentCategory));
                        }
                    }
                    else
                    {
                        ArtLog.E("Failed to get partnerinfo");
                    }
                    break;
            }

            OptionButtonSelectedHandler?.Invoke(this, button);
        }

        /// <summary>
        /// Runs when the user confirms the delete popup. If no items are checked it returns before
        /// the popup is destroyed, so the popup stays open.
        /// </summary>
        private void OnSelectedRemove(string userdata)
        {
            ArtLog.I("+");
            if (this.grid == null)
            {
                return;
            }

            grid.GetCheckedContent(out List<string> list);
            if (list == null || list.Count == 0)
            {
                return;
            }

            // A previous removal list is cleared and replaced, and the progress counters restart
            // at zero for this request.
            if (this.removeRequestedContentList != null)
            {
                this.removeRequestedContentList.Clear();
                this.removeRequestedContentList = null;
            }
            this.removeRequestedContentList = list;
            this.removedContentCount = 0;
            this.removedFileSize = 0;

            int allItemCount = 0;
            //total item count includes headerview, item count in list.
            var gridBridge = this.grid.GetBridge() as ArtGridBridge;
            if (gridBridge != null)
            {
                allItemCount = gridBridge.GetTotalCount();
            }
            ArtLog.I($"allItemCount: {allItemCount}, selectedList.Count:{list.Count}");

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);

            if (CurrentCategory.CategoryID == "MY-C0004")
            {
                // One command removes the whole favorites list. If the selection covers every
                // item, a list update is sent and the method returns before NumOfContent is set;
                // otherwise the checked cells are removed locally and the row returns to Normal.
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataRemoveFavoriteContentsCommand(ref removeRequestedContentList, this.CurrentCategory, OnFavoriteRemoved));
                this.tts.PlayDeleteContentTTS(this.CurrentCategory.CategoryName);

                //remove all
                if (removeRequestedContentList.Count >= allItemCount)
                {
                    ArtLog.I($"remove all setmode change to informationmode");
                    SendDataUpdatedEvent(DataUpdatedMode.UpdateList, "MY-C0004");
                    return;
                }
                else
                {
                    if (grid.RemoveCheckedItems())
                    {
                        GridItemRemovedHandler?.Invoke(this, removeRequestedContentList);
                    }
                    this.ChangeMode(GridMode.Normal);
                }
                // For example, 12 total items with 3 removed leaves NumOfContent at 9.
                this.CurrentCategory.NumOfContent = allItemCount - removeRequestedContentList.Count;
            }
            else if (CurrentCategory.CategoryID == "MY-C0002")
            {
                //Popup - show progress
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, userData: GetProgressPopupInfo()));

                // Only the first ID is requested here; OnMyContentRemoved asks for each following
                // ID after the previous one completes.
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataRemoveMyContentContentsCommand(removeRequestedContentList[0], OnMyContentRemoved));
            }
        }

        /// <summary>
        /// The work is posted to the main context, where the default row is rebuilt and focus moves
        /// to the first visible grid item.
        /// </summary>
        private void OnFavoriteRemoved(object o, EventArgs e)
        {
            ArtLog.I("RemoveDone. Need to update option");
            MainThreadUtil.MainContext.Post((obj) =>
            {
                this.RefreshOption();
                this.SetFocusToFirstVisibleItem();
            }, null);
        }

        /// <summary>
        /// Each success removes that cell and reports its ID. With 4 IDs, the first success makes
        /// the count 1 and the progress (1/4)*100 = 25, then index 1 is requested; after the fourth
        /// success the count is 4, which is at least 4, so progress becomes 100 and the removal
        /// finishes. A failed result ends the chain.
        /// </summary>
        private void OnMyContentRemoved(object o, EventArgs e)
        {
            MyContentRemoveEventArgs args = e as MyContentRemoveEventArgs;
            ArtLog.I($"RemoveDone. id = {args.ContentID}, res = {args.Result}, filesize = {args.FileSize}");

            MainThreadUtil.MainContext.Post((obj) =>
            {
                if (this.disposed)
                {
                    ArtLog.E("Already disposed");
                    return;
                }

                if (args.Result == true)
                {
                    this.grid.RemoveItem(args.ContentID);

                    List<string> removedList = new List<string>();
                    removedList.Add(args.ContentID);
                    GridItemRemovedHandler?.Invoke(this, removedList);

                    // After a cancel, the item whose removal was in flight is still removed and
                    // reported, no further request is sent, and focus or a list update follows
                    // depending on whether items remain.
                    if (this.removeRequestedContentList == null) // Cancelled.
                    {
                        ArtLog.E("Cancelled");
                        if (GetItemCount() > 0)
                        {
                            SetFocusToFirstVisibleItem();
                            return;
                        }
                        else
                        {
                            SendDataUpdatedEvent(DataUpdatedMode.UpdateList, "MY-C0002");
                            return;
                        }
                    }

                    this.removedContentCount++;
                    this.removedFileSize += args.FileSize;
                
                    // The progress popup is reused when it is the current view; otherwise a new
                    // one is created so progress stays visible.
                    Popup popup = null;
                    PopupView currentView = ViewControl.Instance.GetCurrentView() as PopupView;
                    if (currentView != null)
                    {
                        popup = currentView.GetPopupInfo();
                    }
                    if (popup == null) // Create Popup.
                    {
                        popup = GetProgressPopupInfo();
                        ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, userData: popup));
                    }

                    if (this.removedContentCount >= removeRequestedContentList.Count)
                    {
                        popup.CustomAreaData.CurrentProgress = 100;
                        ViewControl.Instance.UpdateCurrentView(popup);
                        HandleRemoveMyContentDone(true);
                    }
                    else
                    {
                        popup.CustomAreaData.CurrentProgress = (int)(((float)removedContentCount / (float)removeRequestedContentList.Count) * 100);
                        ArtLog.I(removedContentCount.ToString() + " / " + removeRequestedContentList.Count.ToString() + ", " + popup.CustomAreaData.CurrentProgress.ToString());
                        ViewControl.Instance.UpdateCurrentView(popup);

                        CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataRemoveMyContentContentsCommand(removeRequestedContentList[this.removedContentCount], OnMyContentRemoved));
                    }
                }
                else
                {
                    HandleRemoveMyContentDone(false);
                }
            }, null);
        }

        /// <summary>
        /// A progress popup that starts at 0 and has a single Cancel button, which is handled by
        /// OnProgressPopupCancelButtonSelected.
        /// </summary>
        private Popup GetProgressPopupInfo()
        {
            List<Popup.PopupButton> options = new List<Popup.PopupButton>();
            options.Add(new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_CANCEL, OnProgressPopupCancelButtonSelected));

            Popup popup = new Popup(ArtAppTextResources.Resources.TV_SID_HOMELS_CBAUG_DELETING_IMAGES, ArtAppTextResources.Resources.TV_SID_HOMELS_CBAUG_NOT_PRESS_REMOTE_BUTTON, options, 0, PopupType.CustomProgress);
            popup.CustomAreaData = new Popup.CustomArea() { CurrentProgress = 0 };

            return popup;
        }

        /// <summary>
        /// Closes the popup and returns to Normal mode. The KPI is sent before the removal state is
        /// reset at the end, because SendMyPhotoDeleteKPI reads the list and the count. An empty
        /// grid triggers a list update; otherwise focus moves to the first visible item.
        /// </summary>
        private void HandleRemoveMyContentDone(bool result)
        {
            ArtLog.E($"HandleRemoveMyContentDone. result = {result}");

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            ChangeMode(GridMode.Normal);

            if (result)
            {
                this.tts.PlayDeleteContentTTS(this.CurrentCategory.CategoryName);
                SendMyPhotoDeleteKPI();
            }

            // Handle Focus after popup destroyed.
            if (GetItemCount() == 0)
            {
                SendDataUpdatedEvent(DataUpdatedMode.UpdateList, "MY-C0002");
            }
            else
            {
                SetFocusToFirstVisibleItem();
            }

            if (result)
            {
                // On success the whole requested list is reported again, after each ID was already
                // reported one at a time.
                GridItemRemovedHandler?.Invoke(this, removeRequestedContentList);
            }

            this.removedContentCount = 0;
            this.removedFileSize = 0;
            if (this.removeRequestedContentList != null)
            {
                this.removeRequestedContentList.Clear();
                this.removeRequestedContentList = null;
            }
        }

        /// <summary>
        /// Focusing a slideshow button dims content that cannot be shown in a slideshow. The
        /// focused button is announced through TTS for every button.
        /// </summary>
        private void OnButtonFocusGained(Widget obj, OptionButton button, int index)
        {
            if (button == null)
            {
                ArtLog.E("button obj is null");
                return;
            }

            ArtLog.I($"button focus gained index : {index}, DisplayText:{button.DisplayName}, OptionType:{button.Action}, KPIName:{button.KPIName}, ExtraData:{button.ExtraData}");


            switch (button.Action)
            {
                case OptionAction.GridStartSlideShow:
                case OptionAction.GridResumeSlideShow:
                    grid?.SetDisableNotSlidableContent(true);
                    grid?.UpdateVisibleItem();
                    break;
            }

            tts?.PlayOptionButtonFocusTTS(button);
        }

        /// <summary>
        /// Reverses the dimming set by OnButtonFocusGained; a null button is tolerated here through
        /// null-conditional access.
        /// </summary>
        private void OnButtonFocusLost(Widget obj, OptionButton button, int index)
        {
            ArtLog.I($"button focus lost index : {index}, DisplayText:{button?.DisplayName}, OptionType:{button?.Action}, KPIName:{button?.KPIName}, ExtraData:{button?.ExtraData}");

            if (button?.Action is OptionAction action)
            {
                switch (action)
                {
                    case OptionAction.GridStartSlideShow:
                    case OptionAction.GridResumeSlideShow:
                        grid?.SetDisableNotSlidableContent(false);
                        grid?.UpdateVisibleItem();
                        break;
                }
            }
        }

        /// <summary>
        /// Closes the delete confirmation and returns focus to the top view; the checked items stay
        /// checked.
        /// </summary>
        private void OnSelectedCancel(string userdata)
        {
            ArtLog.I("+");
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();
        }

        /// <summary>
        /// The KPI is sent while the list and count still describe the partial deletion. Setting
        /// the list to null is what the next OnMyContentRemoved reads as a cancel.
        /// </summary>
        private void OnProgressPopupCancelButtonSelected(string userdata)
        {
            ArtLog.E("Cancel MyPhoto deletetion");
            SendMyPhotoDeleteKPI();
                
            this.removedContentCount = 0;
            this.removedFileSize = 0;
            if (this.removeRequestedContentList != null)
            {
                this.removeRequestedContentList.Clear();
                this.removeRequestedContentList = null;
            }

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
        }

        /// <summary>
        /// Only the item widget is used; if no item is visible, focus is left unchanged.
        /// </summary>
        private void SetFocusToFirstVisibleItem()
        {
            if (this.grid == null)
            {
                ArtLog.E("gridComp is null");
                return;
            }

            ArtLog.I("SetFocusToFirstVisibleItem");
            this.grid.GetFirstVisibleItem(out int headerViewIndex, out int index, out Widget item);
            if (item != null)
            {
                FocusControl.Instance.SetCurrentFocusView(item);
            }
        }

        /// <summary>
        /// Nothing is sent when the list is empty or no item was removed.
        /// </summary>
        private void SendMyPhotoDeleteKPI()
        {
            if (this.removeRequestedContentList == null || this.removeRequestedContentList.Count == 0 || this.removedContentCount == 0)
            {
                ArtLog.E("Nothing to send KPI");
                return;
            }
            KPILog.Instance.EV009_MYPHOTO_DEL.DelCount = removedContentCount;
            KPILog.Instance.EV009_MYPHOTO_DEL.UsedMem = removedFileSize;
            KPILog.Instance.EV009_MYPHOTO_DEL.SendKPILog(KPIServiceType.VIA);
        }

        private void SendGridViewOptionSelectedKPI(OptionButton button)
        {
            KPILog.Instance.EV015_GRID_VIEW_Opt.SelectedButton = button.KPIName;
            KPILog.Instance.EV015_GRID_VIEW_Opt.SubCategory = this.CurrentCategory.CategoryID;
            KPILog.Instance.EV015_GRID_VIEW_Opt.SubcategoryName = this.CurrentCategory.EnglishName;
            KPILog.Instance.EV015_GRID_VIEW_Opt.SendKPILog(KPIServiceType.VIA);
        }

        /// <summary>
        /// The position is 1-based, so index 2 in a row of 5 buttons is reported as "3/5".
        /// </summary>
        private void SendButtonClickKPI(OptionButton button, int focusedButtonIndex)
        {
            KPILog.Instance.EV904_BUTTON_CLICK.PreviousPage = KPILogUtil.GetPreviousPage();
            KPILog.Instance.EV904_BUTTON_CLICK.ButtonTitle = button.KPIName;
            KPILog.Instance.EV904_BUTTON_CLICK.ButtonPos = $"{focusedButtonIndex+1}/{currentOptionButtons.Count}";
            KPILog.Instance.EV904_BUTTON_CLICK.ButtonAction = button.Action.ToString();
            KPILog.Instance.EV904_BUTTON_CLICK.SendKPILog(KPIServiceType.VIA);
        }

        /// <summary>
        /// Counts section 0 of the grid bridge, and returns 0 when the grid or its bridge is null.
        /// </summary>
        private int GetItemCount()
        {
            return this.grid?.GetBridge()?.GetItemCount(0) ?? 0;
        }

        /// <summary>
        /// Closes any popup and returns focus to the top view.
        /// </summary>
        private void OnPopupCancelButtonPressed(string userdata)
        {
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();
        }

        /// <summary>
        /// Sends the mode and category ID to ViewControl as a UIDataUpdate event; this is used when
        /// a deletion leaves the grid empty.
        /// </summary>
        private void SendDataUpdatedEvent(string mode, string categoryId)
        {
            ArtLog.I("SendDataUpdatedEvent mode : " + mode + " category id : " + categoryId);
            DataEventMessage dataEventMessage = new DataEventMessage();
            dataEventMessage.AddItem("mode", mode);
            dataEventMessage.AddItem("categoryid", categoryId);
            ViewControl.Instance.OnDataUpdated(new DataEventArgs(DataEventType.UIDataUpdate, dataEventMessage));
        }
    }
}

/*
 * Shows one art category as a TV grid screen: it loads the category's content IDs, shows them in a
 * grid with an option bar and a piece count, or shows an empty-state layout when there are none.
 * Grid presses become full-screen launches, detail views, popups or sign-in prompts. The shared
 * state is the category, the ID list and the current content; Refresh rebuilds the grid, option
 * bar and empty-state layout from fresh data. While the view is hidden, list updates are only
 * flagged, and Show applies them. For My Photos category types, it also listens for source-list
 * changes to keep the USB import option and popup current.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SourceList;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class GridView : TemplateViewBase
    {
        /// <summary>
        /// Assigned only in ThrowIfViewInfoIsInvalid, so the constructor relies on that validation
        /// having run before it reads the category type.
        /// </summary>
        private Category category = null;
        /// <summary>
        /// Current item of the grid: it comes from the view info and is then replaced by focus
        /// events, SetCurrentContent and USB processing updates. Initial focus, TTS, KPI and press
        /// handling all read it.
        /// </summary>
        private Content content = null;
        /// <summary>
        /// IDs of the category's items, reloaded by UpdateBodyArea and edited in place by
        /// OnGridItemRemoved; the option control gets this same list.
        /// </summary>
        private List<string> contentIDs = null;

        /// <summary>
        /// Neck rows: layout_1_2_1 is a vertical box holding layout_1_2_1_1 (option buttons) above
        /// layout_1_2_1_2 (piece count text).
        /// </summary>
        private Layout layout_1_2_1 = null;
        private Layout layout_1_2_1_1 = null;
        private Layout layout_1_2_1_2 = null;
        private TextBox title = null;
        private TextBox pieces = null;
        /// <summary>
        /// UpdateBodyArea creates either this or the grid plus option control, never both in one
        /// pass.
        /// </summary>
        private GridNoContentLayout noContentLayout = null;
        /// <summary>
        /// Non-null only while the USB import popup is open; the source-change callback and Dispose
        /// use it to close that popup.
        /// </summary>
        private Popup usbPopup = null;

        private GridViewOption optionControl = null;
        private ArtGridV grid = null;
        /// <summary>
        /// Passed by ref to the option control and the empty-state layout, which share it with this
        /// view.
        /// </summary>
        private GridViewTTS tts = null;

        /// <summary>
        /// Set when a list update arrives while the root layout is hidden; Show then runs the
        /// deferred Refresh.
        /// </summary>
        private bool needUpdate = false;

        /// <summary>
        /// Kept so that Dispose can hand the same delegate instance to IgnoreSourceListChanged.
        /// </summary>
        private SourceListChanged sourceListChanged = null;

        /// <summary>
        /// Name of the base template whose neck and body areas this view fills.
        /// </summary>
        protected override string TemplateType
        {
            get
            {
                return "BigImage1";
            }
        }
        /// <summary>
        /// Marks the view as returnable; the overrides below route returnable show and hide into
        /// Show and Hide.
        /// </summary>
        protected override bool FlagReturnableView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The neck is built before the body because UpdateBodyArea writes pieces.Text and
        /// CreateOption adds into layout_1_2_1_1, and both are created by the neck. tts must exist
        /// before the body, which passes it by ref.
        /// </summary>
        public GridView(GridViewInfo info, Tizen.NUI.Window uiWindow) : base(info, uiWindow)
        {
            // When ContentInfo is not a Content, content stays null, and UpdateBodyArea then picks
            // the first ID through SetCurrentContent.
            if (info.ContentInfo is Content content)
            {
                this.content = content;
                ArtLog.E("Content : " + this.content.ContentID + " (" + this.content.ContentName + ")");
            }
            else
            {
                ArtLog.E("ContentInfo is not Content : " + info.ContentInfo?.ContentID + " (" + info.ContentInfo?.ContentName + ")");
            }
            tts = new GridViewTTS(true, true, true);
            CreateNeckArea();
            CreateBodyArea();
            Template.Update();
            AddCommonEventHandler();

            // Only My Photos category types subscribe; Dispose tests the same condition, so
            // subscribing and unsubscribing stay paired.
            if (category.CategoryType == ContentDefine.CategoryType.MyPhotos)
            {
                ArtLog.E("subscribe source event");
                sourceListChanged = new SourceListChanged(SourceListChangedCallback);
                SourceList.NotifySourceListChanged(sourceListChanged);
            }
        }

        /// <summary>
        /// Teardown order: stop source events, close any import popup, remove the dynamic body
        /// children with their handlers, then dispose the neck controls from innermost to outermost
        /// before the base.
        /// </summary>
        public override void Dispose()
        {
            // A second Dispose only logs and returns.
            if (Disposed)
            {
                ArtLog.E("Already disposed");
                return;
            }
            ArtLog.I(string.Format("{0} dispose", viewInfo.Type));

            if (category.CategoryType == ContentDefine.CategoryType.MyPhotos)
            {
                ArtLog.E("ignore source event");
                SourceList.IgnoreSourceListChanged(sourceListChanged);
            }

            RemoveCommonEventHandler();

            if (usbPopup != null)
            {
                ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
                usbPopup = null;
            }

            DestroyGrid();
            DestroyNoContentLayout();
            DestroyOption();

            // pieces sits inside layout_1_2_1_2, which sits inside layout_1_2_1, so children go
            // before their containers.
            UIUtil.DisposeAndErase(ref pieces);
            UIUtil.DisposeAndErase(ref title);
            UIUtil.DisposeAndErase(ref layout_1_2_1_2);
            UIUtil.DisposeAndErase(ref layout_1_2_1_1);
            UIUtil.DisposeAndErase(ref layout_1_2_1);

            base.Dispose();
        }

        /// <summary>
        /// Reacts to data events by their "mode" item; other kinds of data only reach base.Update.
        /// </summary>
        public override void Update(object data)
        {
            base.Update(data);
            if (data is DataEventArgs args)
            {
                string mode = (string)args.GetMessage()?.GetItem("mode");
                ArtLog.I("[DataUpdated] mode(" + mode + ")");
                if (mode == DataUpdatedMode.UpdateList)
                {
                    string categoryId = (string)args.GetMessage()?.GetItem("categoryid");
                    ArtLog.I("updated category id = " + categoryId + ", current = " + this.category.CategoryID);
                    // A message with no category ID applies to every grid, while a different ID is
                    // ignored. For example, with "categoryid" absent the view refreshes, and with
                    // another category's ID it returns.
                    if (!string.IsNullOrEmpty(categoryId) && categoryId != this.category.CategoryID)
                    {
                        ArtLog.E("Different category id");
                        return;
                    }
                    // A hidden view only records the update, so the rebuild happens once, in Show,
                    // rather than on every message.
                    if (!GetRootLayout().Visibility)
                    {
                        needUpdate = true;
                        return;
                    }
                    Refresh();
                    needUpdate = false;
                }
                else if (mode == DataUpdatedMode.UsbImageProccessed && category.CategoryID == ContentDefine.CategoryID.MyPhotos)
                {
                    string contentId = args.GetMessage()?.GetItem("contentid") as string;
                    if (contentId != null)
                    {
                        // Rebuilds only the processed item by its ID, leaving the rest of the grid
                        // as it is.
                        ArtGridItem item = new ArtGridItem(contentId);
                        grid.UpdateItem(item);
                        if (this.content.ContentID == contentId)
                        {
                            // Reloads the current record when it is the processed item, so later
                            // presses see its updated data.
                            DataAPI.GetContentItem(out this.content, contentId);
                        }
                    }
                }
                else if (mode == DataUpdatedMode.ChangedSSO || mode == DataUpdatedMode.DoneServerSync)
                {
                    // After an SSO change or a server sync, only the focus is put back on this
                    // view.
                    FocusControl.Instance.SetCurrentFocusView(GetRootLayout());
                }
            }
        }

        /// <summary>
        /// The deferred rebuild runs before base.Show, so the view appears with current data. The
        /// grid KPI is sent after it is shown.
        /// </summary>
        public override void Show()
        {
            if (needUpdate)
            {
                Refresh();
                needUpdate = false;
            }

            // Every time the My Photos grid is shown, it queues the USB image save command on the
            // data command queue.
            if (category.CategoryID == ContentDefine.CategoryID.MyPhotos)
            {
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataUSBSaveImageCommand());
            }

            base.Show();
            SendGridKPI();
        }

        /// <summary>
        /// Always reports success after showing.
        /// </summary>
        public override bool ShowIfReturnableView()
        {
            base.ShowIfReturnableView();
            Show();
            return true;
        }

        public override void HideIfReturnableView()
        {
            base.HideIfReturnableView();
            Hide();
        }

        /// <summary>
        /// The only place category is set. Any CategoryInfo that is not a Category aborts
        /// construction with ArgumentException. The log line uses the pattern variable, which
        /// shadows the field.
        /// </summary>
        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            if (viewInfo.CategoryInfo is Category category)
            {
                this.category = category;
            }
            else
            {
                throw new ArgumentException("ViewInfo.CategoryInfo is invalid");
            }
            ArtLog.E("Category : " + category.CategoryID + " (" + category.CategoryName + ")");
        }

        protected override void TemplateFocusGained(object sender, EventArgs args)
        {
            ArtLog.I("GridView focus gained");
            base.TemplateFocusGained(sender, args);
            // optionControl is created together with the grid in UpdateBodyArea, so it is there
            // whenever the grid is.
            if (grid != null)
            {
                FocusControl.Instance.SetCurrentFocusView(grid);
                optionControl.RefreshOption();
            }
            
            // Grid and empty-state layout exclude each other, so at most one of these focus calls
            // applies.
            if (noContentLayout != null)
            {
                FocusControl.Instance.SetCurrentFocusView(noContentLayout);
            }
            SituationalHintControl.Instance.Enable();
        }



        /// <summary>
        /// Handles only key-down events while the view is visible. Returning true consumes the key;
        /// anything not consumed goes to the base handler.
        /// </summary>
        protected override bool TemplateKeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Ignore of other input event
            if (e.Key.State != Key.StateType.Down) { return false; }

            if (GetRootLayout()?.Visibility == false) { return false; }

            ArtLog.I(string.Format("[{0}] key pressed : {1}", viewInfo.Type, e.Key.KeyPressedName));
            switch (e.Key.KeyPressedName)
            {
                // WHEN : Key press event name is "XF86Back".
                // THEN : If grid edit mode isn't NORMAL, it is changed to NORMAL.
                //        Else if menu option isn't default, the default option is restored and focused.
                //        Else if the grid is focused on a later item, the focus moves to the first item.
                case "XF86Back":
                    // Back first leaves edit mode, then restores the default option buttons, each
                    // step consuming the key on its own.
                    if (optionControl != null)
                    {
                        if (optionControl.GridMode == GridMode.Edit)
                        {
                            optionControl.ChangeMode(GridMode.Normal);
                            return true;
                        }
                        if (optionControl.gridOptionMode != GridOptionMode.Default)
                        {
                            List<OptionButton> gridOptions = optionControl.GetGridOption(GridOptionMode.Default, OptionAction.None);
                            optionControl.ChangeOption(gridOptions, OptionButtonType.Icon);
                            optionControl.SetFocusOption();
                            return true;
                        }
                    }

                    // Example: focus on group 0 item 5 moves focus to item 0,0 and consumes Back.
                    // With focus already on item 0, Back falls through to the base handler.
                    if (!(grid?.HasFocusIncludeChild() ?? false)) { break; }
                    grid.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                    ArtLog.I($"Grid focused item index. group : {groupIndex} , item : {itemIndex}");
                    // Reposition focus to 0,0
                    if (groupIndex >= 0 && itemIndex > 0)
                    {
                        grid.SetFocusTo(0, 0);
                        return true;
                    }
                    break;

                // WHEN : Key press event name is "Down" and currently focused on the option area,
                // THEN : Move the focus to the grid.
                case "Down":
                    // Down is consumed only when the option area has focus and a grid exists to
                    // receive it.
                    if (optionControl?.HasFocusOption() == true && grid != null)
                    {
                        FocusControl.Instance.SetCurrentFocusView(grid);
                        optionControl?.RefreshOption();
                        return true;
                    }
                    break;

                // WHEN : If key press event name is "Up",
                //        && Currently is on grid, move select from this.grid to this.optionControl
                // THEN : Select button of optionControl's currentOptionList
                case "Up":
                    // Up from anywhere inside the grid goes to the option buttons. With focus
                    // elsewhere, the key goes to the base.
                    if (grid?.HasFocusIncludeChild() == true)
                    {
                        optionControl.SetFocusOption();
                        return true;
                    }
                    break;

                default:
                    break;
            }

            return base.TemplateKeyEventHandler(source, e);
        }

        /// <summary>
        /// Always asks for the CONTENT_SELECT app status when this view appears.
        /// </summary>
        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            appUIStatus = AppUIStatus.CONTENT_SELECT;
            return true;
        }

        /// <summary>
        /// Tears down all three body parts before rebuilding, so CreateOption's "already exists"
        /// check does not keep a stale option bar. Focus is only reset while the window is resumed.
        /// </summary>
        private void Refresh()
        {
            DestroyGrid();
            DestroyNoContentLayout();
            DestroyOption();

            UpdateBodyArea();
            Template.Update();

            if (WindowControl.Instance.IsResumed)
            {
                FocusControl.Instance.SetCurrentFocusView(GetRootLayout());
            }
        }

        /// <summary>
        /// Rebuilds the count text and stores the count in category.NumOfContent, which
        /// SendContentClickKPI reports. Examples: 0 items give an empty text, 1 gives the one-piece
        /// text, and 5 give the many-pieces format filled with 5. With checkboxes shown and 2
        /// checked, the result becomes "2/" followed by that text.
        /// </summary>
        private void UpdatePiecesText()
        {
            string text = string.Empty;
            int contentCount = contentIDs?.Count ?? 0;
            ArtLog.I(string.Format("Number of contents : {0}", contentCount));

            category.NumOfContent = contentCount;

            if (contentCount > 1)
            {
                text = string.Format(TextResourceHelper.GetText(TextTypes.NumPieces), contentCount);
            }
            if (contentCount == 1)
            {
                text = TextResourceHelper.GetText(TextTypes.OnePiece);
            }

            // when checkbox is visible, it should show number of checked item.
            if (!string.IsNullOrEmpty(text))
            {
                if (grid?.CheckBoxVisibility ?? false)
                {
                    var checkedItem = grid.GetCheckedCount();
                    text = string.Format("{0}/{1}", checkedItem, text);
                }
            }

            pieces.Text = text;
        }

        /// <summary>
        /// Makes the first ID the current content. A null or empty list leaves content unchanged.
        /// </summary>
        private void SetCurrentContent()
        {
            if (contentIDs == null || !contentIDs.Any()) { return; }
            // IDs in this category are recent entries, so the Content is taken from the recent
            // record.
            if (category.CategoryID == "MY-C0008") // RECENT
            {
                DataAPI.GetRecentItemByID(out var recent, contentIDs[0]);
                content = recent.Content;
            }
            else
            {
                DataAPI.GetContentItem(out content, contentIDs[0]);
            }
        }

        /// <summary>
        /// Sizes the neck in layout units with bottom alignment, then fills it with the title and
        /// the count/option rows.
        /// </summary>
        private void CreateNeckArea()
        {
            Layout layout = Template.GetAreaLayout(NeckName);
            layout.UnitSize = new UnitSize(219, 45);
            layout.MaximumUnitSize = new UnitSize(219, 60);
            layout.MinimumUnitSize = new UnitSize(119, 45);
            layout.LayoutParam.Align = Aligns.BOTTOMMIDDLE;
            layout.LayoutParam.Weight = 2;
            layout.LayoutParam.Padding.Top = 12;
            layout.LayoutParam.ItemGap = 5;

            CreateTitle();
            CreateLayout_1_2_1_Element();
        }

        /// <summary>
        /// Title shows the category's display name, centered on a single line.
        /// </summary>
        private void CreateTitle()
        {
            title = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "GridView_Title",
                UnitSizeHeight = 10,
                Text = category.CategoryName,
                PointSize = Constant.T56,
                TextWeight = GlobalResourceManager.QUAVILORONEUI_700,
                OverflowOption = 2,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
            };
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ParentFitPriority;
            title.ThemeColor["TextColor"].ColorChip = Constant.CC_BASIC_1100;
            Template.AddItem(NeckName, title);
        }

        /// <summary>
        /// Builds the two neck rows. The option row stays empty until CreateOption adds the option
        /// bar; the second row holds the piece count text.
        /// </summary>
        private void CreateLayout_1_2_1_Element()
        {
            layout_1_2_1 = new Layout(LayoutTypes.VERTICAL)
            {
                Name = "1-2-1",
                UnitSizeHeight = 15
            };
            layout_1_2_1.LayoutParam.Align = Aligns.BOTTOMMIDDLE;
            layout_1_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ParentFitPriority;
            layout_1_2_1.LayoutParam.ItemGap = 1;
            Template.AddItem(NeckName, layout_1_2_1);

            layout_1_2_1_1 = new Layout(LayoutTypes.HORIZONTAL)
            {
                Name = "1-2-1-1",
                UnitSize = new UnitSize(210, 8),
                MaximumUnitSize = new UnitSize(210, 8),
                MinimumUnitSize = new UnitSize(113, 8),
            };
            layout_1_2_1_1.LayoutParam.Align = Aligns.TOPMIDDLE;
            layout_1_2_1_1.LayoutParam.ItemGap = 1;
            layout_1_2_1.Add(layout_1_2_1_1);

            layout_1_2_1_2 = new Layout(LayoutTypes.HORIZONTAL)
            {
                Name = "1-2-1-2",
                UnitSize = new UnitSize(210, 6), // Unit size is set specific value
                MaximumUnitSize = new UnitSize(210, 6),
                MinimumUnitSize = new UnitSize(113, 6),
            };
            layout_1_2_1_2.LayoutParam.Align = Aligns.TOPMIDDLE;
            layout_1_2_1.Add(layout_1_2_1_2);

            pieces = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "GridView_N_Pieces",
                UnitSize = new UnitSize(109, 6), // Unit size is set specific value
                PointSize = Constant.T28,
                TextWeight = GlobalResourceManager.QUAVILORONEUI_400,
                OverflowOption = 2,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.End,
            };
            pieces.ThemeColor["TextColor"].ColorChip = Constant.CC_BASIC_180;
            layout_1_2_1_2.Add(pieces);
        }

        /// <summary>
        /// Sets body spacing and weight once; UpdateBodyArea fills the content and is also reused
        /// by Refresh.
        /// </summary>
        private void CreateBodyArea()
        {
            Layout body = Template.GetAreaLayout(BodyName);
            body.LayoutParam.Align = Aligns.BOTTOMMIDDLE;
            body.LayoutParam.ExpandWidthToUIArea = true;
            body.LayoutParam.Padding.Left = 5;
            body.LayoutParam.Padding.Right = 5;
            body.LayoutParam.Weight = 4;
            UpdateBodyArea();
        }

        /// <summary>
        /// Reloads IDs and builds either the grid with its options or the empty-state layout, then
        /// updates the count.
        /// </summary>
        private void UpdateBodyArea()
        {
            DataAPI.GetContentList(out contentIDs, category.CategoryID, category.CategoryType);
            if (contentIDs != null && contentIDs.Any())
            {
                // Keeps the current content if it is still listed, otherwise takes the first ID.
                // Example: content "B" with IDs [A,B,C] stays B; with [A,C] it becomes A.
                if (content == null || !contentIDs.Exists(x => x == content.ContentID)) { SetCurrentContent(); }
                // The grid must exist before CreateOption, which receives it by ref.
                CreateGrid();
                CreateOption();
            }
            else
            {
                CreateNoContentLayout();
            }
            UpdatePiecesText();
        }

        /// <summary>
        /// Handlers are attached before SetData, so any events raised while data is loaded reach
        /// them.
        /// </summary>
        private void CreateGrid()
        {
            ArtLog.E("+CreateGrid+");
            var data = GetGridItems();
            grid = new ArtGridV();
            grid.GridEventHandler += OnGridEvent;
            grid.ItemCheckBoxVisibilityChangedHandler += OnItemCheckBoxVisibilityChanged;
            grid.ItemCheckedHandler += OnItemChecked;
            grid.SetData(data);
            Template.AddItem(BodyName, grid);
        }

        /// <summary>
        /// Detaches the handlers before disposing, so the disposed grid holds no references to this
        /// view. Repeated calls are harmless thanks to the null check.
        /// </summary>
        private void DestroyGrid()
        {
            if (grid == null) { return; }
            grid.GridEventHandler -= OnGridEvent;
            grid.ItemCheckBoxVisibilityChangedHandler -= OnItemCheckBoxVisibilityChanged;
            grid.ItemCheckedHandler -= OnItemChecked;
            UIUtil.DisposeAndErase(ref grid);
        }

        /// <summary>
        /// Maps each ID, in list order, to one grid item. Callers only reach it with a non-null
        /// list; string.Join would throw on null.
        /// </summary>
        private List<ArtGridItem> GetGridItems()
        {
            List<ArtGridItem> itemList = new List<ArtGridItem>();

            string joined = string.Join(",", contentIDs);
            ArtLog.I("GetGridItems. " + joined);

            foreach (var contentId in contentIDs)
            {
                itemList.Add(new ArtGridItem(contentId));
            }
            return itemList;
        }

        /// <summary>
        /// Does nothing if an option bar already exists. The control gets the shared ID list, and
        /// the view it returns is placed in the option row.
        /// </summary>
        private void CreateOption()
        {
            if (optionControl != null) return;

            optionControl = new GridViewOption(category, contentIDs);
            optionControl.OptionUpdatedHandler += OnGridOptionUpdated;
            optionControl.OptionButtonSelectedHandler += OnGridOptionSelected;
            optionControl.GridItemRemovedHandler += OnGridItemRemoved;
            layout_1_2_1_1.Add(optionControl.CreateOption(ref grid, ref tts));
        }

        /// <summary>
        /// Mirrors CreateOption: handlers come off before Dispose, and the field is cleared so
        /// CreateOption can build again.
        /// </summary>
        private void DestroyOption()
        {
            if (optionControl == null) return;

            optionControl.OptionUpdatedHandler -= OnGridOptionUpdated;
            optionControl.OptionButtonSelectedHandler -= OnGridOptionSelected;
            optionControl.GridItemRemovedHandler -= OnGridItemRemoved;
            optionControl.Dispose();
            optionControl = null;
        }

        /// <summary>
        /// Its buttons feed the same handlers as the option bar, so actions such as USB import work
        /// the same way from the empty state.
        /// </summary>
        private void CreateNoContentLayout()
        {
            noContentLayout = new GridNoContentLayout(category, ref tts);
            noContentLayout.ButtonSelectedHandler += OnGridOptionSelected;
            noContentLayout.ButtonUpdatedHandler += OnGridOptionUpdated;
            Template.AddItem(BodyName, noContentLayout);
        }

        private void DestroyNoContentLayout()
        {
            if (noContentLayout == null) { return; }
            noContentLayout.ButtonSelectedHandler -= OnGridOptionSelected;
            noContentLayout.ButtonUpdatedHandler -= OnGridOptionUpdated;
            UIUtil.DisposeAndErase(ref noContentLayout);
        }

        /// <summary>
        /// Option changes can resize the neck, so the whole root layout is laid out again.
        /// </summary>
        private void OnGridOptionUpdated(object sender, EventArgs args)
        {
            ArtLog.I("Gridoption updated");
            GetRootLayout()?.UpdateLayout();
        }

        /// <summary>
        /// Only the delete-option and USB-import actions are handled here; every other action is
        /// ignored.
        /// </summary>
        private void OnGridOptionSelected(object sender, OptionButton button)
        {
            // Entering delete mode resets the current item to the first ID, flags the first
            // edit-mode TTS and moves focus into the grid.
            if (button.Action == OptionAction.GridShowDeleteOption)
            {
                tts.FlagFirstEditModeEnteredTTS = true;
                SetCurrentContent();
                FocusControl.Instance.SetCurrentFocusView(grid);
                return;
            }

            if (button.Action == OptionAction.GridImportFromUSB)
            {
                SourceList.GetSourceList(out var sourceList);

                // Keeps only sources of USB device type, as a List<object> because the popup's
                // custom area takes that type.
                var usbDeviceList = sourceList.Where(a => a.sourceType == (int)Tizen.TV.Service.CoBA.Common.SourceType.USBDEVICE).ToList<object>();

                ArtLog.E(string.Format("{0}", usbDeviceList?.Count));
                if (usbDeviceList == null || usbDeviceList.Count == 0) { return; }

                // Check if you have enough space in 'My Photos'
                if (DataAPI.IsAvailableMyPhotoMemoryExists())
                {
                    usbPopup = GetImportMyPhotoFromUSBPopupInfo(usbDeviceList);
                    ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, usbPopup));
                }
                else
                {
                    ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, GetInsufficientSpacePopupInfo()));
                }
            }
        }

        /// <summary>
        /// Removes the deleted IDs from the shared list in place and passes it to the option
        /// control. If the current item was deleted, the first remaining ID becomes current.
        /// Example: [A,B,C] with B current, removing [B], gives [A,C] with A current.
        /// </summary>
        private void OnGridItemRemoved(object sender, List<string> removedContentList)
        {
            ArtLog.I("GridItem removed");
            if (removedContentList != null && removedContentList.Count > 0)
            {
                foreach (var removedContent in removedContentList)
                {
                    contentIDs.Remove(removedContent);
                }
            }

            optionControl.UpdateContentList(contentIDs);
            UpdatePiecesText();
            if (contentIDs.FindIndex(x => x == content.ContentID) < 0)
            {
                SetCurrentContent();
            }
        }

        /// <summary>
        /// Dispatches grid component events by type; all other event types are ignored.
        /// </summary>
        private void OnGridEvent(object sender, ComponentEventArgs args)
        {
            ArtLog.E("Grid event. " + args.EventType);

            switch (args.EventType)
            {
                // WHEN : When the grid's focus is gained,
                // THEN : The Art of the first index of the grid is the selected State
                case CompEventType.CompFocusGained:
                    // Asks the grid to focus the current content's item. When it reports true,
                    // this event ends here without TTS or an impression KPI.
                    grid.SetInitialFocusItem(content, out bool result);
                    if (result == true)
                    {
                        return;
                    }
                    // Edit mode reads out the checkbox context, normal mode the category, item and
                    // piece count.
                    if (optionControl.GridMode == GridMode.Edit)
                    {
                        tts.PlayEditModeGridFocusTTS(contentIDs.Count, args, grid, category, content);
                    }
                    else
                    {
                        tts.PlayGridFocusTTS(category, content, optionControl.gridOptionData, pieces.Text);
                    }
                    SendContentImpressionKPI();
                    break;

                // WHEN : Focus is moving with grid.
                // THEN : When moving the focus of grid, the moving focus index content data,save,
                //        Used to reset the selected state of the Art during back from content viewer.
                case CompEventType.ItemFocused:
                    // Grid items carry either a Content or a Recent wrapper; other item data
                    // leaves content unchanged.
                    if (args.ItemData is Content focusedContent)
                    {
                        content = focusedContent;
                    }
                    else if (args.ItemData is Recent focusedRecent)
                    {
                        content = focusedRecent.Content;
                    }
                    ArtLog.I("Focus changed item : " + content?.Title);
                    if (optionControl.GridMode == GridMode.Edit)
                    {
                        tts.PlayEditModeGridFocusTTS(contentIDs.Count, args, grid, category, content);
                    }
                    else
                    {
                        tts.PlayGridFocusTTS(category, content, optionControl.gridOptionData, pieces.Text);
                    }
                    SendContentImpressionKPI();
                    break;

                // WHEN : When the grid item is clicked
                // THEN : By clicking the grid item, execute the corresponding command.
                case CompEventType.ItemPressed:
                    ArtLog.I(string.Format("index : {0}-{1}", args.CurrentGroupIndex, args.CurrentItemIndex));
                    // Defaults to a grid request for this category. A Recent item supplies its own
                    // request type, and a slideshow recent switches to its affiliated category
                    // when that lookup succeeds.
                    RequestFullScreenType requestFullScreenType = RequestFullScreenType.GRID_VIEW;
                    Category requestedCategory = category;
                    if (args.ItemData is Recent recentdata)
                    {
                        if (recentdata.IsSlideShowType())
                        {
                            if (DataCategory.Instance.GetCategoryItem(out Category slideshowCategory, recentdata.AffiliationID))
                            {
                                requestedCategory = slideshowCategory;
                            }
                        }
                        requestFullScreenType = (RequestFullScreenType)recentdata.Type;
                    }

                    // EDIT mode
                    if (optionControl.GridMode == GridMode.Edit)
                    {
                        ArtLog.I("same mode :" + content?.ContentID);
                        grid.SetChecked(args.CurrentItemIndex);
                        optionControl.HandleEditModeGridItemPressed();
                        tts.PlayChangeStateTTS(args, grid);
                    }
                    // NORMAL mode
                    else if (optionControl.GridMode == GridMode.Normal)
                    {
                        // Normal-mode checks run in order, and each stops the press: no current
                        // item, an invalid item (failed-to-save popup), or a program item (loading
                        // toast).
                        if (content == null)
                        {
                            ArtLog.Exception(new Exception("currentContent==null"));
                            break;
                        }

                        if (content.ContentType == ContentDefine.ContentType.INVALID)
                        {
                            ArtLog.E("press invalid content");
                            ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new FailedToSavePopup(content.ContentID)));
                            break;
                        }

                        if (content.ContentType == ContentDefine.ContentType.PROGRAM)
                        {
                            ArtLog.E("press prog content");
                            ViewControl.Instance.CreateView(new ToastPopupViewInfo(
                                ViewTypes.ToastPopup, null, null,
                                new ToastPopupInfo() { message = TextResourceHelper.GetText(TextTypes.LoadingContentWait) }));
                            break;
                        }

                        // WHEN : Jpg file is not exist in file path.
                        // THEN : Check if service is available, and stop when an error popup is shown.
                        if (!File.Exists(content.ImagePath))
                        {
                            UIUtil.CheckServicePrepareStatusAndShowErrorPopup(out var showErrorPopup);
                            if (showErrorPopup)
                            {
                                break;
                            }
                        }

                        // Ambient items open their detail view only when there is no SSO login and
                        // the lifestyle type is AMBIENT. In every other case they fall through to
                        // the full-screen launch.
                        if (content.IsAmbientContentType())
                        {
                            if (!DataAPI.IsSSOLogin() && SystemInfoUtil.LifeStyleType == LifeStyleTypes.AMBIENT)
                            {
                                ArtLog.E("preview case ambient");
                                viewInfo.ContentInfo = content;
                                RequestCreateView(new AmbientContentDetailViewInfo(ViewTypes.AmbientContentDetail, category, content, null));
                                break;
                            }
                        }
                        else
                        {
                            // For other items, an auto free trial message first requires SSO login
                            // (nudge popup or sign-in popup, depending on capability). A logged-in
                            // user who needs the trial stops here after the click KPI.
                            RequestFullScreen requestFullScreen = new RequestFullScreen(requestedCategory, content, FullScreenRequester.GRID_VIEW, requestFullScreenType, content.ImagePath, null, -1);
                            // WHEN : User tried to view first content in Do It Yourself Category After login
                            if (DataAPI.GetAutoFreeTrialMessage(out AutoFreeTrialMessage autoFreeTrialMessage, requestFullScreen))
                            {
                                // WHEN : Not SSO logged in
                                // THEN : Show membership or sso popup
                                if (!DataAPI.IsSSOLogin())
                                {
                                    ArtLog.E("Need sso login popup");
                                    SendContentClickKPI(ViewTypes.Popup.ToString());
                                    if (LifestyleCapability.Instance.IsCapabilityAvaliable(CapabilityType.ACC))
                                    {
                                        ExApplicationControl.LaunchNudgePopup(ExApplicationControl.NudgeType.SSO);
                                    }
                                    else
                                    {
                                        ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new AccountSignInPopup()));
                                    }
                                    break;
                                }
                                else if (UIUtil.CheckNeedAutoFreeTrial(requestFullScreen))
                                {
                                    ArtLog.E("Need Auto Free Trial");
                                    viewInfo.ContentInfo = content;
                                    SendContentClickKPI(ViewTypes.FreeTrialMembership.ToString());
                                    break;
                                }
                            }

                            // Without full-screen permission, the press opens the content detail
                            // view instead.
                            if (!DataAPI.HasPermissionFullScreen(content))
                            {
                                ArtLog.E("preview case art");
                                viewInfo.ContentInfo = content;
                                SendContentClickKPI(ViewTypes.ContentDetail.ToString());
                                RequestCreateView(new DetailViewInfo(ViewTypes.ContentDetail, category, content, null));
                                break;
                            }
                        }

                        // Reaching here means launch: KPIs are sent, a launch event goes to
                        // ContentControl with a request built from the same values, and grid focus
                        // is cleared.
                        SendMyPhotoKPI();
                        SendContentClickKPI("Fullscreen");
                        RequestFullScreen fullScreenData = new RequestFullScreen(requestedCategory, content, FullScreenRequester.GRID_VIEW, requestFullScreenType, content.ImagePath, null, -1);
                        UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, fullScreenData), typeof(ContentControl));
                        FocusControl.Instance.ClearFocus();
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Showing or hiding checkboxes switches the count text between plain and checked/total.
        /// </summary>
        private void OnItemCheckBoxVisibilityChanged(object sender, EventArgs args)
        {
            UpdatePiecesText();
        }
        /// <summary>
        /// Each check change updates the checked count shown in front of the total.
        /// </summary>
        private void OnItemChecked(object sender, EventArgs args)
        {
            UpdatePiecesText();
        }

        /// <summary>
        /// Import popup with a single Cancel button; its custom area lists the USB devices passed
        /// in.
        /// </summary>
        private Popup GetImportMyPhotoFromUSBPopupInfo(List<object> contentList)
        {
            var popupbutton = new List<Popup.PopupButton>
            {
                new Popup.PopupButton(TextResourceHelper.GetText(TextTypes.Cancel),
                    new Popup.PopupButton.PopupButtonSelectHandler(OnPopupCancelButtonPressed)),
            };
            var popup = new Popup(
                ArtAppTextResources.Resources.TV_SID_HOMELS_CBSEP_IMPORT_FROM_STORAGE_DEVICE,
                ArtAppTextResources.Resources.TV_SID_HOMELS_CBSEP_SELELCT_STORAGE_ADD_PHOTOS,
                new List<Popup.PopupButton>(popupbutton), 0, PopupType.ImportFromUSB)
            {
                PopupStyle = PopupStyle.Right,
                CustomAreaData = new Popup.CustomArea()
                {
                    CustomSize = new UnitSize(69, 49), // Unit size is set specific value
                    ItemList = contentList
                }
            };
            return popup;
        }

        /// <summary>
        /// Space warning with a single OK button, which closes the popup and refocuses this view.
        /// </summary>
        private Popup GetInsufficientSpacePopupInfo() => new Popup(
            ArtAppTextResources.Resources.TV_SID_FRAME_INSUFFICIENT_SPACE,
            ArtAppTextResources.Resources.TV_SID_HOMELS_CBNOV_INSUFFFICIENT_SOTRAGE_AVIAL_DELETE_IMG,
            new List<Popup.PopupButton>()
            {
                new Popup.PopupButton(
                    ArtAppTextResources.Resources.COM_SID_OK,
                    new Popup.PopupButton.PopupButtonSelectHandler(OnPopupCloseButtonPressed))
            },
            0, PopupType.CustomBasic);

        /// <summary>
        /// Closes the popup and returns focus to this grid's root layout.
        /// </summary>
        private void OnPopupCloseButtonPressed(string userdata)
        {
            ArtLog.I("OnPopupCloseButtonPressed");
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetCurrentFocusView(GetRootLayout());
        }

        /// <summary>
        /// Called on source-list changes and ignores INVALID events. Any other change closes an
        /// open import popup, whose device list may be outdated, then refreshes whichever body is
        /// shown and restores focus.
        /// </summary>
        private void SourceListChangedCallback(SourceChangedEventType eventType, IntPtr userData)
        {
            ArtLog.E("SourceChangedEventType : " + eventType.ToString());

            // WHEN : Invalid Event
            // THEN : Return if unexpected event occurs
            if (eventType == SourceChangedEventType.INVALID) // Invalid Event
            {
                ArtLog.E("invalid, return");
                return;
            }

            // WHEN : USBAttached Popup is showing
            // THEN : Popup instantly destroy
            if (usbPopup != null)
            {
                ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
                usbPopup = null;
            }

            // The empty-state layout updates its own buttons and takes focus, so the option
            // refresh below is skipped.
            if (noContentLayout != null)
            {
                noContentLayout.UpdateOption();
                FocusControl.Instance.SetCurrentFocusView(noContentLayout);
                return;
            }

            optionControl?.RefreshOption();
            FocusControl.Instance.SetCurrentFocusView(GetRootLayout());
        }

        /// <summary>
        /// Cancel closes the popup and gives focus to the top view, not to this grid directly.
        /// </summary>
        private void OnPopupCancelButtonPressed(string userdata)
        {
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();
        }


        /// <summary>
        /// Reports the grid view KPI. My Photos categories directly under Root report the category
        /// ID looked up for the My Album section type; others report their parent ID. The
        /// sub-category name prefers the English name.
        /// </summary>
        private void SendGridKPI()
        {
            string category = string.Empty;
            if (this.category.ParentID == ContentDefine.CategoryID.Root && this.category.CategoryType == ContentDefine.CategoryType.MyPhotos)
            {
                DataAPI.GetCategoryIDByType(ContentDefine.CategoryType.Section.AmbientServerMyAlbum, out var categoryId);
                category = categoryId;
            }
            else
            {
                category = this.category.ParentID;
            }
            KPILog.Instance.PG002_GRID_VIEW.Category = category;
            KPILog.Instance.PG002_GRID_VIEW.SubCat = this.category.CategoryID;
            if (string.IsNullOrEmpty(this.category.EnglishName))
            {
                KPILog.Instance.PG002_GRID_VIEW.SubCatName = this.category.CategoryName;
            }
            else
            {
                KPILog.Instance.PG002_GRID_VIEW.SubCatName = this.category.EnglishName;
            }
            KPILog.Instance.PG002_GRID_VIEW.SendKPILog();
        }

        /// <summary>
        /// Sends the My Photos item count only for My Photos category types. An empty list is
        /// logged as an exception and nothing is sent.
        /// </summary>
        private void SendMyPhotoKPI()
        {
            if (category.CategoryType != ContentDefine.CategoryType.MyPhotos)
            {
                return;
            }

            if (contentIDs == null || contentIDs.Count == 0)
            {
                ArtLog.Exception(new Exception("contentList is invalid."));
                return;
            }

            KPILog.Instance.EV007_MyPhotos.ArtNum = contentIDs.Count;
            KPILog.Instance.EV007_MyPhotos.SendKPILog();
        }

        /// <summary>
        /// Impression KPI for the current item; the group tag is the English name, or the display
        /// name when that is empty.
        /// </summary>
        private void SendContentImpressionKPI()
        {
            string groupTag = string.IsNullOrEmpty(category.EnglishName) ? category.CategoryName : category.EnglishName;
            KPILog.Instance.EV900_CONTENT_IMPRESSION.PreviousPage = viewInfo.PreviousPage;
            KPILog.Instance.EV900_CONTENT_IMPRESSION.GroupTag = groupTag;
            KPILog.Instance.EV900_CONTENT_IMPRESSION.GroupTitle = groupTag;
            KPILog.Instance.EV900_CONTENT_IMPRESSION.EntityId = content?.ContentID;
            KPILog.Instance.EV900_CONTENT_IMPRESSION.SendKPILog();
        }

        /// <summary>
        /// Click KPI; actionInfo names where the press led, and ArtNum is the count stored by
        /// UpdatePiecesText.
        /// </summary>
        private void SendContentClickKPI(string actionInfo)
        {
            string groupTag = string.IsNullOrEmpty(category.EnglishName) ? category.CategoryName : category.EnglishName;
            KPILog.Instance.EV901_CONTENT_CLICK.CurrentPage = ViewTypes.Grid.ToString();
            KPILog.Instance.EV901_CONTENT_CLICK.PreviousPage = viewInfo.PreviousPage;
            KPILog.Instance.EV901_CONTENT_CLICK.GroupTag = groupTag;
            KPILog.Instance.EV901_CONTENT_CLICK.GroupTitle = groupTag;
            KPILog.Instance.EV901_CONTENT_CLICK.EntityId = content?.ContentID;
            KPILog.Instance.EV901_CONTENT_CLICK.ActionInfo = actionInfo;
            KPILog.Instance.EV901_CONTENT_CLICK.ArtNum = category.NumOfContent;
            KPILog.Instance.EV901_CONTENT_CLICK.SendKPILog();
        }
    }
}

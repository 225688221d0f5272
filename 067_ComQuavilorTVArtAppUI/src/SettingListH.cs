/*
 * Builds horizontal settings rows. Each row is a ListH that shows SettingListHItem entries through
 * SettingListHBridge, remembers the focused entry by its Value, and turns focus and click events
 * into calls on the item followed by a TTS announcement. The bridge reports one group, so every
 * index check requires group 0 and indexes straight into the items list shared with the bridge.
 * Most items apply their setting as soon as they are focused. SettingBgListH instead delays
 * wallpaper changes with a timer, and SettingMatColorListH dims its colour tiles while no mat is
 * chosen. Each item's IsExitViewWhenSelected decides whether the Return key is let through.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using ListBaseT = Tizen.TV.FLUX.Component.ListBase;
using static Tizen.TV.FLUX.Component.ListBase;
using static Com.Quavilor.TV.ArtApp.UI.SettingViewDefines;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Keeps currentItemValue and currentItem in step: both change together on every valid focus
    /// change, and the constructor and Refresh use the value to find the index again.
    /// </summary>
    internal class SettingListH : ListH
    {
        public string SettingID { get; }
        /// <summary>
        /// The same list instance is handed to SettingListHBridge, so item indexes from list events
        /// point at the same entries here.
        /// </summary>
        private List<SettingListHItem> items;
        private object currentItemValue;
        private SettingListHItem currentItem;

        /// <summary>
        /// items must hold at least one entry, because index 0 is read when initFocusItemValue
        /// matches nothing. The four handlers subscribed here are removed again in Dispose.
        /// </summary>
        public SettingListH(string id, string title, List<SettingListHItem> items, object initFocusItemValue) : base("P_ListH_01")
        {
            this.items = items;
            this.SettingID = id;
            this.currentItemValue = initFocusItemValue;

            int initFocusIndex = GetCurrentItemIndex();
            this.currentItem = items[initFocusIndex];

            Name = title;
            UnitSizeHeight = 18;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            Padding = new Extents(5, 11, 5, 0);
            ColumnGap = 3;
            Focusable = true;
            PushedBackEnabled = true;
            BounceBackEnabled = true;
            ScrollBarEnable = false;

            Bridge bridge = new SettingListHBridge(items);

            SetBridge(bridge);

            ListEvent += ListEventHandler;
            ItemClickEvent += ItemClickEventHandler;
            KeyEvent += KeyEventHandler;
            TouchEvent += TouchEventHandler;
        }

        /// <summary>
        /// Moves focus to the item whose Value equals the stored value, or to item 0 if none
        /// matches, and points currentItem at it. A subclass override updates its items first and
        /// then calls this.
        /// </summary>
        public virtual void Refresh()
        {
            int currentItemIndex = GetCurrentItemIndex();

            SetFocusTo(0, currentItemIndex);

            this.currentItem = items[currentItemIndex];
        }

        /// <summary>
        /// Returns the spoken name of the item last focused, or of the initial item if focus has
        /// not moved yet.
        /// </summary>
        public string GetCurrentItemVoiceName()
        {
            return currentItem.FocusedVoiceName;
        }

        protected override void Dispose(DisposeTypes type)
        {
            ListEvent -= ListEventHandler;
            ItemClickEvent -= ItemClickEventHandler;
            KeyEvent -= KeyEventHandler;
            TouchEvent -= TouchEventHandler;

            base.Dispose(type);
        }

        /// <summary>
        /// Called after each valid focus change. The default applies the item's setting at once,
        /// and SettingBgListH overrides it to delay wallpapers.
        /// </summary>
        protected virtual void OnItemFocused(SettingListHItem item)
        {
            item.OnFocused();
        }

        protected virtual void OnItemSelected(SettingListHItem item)
        {
            item.OnSelected();
        }

        /// <summary>
        /// Empty hook, called only when focus enters the list at a valid index.
        /// </summary>
        protected virtual void OnFocusMoveIn()
        {
        }

        /// <summary>
        /// Empty hook; SettingBgListH overrides it to apply a pending wallpaper when focus leaves.
        /// </summary>
        protected virtual void OnFocusMoveOut()
        {
        }

        private void ListEventHandler(object sender, ListEventArgs e)
        {
            if (e.EventType == ListEventType.FocusChange)
            {
                // FocusChange carries four params: the previous group and item, then the current
                // group and item.
                int prevGroupIndex = e.param[0];
                int prevItemIndex = e.param[1];
                int groupIndex = e.param[2];
                int itemIndex = e.param[3];

                ArtLog.I.Invoke($"[FocusChange] prev index ( {prevGroupIndex} , {prevItemIndex} ) cur index ( {groupIndex} , {itemIndex} )");
                // Only a move between two valid, different positions counts. For example (0,1) to
                // (0,1), or a move from (0,-1), does nothing and nothing is spoken.
                if (IsIndexValidlyChanged(prevGroupIndex, prevItemIndex, groupIndex, itemIndex))
                {
                    SettingListHItem valueChangedItem = items[itemIndex];
                    this.currentItem = valueChangedItem;
                    // The stored value follows focus, so a later Refresh comes back to this item.
                    this.currentItemValue = valueChangedItem.Value;
                    OnItemFocused(valueChangedItem);
                    TTSControl.Instance.Play(valueChangedItem.FocusedVoiceName);
                }
            }
            else if (e.EventType == ListEventType.FocusMoveIn)
            {
                // FocusMoveIn carries only the current group and item.
                int groupIndex = e.param[0];
                int itemIndex = e.param[1];

                ArtLog.I.Invoke($"[FocusMoveIn] cur index ( {groupIndex} , {itemIndex} )");
                if (IsValidIndex(groupIndex, itemIndex))
                {
                    OnFocusMoveIn();
                }
            }
            else if (e.EventType == ListEventType.FocusMoveOut)
            {
                ArtLog.I.Invoke($"[FocusMoveOut]");
                OnFocusMoveOut();
            }
        }

        private void ItemClickEventHandler(object sender, ItemClickEventArgs e)
        {
            // Clicks outside group 0 or outside the item range are ignored. A valid click runs the
            // item's OnSelected and then speaks its SelectedVoiceName, which some items set to an
            // empty string.
            if (IsValidIndex(e.GroupIndex, e.ItemIndex))
            {
                SettingListHItem clickedSettingItem = items[e.ItemIndex];
                OnItemSelected(clickedSettingItem);
                TTSControl.Instance.Play(clickedSettingItem.SelectedVoiceName);
            }
        }

        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    // Only a Return key-down is checked. When the focused item does not exit the
                    // view on selection, true is returned and the key is consumed here. Any other
                    // key, a key-up, a null currentItem or an item that exits returns false and
                    // lets the key pass on.
                    if (currentItem?.IsExitViewWhenSelected() == false)
                    {
                        return true; // Make a key unable to be registered except special condition
                    }
                }
            }

            return false;
        }

        private bool TouchEventHandler(object source, View.TouchEventArgs e)
        {
            // Every touch returns true, so touch input never reaches the list.
            return true; // Make a touch unable to be registered
        }

        private int GetCurrentItemIndex()
        {
            // Finds the first item whose Value equals the stored value. For example, values [A, B,
            // C] with B stored give 1, while a stored D gives -1, which becomes 0.
            int findIndex = items.FindIndex(x => x.Value.Equals(currentItemValue));
            int resultIndex = findIndex < 0 ? 0 : findIndex;
            ArtLog.I.Invoke($"Current item value : {currentItemValue} , find index : {findIndex} ===> current item index : {resultIndex}");
            return resultIndex;
        }

        private bool IsValidIndex(int groupIndex, int itemIndex)
        {
            // Only group 0 exists. With 3 items, (0,2) is valid, while (0,3), (0,-1) and (1,0) are
            // not.
            bool isValidIndex = groupIndex == 0 && itemIndex >= 0 && itemIndex < items.Count;
            ArtLog.D.Invoke($"Index ( {groupIndex} , {itemIndex} ) ===> valid : {isValidIndex}");
            return isValidIndex;
        }

        private bool IsIndexValidlyChanged(int prevGroupIndex, int prevItemIndex, int curGroupIndex, int curItemIndex)
        {
            bool isPrevIndexValid = IsValidIndex(prevGroupIndex, prevItemIndex);
            bool isCurIndexValid = IsValidIndex(curGroupIndex, curItemIndex);
            // A change in either the group or the item counts, and both positions must also be
            // valid.
            bool isChanged = prevGroupIndex != curGroupIndex || prevItemIndex != curItemIndex;
            bool isValidlyChanged = isPrevIndexValid && isCurIndexValid && isChanged;
            ArtLog.D.Invoke($"Prev ( {prevGroupIndex} , {prevItemIndex} ) , Cur ( {curGroupIndex} , {curItemIndex} ) , Changed ? {isChanged} ===> return : {isValidlyChanged}");
            return isValidlyChanged;
        }
    }

    /// <summary>
    /// Debounces wallpaper previews. A focused SettingBgItem is held in focusedBgItem and applied
    /// only when the 500 ms timer fires, so moving quickly across tiles applies just the last one.
    /// </summary>
    internal class SettingBgListH : SettingListH
    {
        private SettingBgItem focusedBgItem;
        private Timer delayTimer;

        public SettingBgListH(List<SettingListHItem> items, object initFocusItemValue) : base(SettingTypes.Background.ToString(), TextResourceHelper.GetText(TextTypes.Backgrounds), items, initFocusItemValue)
        {
            delayTimer = new Timer(500);
            delayTimer.Tick += OnTimerTicked;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // The tick handler is removed before the timer is disposed and cleared.
            delayTimer.Tick -= OnTimerTicked;
            UIUtil.DisposeAndEraseTimer<Timer>(ref delayTimer);

            base.Dispose(type);
        }

        protected override void OnItemFocused(SettingListHItem item)
        {
            // Each focus change stops any pending tick and drops the earlier item, so only the
            // newest background item can be applied.
            delayTimer.Stop();

            focusedBgItem = null;

            if (item is SettingBgItem bgItem)
            {
                focusedBgItem = bgItem;
                delayTimer.Start();
            }
            else
            {
                // Items that are not SettingBgItem are applied at once, as in the base class.
                item.OnFocused();
            }
        }

        protected override void OnItemSelected(SettingListHItem item)
        {
            // A wallpaper still pending is applied first, then the selected item's OnSelected
            // runs. The held item is cleared in both cases.
            if (delayTimer.IsRunning())
            {
                delayTimer.Stop();
                focusedBgItem?.OnFocused();
            }

            focusedBgItem = null;

            item.OnSelected();
        }

        protected override void OnFocusMoveOut()
        {
            // When focus leaves the row while the timer runs, the pending wallpaper is applied at
            // once instead of being lost.
            if (delayTimer.IsRunning())
            {
                ArtLog.I.Invoke($"delay timer is running. Invoke item OnFocused");
                delayTimer.Stop();
                focusedBgItem?.OnFocused();
            }

            focusedBgItem = null;
        }

        private bool OnTimerTicked(object source, Timer.TickEventArgs e)
        {
            focusedBgItem?.OnFocused();
            focusedBgItem = null;

            // Returning false stops the timer, so each focus applies the held item only once.
            return false; // Timer stop
        }
    }

    /// <summary>
    /// Dims every colour tile while the stored mat type is NoMat.
    /// </summary>
    internal class SettingMatColorListH : SettingListH
    {
        public bool IsDimmed { get; set; }

        public SettingMatColorListH(List<SettingListHItem> items, object initFocusItemValue) : base(SettingTypes.MatColor.ToString(), TextResourceHelper.GetText(TextTypes.MatColor), items, initFocusItemValue)
        {
        }

        /// <summary>
        /// Recomputes dimming from MatAndFilterData, then lets the base Refresh realign focus.
        /// IsDimmed starts false, so the first Refresh that finds NoMat dims every item.
        /// </summary>
        public override void Refresh()
        {
            bool isDimmed = MatAndFilterData.Instance.MatType == MatteType.NoMat;

            bool isChanged = IsDimmed != isDimmed;

            IsDimmed = isDimmed;

            // Items are rewritten and rebound through NotifyDataChanged only when the dimmed state
            // flips, so unchanged refreshes leave the views alone.
            if (isChanged)
            {
                if (GetBridge() is SettingListHBridge bridge)
                {
                    for (int i = 0; i < bridge.GetItemCount(0); i++)
                    {
                        bridge.GetItem(0, i).IsDimmed = IsDimmed;
                        bridge.NotifyDataChanged(0, i);
                    }
                }
            }

            base.Refresh();
        }
    }

    /// <summary>
    /// Connects the list to the items: it serves one group with one view per item, and picks each
    /// view's class and size from the item's ItemViewType.
    /// </summary>
    internal class SettingListHBridge : Bridge
    {
        private List<SettingListHItem> items;

        public SettingListHBridge(List<SettingListHItem> items)
        {
            this.items = items;
        }

        public override int GetGroupCount()
        {
            // There is always one group, so every groupIndex argument in this class is ignored and
            // only the item index is used.
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return items.Count;
        }

        #region Layout
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // Views that do not implement ISettingListHItemView are left unbound.
            if (itemView is ISettingListHItemView listHItemView)
            {
                SettingListHItem item = items[itemIndex];
                listHItemView.OnBindItemView(item);
            }
        }

        /// <summary>
        /// Maps each view type to the tile class created for it; a type missing here gets no view.
        /// </summary>
        private readonly Dictionary<SettingListHItemViewTypes, System.Type> typeToTileView = new Dictionary<SettingListHItemViewTypes, System.Type>()
        {
            { SettingListHItemViewTypes.CircleTile , typeof(CircleTileView) },
            { SettingListHItemViewTypes.RectangularTile , typeof(RectangularTileView) },
            { SettingListHItemViewTypes.ShadowTile , typeof(ShadowTileView) },
            { SettingListHItemViewTypes.MatTile , typeof(MatTileView) },
            { SettingListHItemViewTypes.UserBGTile , typeof(UserBGTileView) },
            { SettingListHItemViewTypes.ConversationTile , typeof(ConversationTileView) },
            { SettingListHItemViewTypes.CircleBottomTextTile , typeof(CircleBottomTextTileView) },
            { SettingListHItemViewTypes.TextTile , typeof(TextTileView) },
        };

        public override Component OnCreateItemView(string viewType)
        {
            // viewType is the enum name returned by GetItemViewType, and TryParse turns it back
            // into the enum, so "CircleTile" creates a CircleTileView. An unknown name, an
            // unmapped type or a failing constructor returns null, and the exception message is
            // logged.
            if (Enum.TryParse(viewType, out SettingListHItemViewTypes itemViewType))
            {
                if (typeToTileView.TryGetValue(itemViewType, out var tileViewType))
                {
                    try
                    {
                        return Activator.CreateInstance(tileViewType) as Component;
                    }
                    catch (Exception e)
                    {
                        ArtLog.D.Invoke(e.Message);
                    }
                }
            }

            return null;
        }

        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView is ISettingListHItemView listHItemView)
            {
                // The tile releases its own child image and scale vectors and then disposes
                // itself.
                listHItemView.OnDestroyItemView();
            }
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            return items[itemIndex].ItemViewType.ToString();
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            SettingListHItem item = items[itemIndex];
            // Size depends only on the item's view type; state is not used.
            return SettingViewDefines.ListHItemViewTypeToUnitSize[item.ItemViewType];
        }
        #endregion

        /// <summary>
        /// groupIndex is ignored; SettingMatColorListH uses this to reach the items when dimming
        /// them.
        /// </summary>
        public SettingListHItem GetItem(int groupIndex, int itemIndex)
        {
            return items[itemIndex];
        }
    }

    /// <summary>
    /// Base for one entry in a row. Value identifies the entry when SettingListH searches for the
    /// focused index, and the virtual hooks let each subclass apply its setting on focus or act on
    /// selection.
    /// </summary>
    internal abstract class SettingListHItem
    {
        public object Value { get; set; }
        public string Name { get; set; }
        public string UnfocusedIcon { get; set; }
        public string FocusedIcon { get; set; }
        public string OverlayColorPreset { get; set; }
        public bool IsDimmed { get; set; }
        public SettingListHItemViewTypes ItemViewType { get; protected set; }

        public virtual string FocusedVoiceName => Name;
        /// <summary>
        /// Puts Name into the localized SetTo format text, which is spoken after a click.
        /// </summary>
        public virtual string SelectedVoiceName => String.Format(TextResourceHelper.GetText(TextTypes.SetTo), Name);

        public virtual void OnFocused()
        {
        }

        public virtual void OnSelected()
        {
        }

        /// <summary>
        /// Returning true lets the Return key pass while this item is focused; returning false
        /// makes SettingListH consume it.
        /// </summary>
        public virtual bool IsExitViewWhenSelected()
        {
            return true;
        }
    }

    /// <summary>
    /// Previews a wallpaper from a string Value on focus. WallpaperType lets SettingUserBgItem
    /// reuse this logic with the user type.
    /// </summary>
    internal class SettingBgItem : SettingListHItem
    {
        protected virtual WallpaperTypes WallpaperType => WallpaperTypes.Public;

        public SettingBgItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.CircleTile;
        }

        public override void OnFocused()
        {
            // A dimmed item never changes the wallpaper, and a non-string Value is ignored.
            if (IsDimmed)
                return;

            if(Value is string i)
                DataAPI.SetCurrentWallpaper(i, WallpaperType);
        }

        public override void OnSelected()
        {
            // Selecting a dimmed item only shows a toast naming it, with a 5000 timeout. An
            // undimmed selection does nothing further here.
            if (IsDimmed)
            {
                string message = String.Format(TextResourceHelper.GetText(TextTypes.ContentIsOptimizedForLandscape), Name);
                ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = message, timeout = 5000 }));
            }
        }

        public override bool IsExitViewWhenSelected()
        {
            // A dimmed item keeps the view open, because SettingListH then consumes Return.
            return !IsDimmed;
        }
    }

    /// <summary>
    /// Behaves like SettingBgItem but applies the wallpaper with the user type and uses the user
    /// tile.
    /// </summary>
    internal class SettingUserBgItem : SettingBgItem
    {
        protected override WallpaperTypes WallpaperType => WallpaperTypes.User;

        public SettingUserBgItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.UserBGTile;
        }
    }

    /// <summary>
    /// On focus, a string Value is applied as the current shadow.
    /// </summary>
    internal class SettingShadowItem : SettingListHItem
    {
        public SettingShadowItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.ShadowTile;
        }

        public override void OnFocused()
        {
            if(Value is string i)
            {
                DataAPI.SetCurrentShadow(i);
            }
        }
    }

    /// <summary>
    /// Acts as a button: it is announced as a button on focus, stays silent on selection, and never
    /// lets Return close the view.
    /// </summary>
    internal class SettingHowToItem : SettingListHItem
    {
        public override string FocusedVoiceName => Name + ", " + TextResourceHelper.GetText(TextTypes.Button);
        public override string SelectedVoiceName => String.Empty;

        public SettingHowToItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.CircleBottomTextTile;
        }

        public override void OnSelected()
        {
            // A dimmed item only shows a toast. Otherwise an UpdateViewEventArgs carrying this
            // item is sent to ViewControl.
            if (IsDimmed)
            {
                string message = TextResourceHelper.GetText(TextTypes.ThisFunctionIsOptimizedForLandscape);
                ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = message, timeout = 5000 }));

                return;
            }

            UIEventManager.Instance.SendEvent(new UpdateViewEventArgs(this), typeof(ViewControl), true);
        }

        public override bool IsExitViewWhenSelected()
        {
            return false;
        }
    }

    /// <summary>
    /// The caller chooses the view type. On focus, a string Value is sent to ContentControl as a
    /// custom setting change.
    /// </summary>
    internal class SettingCustomItem : SettingListHItem
    {
        public SettingCustomItem(SettingListHItemViewTypes viewType) : base()
        {
            ItemViewType = viewType;
        }

        public override void OnFocused()
        {
            if (Value is string value)
            {
                ArtLog.E.Invoke($"Focused item Name : {Name} , Value : {value}");
                UIEventManager.Instance.SendEvent(new ChangeCustomSettingEventArgs(value), typeof(ContentControl), true);
            }
        }
    }

    /// <summary>
    /// On focus, a SlideShowType Value is set through a data command, and the KPI event is sent
    /// from the command's callback.
    /// </summary>
    internal class SettingSlideshowPlaybackItem : SettingListHItem
    {
        public SettingSlideshowPlaybackItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.CircleBottomTextTile;
        }

        public override void OnFocused()
        {
            if (Value is SlideShowType type)
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetSlideShowTypeCommand(type), o =>
                {
                    KPILog.Instance.EV016_SLIDE_SHOW.SendKPILog();
                });
        }
    }

    /// <summary>
    /// Works like the playback item, but its Value is an int interval.
    /// </summary>
    internal class SettingSlideshowDurationItem : SettingListHItem
    {
        public SettingSlideshowDurationItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.TextTile;
        }

        public override void OnFocused()
        {
            if (Value is int type)
            {
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetSlideShowIntervalCommand(type), o =>
                {
                    KPILog.Instance.EV016_SLIDE_SHOW.SendKPILog();
                });
            }
        }
    }

    /// <summary>
    /// Button that resets brightness on selection. The toast appears only when ResetBrightness
    /// returns true, and Return never closes the view.
    /// </summary>
    internal class SettingBrightnessResetItem : SettingListHItem
    {
        public override string FocusedVoiceName => Name + ", " + TextResourceHelper.GetText(TextTypes.Button);
        public override string SelectedVoiceName => String.Empty;

        public SettingBrightnessResetItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.CircleBottomTextTile;
        }

        public override void OnSelected()
        {
            if(DataAPI.ResetBrightness())
                ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = TextResourceHelper.GetText(TextTypes.ResetComplete) }));
        }

        public override bool IsExitViewWhenSelected()
        {
            return false;
        }
    }

    /// <summary>
    /// On focus, stores the mat type on the shared MatAndFilterData and asks ViewControl to update.
    /// SettingMatColorListH reads this mat type in Refresh to decide dimming.
    /// </summary>
    internal class SettingMatItem : SettingListHItem
    {
        public SettingMatItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.MatTile;
        }

        public override void OnFocused()
        {
            if (Value is MatteType a)
            {
                MatAndFilterData.Instance.SetMatType(a);
                UIEventManager.Instance.SendEvent(new UpdateViewEventArgs(this), typeof(ViewControl), true);
            }
        }
    }

    internal class SettingMatColorItem : SettingListHItem
    {
        public SettingMatColorItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.CircleTile;
        }

        public override void OnFocused()
        {
            // A dimmed colour changes nothing; otherwise a MatteColor Value is stored and the view
            // is updated.
            if (IsDimmed)
                return;
            if(Value is MatteColor c)
            {
                MatAndFilterData.Instance.SetMatColor(c);
                UIEventManager.Instance.SendEvent(new UpdateViewEventArgs(this), typeof(ViewControl), true);
            }
        }
    }

    /// <summary>
    /// On focus, a StyleTransferTargetStyle Value is stored as the photo filter and the view is
    /// updated.
    /// </summary>
    internal class SettingPhotoFilterItem : SettingListHItem
    {
        public SettingPhotoFilterItem() : base()
        {
            ItemViewType = SettingListHItemViewTypes.RectangularTile;
        }

        public override void OnFocused()
        {
            if(Value is Tizen.TV.Multimedia.Aifw.Core.StyleTransferTargetStyle a)
            {
                MatAndFilterData.Instance.SetPhotoFilter(a);
                UIEventManager.Instance.SendEvent(new UpdateViewEventArgs(this), typeof(ViewControl), true);
            }
        }
    }
}

/*
 * Builds one row of the shortcut overlay on a LinearView. The row keeps its own copy of the tiles
 * as groups of objects, and the nested SCBridge serves that copy to the list: views, sizes and
 * focus changes. List events drive the actions, while the key handler takes what the list left
 * over; the two meet in the listActedOnKey flag, which tells OnKey whether the current key was
 * already used. The channel menu is made lazily for the first editable tile that gains the focus,
 * and the row reports to the overlay only through SCViewEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Shortcut.Controls;
using Shortcut.Data;
using Shortcut.Model;
using Shortcut.Service;
using TextResourcesShortcut;

namespace Shortcut.Views
{
    /// <summary>
    /// One row of the overlay (sources, apps or channels): a titled linear list of tiles made from
    /// ItemData (ChannelItem for channels, SourceItem for sources and apps). Return on a tile does
    /// its action: a source is switched to, a channel tuned in the TV viewer, an app launched (the
    /// overlay then closes), the add tile saves the current channel to the favourites. In the
    /// channel row (edit mode) an editable channel shows the arrow of its menu; Up opens the menu:
    /// Move takes the channel up to carry it with Left / Right (Return puts it down and the order is
    /// saved, Back takes it back), Remove asks and takes it out of the favourites. Left / Right at a
    /// row's end and Back are told to the overlay (SCViewEvent), and the focused tile is spoken.
    /// </summary>
    class SCViewMgr : LinearView
    {
        /// <summary>
        /// What the row tells the overlay through SCViewEvent: the three ways a move goes, the end
        /// of the overlay, and a Left or Right press at the row's end.
        /// </summary>
        public enum SCViewEventType
        {
            MoveModeStarted,
            MoveModeFinished,
            MoveModeCanceled,
            Terminated,
            ReachedLeft,
            ReachedRight,
        }

        public class SCViewEventArgs : EventArgs
        {
            public SCViewEventArgs(SCViewEventType ev)
            {
                EventType = ev;
            }

            public SCViewEventType EventType { get; set; }
        }

        /// <summary>Shows the row's ItemData through the list.</summary>
        private class SCBridge : LinearBridge
        {
            /// <summary>
            /// The row whose groups are served; the bridge reads them live on every call, so a
            /// refill shows once the list is told of it.
            /// </summary>
            private readonly SCViewMgr owner;

            public SCBridge(SCViewMgr owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Every lookup goes through the row's GetData, which gives null for an index out of
            /// range or an entry that is not ItemData.
            /// </summary>
            private ItemData Data(int groupIndex, int itemIndex) => owner.GetData(groupIndex, itemIndex);

            public override int GetGroupCount() => owner.groups.Count;

            /// <summary>
            /// An out-of-range group has no items rather than throwing.
            /// </summary>
            public override int GetItemCount(int groupIndex) => groupIndex >= 0 && groupIndex < owner.groups.Count ? owner.groups[groupIndex].Count : 0;

            /// <summary>
            /// The list passes the item index first and the group second; they are turned into the
            /// row's group-then-item order here.
            /// </summary>
            public override object GetData(int itemIndex, int groupIndex) => Data(groupIndex, itemIndex);

            public override View GetItemView(int groupIndex, int itemIndex)
            {
                ItemData data = Data(groupIndex, itemIndex);
                // Only data named as the channel view becomes a ChannelItem; anything else, a null
                // entry included, becomes a SourceItem.
                if (data != null && data.Name == BaseView.ViewChannel)
                {
                    return new ChannelItem(data);
                }
                return new SourceItem(data);
            }

            public override void UpdateItemView(int groupIndex, int itemIndex, View itemView)
            {
                if (itemView is ChannelItem channel)
                {
                    channel.UpdateItem(this, groupIndex, itemIndex);
                }
                else if (itemView is SourceItem source)
                {
                    source.UpdateItem(this, groupIndex, itemIndex);
                }
            }

            public override void DestroyItemView(int groupIndex, int itemIndex, View itemView)
            {
                // The two tile kinds release themselves through UnloadItem; any other view is
                // disposed here.
                if (itemView is ChannelItem channel)
                {
                    channel.UnloadItem();
                }
                else if (itemView is SourceItem source)
                {
                    source.UnloadItem();
                }
                else
                {
                    itemView?.Dispose();
                }
            }

            public override Size GetNormalSize(int groupIndex, int itemIndex)
            {
                // A tile without data is laid out 100 by 100, with no depth.
                Size2D size = Data(groupIndex, itemIndex)?.Size2D ?? new Size2D(100, 100);
                return new Size(size.Width, size.Height, 0);
            }

            public override Size GetFocusedSize(int groupIndex, int itemIndex)
            {
                float scale = Data(groupIndex, itemIndex)?.FocusedScale ?? 1.0f;
                // A scale of 0 or below counts as 1, keeping the normal size; a 200 by 100 tile
                // with scale 1.2 is focused at 240 by 120.
                return GetNormalSize(groupIndex, itemIndex) * (scale > 0 ? scale : 1.0f);
            }

            public override Size GetSelectedSize(int groupIndex, int itemIndex)
            {
                float scale = Data(groupIndex, itemIndex)?.SelectedScale ?? 1.0f;
                return GetNormalSize(groupIndex, itemIndex) * (scale > 0 ? scale : 1.0f);
            }

            public override void FocusChange(int groupIndex, int itemIndex, View itemView, bool focused, bool selectEnabled)
            {
                if (itemView is ChannelItem channel)
                {
                    channel.FocusChange(this, groupIndex, itemIndex, focused);
                }
                else if (itemView is SourceItem source && Data(groupIndex, itemIndex)?.Name != BaseView.ViewApp)
                {
                    // App tiles have no shadow to swap: their focus look is the list's scale alone.
                    source.FocusChange(this, groupIndex, itemIndex, focused);
                }
                // The owner hears of every focus gain, whatever the tile kind, after the tile has
                // changed its own look.
                if (focused)
                {
                    owner.OnItemFocused(groupIndex, itemIndex);
                }
            }
        }

        /// <summary>
        /// The row's copy of its tiles, one inner list per group; entries that are not ItemData
        /// read as null through GetData, and moves reorder it in place.
        /// </summary>
        private readonly List<List<object>> groups = new List<List<object>>();
        private readonly SCBridge bridge;
        private TextLabel title;
        private TextLabel errMessage;
        private MenuView menu;
        /// <summary>The list acted on the key now being handled (moved the focus or the moved item).</summary>
        private bool listActedOnKey;

        public event EventHandler<SCViewEventArgs> SCViewEvent;

        public SCViewMgr(Attributes attrs, List<object> viewList, string name) : this(attrs, new List<List<object>> { viewList }, name)
        {
        }

        public SCViewMgr(Attributes attrs, List<List<object>> viewList, string name) : base(attrs)
        {
            Name = name;
            // Both are read once here; a later change in ConfigData doesn't reach a row already
            // made.
            IsRTL = ConfigData.RTL;
            IsHighContrast = ConfigData.HighContrast;
            bridge = new SCBridge(this);
            LinearEventHandlers += OnListEvent;
            KeyEvent += OnKey;
            // Losing the focus hides only the bare arrow; a menu already opened stays as it is.
            FocusLost += (s, e) =>
            {
                if (menu != null && menu.GetMenuState() == MenuView.MenuState.Indicator)
                {
                    menu.SetMenuState(MenuView.MenuState.Hide);
                }
            };
            // The tiles are filled before the bridge is set, so they are in place when the list
            // first asks for them; errMessage is still null here, so UpdateErrMessage does nothing
            // until AddErrMessage.
            Fill(viewList);
            SetBridge(bridge);
            UpdateErrMessage();
        }

        /// <summary>The row's title above its tiles.</summary>
        public void AddTitle(string text)
        {
            if (title == null)
            {
                // Made once and reused; its width comes from the row's width at the first call,
                // 134 in from the left, or at 0 in a right-to-left layout: a 1920-wide row gives a
                // 1786-wide title, and the width is never negative.
                title = new TextLabel
                {
                    Name = "Title",
                    Position2D = new Position2D(ConfigData.RTL ? 0 : 134, 0),
                    Size2D = new Size2D(Math.Max(0, Size2D.Width - 134), 40),
                    HorizontalAlignment = HorizontalAlignment.Begin,
                    MatchSystemLanguageDirection = true,
                    TextColor = Color.White,
                    PointSize = 24,
                };
                Add(title);
            }
            title.Text = text ?? "";
        }

        /// <summary>The message the row shows while it has no tiles.</summary>
        public void AddErrMessage(string text)
        {
            if (errMessage == null)
            {
                // Placed 134 in from each side and 120 down: a 1920-wide row gives a 1652-wide
                // label.
                errMessage = new TextLabel
                {
                    Name = "ErrMessage",
                    Position2D = new Position2D(134, 120),
                    Size2D = new Size2D(Math.Max(0, Size2D.Width - 268), 60),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    MultiLine = true,
                    TextColor = Color.White,
                    PointSize = 26,
                };
                Add(errMessage);
            }
            errMessage.Text = text ?? "";
            // Shows or hides the label at once for the tiles the row holds now.
            UpdateErrMessage();
        }

        public void ResetList(List<object> viewList)
        {
            ResetList(new List<List<object>> { viewList });
        }

        /// <summary>Shows new tiles (groups of ItemData) in the row.</summary>
        public void ResetList(List<List<object>> viewList)
        {
            // The menu is hidden first, as the tile it points at may be gone after the refill.
            HideMenu();
            Fill(viewList);
            // The bridge tells the list its data changed, so the list reads the new groups.
            bridge.NotifyDataSetChanged();
            UpdateErrMessage();
        }

        /// <summary>What the row says when the overlay is read out: its tiles' texts.</summary>
        public string GetVoiceText()
        {
            var texts = new List<string>();
            for (int g = 0; g < groups.Count; g++)
            {
                for (int i = 0; i < groups[g].Count; i++)
                {
                    string text = VoiceText(g, i);
                    if (!string.IsNullOrEmpty(text))
                    {
                        texts.Add(text);
                    }
                }
            }
            // Empty texts are skipped and the rest joined with bare commas: tile texts "A", "" and
            // "B" give "A,B".
            return string.Join(",", texts);
        }

        private void Fill(List<List<object>> viewList)
        {
            // Copies the caller's lists, so later changes on either side don't reach the other; a
            // null list or group counts as empty.
            groups.Clear();
            foreach (var group in viewList ?? new List<List<object>>())
            {
                groups.Add(new List<object>(group ?? new List<object>()));
            }
        }

        private ItemData GetData(int groupIndex, int itemIndex)
        {
            // Any index out of range gives null rather than throwing, and so does an entry that is
            // not ItemData.
            if (groupIndex < 0 || groupIndex >= groups.Count || itemIndex < 0 || itemIndex >= groups[groupIndex].Count)
            {
                return null;
            }
            return groups[groupIndex][itemIndex] as ItemData;
        }

        private string VoiceText(int groupIndex, int itemIndex)
        {
            // Uses the tile's own view when the list gives one back; otherwise the data's
            // TextMain, or empty.
            View view = GetItemView(groupIndex, itemIndex);
            if (view is ChannelItem channel)
            {
                return channel.GetVoiceText(bridge, groupIndex, itemIndex);
            }
            if (view is SourceItem source)
            {
                return source.GetVoiceText(bridge, groupIndex, itemIndex);
            }
            return GetData(groupIndex, itemIndex)?.TextMain ?? "";
        }

        private void UpdateErrMessage()
        {
            if (errMessage == null)
            {
                return;
            }
            // The message shows only when every group is empty.
            if (groups.Sum(g => g.Count) == 0)
            {
                errMessage.Show();
            }
            else
            {
                errMessage.Hide();
            }
        }

        private void Raise(SCViewEventType type)
        {
            SCViewEvent?.Invoke(this, new SCViewEventArgs(type));
        }

        /// <summary>The focus came to a tile: it is spoken, and an editable channel shows its menu's arrow.</summary>
        private void OnItemFocused(int groupIndex, int itemIndex)
        {
            if (ConfigData.TTS)
            {
                TtsService.Instance.Play(VoiceText(groupIndex, itemIndex));
            }
            ItemData data = GetData(groupIndex, itemIndex);
            // The arrow appears only while the row is in the Focused state; during a move it is
            // left as it is, and in any other case hidden.
            if (EditModeEnable && data != null && data.Editable && CurrentState == States.Focused)
            {
                ShowMenuIndicator(groupIndex, itemIndex, data);
            }
            else if (CurrentState != States.Moving)
            {
                HideMenu();
            }
        }

        private void ShowMenuIndicator(int groupIndex, int itemIndex, ItemData data)
        {
            if (menu == null)
            {
                // Made once, for the first editable tile that gains the focus, and reused for
                // every later one.
                menu = new MenuView { Name = "MENU", Size2D = new Size2D(220, 144) };
                menu.MenuViewEvent += OnMenuEvent;
            }
            View itemView = GetItemView(groupIndex, itemIndex);
            if (itemView != null)
            {
                // The menu sits 150 pixels above the tile, kept off the top edge: a tile at y 400
                // puts it at 250, one at y 100 at 0.
                menu.Position2D = new Position2D((int)itemView.ScreenPosition.X, Math.Max(0, (int)itemView.ScreenPosition.Y - 150));
            }
            menu.SetItemTitle(data.TextMain, VoiceText(groupIndex, itemIndex));
            menu.SetMenuState(MenuView.MenuState.Indicator);
        }

        private void HideMenu()
        {
            // Only a menu that is showing in some form is set to Hide.
            if (menu != null && menu.GetMenuState() != MenuView.MenuState.Hide)
            {
                menu.SetMenuState(MenuView.MenuState.Hide);
            }
        }

        private void OnMenuEvent(object source, MenuView.MenuEventArgs e)
        {
            // Every case puts the focus back on the row, so the row and its list take the keys
            // again.
            GetFocusedIndex(out int groupIndex, out int itemIndex);
            switch (e.EventType)
            {
                case MenuView.MenuEventType.Back:
                    FocusManager.Instance.SetCurrentFocusView(this);
                    break;
                case MenuView.MenuEventType.Move:
                    FocusManager.Instance.SetCurrentFocusView(this);
                    // The focus is back on the row before the list starts carrying the focused
                    // tile.
                    StartMoving();
                    break;
                case MenuView.MenuEventType.Remove:
                    {
                        // The tile is taken from the index read before the focus moved; with no
                        // data there, nothing is removed.
                        ItemData data = GetData(groupIndex, itemIndex);
                        FocusManager.Instance.SetCurrentFocusView(this);
                        if (data != null)
                        {
                            Logger.Info("Remove channel " + data.Id);
                            ChannelDataModel.DeleteItem(data);
                            ReloadChannels();
                        }
                        break;
                    }
            }
        }

        /// <summary>The channel row is filled again from the favourites and the tuner.</summary>
        private void ReloadChannels()
        {
            var list = new List<List<object>>();
            // The row is rebuilt from the model rather than edited in place, so the tiles match
            // what the model now holds.
            ChannelDataModel.GetList(list);
            ResetList(list);
        }

        private void OnListEvent(object source, ListEventArgs e)
        {
            switch (e.EventType)
            {
                case ListEventType.FocusChanged:
                    // A focus change during a key means the list used that key, so OnKey won't
                    // report an end of row for it.
                    listActedOnKey = true;
                    break;
                case ListEventType.ItemClicked:
                    OnItemClicked(e.GroupIndex, e.ItemIndex);
                    break;
                case ListEventType.MoveStarted:
                    // Only tells the overlay; the row's copy changes with each ItemMoved.
                    Raise(SCViewEventType.MoveModeStarted);
                    break;
                case ListEventType.ItemMoved:
                    {
                        listActedOnKey = true;
                        // The two places swap in the row's copy to follow the list: ItemIndex 1
                        // and Param2 2 turn A, B, C into A, C, B.
                        var group = groups[e.GroupIndex];
                        object moved = group[e.Param2];
                        group[e.Param2] = group[e.ItemIndex];
                        group[e.ItemIndex] = moved;
                        break;
                    }
                case ListEventType.MoveFinished:
                    {
                        listActedOnKey = true;
                        var group = groups[e.GroupIndex];
                        // Each editable tile's place in the group is stored as its order; tiles
                        // that aren't editable keep their places and still count, so in N, X, Y
                        // with N fixed, X gets 1 and Y gets 2.
                        for (int i = 0; i < group.Count; i++)
                        {
                            if (group[i] is ItemData data && data.Editable)
                            {
                                ChannelDataModel.SetOrder(data, i);
                            }
                        }
                        Raise(SCViewEventType.MoveModeFinished);
                        // Run again for the tile where the move ended, to speak it and to show or
                        // hide the menu arrow for it.
                        OnItemFocused(e.GroupIndex, e.ItemIndex);
                        break;
                    }
                case ListEventType.MoveCanceled:
                    listActedOnKey = true;
                    Raise(SCViewEventType.MoveModeCanceled);
                    OnItemFocused(e.GroupIndex, e.ItemIndex);
                    break;
            }
        }

        /// <summary>Return on a tile: its action.</summary>
        private void OnItemClicked(int groupIndex, int itemIndex)
        {
            ItemData data = GetData(groupIndex, itemIndex);
            if (data == null)
            {
                return;
            }
            Logger.Info($"Clicked {Name} ({groupIndex}, {itemIndex}): {data.Action} {data.TextMain}");
            // Actions not listed here do nothing, and so does an add tile that is not active.
            switch (data.Action)
            {
                case ItemData.ActionType.CHANGE_SOURCE:
                    // A source tile whose Data is not a SourceData still raises Terminated,
                    // without switching.
                    if (data.Data is SourceData sourceData)
                    {
                        SourceService.Instance.ChangeSource(sourceData);
                    }
                    Raise(SCViewEventType.Terminated);
                    break;
                case ItemData.ActionType.LAUNCH_TV:
                    AppService.LaunchChannel(data.Id);
                    Raise(SCViewEventType.Terminated);
                    break;
                case ItemData.ActionType.LAUNCH_MANUAL:
                    AppService.LaunchEManual();
                    Raise(SCViewEventType.Terminated);
                    break;
                case ItemData.ActionType.LAUNCH_MENU:
                    AppService.LaunchMenu();
                    Raise(SCViewEventType.Terminated);
                    break;
                case ItemData.ActionType.LAUNCH_TTX_MIX:
                    AppService.LaunchTtxMix();
                    Raise(SCViewEventType.Terminated);
                    break;
                case ItemData.ActionType.ADD_ITEM:
                    // The add tile saves the channel it carries (the current one) unless it is dimmed.
                    if (data.Active && data.Data is ItemData channel)
                    {
                        Logger.Info("Add channel " + channel.Id);
                        ChannelDataModel.InsertItem(channel);
                        // Reloading rebuilds the row from the model; no Terminated is raised, so
                        // the overlay stays open.
                        ReloadChannels();
                        if (ConfigData.TTS)
                        {
                            TtsService.Instance.Play(Resources.TV_SID_SHORTCUT_ADD_CHANNEL + "," + channel.TextMain);
                        }
                    }
                    break;
            }
        }

        private bool OnKey(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                // Key-up is ignored and leaves listActedOnKey as it is.
                return false;
            }
            AppManager.Event();
            bool consumed = false;
            GetFocusedIndex(out int groupIndex, out int itemIndex);
            switch (e.Key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    // A Left or Right that moved the focus is no end of row, and keys during a
                    // move belong to the moved tile.
                    if (!listActedOnKey && CurrentState != States.Moving)
                    {
                        // In a right-to-left layout Left heads for the end of the list: true !=
                        // true gives false, so IsLast is checked; ReachedLeft and ReachedRight
                        // still follow the key pressed.
                        bool toStart = (e.Key.KeyPressedName == "Left") != ConfigData.RTL;
                        // An empty group counts as at its end both ways.
                        bool atEnd = GetItemCount(groupIndex) == 0 || (toStart ? IsFirst(groupIndex, itemIndex) : IsLast(groupIndex, itemIndex));
                        if (atEnd)
                        {
                            Raise(e.Key.KeyPressedName == "Left" ? SCViewEventType.ReachedLeft : SCViewEventType.ReachedRight);
                        }
                    }
                    break;
                case "Up":
                    {
                        ItemData data = GetData(groupIndex, itemIndex);
                        // Up opens the menu only when its arrow already shows for an editable
                        // tile; otherwise the key is left to the list.
                        if (EditModeEnable && CurrentState == States.Focused && data != null && data.Editable && menu != null
                            && menu.GetMenuState() == MenuView.MenuState.Indicator)
                        {
                            menu.SetMenuState(MenuView.MenuState.Show);
                            consumed = true;
                        }
                        break;
                    }
                case "XF86Back":
                    // Back ends the overlay only if the list didn't use it; during a move the
                    // list's MoveCanceled sets the flag, so Back cancels the move instead.
                    if (!listActedOnKey)
                    {
                        Raise(SCViewEventType.Terminated);
                        consumed = true;
                    }
                    break;
            }
            // Cleared after every key-down, so a flag set by this key isn't seen by the next.
            listActedOnKey = false;
            return consumed;
        }
    }
}

/*
 * MenuItemData carries one title. QuickSettingMenu builds a ListOption of those titles and adds it
 * to the given parent when constructed. SetPosition places the list so its bottom edge sits at a
 * point, centred horizontally on it. ShowMenu focuses the last row, focus-move events keep
 * iFocusedIndex current, and a click raises SelectionChanged with that index and then hides the
 * menu. Back, or Down on the last row, hides the menu and raises MenuReturned; Up on the first row
 * only hides it. Each hide raises Destroyed and resets the index to -1.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;
using Tizen.NUI;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Views
{
    class MenuItemData
    {
        public string Title { get; set; }
    }

    class QuickSettingMenu
    {
        public delegate void SelectionChangedHandler(int iIndex);

        public event SelectionChangedHandler SelectionChanged;

        private ListOption buttonListOption = null;
        private readonly FluxView parent = null;
        public global::System.Action Destroyed { get; set; }
        public global::System.Action MenuReturned { get; set; }
        private readonly UnitSize normalSize = new UnitSize(39, 19);

        private readonly List<MenuItemData> dataList = null;
        /// <summary>
        /// -1 means no row is focused. ShowMenu sets this index, focus moves update it, and
        /// HideMenu resets it.
        /// </summary>
        protected int iFocusedIndex = -1;

        public QuickSettingMenu(List<MenuItemData> datas, FluxView parent)
        {
            this.parent = parent;
            this.dataList = datas;

            CreateButtons();
        }

        private void CreateButtons()
        {
            Logger.Debug("");
            buttonListOption = new ListOption("P_ListOption_01")
            {
                Padding = new Tizen.NUI.Extents(3, 0, 2, 0)
            };
            buttonListOption.Name = "buttonListOption2";
            buttonListOption.ItemHeight = 10;
            buttonListOption.RowGap = 0;
            buttonListOption.ItemClickEvent += OnItemClickEvent;
            buttonListOption.ListEvent += OnListEvent;
            buttonListOption.KeyEvent += OnKeyEvent;
            // The height fits the rows. Example: 3 items with ItemHeight 10 gives 30 + 8 + 3 - 2 =
            // 39 units.
            buttonListOption.UnitSize = new UnitSize(39,
                buttonListOption.ItemHeight * dataList.Count + 8 + dataList.Count - 2);
            parent.Add(buttonListOption);

            List<ListOption.ItemData> itemDatas = new List<ListOption.ItemData>();
            for (int i = 0; i < dataList.Count; i++)
            {
                var objItemData = new ListOption.ItemData
                {
                    MainText = dataList[i]?.Title ?? string.Empty
                };
                itemDatas.Add(objItemData);
            }
            buttonListOption.AddData(itemDatas);
        }

        /// <summary>
        /// The list is removed from the parent and its handlers are detached before it is disposed.
        /// </summary>
        public void Dispose()
        {
            Logger.Debug("");
            parent.Remove(buttonListOption);
            buttonListOption.ItemClickEvent -= OnItemClickEvent;
            buttonListOption.ListEvent -= OnListEvent;
            buttonListOption.KeyEvent -= OnKeyEvent;
            buttonListOption.Dispose();
        }

        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Debug(string.Format("OnItemClickEvent Group = {0}, item = {1}", e.GroupIndex, e.ItemIndex));
            // The reported index is the one tracked from focus moves, not e.ItemIndex.
            SelectionChanged?.Invoke(iFocusedIndex);
            HideMenu();
        }

        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            // param[3] is taken as the new focus index; param[2] is only logged.
            int lastFocus0 = e.param[2];
            int lastFocus1 = e.param[3];

            Logger.Debug($"Event Type: {e.EventType} LastFocus: {lastFocus0} LastFocus : {lastFocus1}");

            if (e.EventType.Equals(ListBase.ListEventType.FocusMove))
            {
                iFocusedIndex = lastFocus1;
            }
        }
        public void SetPosition(UnitPosition pos)
        {
            Logger.Debug("");
            // x centres the 39-unit width on pos.X, and y puts the list's bottom at pos.Y.
            // Example: pos (100, 80) with height 39 gives (100 - 19, 80 - 39) = (81, 41).
            int positionX = pos.X - normalSize.Width / 2 ;
            int positionY = pos.Y - buttonListOption.UnitSizeHeight;
            buttonListOption.UnitPosition = new UnitPosition(positionX, positionY);
            buttonListOption.UpdateLayout();
        }

        public void ShowMenu()
        {
            Logger.Debug($"{GetType().Name}.ShowMenu");
            buttonListOption.Show();
            // An empty list has nothing to focus, so MenuReturned is raised at once, though the
            // list was still shown.
            if (buttonListOption.NumOfItem > 0)
            {
                buttonListOption.SetFocusTo(buttonListOption.NumOfItem - 1);
                iFocusedIndex = buttonListOption.NumOfItem - 1;
            }
            else
            {
                MenuReturned?.Invoke();
            }

            Logger.Debug($"{buttonListOption.NumOfItem}");
        }

        private void HideMenu()
        {
            Logger.Debug($"{GetType().Name}.HideMenu");
            buttonListOption.Hide();
            Destroyed?.Invoke();
            // Destroyed runs before the index is reset to -1.
            iFocusedIndex = -1;
        }

        bool OnKeyEvent(object source, View.KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key.State == Key.StateType.Down)
            {
                Logger.Debug("Key Pressed: " + keyEventArgs.Key.KeyPressedName);
                switch (keyEventArgs.Key.KeyPressedName)
                {
                    case "XF86Back":
                        HideMenu();
                        MenuReturned?.Invoke();
                        return true;
                    // Left and Right are consumed so focus cannot leave the menu sideways.
                    case "Left":
                    case "Right":
                        return true;
                    case "Down":
                        if (iFocusedIndex == buttonListOption.NumOfItem - 1)
                        {
                            // To make the highlight icon disappear.
                            HideMenu();
                            MenuReturned?.Invoke();
                            return true;
                        }

                        break;
                    case "Up":
                        // Up on the first row hides the menu but returns false, so the key still
                        // goes on for default handling.
                        if (iFocusedIndex == 0)
                        {
                            // To make the highlight icon disappear.
                            HideMenu();
                        }

                        break;
                }
            }

            return false;
        }
    }
}

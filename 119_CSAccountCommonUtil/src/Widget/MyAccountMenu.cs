/*
 * Builds a one-column FLUX ListOption used as a popup menu and forwards its list, focus and key
 * events to caller-supplied callbacks. The first constructor makes a single item with the
 * localized My Account text at a fixed 31x11 size. The second makes one item per given string at a
 * given size, can shrink the font, and also listens for keys. After AddData, both constructors
 * turn off the plate shadows, centre the loaded item text and hide the scroll bar. ShowMenu and
 * HideMenu toggle visibility through isShown, and Dispose detaches the handlers before disposing
 * the base list.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MenuView = Tizen.TV.FLUX.Component.ListOption;
using static Tizen.TV.FLUX.Component.ComponentInfoUtil;
using static Tizen.TV.FLUX.Component.ListBase;
using MyAccountTextResources;

namespace CSAccount.Common_Util.Widget
{
   /// <summary>
   /// FLUX ListOption 1-column
   /// </summary>
   public class MyAccountMenu : ListOption
   {        
        /// <summary>
        /// Readonly and assigned nowhere in this class, so it stays 0 and ItemFocusGained always
        /// sends focus to the first item.
        /// </summary>
        protected readonly int iFocusedIndex;
        /// <summary>
        /// Size used by the single-item constructor; SetPosition also centres with this width,
        /// whichever constructor built the menu.
        /// </summary>
        private readonly UnitSize normalSize = new UnitSize(31, 11);	

        /// <summary>
        /// Set only by ShowMenu and HideMenu, so HideMenu hides only after a ShowMenu; a Hide from
        /// elsewhere is not tracked.
        /// </summary>
        private bool isShown;

        /// <summary>
        /// Invoked with this menu for every item click; the clicked group and item indexes are only
        /// logged, not passed on.
        /// </summary>
        public ActionHandler.ClickHandler ClickAct { get; set; }

        /// <summary>
        /// Invoked when Left is pressed; only the option-array constructor subscribes the key
        /// handler that calls it.
        /// </summary>
        public ActionHandler.ClickHandler ExtendKeyAct { get; set; }

        /// <summary>
        /// Invoked when the menu itself gains focus, before focus is moved to item iFocusedIndex.
        /// </summary>
        public ActionHandler.FocusHandler FocusAct { get; set; }

        /// <summary>
        /// Overwritten with the target index on every ITEM_FOCUSED list event, even a negative one.
        /// </summary>
        public int CurrentFocusedIndex { get; set; }

        /// <summary>
        /// Loaded view of the last focused item; updated only when both target indexes are
        /// non-negative and the sender is a ListV.
        /// </summary>
        public Component CurrentFocusedItem { get; set; }

        /// <summary>
        /// Invoked after CurrentFocusedIndex is updated but before CurrentFocusedItem is, so a
        /// handler sees the new index with the previous item view.
        /// </summary>
        public ActionHandler.FocusHandler ItemFocusAct { get; set; }
        public string MyAccountId { get; set; } = string.Empty;

        /// <summary>
        /// When single tv account is signed in, only MyAccount menu will be shown.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="preset"></param>
        public MyAccountMenu(string id, string preset = "P_ListOption_01") : base(preset)
        {
            this.MyAccountId = id;
            Padding = new Extents(1, 0, 0, 0);
            Name = "buttonListOption2";

            ItemHeight = 9;
            ItemClickEvent += OnItemClickEvent;
            ListEvent += OnListEvent;
            FocusGained += ItemFocusGained;
            // Define a theme for this 1-column List with the 1-column List's layout(Left, Right, Focus Box on Left).
            UnitSize = normalSize;
            MaxWrapItemNum = 1; // For 1-column List

            // Down navigation resolves back to this menu, so focus cannot leave it downward.
            DownFocusableView = this;

            List<ItemData> mainList = new List<ItemData>();

            // Runs exactly once, so this menu always holds a single item.
            for (int i = 0; i < 1; i++)
            {
                ItemData mainTitle = new ItemData
                {
                    MainText = MyAccountTextResources.MyAccountTextResources.Resources.COM_TV_SID_MY_ACCOUNT,
                };
                mainList.Add(mainTitle);
            }

            // Data is added before the element lookups below, which read the loaded item views.
            AddData(mainList);
            UIPlate uiPlate = GetElement("UIPlate") as UIPlate;
            if (uiPlate != null)
            {
                uiPlate.Shadow1Visible = false;
                uiPlate.Shadow2Visible = false;
                uiPlate.UpdateLayout();
            }
            
            ListV list = GetElement("ListV") as ListV;
            if (list != null)
            {
                // Item 0 of group 0; if that view is not loaded or is another tile type, the text
                // is simply not centred.
                TextTileSingleLine textTile = (list as ListBase).GetLoadedItemView(0, 0) as TextTileSingleLine;
                if (textTile != null)
                {
                    SSOLogger.Info("textTile : " + textTile.MainText);
                    TextBox textBox = (textTile as Component).GetElement("MainText") as TextBox;
                    if (textBox != null)
                    {
                        SSOLogger.Info("textBox : " + textBox.Text);
                        textBox.HorizontalAlign = HorizontalAlignment.Center;
                        textBox.UpdateLayout();
                    }
                }
                // Hide ScrollBar
                list.GetElement("ScrollBar")?.Hide();
            }
        }

        /// <summary>
        /// Creates a menu with one item for each option.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="size"></param>
        /// <param name="option"></param>
        public MyAccountMenu(string id, UnitSize size, string[] option, bool isSmall, string preset = "P_ListOption_01") : base(preset)
        {
            // With a null size or a null or empty option array the whole body is skipped, leaving
            // a bare list with no items, no handlers and an empty MyAccountId.
            if (size != null && option != null && option.Length != 0)
            {
                this.MyAccountId = id;
                this.Padding = new Extents(1, 0, 0, 0);
                this.Name = "buttonListOption2";

                this.ItemHeight = 9;
                this.ItemClickEvent += this.OnItemClickEvent;
                this.ListEvent += this.OnListEvent;
                this.FocusGained += this.ItemFocusGained;
                this.KeyEvent += this.OnKeyEvent;
                // Define a theme for this 1-column List with the 1-column List's layout(Left, Right, Focus Box on Left).
                this.UnitSize = size;
                // One wrap slot per option, e.g. three options give MaxWrapItemNum 3.
                this.MaxWrapItemNum = option.Length; // For 1-column List

                this.DownFocusableView = this;

                this.CurrentFocusedIndex = 0;
                // The menu cannot take focus until ShowMenu sets Focusable to true.
                this.Focusable = false;

                List<ItemData> mainList = new List<ItemData>();

                for (int i = 0; i < option.Length; i++)
                {
                    ItemData mainTitle = new ItemData
                    {
                        MainText = option[i],
                    };
                    mainList.Add(mainTitle);
                }

                this.AddData(mainList);
                UIPlate uiPlate = GetElement("UIPlate") as UIPlate;
                if (uiPlate != null)
                {
                    uiPlate.Shadow1Visible = false;
                    uiPlate.Shadow2Visible = false;
                    uiPlate.UpdateLayout();
                }

                // Font size reduce 24 -> 20
                ListV list = GetElement("ListV") as ListV;
                if (list != null)
                {
                    // Walks item i of group 0 for each option and skips any view that is not
                    // loaded.
                    for (int i = 0; i < option.Length; i++)
                    {
                        TextTileSingleLine textTile = (list as ListBase).GetLoadedItemView(0, i) as TextTileSingleLine;
                        if (textTile != null)
                        {
                            SSOLogger.Info("textTile : " + textTile.MainText);
                            TextBox textBox = (textTile as Component).GetElement("MainText") as TextBox;
                            if (textBox != null)
                            {
                                SSOLogger.Info("textBox : " + textBox.Text);
                                // Only the small variant drops to Constant.T20; otherwise the
                                // preset's font size stays.
                                if (isSmall == true)
                                {
                                    textBox.PointSize = Constant.T20;
                                }
                                textBox.HorizontalAlign = HorizontalAlignment.Center;
                                textBox.UpdateLayout();
                            }
                        }
                    }
                    // Hide ScrollBar
                    list.GetElement("ScrollBar")?.Hide();
                }
            }
        }

        /// <summary>
        /// Reports focus first, then moves it to the item at iFocusedIndex.
        /// </summary>
        private void ItemFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start();
            FocusAct?.Invoke(this);
            SetFocusTo(iFocusedIndex);
        }

        /// <summary>
        /// Always returns false, so the key is never marked as consumed, including Left after
        /// ExtendKeyAct runs.
        /// </summary>
        private bool OnKeyEvent(object sender, KeyEventArgs e)
        {
            SSOLogger.Info(e.Key.KeyPressedName);

            if (e.Key.KeyPressedName == "Left")
            {
                ExtendKeyAct?.Invoke(this);
            }

            return false;
        }

        /// <summary>
        /// Removes all four handlers before base disposal; removing a handler that was never added,
        /// as KeyEvent in the single-item case, is a no-op for C# events.
        /// </summary>
        public void Dispose()
        {
            SSOLogger.Start();
            ItemClickEvent -= OnItemClickEvent;
            ListEvent -= OnListEvent;
            FocusGained -= ItemFocusGained;
            KeyEvent -= OnKeyEvent;

            base.Dispose();
            SSOLogger.End();
        }

        private void OnItemClickEvent(object sender, ItemClickEventArgs e)
        {
            SSOLogger.Start($"OnItemClickEvent Group = {e.GroupIndex}, item = {e.ItemIndex}");

            ClickAct?.Invoke(this);
        }

        /// <summary>
        /// Expects e.param to hold at least four entries in the order from-group, from-index,
        /// to-group, to-index.
        /// </summary>
        private void OnListEvent(object sender, ListEventArgs e)
        {
            int fromGroup, fromIndex, toGroup, toIndex;
            int[] param = e.param;

            fromGroup = param[0]; // FROM_GROUP
            fromIndex = param[1]; // FROM_INDEX
            toGroup = param[2]; // TO_GROUP
            toIndex = param[3]; // TO_INDEX
            SSOLogger.Start($"Event Type: {e.EventType} fromGroup: {fromGroup} toGroup: {toGroup} fromItem: {fromIndex} toItem : {toIndex}");

            switch (e.EventType)
            {
                case ListEventType.ITEM_FOCUSED:
                    {
                        CurrentFocusedIndex = toIndex;
                        ItemFocusAct?.Invoke(this);

                        if (toGroup >= 0 && toIndex >= 0)
                        {
                            ListV list = sender as ListV;
                            if (list != null)
                            {
                                CurrentFocusedItem = (list as ListBase).GetLoadedItemView(toGroup, toIndex);
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Places the menu centred horizontally over pos with its bottom edge at pos.Y, e.g. pos
        /// (100, 50) with height 11 gives left 100 - 31/2 = 85 (integer division) and top 39.
        /// </summary>
        public void SetPosition(UnitPosition pos)
        {
            SSOLogger.Start();
            int left = pos.X - normalSize.Width / 2;
            int Top = pos.Y - UnitSizeHeight;
            this.UnitPosition = new UnitPosition(left, Top);

            UpdateLayout();
        }
        /// <summary>
        /// Makes the menu focusable before showing it, reversing the second constructor's Focusable
        /// = false.
        /// </summary>
        public void ShowMenu()
        {
            SSOLogger.Start(this.GetType().Name + ".ShowMenu");
            this.Focusable = true;
            Show();
            isShown = true;
            SSOLogger.End($"{NumOfItem}");
        }

        /// <summary>
        /// No-op unless ShowMenu ran since the last HideMenu; Focusable is left true.
        /// </summary>
        public void HideMenu()
        {
            SSOLogger.Start("Hide My Account Menu");
            if (isShown)
            {
                Hide();
                isShown = false;
            }
        }
    }
}

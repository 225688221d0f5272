/*
 * Wraps a FLUX dropdown button whose popup list shows string choices and remembers the chosen
 * index. A Return key on the button, or a call to ActionByReturnKeyOrMouseClick, opens the list
 * focused on the current selection. Clicking an item closes the list, stores the index, updates
 * the label and calls DropItemSelect. Back in the list, or focus leaving it, closes the list, and
 * each focus change inside it feeds the ListOptionTTS callback. Update and PrepareSelectionItem
 * rebuild the item data from strings.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using System;
using Tizen.NUI.BaseComponents;
using CSAccount.Common_Util;

namespace CSAccount.Common_Util.Widget
{
    public class SSODropdown : ButtonDropDown, IWidget
    {
        /// <summary>
        /// Called with the focused list index and the text of the focused tile.
        /// </summary>
        public delegate void ListOptionTts(int index, string phonenumber);
        /// <summary>
        /// Index into datas; the SelectedListItemIndex setter keeps Text in step with it.
        /// </summary>
        private int selectedListItemIndex;
        /// <summary>
        /// Backing items passed to UpdateListOptionData; Update clears the list before refilling
        /// it.
        /// </summary>
        private List<ListOption.ItemData> datas = new List<ListOption.ItemData>();
        /// <summary>
        /// Set true when the list opens and false on each close path in this class.
        /// </summary>
        private bool isOptionShow;
        private readonly WidgetMouseSupport mouseSupport = new WidgetMouseSupport();

        public ListOptionTts ListOptionTTS
        {
            get;
            set;
        }


        public ActionHandler.FocusHandler FocusAction
        {
            get;
            set;
        }

        public ActionHandler.FocusHandler DropItemSelect
        {
            get;
            set;
        }

        public WidgetSize StartPoint
        {
            get;
            set;
        }
        public bool IsOptionShow
        {
            get { return isOptionShow; }
        }

        /// <summary>
        /// defaultIndex must lie within selectionItem, or the indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public SSODropdown(WidgetSize size, List<string> selectionItem, int defaultIndex = 0, string style = "C_ButtonDropdown_01")
            : base(style, null)
        {
            FocusGained += OnFocusGained;
            Focusable = true;
            this.UnitSize = new UnitSize(size.Width, size.Height);
            IndicatorDirection = IndicatorDirectionType.Up;
            ListOptionType = ListOptionTypes.Popup;
            ListOptionItemHeight = 11;
            ListOptionMaxWrapItemNum = 4;

            this.selectedListItemIndex = defaultIndex;
            this.ListOptionItemClickEvent += Dropdown_OnItemSelectedEvent;
            isOptionShow = false;

            mouseSupport.SetMouseEvent(this, this);
            if ((null != selectionItem) && (selectionItem.Count > 0))
            {
                Text = selectionItem[defaultIndex];
                PrepareSelectionItem(selectionItem, defaultIndex);
            }

            if (null != this.GetListOption())
            {
                // For dropdown msg, need to cancel event
                this.GetListOption().KeyEvent += (obj, ev) =>
                {
                    // Back on key-down closes the list and returns focus to the button; returning
                    // true consumes the key.
                    if (ev.Key.State == Key.StateType.Down)
                    {
                        SSOLogger.Info("OnKeyEvent, key name: " + ev.Key.KeyPressedName);
                        if (ev.Key.KeyPressedName == "XF86Back")
                        {
                            HideListOption();
                            isOptionShow = false;
                            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(this);
                            return true;
                        }
                    }
                    return false;
                };

                this.GetListOption().ListEvent += (obj, ev) =>
                {
                    if (ev.EventType == ListBase.ListEventType.FocusChanged)
                    {
                        // param[3] holds the focused index and data[1] holds the focused tile.
                        SSOLogger.Info("FocusIndex = " + ev.param[3].ToString() + ", selectedListItemIndex = " + this.selectedListItemIndex.ToString());
                        // A non-negative index means an item gained focus; -1 means focus left the
                        // list, which is then closed.
                        if (ev.param[3] > -1)
                        {
                            TextTileSingleLine textTile = ev.data[1] as TextTileSingleLine;
                            if (null != textTile)
                            {
                                ListOptionTTS?.Invoke(ev.param[3], textTile.MainText);
                            }
                        }
                        else
                        {
                            SSOLogger.Info("focus lost in list option, hide it");
                            HideListOption();
                            isOptionShow = false;
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Opens the list only when the button is enabled and focuses the item at the current
        /// selection; when the button is disabled it returns false and leaves the key unconsumed.
        /// </summary>
        public bool ActionByReturnKeyOrMouseClick()
        {
            if (false == Disabled)
            {
                this.ShowListOption();
                this.isOptionShow = true;
                this.ListOptionFocusedItemIndex = this.selectedListItemIndex;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns this so the call can be chained after construction.
        /// </summary>
        public SSODropdown SetFocusAction(ActionHandler.FocusHandler action)
        {
            FocusAction = action;
            return this;
        }

        public int SelectedListItemIndex
        {
            get { return this.selectedListItemIndex; }
            // Throws when value lies outside datas.
            set
            {
                this.selectedListItemIndex = value;
                Text = datas[this.selectedListItemIndex].MainText;
            }
        }
        /// <summary>
        /// Text shows selectionItem[defaultIndex], while selectedListItemIndex keeps its previous
        /// value.
        /// </summary>
        public void Update(List<string> selectionItem, int defaultIndex = 0)
        {
            if ((null != selectionItem) && (selectionItem.Count > 0))
            {
                Text = selectionItem[defaultIndex];
                // Items replace the existing data. An empty list here leaves the old items in place.
                this.datas.Clear();
                PrepareSelectionItem(selectionItem, defaultIndex);
            }
        }

        private void PrepareSelectionItem(List<string> selectionItem, int defaultIndex = 0)
        {
            if ((null != selectionItem) && (selectionItem.Count > 0))
            {
                SSOLogger.Info(string.Format("{0}", selectionItem.Count));
                foreach (string str in selectionItem)
                {
                    // With reversed OSD, markup is enabled on the list option through reflection,
                    // repeated for every item.
                    if (DeviceInfo.IsReverseOSD && (null != this.GetListOption()))
                    {
                        SSOUtil.ReflectFileldSet(this.GetListOption(), "TextMarkupEnabled", true);
                    }
                    ListOption.ItemData item = new ListOption.ItemData { MainText = str };
                    this.datas.Add(item);
                }
                this.UpdateListOptionData(datas);
            }
            else
            {
                Text = "";
                Disabled = true;
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// Brings the button above its siblings so it draws over overlapping widgets, then notifies
        /// FocusAction.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start("");
            RaiseToTop();
            FocusAction?.Invoke(this);
        }

        // Only mouse up on button will trigger this event
        private void Dropdown_OnItemSelectedEvent(object source, ListBase.ItemClickEventArgs e)
        {
            SSOLogger.Info("e.ItemIndex = " + e.ItemIndex.ToString());
            this.HideListOption();
            this.isOptionShow = false;
            // The index is stored and Text updated before DropItemSelect runs, so the callback
            // reads the new selection.
            this.SelectedListItemIndex = e.ItemIndex;
            this.DropItemSelect?.Invoke(this);
            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(this);
        }

        /// <summary>
        /// Return-type keys on key-down open the list, and the result tells the framework whether
        /// the key was consumed.
        /// </summary>
        protected override bool OnKeyEvent(object obj, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                if (ActionHandler.IsClickReturn(e.Key.KeyPressedName))
                {
                    return ActionByReturnKeyOrMouseClick();
                }
            }
            return false;
        }
    }
}

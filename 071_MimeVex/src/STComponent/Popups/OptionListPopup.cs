/*
 * Base for option lists shown beside a card. Subclasses supply the items through
 * CreateOptionListItem and handle clicks, while this class builds the ListOption on its own layer,
 * places it next to the card and tears it down. The constructor records the view to refocus and
 * creates the layer. Activate must then be called to build the list, add the layer to the window,
 * position it and focus the first item. Deactivate disposes the list and layer, restores focus and
 * unhooks the global focus listener. It runs on Back, on Return once isOptionItemClicked is set,
 * or when focus leaves the list items.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using System.Linq;
using MimeVex.STComponent.CustomCard;
using MimeVex.Style;
using MimeVex.Utility;
using RendaVan.STViewModel;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using MimeVex.ExtraService;

namespace MimeVex.STComponent.Popups
{
    public abstract class OptionListPopup
    {
        private Component subMenuLayer;
        private ListOption optionList;
        protected View previousFocusedView = null;
        protected List<OptionListItem> optionListItems;
        protected bool isOptionItemClicked = false;
        protected OptionListViewType viewType = OptionListViewType.Standard;
        protected SmartThingsViewModel vm;
        /// <summary>
        /// Index read aloud by TTS. OnKeyEvent tracks it from Up/Down presses rather than reading
        /// it back from the list.
        /// </summary>
        private int currentFocusIndex;
        /// <summary>
        /// Window width and height in units, read once in the constructor and compared against in
        /// IsRightEnd and IsBottom.
        /// </summary>
        private int rightEndUnitPosition;
        private int bottomUnitPosition;

        protected class OptionListItem
        {
            public string Text { get; set; }
            public string ResourceUrl { get; set; }

            public OptionListItem() { }
        }

        /// <summary>
        /// Must set optionListItems to a non-null list. CreateOptionList calls it after adding the
        /// list to the layer and then maps every item into ListOption data.
        /// </summary>
        protected abstract void CreateOptionListItem();
        protected abstract void OnListOptionItemClickEventAsync(object sender, ListBase.ItemClickEventArgs e);

        public OptionListPopup(View currentFocusedView)
        {
            Logger.Start();
            this.SetReturnFocusView(currentFocusedView);
            this.CreateOptionListComponent();

            rightEndUnitPosition = TVWindow.GetWindowUnitSize(Window.Instance).Width;
            bottomUnitPosition = TVWindow.GetWindowUnitSize(Window.Instance).Height;

            vm = SmartThingsViewModel.GetInstance(false);
        }

        private void SetReturnFocusView(View currentFocusedView)
        {
            previousFocusedView = currentFocusedView;
        }

        private void CreateOptionListComponent()
        {
            Logger.Start();

            subMenuLayer = new Component { Name = "SubMenuLayer" };
        }

        public void Activate(ComponentBase card)
        {
            Logger.Start();

            // The list is built before positioning because SelectUnitPosition reads optionList's
            // unit size. Focus is set last, once the layer is shown.
            this.CreateOptionList();
            Window.Instance.Add(subMenuLayer);
            subMenuLayer.RaiseToTop();
            subMenuLayer.Show();
            SelectUnitPosition(card);
            this.SetFocus();
        }

        /// <summary>
        /// Chooses one of four placements, with a matching background image, from whether the list
        /// would cross the window's right edge or bottom. For example, with a window width of 192,
        /// a card at x=150 with width 30 and a list width of 40, 150+30+40=220 is at least 192. The
        /// list therefore goes to the card's left, at x=110.
        /// </summary>
        private void SelectUnitPosition(ComponentBase selectedCard)
        {
            var card = selectedCard;
            var pos = GetRelativePosition(card);
            var x = DisplayMetrics.Instance.PixelToUnit(pos.X);
            var y = DisplayMetrics.Instance.PixelToUnit(pos.Y);

            string resourcesUrl = "st_listoption_defaultbg.9.png";
            UnitPosition position = new UnitPosition(x, y);

            Logger.Info($"viewType {viewType}");

            // A Standard camera card in portrait skips the edge logic, so the list stays at the
            // card's own top-left with the default background.
            if (!(Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Portrait && viewType == OptionListViewType.Standard && selectedCard is STCameraCard))
            {
                if (IsRightEnd(x, card.UnitSizeWidth))
                {
                    if (IsBottom(y))
                    {
                        resourcesUrl = "st_listoption_defaultbg_rb.9.png";
                        // Aligns the list's bottom edge with the card's. With card y=100 and
                        // height 20 and a list height of 60, the list starts at y=60 and ends at
                        // 120, the same as the card.
                        position =
                            new UnitPosition(
                                x - optionList.UnitSizeWidth,
                                y - (optionList.UnitSizeHeight - card.UnitSizeHeight));
                        // In MenuTile view each placement is nudged 5 units further from the card
                        // horizontally. It moves 8 units down for bottom placements and 8 up for
                        // top placements.
                        if (viewType == OptionListViewType.MenuTile)
                        {
                            position.X = position.X - 5;
                            position.Y = position.Y + 8;
                        }
                    }
                    else
                    {
                        resourcesUrl = "st_listoption_defaultbg_rt.9.png";
                        // Top placements start the list OptionList.Margin1 above the card's top
                        // edge.
                        position =
                            new UnitPosition(
                                x - optionList.UnitSizeWidth,
                                y - OptionList.Margin1);
                        if (viewType == OptionListViewType.MenuTile)
                        {
                            position.X = position.X - 5;
                            position.Y = position.Y - 8;
                        }
                    }
                }
                else
                {
                    if (IsBottom(y))
                    {
                        resourcesUrl = "st_listoption_defaultbg_lb.9.png";
                        // Left-side placements start the list one Margin1 to the right of the
                        // card's right edge.
                        position =
                            new UnitPosition(
                                x + card.UnitSizeWidth + OptionList.Margin1,
                                y - (optionList.UnitSizeHeight - card.UnitSizeHeight));
                        if (viewType == OptionListViewType.MenuTile)
                        {
                            position.X = position.X + 5;
                            position.Y = position.Y + 8;
                        }
                    }
                    else
                    {
                        resourcesUrl = "st_listoption_defaultbg.9.png";
                        position =
                            new UnitPosition(
                                x + card.UnitSizeWidth + OptionList.Margin1,
                                y - OptionList.Margin1);
                        if (viewType == OptionListViewType.MenuTile)
                        {
                            position.X = position.X + 5;
                            position.Y = position.Y - 8;
                        }
                    }
                }
            }

            optionList.BackgroundImageURL = GlobalImageResourceManager.GetImageResourcePath(resourcesUrl);
            optionList.UnitPosition = position;
        }

        private bool IsRightEnd(int cardUnitPositionX, int cardUnitSizeWidth)
        {
            // Counts the card's width plus the list's width. Reaching the window width exactly
            // also counts as the right end.
            if (cardUnitPositionX + cardUnitSizeWidth + optionList.UnitSizeWidth >= rightEndUnitPosition)
            {
                return true;
            }

            return false;
        }

        private bool IsBottom(int cardUnitPositionY)
        {
            // Adds the list height to the card's top y, not to its bottom.
            if (cardUnitPositionY + optionList.UnitSizeHeight >= bottomUnitPosition)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Adds up the card's Position2D and the Position2D of every FluxView ancestor. Ancestors
        /// of other types add nothing. The result is in pixels, and the caller converts it to
        /// units.
        /// </summary>
        private Position2D GetRelativePosition(ComponentBase card)
        {
            Position2D pos = new Position2D();
            pos += card.Position2D;
            Container parent = card;
            while (parent != null)
            {
                parent = parent.GetParent();
                if (parent is FluxView)
                {
                    pos += ((FluxView)parent).Position2D;
                }
            }

            return pos;
        }

        /// <summary>
        /// Handlers are detached before Unparent and Dispose. Each field is nulled, so a repeated
        /// call skips disposal and only refocuses and unsubscribes.
        /// </summary>
        public virtual void Deactivate()
        {
            Logger.Start();

            if (optionList != null)
            {
                optionList.KeyEvent -= this.OnKeyEvent;

                optionList.ItemClickEvent -= this.OnListOptionItemClickEventAsync;
                optionList.Unparent();
                optionList.Dispose();
                optionList = null;
            }

            subMenuLayer?.Hide();

            if (subMenuLayer != null)
            {
                subMenuLayer.Unparent();
                subMenuLayer.Dispose();
                subMenuLayer = null;
            }

            if (previousFocusedView != null)
            {
                FocusManager.Instance.SetCurrentFocusView(previousFocusedView);
            }
            FocusManager.Instance.FocusChanged -= AppFocusChanged;
        }

        private void CreateOptionList()
        {
            optionList = new ListOption("P_ListOption_01")
            {
                Name = "Option List",
                UnitSize = OptionList.OptionListSize,
                ItemHeight = OptionList.OptionListItemHeight,
                MaxWrapItemNum = 4,
                ItemDividerEnabled = true,
            };

            // Each Activate adds one FocusChanged subscription and each Deactivate removes one, so
            // the two calls need to stay paired.
            FocusManager.Instance.FocusChanged += this.AppFocusChanged;
            optionList.KeyEvent += this.OnKeyEvent;

            subMenuLayer.Add(optionList);
            CreateOptionListItem();

            // Each item's ResourceUrl is resolved to an image path, and all items share one
            // overlay colour preset.
            var dataList = optionListItems.Select(item => new ListOption.ItemData()
            {
                MainImageURL = GlobalImageResourceManager.GetImageResourcePath(item.ResourceUrl),
                ThemeOverlayColorPreset = "CP_Info1100",
                MainText = item.Text
            }).ToList();
            optionList.AddData(dataList);
            optionList.UpdateLayout();

            optionList.ItemClickEvent += this.OnListOptionItemClickEventAsync;

            subMenuLayer.UpdateLayout();
        }

        private void AppFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            if (e.Current == null)
            {
                return;
            }
            else
            {
                Logger.Info($"Current [{e.Current?.Name} - {e.Current?.GetType()}] - Previous [{e.Previous?.Name} - {e.Previous?.GetType()}]");
            }

            // Focus counts as inside the list only while the focused view is a TextTileSingleLine
            // whose name starts with "Item0-". Any other view closes the popup, and a null Current
            // is ignored.
            if (!e.Current.Name.StartsWith("Item0-") || !e.Current.GetType().Equals(typeof(TextTileSingleLine)))
            {
                Logger.Info("Focus out from optionlist!!!");
                this.Deactivate();
            }
        }

        private void SetFocus()
        {
            // Focus always starts on the first item, and TTS reads it right away.
            optionList.SetFocusTo(0);
            
            currentFocusIndex = 0;
            TtsServicePlay();
        }

        private void TtsServicePlay()
        {
            // Guards the empty list. There, Down computes Math.Min(1, -1) and sets the index to
            // -1.
            if (currentFocusIndex >= 0 && currentFocusIndex < optionListItems.Count())
            {
                TtsService.Instance.Play(optionListItems[currentFocusIndex].Text ?? "");
            }
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();

            // On key down Up and Down move the index with the list's focus, one step per press and
            // no further than the list's ends, and TTS reads the focused item on release.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("KEY PRESSED - " + e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        Logger.Info("Deactive! Close this popup");

                        this.Deactivate();
                        return true;
                    case "Down":
                        // With 3 items and the index at 2, Down leaves it at 2.
                        currentFocusIndex = Math.Min(currentFocusIndex + 1, optionListItems.Count - 1);
                        break;
                    case "Up":
                        currentFocusIndex = Math.Max(currentFocusIndex - 1, 0);
                        break;
                }


            }
            else if (e.Key.State == Key.StateType.Up)
            {
                
                Logger.Info("KEY PRESSED - " + e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    // Return closes the popup only after the subclass's click handling has set
                    // isOptionItemClicked. Otherwise it is passed on.
                    case "Return":
                        if (isOptionItemClicked)
                        {
                            Logger.Info("Deactive! Close this popup");
                            this.Deactivate();
                            return true;
                        }
                        break;
                    case "Down":
                        this.TtsServicePlay();
                        break;
                    case "Up":
                        this.TtsServicePlay();
                        break;
                }
            }

            // Returning false leaves the key unconsumed, so the list still moves its own focus on
            // Up and Down in step with currentFocusIndex.
            return false;
        }
    }
}

/*
 * Builds and maintains a horizontal list layer inside a multi-layer page: CreateLayerView stacks a
 * full-width list background holding the ListH and a hidden description area in layerBg, then
 * attaches layerBg to parentLayout. SetLayerProperty reapplies style values, writing only those
 * that differ, and rebuilds the list when the fixed-focus style flips. Focus callbacks drive
 * sizing: gaining focus restores full height, and losing focus in portrait shrinks the list and
 * hides the description. Each focus move restarts a 400 ms one-shot timer that shows the
 * description for the newly focused tile, and OnRelayout raises changingAngle so rotation keeps
 * the description shown.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.BindingBridge;
using Tizen.TV.FLUX.Constant;
using Tizen.TV.FLUX.Layout;
using Tizen.TV.FLUX.Model;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;

using LT = Tizen.TV.FLUX.Component.LayoutTypes;

using UIM = Tizen.TV.FLUX.UIModel;
using static Tizen.TV.FLUX.Component.ScrollView.ScrollItemLayout;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class CommonListLayerView : ListBaseLayerView
    {
        /// <summary>
        /// Key under which LayerTypeManager registers this layer; GetLayerType returns the same
        /// value.
        /// </summary>
        public static readonly string TYPE = "list";
        /// <summary>
        /// May be null, in which case ShowDescription does nothing and no description is ever
        /// shown.
        /// </summary>
        protected Description listDescription;
        protected Layout layerListBackground = null;
        protected Layout descriptionLayout = null;

        public CommonListLayerView(MultiLayerViewModel vm, Description description = null) : base(vm)
        {
            listDescription = description;
        }

        /// <summary>
        /// Factory whose signature matches LayerTypeManager's delegate, so it can be stored in its
        /// registry.
        /// </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.Debug("Alloc");

            return new CommonListLayerView(vm, description);
        }

        protected override void CreateLayerView()
        {
            using (new CheckTime("CreateLayerView"))
            {
                // layerBg is used right below, so it must be ready once these two calls return.
                base.CreateLayerView();
                CreateLayerBG();

                // Starts at full LayerHeight; UpdateRotationSize later changes this height
                // together with baseList's so the two stay equal.
                layerListBackground = new Layout(LayoutTypes.Vertical)
                {
                    Name = "LayerListBackground",
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    },
                    UnitSizeHeight = StyleData.LayerHeight
                };
                // Zero padding and gap so the list fills the background exactly.
                layerListBackground.LayoutParam.Padding.Left = 0;
                layerListBackground.LayoutParam.Padding.Right = 0;
                layerListBackground.LayoutParam.Padding.Top = 0;
                layerListBackground.LayoutParam.Padding.Bottom = 0;
                layerListBackground.LayoutParam.ItemGap = 0;
                layerBg.Add(layerListBackground);

                // Must run after layerListBackground exists: on first call it creates baseList and
                // adds it into that layout.
                CheckListStatus();

                // For example, DescriptionType "full" gives 23 units in landscape and 20 in
                // portrait; any unknown type gives 0.
                descriptionLayout = new Layout(LayoutTypes.Vertical)
                {
                     UnitSizeHeight = GetDescriptionSize(),
                    Name = "DescriptionArea",
                };
                descriptionLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                descriptionLayout.LayoutParam.Padding.Top = 0;
                descriptionLayout.LayoutParam.Padding.Bottom = 0;
                descriptionLayout.LayoutParam.Padding.Left = StyleData.ListLeftPadding;
                layerBg.Add(descriptionLayout);
                // Stays hidden until the focus timer fires ShowDescription.
                descriptionLayout.Hide();
                parentLayout.Add(layerBg);
                // Interval is in milliseconds; ListFocusChange restarts it on every move, so the
                // description only updates once focus rests for 400 ms.
                updateTimer = new Timer(400);
                updateTimer.Tick += DescriptionUpdateTimerTick;
                //-- visibility tracker
                if (listVisibilityTracker == null)
                {
                    // The tracker is bound to the current baseList; CheckListStatus rebuilds it
                    // whenever the list is recreated.
                    listVisibilityTracker = new FluxListVisibilityTracker(baseList);
                    listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
                }

                layerBg.UpdateLayout();
            }
        }
        private Timer updateTimer = null;
        /// <summary>
        /// True while the description root is attached to descriptionLayout and shown.
        /// </summary>
        private bool descriptionVisible = false;
        /// <summary>
        /// True only for the duration of OnRelayout, letting focus handlers tell a rotation from a
        /// real focus change.
        /// </summary>
        private bool changingAngle = false;
        /// <summary>
        /// Returning false stops the timer after this single tick.
        /// </summary>
        private bool DescriptionUpdateTimerTick(object source, Timer.TickEventArgs e)
        {
            ShowDescription();
            return false;
        }

        /// <summary>
        /// On first show it moves the description root into descriptionLayout, switches the
        /// background chip to CC_BG220 and asks the parent to relayout; every call then refreshes
        /// content for the last focused tile. The width passed is CONTENT_WIDTH minus the list's
        /// left padding, matching descriptionLayout's left indent.
        /// </summary>
        private void ShowDescription(bool withAni = true)
        {
            if (listDescription != null && StyleData.DescriptionType != "off")
            {
                if (!descriptionVisible)
                {
                    listDescription.HideDescription(false);
                    // Detaches the root from any current parent before adding it here.
                    listDescription.GetRootLayout().Unparent();
                    descriptionLayout.Add(listDescription.GetRootLayout());
                    descriptionLayout.Show();
                    layerBg.ThemeBackgroundColorChip = "CC_BG220";
                    descriptionVisible = true;
                    ParentUpdateLayout?.Invoke(true);
                }

                // Any missing link in the chain yields a null detail, which is still passed on to
                // UpdateDescription.
                ContentDetail detail = this.GetTileViewModel(lastFocusGroupIndex, lastFocusItemIndex)?.Tile?.CurrentElement?.ContentDetail?.ToObject<ContentDetail>();

                listDescription.UpdateDescription(detail, StyleData.DescriptionType, (VPGUIConfig.CONTENT_WIDTH - StyleData.ListLeftPadding), withAni);
                descriptionLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Height in layout units for the description area, chosen by description type and
        /// orientation.
        /// </summary>
        private int GetDescriptionSize()
        {
            switch (StyleData.DescriptionType)
            {
                case "full":
                    return CurrentState.PortraitMode ? 20 : 23;
                case "onlytitle":
                    return CurrentState.PortraitMode ? 11 : 13;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Flag is raised around the base relayout and afterwards a visible description is redrawn
        /// without animation at the new size.
        /// </summary>
        internal override void OnRelayout()
        {
            changingAngle = true;
            base.OnRelayout();
            if (descriptionVisible)
                ShowDescription(false);
            changingAngle = false;
        }

        public override void PaddingChanged()
        {
            base.PaddingChanged();
            UpdateListPadding(Focused);
        }

        private void UpdateListPadding(bool focused, bool skipUpdateLayout = false)
        {
            ushort topPadding = GetTopPadding(focused);
            // Padding is rebuilt only when its top or start differs; a null Padding makes the
            // first operand true, so the second is never evaluated.
            if (!(baseList.Padding != null && baseList.Padding.Top == topPadding) || !(baseList.Padding.Start == StyleData.ListLeftPadding))
            {
                baseList.Padding = new Extents((ushort)StyleData.ListLeftPadding, (ushort)StyleData.ListLeftPadding,
                    topPadding, 0);
                // Callers that run their own layout pass afterwards set skipUpdateLayout.
                if (!skipUpdateLayout)
                    baseList.UpdateLayout();
            }
        }

        /// <summary>
        /// Example: ListTopPadding 10 and PortraitReduceTopGap 4 give 6 when unfocused in portrait;
        /// a negative result is clamped to 0 so the ushort cast never sees it.
        /// </summary>
        private ushort GetTopPadding(bool focused)
        {
            if (CheckPaddingChangedLayer() == true)
            {
                return 3;
            }
            else if (CurrentState.PortraitMode && focused == false)
            {
                int padding = StyleData.ListTopPadding - StyleData.PortraitReduceTopGap;
                return (ushort)((padding > 0) ? padding : 0);
            }
            else
                return (ushort)StyleData.ListTopPadding;
        }

        /// <summary>
        /// True only with exactly three layers, VerticalScrollEx scrolling, the selected page tile
        /// id "d/media.category" and landscape; GetTopPadding then uses a fixed 3.
        /// </summary>
        private bool CheckPaddingChangedLayer()
        {
            return layerCount == 3 && CurrentState.CurrentScrollType == ScrollTypes.VerticalScrollEx && CurrentStateManager.SelectedPageTile?.ID?.Equals("d/media.category") == true && !CurrentState.PortraitMode;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Timer and layouts are erased after the base teardown.
            EraseUtil.DisposeAndEraseTimer(ref updateTimer);
            EraseUtil.DisposeAndEraseLayout(ref descriptionLayout);
            EraseUtil.DisposeAndEraseLayout(ref layerListBackground);
        }

        public override void SetLayerProperty(Tile parentTile)
        {
            FSLogger.Debug(tag + ".SetBackground data=" + TileUtils.Describe(vm.GetDataList()));
            // A null tile skips both the base call and the style update.
            if (parentTile == null)
                return;
            base.SetLayerProperty(parentTile);
            UpdateProperty(parentTile);
            FSLogger.Debug(tag + ".SetBackground done");
        }

        /// <summary>
        /// CheckListStatus runs first because it may replace baseList; each style value is then
        /// written only when it differs from the list's current one.
        /// </summary>
        private void UpdateProperty(Tile parentTile)
        {
            CheckListStatus();
            if (baseList.GroupGap != StyleData.GroupGap)
                baseList.GroupGap = StyleData.GroupGap;
            if (baseList.ColumnGap != StyleData.ItemGap)
            {
                baseList.ColumnGap = StyleData.ItemGap;
                // ItemGap when groups have no gap, otherwise 1; recomputed together with
                // ColumnGap.
                baseList.GroupLayoutGap = StyleData.GroupGap == 0 ? StyleData.ItemGap : 1;
            }

            if (baseList.TitleGap != StyleData.TitleGap)
                baseList.TitleGap = StyleData.TitleGap;
            if (baseList.SubtitleMotionType != StyleData.SubtitleMotion)
                baseList.SubtitleMotionType = StyleData.SubtitleMotion;
            if (baseList.RemindEnabled != StyleData.RemindEnabled)
                baseList.RemindEnabled = StyleData.RemindEnabled;
            if (descriptionLayout.UnitSizeHeight != GetDescriptionSize())
                descriptionLayout.UnitSizeHeight = GetDescriptionSize();
            // Layout is skipped inside UpdateRotationSize; the layerBg pass below covers it.
            UpdateRotationSize(Focused);
            layerBg.UpdateLayout();
        }

        /// <summary>
        /// Returns true only when the height actually changed, so callers can decide whether the
        /// layer and parent need relayout.
        /// </summary>
        private bool UpdateRotationSize(bool focused)
        {
            UpdateListPadding(focused, true);
            int listlayerSize = GetLayerHeight(focused);

            if (baseList.UnitSizeHeight != listlayerSize)
            {
                FSLogger.Debug(string.Format("UpdateRotationSize = {0}",focused));
                layerListBackground.UnitSizeHeight = listlayerSize;
                baseList.UnitSizeHeight = listlayerSize;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Example: LayerHeight 100 with portrait reductions 5 and 7 gives 88 when unfocused in
        /// portrait; never below 0.
        /// </summary>
        private int GetLayerHeight(bool focused)
        {
            if (CurrentState.PortraitMode && focused == false)
            {
                int layerHeight = StyleData.LayerHeight - (StyleData.PortraitReduceTopGap + StyleData.PortraitReduceBottomGap);
                return (layerHeight > 0) ? layerHeight : 0;
            }
            else
                return StyleData.LayerHeight;
        }

        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            base.ResetViews(needDefaultFocus, defaultFocus);
        }

        /// <summary>
        /// FixedFocus value the current list was built with, selecting style "P_ListH_02" or
        /// "P_ListH_01".
        /// </summary>
        private bool fixedFocus = false;

        /// <summary>
        /// First call only creates the list. Later, a changed FixedFocus tears down the tracker and
        /// event handlers, disposes the list and creates a new one with a fresh tracker. The
        /// tracker goes first because it is bound to the old list.
        /// </summary>
        private void CheckListStatus()
        {
            if (baseList == null)
            {
                CreateList();
                return;
            }
            //-- if focus changed
            if (StyleData.FixedFocus != fixedFocus)
            {
                // Logged at error level even though it is a normal switch.
                FSLogger.Error(string.Format("baseList FocusType : {0} => {1}", fixedFocus, StyleData.FixedFocus));
                if (listVisibilityTracker != null)
                {
                    listVisibilityTracker.SetListVisibilityWithoutTimer(false);
                    listVisibilityTracker.ItemVisibilityChanged -= TileVisibilityChanged;
                    listVisibilityTracker.Dispose();
                    listVisibilityTracker = null;
                }

                baseList.ItemClickEvent -= OnItemClickEvent;
                baseList.ListEvent -= OnListEvent;
                baseList.KeyEvent -= OnKeyEvent;

                EraseUtil.DisposeAndErase(ref baseList);
                CreateList();

                //-- visibility tracker
                if (listVisibilityTracker == null)
                {
                    listVisibilityTracker = new FluxListVisibilityTracker(baseList);
                    listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
                }
            }
        }

        internal override string GetLayerType()
        {
            return CommonListLayerView.TYPE;
        }

        internal override void ListFocusGained()
        {
            // Cancels a pending description show.
            updateTimer.Stop();

            if (UpdateRotationSize(true))
            {
                layerBg.UpdateLayout();
                // Rotation passes false so the parent is not asked for a full update.
                ParentUpdateLayout?.Invoke(!changingAngle);
            }
            base.ListFocusGained();
        }

        /// <summary>
        /// byHide suppresses the parent relayout calls.
        /// </summary>
        internal override void ListFocusLost(bool byHide = false)
        {
            updateTimer.Stop();
            var needUpdate = UpdateRotationSize(false);
            if (needUpdate)
            {
                layerBg.UpdateLayout();
            }

            // During rotation the description is left shown.
            if (descriptionVisible == true && !changingAngle)
            {
                listDescription.HideDescription(true);
                descriptionLayout?.Hide();
                // Restores the chip that ShowDescription replaced with CC_BG220.
                layerBg.ThemeBackgroundColorChip = "CC_BG200";
                if (!byHide)
                    ParentUpdateLayout?.Invoke(true);
                descriptionVisible = false;
            }
            else
            {
                if (!byHide && needUpdate)
                    ParentUpdateLayout?.Invoke(!changingAngle);
            }
            base.ListFocusLost(byHide);

        }

        internal override void ListFocusChange(int groupIndex, int itemIndex)
        {
            updateTimer.Stop();
            // Hides the current description without animation; the restarted timer shows it again
            // for the new tile.
            if (listDescription != null)
                listDescription.HideDescription(false);
            updateTimer.Start();
            var tileViewModel = this.bridge.GetDataItem(groupIndex, itemIndex);
            if (tileViewModel != null)
            {
                // Effects are disabled when the tile's plugin sets NoListEffect or NoScale; a
                // plugin object that is not a ViewPluginBase leaves them enabled.
                if (((tileViewModel.ViewPlugObj as ViewPluginBase)?.NoListEffect ?? false) || (tileViewModel.ViewPlugObj as ViewPluginBase)?.NoScale == true)
                {
                    ListEffectEnable(false);
                }
                else
                {
                    ListEffectEnable(true);
                }
            }
            base.ListFocusChange(groupIndex, itemIndex);
        }

        /// <summary>
        /// Enabling restores the style's RemindEnabled; disabling forces false.
        /// </summary>
        private void ListEffectEnable(bool enable)
        {
            this.baseList.RemindEnabled = (enable == true) ? StyleData.RemindEnabled : false;
        }

        private void CreateList()
        {
            // The style name depends on FixedFocus, which is why a change to it requires
            // rebuilding the list.
            baseList = new ListH(false, StyleData.FixedFocus == true ? "P_ListH_02" : "P_ListH_01")
            {
                Name = "baseList",
                UnitSizeHeight = StyleData.LayerHeight,
                GroupGap = StyleData.GroupGap,
                GroupLayoutGap = (StyleData.GroupGap == 0) ? StyleData.ItemGap : 1,
                ColumnGap = StyleData.ItemGap,
                StateSelectEnabled = false,
                AutoFocusEnabled = false,
                BounceBackEnabled = false,
                RemindEnabled = StyleData.RemindEnabled,
                TitleGap = StyleData.TitleGap,
                SubtitleMotionType = StyleData.SubtitleMotion,
                IsItemForFastScroll = true,
            };
            // Fixed clipping that extends 37 units above and below the list.
            baseList.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(0, 0, 37, 37),
            };
            // Layout is skipped since the list is not yet added to its parent.
            UpdateListPadding(Focused, true);

            baseList.SetBridge(this.bridge);
            baseList.LayoutParam.ExpandWidthToUIArea = true;
            baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            baseList.ItemClickEvent += OnItemClickEvent;
            baseList.ListEvent += OnListEvent;
            baseList.KeyEvent += OnKeyEvent;

            // Reset to full height for the new list; UpdateRotationSize adjusts it later.
            layerListBackground.UnitSizeHeight = StyleData.LayerHeight;
            layerListBackground.Add(baseList);
            fixedFocus = StyleData.FixedFocus;
            // Focus indices restart at the first item of the new list; ShowDescription reads them.
            lastFocusGroupIndex = 0;
            lastFocusItemIndex = 0;
        }
    }
}

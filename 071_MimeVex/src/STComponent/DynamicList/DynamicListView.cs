/*
 * Core state and wiring of the list view. The constructor takes the scroll view and group layout
 * from the preset by element name, hooks scroll events and applies the list padding. Collection
 * changes on DataContext are translated into group insertions, removals or a full rebuild, each
 * followed by relayout and a new load range. UpdateLoadRange widens the visible window by
 * BufferSize and hands each group its own slice in group-relative units, so only cards near the
 * screen are loaded.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.Internal;

namespace MimeVex.STComponent.DynamicList
{
    public partial class DynamicListView : Component
    {
        /// <summary>
        /// Top padding of 4 is given to ListLayout in the constructor. ListPadding exposes this
        /// same instance.
        /// </summary>
        private Padding listLayoutPadding = new Padding()
        {
            Top = 4
        };
        /// <summary>
        /// Maps a card ID to the ID of the table holding it. GetPositionOf and GetCardIndex resolve
        /// cards through it.
        /// </summary>
        private Dictionary<uint, uint> cardAttachedTable = new Dictionary<uint, uint>();
        private List<GroupLayout> groupLayouts = new List<GroupLayout>();
        private IDynamicListNearestCardAlgorithm findNearestCardAlgorithm = new DefaultNearestCardAlgorithm();
        private DynamicComponentFactory dataTemplate = new DynamicComponentFactory();
        private IList<IDynamicGroupViewModel> dataContext = new List<IDynamicGroupViewModel>();
        private Layout ListLayout;
        private ScrollView scrollView;
        private bool disposedValue = false;
        /// <summary>
        /// Registers the same preset type under two names so either name builds this view.
        /// </summary>
        static DynamicListView()
        {
            PresetManager.RegisterPreset("C_Garvotix_DynamicList", typeof(DynamicListViewPreset));
            // The name the tab lists (Favorites, Devices, Automations, Life) build it under.
            PresetManager.RegisterPreset("C_Smartthings_DynamicList", typeof(DynamicListViewPreset));
        }
        public DynamicListView(string preset = "C_Garvotix_DynamicList"):base(preset)
        {
            // Elements are found by name in the preset. If one is missing, its field stays null
            // and scroll events are not hooked.
            var maybeScrollView = GetElement("ScrollView") as ScrollView;
            if (maybeScrollView != null)
            {
                scrollView = maybeScrollView;
                scrollView.ScrollEvent += OnScrollEvent;
            }
            var maybeListLayout = GetElement("GroupListLayout") as Layout;
            if (maybeListLayout != null)
            {
                ListLayout = maybeListLayout;
                maybeListLayout.LayoutParam.Padding = listLayoutPadding;
            }
        }

        /// <summary>
        /// Explicit disposal unhooks the scroll and collection handlers and tears down every group
        /// in the same order as RebuildGroupLayouts.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (false == disposedValue && DisposeTypes.Explicit == type)
            {
                //release managed object
                if (null != scrollView)
                {
                    scrollView.ScrollEvent -= OnScrollEvent;
                }
                var observable = dataContext as INotifyCollectionChanged;
                if (null != observable)
                {
                    observable.CollectionChanged -= DataContextCollectionChanged;
                }
                groupLayouts.ForEach(groupLayout =>
                {
                    PreDestroyGroupLayout(groupLayout);
                    ListLayout.Remove(groupLayout);
                    DestroyGroupLayout(groupLayout);
                });
                groupLayouts.Clear();
            }
            base.Dispose(type);
        }
        /// <summary>
        /// Sums the card's position with those of its FluxView ancestors up to ListLayout,
        /// including ListLayout's own offset when it is a FluxView. For example, card Y 50 + table
        /// Y 80 + group Y 400 + list Y -300 gives 230 from the viewport top.
        /// </summary>
        private ItemGridPosition GetRelativePosition(ComponentBase card)
        {
            ItemGridPosition ret = default(ItemGridPosition);

            ret += card.Position2D;
            Container parent;
            for (Container i = card; null != i && ListLayout != i; i = parent)
            {
                parent = i.GetParent();
                var maybeFlux = parent as FluxView;
                if(null == maybeFlux)
                {
                    continue;
                }
                ret += maybeFlux.Position2D;
            }
            return ret;
        }
        private void DataContextCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Logger.Info($"Collection Changed: [{e.Action}] [{e.NewStartingIndex}...{(e.NewStartingIndex + e.NewItems?.Count).GetValueOrDefault()}] ->" +
                $"[{e.OldStartingIndex}...{(e.OldStartingIndex + e.OldItems?.Count).GetValueOrDefault()}]");
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A missing item list counts as zero, making the call a no-op.
                    AddGroups(e.NewStartingIndex, e.NewItems?.Count ?? 0);
                    UpdateLoadRange();
                    UpdateLayout();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Layout runs before the load range so surviving groups report their shifted
                    // positions, and again after cards are loaded.
                    RemoveGroups(e.OldStartingIndex, e.OldItems?.Count ?? 0);
                    UpdateLayout();
                    UpdateLoadRange();
                    UpdateLayout();
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // Replace and Move are handled as removing the old span and inserting at the
                    // new index.
                    RemoveGroups(e.OldStartingIndex, e.OldItems?.Count ?? 0);
                    AddGroups(e.NewStartingIndex, e.NewItems?.Count ?? 0);
                    UpdateLayout();
                    UpdateLoadRange();
                    UpdateLayout();
                    break;
                case NotifyCollectionChangedAction.Reset:
                    RebuildGroupLayouts();
                    break;
            }
        }
        /// <summary>
        /// No bounds check. Callers validate groupIndex first.
        /// </summary>
        private DynamicTableView GetTableAt(int groupIndex)
        {
            return groupLayouts[groupIndex].Table;
        }
        private void UpdateLoadRange()
        {
            // The list layout moves up as the view scrolls, so its negated Y is the scroll offset.
            var visibleBegin = -ListLayout.Position2D.Y;
            var visibleEnd = -ListLayout.Position2D.Y + Size2D.Height;
            UpdateLoadRange(visibleBegin, visibleEnd);
        }
        /// <summary>
        /// Example, assuming 78 units convert to 117 px: visible 300 to 1300 with a 5000 px list
        /// gives a buffer of 183 to 1417. A group at 1000 that is 600 px high gets 0 to 417. A
        /// group at 0 that is 100 px high gets 183 to 100, beyond its height, so it unloads. A
        /// group at 2000 gets 0 to -583, below zero, so it also unloads.
        /// </summary>
        private void UpdateLoadRange(int visibleBegin, int visibleEnd)
        {
            if (null == ListLayout)
            {
                return;
            }
            Logger.Debug($"Visible Range: Range[{visibleBegin} ~ {visibleEnd}]");
            var bufferPixel = DisplayMetrics.Instance.UnitToPixel(BufferSize);
            // Clamped at 0 so the buffer never starts above the list.
            var bufferBegin = Math.Max(visibleBegin - bufferPixel, 0);
            // The visible end is capped at the larger of view and list height before the buffer is
            // added.
            var bufferEnd = Math.Min(visibleEnd, Math.Max(Size2D.Height, ListLayout.Size2D.Height)) + bufferPixel;
            Logger.Info($"Buffer Range: Range[{bufferBegin} ~ {bufferEnd}] : Groups[{groupLayouts.Count}/{DataContext.Count}] ListLayout[{ListLayout.Size2D.Height}]");
            var groupEnd = 0;
            for (int i = 0; i < groupLayouts.Count; ++i)
            {
                GroupLayout group = groupLayouts[i];
                // Taking the larger of the previous group's end and this group's Y keeps ranges
                // from overlapping while freshly inserted groups still report stale positions.
                var groupBegin = Math.Max(groupEnd, group.Position2D.Y);
                var groupHeight = DisplayMetrics.Instance.UnitToPixel(group.CalculatedHeight);
                groupEnd = groupBegin + groupHeight;
                var loadBegin = Math.Max(bufferBegin, groupBegin) - groupBegin;
                var loadEnd = Math.Min(bufferEnd, groupEnd) - groupBegin;
                Logger.Debug($"Group Range: Index[{i}] Range[{loadBegin} ~ {loadEnd}]");
                // Offsets are converted back to units because GroupLayout and the table work in
                // units.
                group.SetLoadRange(DisplayMetrics.Instance.PixelToUnit(loadBegin), DisplayMetrics.Instance.PixelToUnit(loadEnd));
            }
        }
    }
}

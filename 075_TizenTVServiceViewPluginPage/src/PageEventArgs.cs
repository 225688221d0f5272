using System;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>What changed on a page (for its view models and views).</summary>
    public partial class PageEventArgs : EventArgs
    {
        public enum PageEventType
        {
            /// <summary>The page's entry tile (its first group) changed.</summary>
            PATentrytile,
            /// <summary>The page's groups changed (added, removed, reordered, updated).</summary>
            PATgroups,
            /// <summary>The page model's data changed (PageModelEventArgs.Parent: the tile).</summary>
            DataChanged,
            /// <summary>An item of a group was inserted, removed, or has a new look (GroupIndex, ItemIndex, Tile).</summary>
            Insert,
            Remove,
            Update,
            /// <summary>A group was inserted, removed, or its items changed (GroupIndex, Tile).</summary>
            InsertGroup,
            RemoveGroup,
            UpdateGroup,
            /// <summary>The groups or a group's items changed in a way told no finer: the views build their children again.</summary>
            ResetChild,
            /// <summary>A move of tiles can no longer go on: the views end the move mode.</summary>
            CancelRequest,
            CancelRequestMove,
            /// <summary>The page may load the images of the groups not shown yet / the window stopped for a while (036's pages).</summary>
            LoadImage,
            WindowGeneralStopTimeout,
            // The PC-on-screen page plug-in's (130) names: the diff of a layer's items is done (not
            // raised: its list applies each change at once), rows added / removed / reset, a layer's
            // items reset, the move cancelled.
            DATA_DIFF_FINISHED,
            TileAdded = InsertGroup,
            TileRemoved = RemoveGroup,
            GroupReset = ResetChild,
            Data = ResetChild,
            CancelMoving = CancelRequest,
            // The system pages' names (036's menu page SysMultiLayer, setting page SysSingleLayer):
            // their view model tells Changed when the page's data changed (LOAD_PAGE: the same);
            // layers added / removed, the top menu, tile counts, a refresh, the multi-layer load and
            // the top header are not raised.
            Changed,
            AddLayer,
            DeleteLayer,
            LauncherChanged,
            LOAD_PAGE = Changed,
            TILE_COUNT_CHANGE,
            REFRESH,
            MULTI_LAYER_LOAD_PAGE,
            UPDATE_TOP_HEADER,
        }

        public PageEventArgs(PageEventType type)
        {
            Type = type;
        }

        public PageEventType Type { get; }

        public override string ToString()
        {
            return Type.ToString();
        }
    }

    /// <summary>A change a page's view model tells its views (PageViewBase.OnNotify).</summary>
    public partial class PageViewModelEventArgs : PageEventArgs
    {
        public PageViewModelEventArgs(PageEventType type) : base(type)
        {
        }
    }
}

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

using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// The source layer's focus follower: which source tile holds the focus (the tile an
    /// automatic source change would go to), among the layer's visible tiles in order.
    /// </summary>
    public class SourceKeyEventHandler
    {
        private readonly Component layer;
        private readonly DelegateGetSortedVisibleChildList getSortedVisibleChildList;
        private readonly bool isSupportTVPlusTile;
        private string focusedID = null;

        public SourceKeyEventHandler(Component layer, DelegateGetSortedVisibleChildList getSortedVisibleChildList, bool isSupportTVPlusTile)
        {
            this.layer = layer;
            this.getSortedVisibleChildList = getSortedVisibleChildList;
            this.isSupportTVPlusTile = isSupportTVPlusTile;
        }

        /// <summary>The focus came to the tile: it becomes the pending one when it is a visible tile of the layer.</summary>
        public bool SetAutoSourceChange(string id)
        {
            var visible = new List<string>();
            getSortedVisibleChildList?.Invoke(ref visible);
            if (!visible.Contains(id))
            {
                FSLogger.InfoC($"[{layer?.ID}] {id} is not a visible tile");
                return false;
            }
            focusedID = id;
            FSLogger.InfoC($"[{layer?.ID}] {id} ({visible.IndexOf(id) + 1}/{visible.Count}, tvplus tile: {isSupportTVPlusTile})");
            return true;
        }

        /// <summary>The focus left the tile (or it was removed): nothing is pending for it any more.</summary>
        public void ResetAutoSourceChange(string id)
        {
            if (focusedID == id)
            {
                focusedID = null;
            }
        }
    }
}

/*
 * Adapts prebuilt FLUX components, arranged as groups of items, to the list Bridge. The list asks
 * for group and item counts, then takes the stored components in order instead of building new
 * ones, and disposes each one when it destroys the item view.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    public class ListBridge : Bridge
    {
        private List<List<Component>> mDatas;

        /// <summary>
        /// Keeps the caller's list itself, not a copy, so later changes to it show up in the count
        /// queries.
        /// </summary>
        public ListBridge(List<List<Component>> datas)
        {
            this.mDatas = datas;
        }

        /// <summary>
        /// Wraps a single list as one group.
        /// </summary>
        public ListBridge(List<Component> datas)
        {
            this.mDatas = new List<List<Component>>() { datas };
        }

        private int index = 0;
        /// <summary>
        /// Items come group by group, in call order; the counter is never reset, so more calls
        /// than all groups have items throw.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            VoiceInstantLogger.D("OnCreateItemView");
            int groupIndex = 0;
            // Example: with groups of 2 and 3 items, the fifth call has itemIndex 4. It passes
            // group 0 (4-2=2) and stops in group 1, returning mDatas[1][2].
            int itemIndex = index++;
            while (itemIndex >= this.mDatas[groupIndex].Count)
            {
                itemIndex -= this.mDatas[groupIndex++].Count;
            }
            return this.mDatas[groupIndex][itemIndex];
        }

        /// <summary>
        /// Nothing to bind: each component was built before the list asked for it.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            VoiceInstantLogger.D("OnBindItemView");
        }

        /// <summary>
        /// Disposes the stored component itself; mDatas still keeps a reference to the disposed
        /// object.
        /// </summary>
        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            return true;
        }

        public override int GetGroupCount()
        {
            return this.mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return this.mDatas[groupIndex].Count;
        }

        private void Tile_FocusLost(object sender, EventArgs e)
        {
            Component thumbnail = sender as Component;
            if (thumbnail == null)
            {
                return;
            }
            thumbnail.Scale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        private void Tile_FocusGained(object sender, EventArgs e)
        {
            Component thumbnail = sender as Component;
            if (thumbnail == null)
            {
                return;
            }
            thumbnail.RaiseToTop();
            thumbnail.Scale = new Vector3(1.08f, 1.08f, 1.0f);
        }
    }
}

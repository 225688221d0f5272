/*
 * Supplies the data types for an alphabet list: an item holding a letter string, a selection flag
 * and an index, and a bridge that passes category, data, type and title to ListBridge unchanged.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class AlphabetListVItemData
    {
        public string Alphabet { get; set; }
        public bool Selected { get; set; }
        public int Index { get; set; }

        public AlphabetListVItemData(string alphabet, bool selected, int index)
        {
            this.Alphabet = alphabet;
            this.Selected = selected;
            this.Index = index;
        }
    }
}

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class AlphabetListVBridge : ListBridge
    {
        public AlphabetListVBridge(Category categoryInfo, List<object> datas, Type type, string title = null) :
            base(categoryInfo, datas, type, title)
        {
        }

        /// <summary>
        /// Returning false for every group and item position means no divider is drawn between any
        /// items.
        /// </summary>
        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            return false;
        }
    }
}

/*
 * Items join the group once: null and duplicate adds are ignored. Adding an item that is already
 * checked, or reporting a check through Checked, clears every other checked member.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.NUI
{
    /// <summary>Radio items of which at most one is checked: checking one unchecks the others.</summary>
    public partial class RadioButtonGroup
    {
        private readonly List<RadioItem> items = new List<RadioItem>();

        public void Add(RadioItem item)
        {
            if (item == null || items.Contains(item))
            {
                return;
            }
            items.Add(item);
            // Group is set before Checked runs, so the item is already linked to this group at
            // that point.
            item.Group = this;
            if (item.CheckState)
            {
                Checked(item);
            }
        }

        /// <summary>
        /// The item passed in is left as it is and does not need to be a member.
        /// </summary>
        internal void Checked(RadioItem item)
        {
            foreach (var other in items)
            {
                if (other != item && other.CheckState)
                {
                    other.CheckState = false;
                }
            }
        }
    }
}

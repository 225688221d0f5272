using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class Bridge
    {
        /// <summary>Property values (by property name) for a group's title view.</summary>
        public virtual void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
        }

        /// <summary>Property values (by property name) for the divider after an item.</summary>
        public virtual void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
        {
        }

        /// <summary>An item view of the type is no longer bound to an item.</summary>
        public virtual void OnUnBindItemView(string itemViewType, Component itemView)
        {
        }
    }
}

using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class ListOption
    {
        /// <summary>Replaces all items with <paramref name="items"/>.</summary>
        public void ResetData(List<ItemData> items)
        {
            ResetData();
            AddData(items);
        }
    }
}

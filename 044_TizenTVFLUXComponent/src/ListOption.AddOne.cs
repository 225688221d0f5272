using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class ListOption
    {
        /// <summary>Adds one option at the end (the lifestyle widget 138 adds its options one by one).</summary>
        public void AddData(ItemData item)
        {
            if (item != null)
            {
                AddData(new List<ItemData> { item });
            }
        }
    }
}

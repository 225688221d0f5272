using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Template
    {
        /// <summary>Whether the template's root draws its background (kept).</summary>
        public bool BackgroundEnabled { get; set; } = true;

        /// <summary>Takes <paramref name="item"/> out of the area; the next Update closes the gap.</summary>
        public void RemoveItem(string areaName, View item)
        {
            var area = GetAreaLayout(areaName);
            if (area != null && item != null && item.GetParent() == area)
            {
                area.Remove(item);
            }
        }
    }
}

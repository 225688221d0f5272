using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common.CoBA
{
    /// <summary>A menu entry of a tile as the home shows it: its entity's menu item, with the text the home shows for it.</summary>
    public class MenuItemData
    {
        public MenuItemData(MenuItem item)
        {
            Item = item;
            Title = item?.Title;
        }

        public MenuItem Item { get; }

        public string ID => Item?.ID;

        public string Title { get; set; }

        public bool Visible => Item?.Visible ?? true;

        public bool Enable => Item?.Enable ?? true;

        /// <summary>The user chose the entry: its item is told.</summary>
        public void OnSelected()
        {
            Item?.OnSelected();
        }
    }
}

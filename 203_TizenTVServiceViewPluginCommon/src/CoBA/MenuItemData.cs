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
            Show = () => Item?.Update();
            Selected = OnSelected;
        }

        /// <summary>
        /// What a tile menu (the page plug-ins' BaseMenu, 130) calls on the item: before it is
        /// shown (the item reads its state again), when the menu hides, when it is selected.
        /// </summary>
        public global::System.Action Show { get; set; }

        public global::System.Action Hide { get; set; }

        public global::System.Action Selected { get; set; }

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

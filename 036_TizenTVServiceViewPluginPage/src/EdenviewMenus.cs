using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The menu of a launcher row's tile (move, remove ...): hung on the row's list, offset below
    /// the focused tile by offset units; movable: Up/Left return to the menu of the tile before.
    /// </summary>
    internal class LauncherMenu : BaseMenu
    {
        public LauncherMenu(List<MenuItemData> datas, Component list, float offset, bool movable = false) : base(datas, list, 1f)
        {
            Offset = offset;
            Movable = movable;
        }

        /// <summary>How far (units) below the row's top the menu stands (the focused tile's height).</summary>
        public float Offset { get; }

        public bool Movable { get; }
    }

    /// <summary>The menu of a system tile (a setting or source preview): width x height units, hung on the list or the tile's view.</summary>
    internal class SystemMenu : BaseMenu
    {
        public SystemMenu(List<MenuItemData> datas, Component anchor, int width, float height, bool movable = false) : base(datas, anchor, 1f)
        {
            if (width > 0)
            {
                normalSize.Width = width;
            }
            Height = height;
            Movable = movable;
        }

        /// <summary>The tile whose menu it is.</summary>
        public Tile SelectedTile { get; set; }

        public float Height { get; }

        public bool Movable { get; }
    }
}

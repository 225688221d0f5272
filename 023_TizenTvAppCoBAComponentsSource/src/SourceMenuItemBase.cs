using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>A source tile's options menu item: which of the source menu's items it is.</summary>
    public abstract class SourceMenuItemBase : MenuItem
    {
        public SourceMenuCreator.MenuItemType SourceMenuType { get; set; }
    }
}

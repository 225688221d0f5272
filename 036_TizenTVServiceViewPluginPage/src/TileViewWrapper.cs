using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// A tile view in an NList row: the TileView with the view model it shows (tvm).
    /// </summary>
    public class TileViewWrapper : TileView
    {
        public TileViewWrapper(TileViewAttribute attribute) : base(null)
        {
            Attribute = attribute;
        }

        /// <summary>The view model the view shows (null when unbound).</summary>
        public TileViewModel tvm { get; protected set; }

        /// <summary>The view is an item of an NList (the list moves the focus; the view takes none itself).</summary>
        public bool NListMode { get; set; }

        /// <summary>Told when the view's size changes (the list lays its items out again).</summary>
        public global::System.Action<Component> WrapperSizeChanged { get; set; }

        /// <summary>Asks the layer to show the tile's menu (Return on a tile with a system menu).</summary>
        public global::System.Action ShowMenuByExcute { get; set; }

        /// <summary>Whether the tile has a system menu to show (its first menu entry is visible).</summary>
        protected bool systemMenuExist = false;

        /// <summary>The view's size changed.</summary>
        protected void SizeChanged()
        {
            WrapperSizeChanged?.Invoke(this);
        }

        /// <summary>Shows the focused tile's indicator (its button, title and subtitle); the layer's edit mode calls it too.</summary>
        public virtual void UpdateIndicator()
        {
        }

        /// <summary>The row's layout changed (e.g. the screen turned): the view fits itself to it.</summary>
        public virtual void OnRelayout(TileViewModel tile)
        {
        }

        /// <summary>Whether the tile takes the focus.</summary>
        public virtual bool GetFocusable()
        {
            return true;
        }

        /// <summary>Whether the view shows its placeholder resources instead of the real ones (off screen).</summary>
        public virtual void UpdateDummyResource(bool dummyResource)
        {
        }
    }
}

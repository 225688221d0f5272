using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The view of one tile in a page's list (a FLUX component made by the list's bridge for the
    /// tile's type): bound to a tile's view model, told when the tile takes or loses the focus
    /// (it grows to the attribute's focused scale, and back to its normal or selected scale) and
    /// when it is chosen; the page's tile kinds (plug-in wrappers, sidebar items ...) derive from it.
    /// </summary>
    public partial class TileView : Component
    {
        public TileView(string preset) : base(preset)
        {
            Focusable = true;
        }

        /// <summary>The tile type the bridge made the view for.</summary>
        public string TileType { get; set; }

        /// <summary>The scales and height the view takes (the bridge's attribute).</summary>
        public TileViewAttribute Attribute { get; set; }

        /// <summary>The view model bound now (null when unbound).</summary>
        public TileViewModel Data { get; private set; }

        public virtual void BindData(TileViewModel data)
        {
            Data = data;
            UpdateNormalVisual(false);
        }

        public virtual void UnbindData()
        {
            Data = null;
        }

        /// <summary>Back to its unbound look.</summary>
        public virtual void ResetView()
        {
            UpdateNormalVisual(false);
        }

        public virtual void OnFocused(TileViewModel tile, string tts = null)
        {
            UpdateFocusedVisual(true);
        }

        public virtual void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            UpdateNormalVisual(true);
            if (selected && Attribute != null && Attribute.SelectedScale > 0)
            {
                SetScale(Attribute.SelectedScale);
            }
        }

        /// <summary>The tile was chosen: true when the view took the selection (the page's model then runs the click).</summary>
        public virtual bool OnSelected(TileViewModel tile)
        {
            return false;
        }

        /// <summary>The view came wholly into (or went out of) the list's visible area.</summary>
        public virtual void EntirelyVisibilityChanged(bool visibility)
        {
        }

        public virtual void UpdateFocusedVisual(bool withAni)
        {
            if (Attribute != null && Attribute.FocusedScale > 0)
            {
                SetScale(Attribute.FocusedScale);
            }
        }

        public virtual void UpdateNormalVisual(bool withAni)
        {
            SetScale(1.0f);
        }

        /// <summary>The view leaves its list: unbound, out of its parent and disposed.</summary>
        public virtual void DisposeItem()
        {
            UnbindData();
            GetParent()?.Remove(this);
            Dispose();
        }

        private void SetScale(float scale)
        {
            Scale = new Tizen.NUI.Vector3(scale, scale, 1.0f);
        }
    }
}

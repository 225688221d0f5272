using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The pinned area at the start of a layer row: the view of the row's fixed tile (the first
    /// tile of the layer's FixedPosition group), in the layout the layer gives. It tells the layer
    /// when its tile gains or loses the focus and when Return is pressed on it.
    /// </summary>
    internal class FSFixedArea : IDisposable
    {
        private readonly Layout parent;
        private Tile groupTile;
        private TileViewAttribute attribute;
        private TileViewWrapper view;
        private TileViewModel data;

        public event Action ReturnKey;

        public event Action<TileView, TileViewModel> FocusGained;

        public event Action<TileView, TileViewModel> FocusLost;

        public FSFixedArea(Layout parent, Tile groupTile, TileViewAttribute attribute)
        {
            this.parent = parent;
            this.groupTile = groupTile;
            this.attribute = attribute;
        }

        /// <summary>Shows the tile (none: the area is emptied).</summary>
        public void Update(TileViewModel tvm)
        {
            data = tvm;
            if (tvm == null)
            {
                RemoveView();
                return;
            }
            if (view == null)
            {
                view = new ViewPluginWrapper(attribute) { Name = "FixedArea", Focusable = true };
                view.FocusGained += OnFocusGained;
                view.FocusLost += OnFocusLost;
                view.KeyEvent += OnKeyEvent;
                parent?.Add(view);
            }
            view.BindData(tvm);
            parent?.UpdateLayout();
        }

        /// <summary>The row's group or look changed: the view takes the new attribute and fits itself.</summary>
        public void Relayout(Tile groupTile, TileViewAttribute attribute)
        {
            this.groupTile = groupTile;
            this.attribute = attribute;
            if (view != null)
            {
                view.Attribute = attribute;
                view.OnRelayout(data);
                parent?.UpdateLayout();
            }
        }

        /// <summary>Puts the focus on the fixed tile; false when there is none or it takes no focus.</summary>
        public bool TrySetFocus()
        {
            if (view == null || !view.GetFocusable())
            {
                return false;
            }
            return FocusManager.Instance.SetCurrentFocusView(view);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            FocusGained?.Invoke(view, data);
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            FocusLost?.Invoke(view, data);
        }

        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                ReturnKey?.Invoke();
                return ReturnKey != null;
            }
            return false;
        }

        private void RemoveView()
        {
            if (view != null)
            {
                view.FocusGained -= OnFocusGained;
                view.FocusLost -= OnFocusLost;
                view.KeyEvent -= OnKeyEvent;
                view.DisposeItem();
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }

        public void Dispose()
        {
            RemoveView();
            data = null;
            groupTile = null;
        }
    }
}

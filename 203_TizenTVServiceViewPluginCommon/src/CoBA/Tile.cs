using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Common.CoBA
{
    /// <summary>
    /// The home's node of one entity (a page, a row, a tile): the entity it shows (for a view
    /// plug-in tile: the plug-in's entity), its looks (one element a look, one current), its place
    /// in the tree, and the calls that tell the entity what the user sees and does.
    /// </summary>
    public class Tile
    {
        /// <summary>How the page treats the tile's focus (the attribute a tile view is made with).</summary>
        [Flags]
        public enum Flags
        {
            NONE = 0,
            IGNORE_PARENT_FOCUS = 1,
            REQUEST_FOCUS_USE_POSITION_HISTORY = 2,
        }

        private string id;

        public Tile() : this(null)
        {
        }

        public Tile(Entity entity)
        {
            ViewPluginEntity = entity;
        }

        /// <summary>The entity the tile shows (null for the home's own placeholder tiles).</summary>
        public Entity ViewPluginEntity { get; set; }

        /// <summary>The tile's id: the entity's id ("class@instance") unless one is given.</summary>
        public string ID
        {
            get => id ?? ViewPluginEntity?.ID;
            set => id = value;
        }

        public string ClassID => ViewPluginEntity?.ClassID;

        public string InstanceID => ViewPluginEntity?.InstanceID;

        public Tile Parent { get; set; }

        public List<Tile> Children { get; } = new List<Tile>();

        public List<TileElement> Elements { get; } = new List<TileElement>();

        public TileElement CurrentElement { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>Its element could not be read (no or bad UIJson).</summary>
        public bool LoadError { get; set; }

        /// <summary>None of its images is there yet.</summary>
        public bool NoImage { get; set; }

        /// <summary>A placeholder the home made, with no entity behind it.</summary>
        public bool Dummy { get; set; }

        public bool IsShown { get; private set; }

        public bool IsFocused { get; private set; }

        /// <summary>Whether the tile is visible and shown on the page.</summary>
        public bool IsVisible()
        {
            return Visible && IsShown;
        }

        public bool HasMenuItem()
        {
            return CurrentElement?.MenuData?.Count > 0;
        }

        /// <summary>The tile is on the screen / left it (state only).</summary>
        public void Show()
        {
            IsShown = true;
        }

        public void Hide()
        {
            IsShown = false;
        }

        /// <summary>The tile came on the screen: its entity is told (once until it is hidden).</summary>
        public void InvokeShow()
        {
            if (IsShown)
            {
                return;
            }
            Show();
            Call(e => e.OnShow());
        }

        public void InvokeHide()
        {
            if (!IsShown)
            {
                return;
            }
            Hide();
            Call(e => e.OnHide());
        }

        /// <summary>The tile took the focus: its entity is told, with the element it shows.</summary>
        public void InvokeFocused()
        {
            IsFocused = true;
            Call(e => e.OnFocused(CurrentElement?.Element));
        }

        public void InvokeUnfocused()
        {
            IsFocused = false;
            Call(e => e.OnUnfocused(CurrentElement?.Element));
        }

        /// <summary>The tile was selected (the home's listeners, e.g. the lifestyle widget 138, watch a category tile).</summary>
        public event Action Selected;

        /// <summary>The tile was selected: its entity is told, with the element it shows, then the listeners.</summary>
        public void InvokeSelected()
        {
            Call(e => e.OnSelected(CurrentElement?.Element));
            Selected?.Invoke();
        }

        private void Call(Action<Entity> call)
        {
            if (ViewPluginEntity == null)
            {
                return;
            }
            try
            {
                call(ViewPluginEntity);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public override string ToString()
        {
            return ID ?? "";
        }
    }
}

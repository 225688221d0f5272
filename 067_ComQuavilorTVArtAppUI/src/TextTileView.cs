/*
 * A single-line text tile used as a settings list item. Binding copies the item's name into the
 * tile's Name and main text. Focus changes swap Scale between cached vectors of 1.2 and 1.0.
 * OnDestroyItemView disposes those vectors and then the view, so it must be the last call made on
 * the tile.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Single line Text Tile view.
    /// </summary>
    internal class TextTileView : TextTileSingleLine, ISettingListHItemView
    {
        private Vector3 focusedScale = new Vector3(1.2f, 1.2f, 1.0f);
        private Vector3 normalScale = new Vector3(1.0f, 1.0f, 1.0f);

        /// <summary>
        /// Initializes a new instance of the <see cref="TextTileView"/> class.
        /// </summary>
        public TextTileView() : base("C_TextTileSingleLine_01", true)
        {
            // Size comes from the shared per-view-type table so text tiles line up with other list
            // items.
            UnitSize = SettingViewDefines.ListHItemViewTypeToUnitSize[SettingListHItemViewTypes.TextTile];
        }

        public void OnBindItemView(SettingListHItem item)
        {
            Name = "TextTile_" + item.Name;
            MainText = item.Name;

            // Relayout so the new text is measured and placed.
            UpdateLayout();
        }

        public void OnDestroyItemView()
        {
            focusedScale?.Dispose();
            focusedScale = null;

            normalScale?.Dispose();
            normalScale = null;

            Dispose();
        }

        public override void OnFocusGained()
        {
            Scale = focusedScale;
        }

        public override void OnFocusLost()
        {
            Scale = normalScale;
        }
    }
}

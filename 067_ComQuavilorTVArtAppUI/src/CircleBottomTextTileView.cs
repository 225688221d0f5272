/*
 * Shows a settings list item as a tile with a round image above a bottom text tile, filled in from
 * a SettingListHItem when the list binds it. OnBindItemView names the tile and copies the item's
 * name and dimmed state. It then looks up named child elements of the base template to resize the
 * overlay image and text tile, apply the item's overlay color preset and hide the sub text area.
 * Focus changes swap Scale between two cached vectors. OnDestroyItemView disposes those vectors
 * and then the view, so it must be the last call made on the tile.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Circle Image, Bottom Text Tile view.
    /// </summary>
    class CircleBottomTextTileView : ImageTileBottom, ISettingListHItemView
    {
        /// <summary>
        /// Focused scale enlarges the tile by 20% in x and y; z stays 1 because the view is flat.
        /// </summary>
        private Vector3 focusedScale = new Vector3(1.2f, 1.2f, 1.0f);
        private Vector3 normalScale = new Vector3(1.0f, 1.0f, 1.0f);

        /// <summary>
        /// Initializes a new instance of the <see cref="CircleBottomTextTileView"/> class.
        /// </summary>
        public CircleBottomTextTileView() : base("C_ImageTileBottom_06")
        {
            // Unit size comes from the shared per-view-type table, so every CircleBottomTextTile
            // item in the list gets the same footprint.
            UnitSize = SettingViewDefines.ListHItemViewTypeToUnitSize[SettingListHItemViewTypes.CircleBottomTextTile];

            // disable pagination
            StatePaginatioEnabled = false;
        }

        public void OnBindItemView(SettingListHItem item)
        {
            Name = "CircleBottmoText_" + item.Name;
            MainText = item.Name;
            Disabled = item.IsDimmed;

            // Each named element lookup is null-checked, so a template without that element is
            // skipped instead of throwing.
            ImageTileBasic overlay = GetElement("AdditionalInfo2") as ImageTileBasic;
            if (overlay != null)
            {
                overlay.UnitSize = new UnitSize(8, 8);
                overlay.MainImageResourceURL = item.UnfocusedIcon;
                // A null preset gives null here, which ?? turns into false, so the image keeps its
                // template color; a preset not starting with "CP_" is also ignored.
                if (item.OverlayColorPreset?.StartsWith("CP_") ?? false)
                {
                    var image = overlay.GetElement("MainImage") as ImageBox;
                    if (image != null)
                    {
                        image.ThemeColor["OverlayColor"].ColorPreset = item.OverlayColorPreset;
                    }
                }
            }

            var textTile = GetElement("TextTile") as TextTileBase;
            if (textTile != null)
            {
                // The 8-unit width matches the 8x8 overlay, so the text sits under the image at
                // the same width.
                textTile.UnitSize = new UnitSize(8, 4);

                Layout infoArea = textTile.GetElement("InfoArea") as Layout;
                if (infoArea != null)
                {
                    // Zero padding and gap let the main text use the whole 8-unit width of the
                    // text tile.
                    infoArea.LayoutParam.Padding.Left = 0;
                    infoArea.LayoutParam.Padding.Right = 0;
                    infoArea.LayoutParam.ItemGap = 0;
                }

                TextBox mainText = textTile.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    mainText.UnitSize = new UnitSize(8, 4);
                    mainText.PointSize = Constant.T16;
                    // Names too long for 8 units scroll sideways instead of being cut off.
                    mainText.OverflowOption = (int)OverFlow.ScrollHorizontal;
                    mainText.AutoScrollLoopDelay = 1f;
                }

                Layout subText = textTile.GetElement("SubTextArea") as Layout;
                if (subText != null)
                {
                    // Hiding the sub text area leaves only the item name under the image.
                    subText.Hide();
                }
            }

            // Relayout so the size and visibility changes above take effect.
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

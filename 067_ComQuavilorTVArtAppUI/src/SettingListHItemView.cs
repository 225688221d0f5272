/*
 * Tile views that SettingListHBridge creates and binds for setting items. ImageTileView and
 * UserBGTileView take each item's icons, name and dimming in OnBindItemView, and grow to 1.2 times
 * their size while focused. In OnDestroyItemView they free their child image and scale vectors,
 * then dispose themselves. ImageTileView also swaps its main image for a separate focused image,
 * and its four small subclasses only choose a preset and a size.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Com.Quavilor.TV.ArtApp.UI.SettingViewDefines;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Contract the bridge calls: bind an item to a view that may be reused, and release the view
    /// when the list destroys it.
    /// </summary>
    internal interface ISettingListHItemView
    {
        void OnBindItemView(SettingListHItem item);

        void OnDestroyItemView();
    }

    internal abstract class ImageTileView : ImageTileBasic, ISettingListHItemView
    {
        /// <summary>
        /// These vectors are assigned to Scale on focus changes and disposed in OnDestroyItemView.
        /// </summary>
        private Vector3 focusedScale = new Vector3(1.2f, 1.2f, 1);
        private Vector3 normalScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Overlay showing the item's FocusedIcon at the tile's own size, visible only while the
        /// tile is focused.
        /// </summary>
        private ImageBox focusedImage;

        protected abstract string TileName { get; }

        public ImageTileView(string preset, SettingListHItemViewTypes itemViewType) : base(preset)
        {
            // The size comes from the same table the bridge reads in GetItemSize, so the tile
            // matches its slot.
            UnitSize = SettingViewDefines.ListHItemViewTypeToUnitSize[itemViewType];

            focusedImage = new ImageBox();
            focusedImage.UnitSize = this.UnitSize;
            focusedImage.Hide();
            this.Add(focusedImage);
        }

        /// <summary>
        /// Runs on every bind, so each field is written again. The overlay colour is set only when
        /// the item has a preset; otherwise the earlier one stays.
        /// </summary>
        public void OnBindItemView(SettingListHItem item)
        {
            Name = TileName + "_" + item.Name;

            MainImageResourceURL = item.UnfocusedIcon;

            focusedImage.ResourceUrl = item.FocusedIcon;
            if (!String.IsNullOrEmpty(item.OverlayColorPreset))
            {
                focusedImage.ThemeColor["OverlayColor"].ColorPreset = item.OverlayColorPreset;
            }

            Focusable = true;
            // A dimmed item shows as a disabled tile.
            Disabled = item.IsDimmed;
            this.UpdateLayout();
        }

        /// <summary>
        /// The tile disposes itself here and must not be used afterwards.
        /// </summary>
        public void OnDestroyItemView()
        {
            UIUtil.DisposeAndErase<ImageBox>(ref focusedImage);
            focusedScale?.Dispose();
            focusedScale = null;
            normalScale?.Dispose();
            normalScale = null;
            Dispose();
        }

        public override void OnFocusGained()
        {
            this.Scale = focusedScale;
            focusedImage.Show();

            // The main image is hidden so that only the focused icon shows while the tile is
            // scaled up.
            if (GetElement("MainImage") is ImageBox i)
            {
                i.Hide();
            }
        }

        public override void OnFocusLost()
        {
            this.Scale = normalScale;

            if (GetElement("MainImage") is ImageBox i)
            {
                i.Show();
            }
            focusedImage.Hide();
        }
    }

    internal class CircleTileView : ImageTileView
    {
        protected override string TileName => "CircleTile";

        public CircleTileView() : base("C_ImageTileBasic_03", SettingListHItemViewTypes.CircleTile)
        {
        }
    }

    internal class RectangularTileView : ImageTileView
    {
        protected override string TileName => "RectangularTile";

        public RectangularTileView() : base("C_ImageTileBasic_01", SettingListHItemViewTypes.RectangularTile)
        {
        }
    }

    internal class ShadowTileView : ImageTileView
    {
        protected override string TileName => "ShadowTile";

        public ShadowTileView() : base("C_ImageTileBasic_01", SettingListHItemViewTypes.ShadowTile)
        {
            
        }
    }

    internal class MatTileView : ImageTileView
    {
        protected override string TileName => "MatTile";

        public MatTileView() : base("C_ImageTileBasic_01", SettingListHItemViewTypes.MatTile)
        {
            
        }
    }

    /// <summary>
    /// Tile for the user wallpaper: a 4 by 4 user icon is centered over a masked main image, and
    /// focus only changes the scale.
    /// </summary>
    internal class UserBGTileView : ImageTileBasic, ISettingListHItemView
    {
        private Vector3 focusedScale = new Vector3(1.2f, 1.2f, 1);
        private Vector3 normalScale = new Vector3(1, 1, 1);

        private ImageBox userIcon;

        public UserBGTileView() : base("C_ImageTileBasic_03")
        {
            UnitSize = SettingViewDefines.ListHItemViewTypeToUnitSize[SettingListHItemViewTypes.UserBGTile];

            userIcon = new ImageBox();
            userIcon.UnitSize = new UnitSize(4, 4);
            userIcon.ResourceUrl = UIUtil.GetResourcePath("ambient/style/lifestyle_style_icon_user.svg");
            userIcon.PositionUsesPivotPoint = true;
            userIcon.ParentOrigin = ParentOrigin.Center;
            userIcon.PivotPoint = PivotPoint.Center;
            this.Add(userIcon);
            // Raised so the user icon stays above the main image.
            userIcon.RaiseToTop();
        }

        public void OnBindItemView(SettingListHItem item)
        {
            Name = "UserBG_" + item.Name;

            MainImageResourceURL = item.UnfocusedIcon;

            Focusable = true;
            if (GetElement("MainImage") is ImageBox i)
            {
                // The alpha mask is applied to the main image again on every bind.
                i.AlphaMaskUrl = UIUtil.GetResourcePath("ambient/style/lifestyle_style_bg_01_beige_n.webp");
            }

            Disabled = item.IsDimmed;

            this.UpdateLayout();
        }

        public void OnDestroyItemView()
        {
            UIUtil.DisposeAndErase<ImageBox>(ref userIcon);
            focusedScale?.Dispose();
            focusedScale = null;
            normalScale?.Dispose();
            normalScale = null;
            Dispose();
        }

        public override void OnFocusGained()
        {
            this.Scale = focusedScale;
        }

        public override void OnFocusLost()
        {
            this.Scale = normalScale;
        }
    }
}

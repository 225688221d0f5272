/*
 * A tile that shows a stacked, overlapping preview of two or three tile icons, with a localized
 * device-count title below, inside a vertical background layout. The constructor always builds
 * three image tiles and the title, and sizes them for portrait or landscape. BindData decides
 * which image slots are used, then sets each slot's icon, position and fade from the bound tiles
 * and widens the view to fit. OnFocused focuses every slot and darkens the icons of tiles that
 * have no unfocused icon, using flags recorded by BindData. DisposeItem tears the parts down,
 * innermost first.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;

using CoBACommon = Tizen.TV.Service.CoBA.Common;
using CoBAText = Tizen.Tv.App.CoBA.Text.PConScreen;

using Component = Tizen.TV.FLUX.Component.Component;
using NUIColor = Tizen.NUI.Color;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class MultiTileView : TileView
    {
        /// <summary>
        /// These sizes, and the two readonly values below, read CurrentState.PortraitMode once,
        /// when the instance is created. A later change of mode does not resize an existing view.
        /// </summary>
        private UnitSize backgroundSize = CurrentState.PortraitMode ? new UnitSize(22, 16) : new UnitSize(42, 26);
        private UnitSize imageAreaSize = CurrentState.PortraitMode ? new UnitSize(15, 10) : new UnitSize(30, 18);
        private UnitSize imageTileSize = CurrentState.PortraitMode ? new UnitSize(10, 10) : new UnitSize(18, 18);
        private UnitSize textSize = CurrentState.PortraitMode ? new UnitSize(22, 5) : new UnitSize(42, 7);

        /// <summary>
        /// overlapImageSize is the horizontal step between stacked icons; arrowGap is extra width
        /// added to the whole tile beyond the image area.
        /// </summary>
        private readonly int overlapImageSize = CurrentState.PortraitMode ? 6 : 12;
        private readonly int arrowGap = CurrentState.PortraitMode ? 6 : 10;

        private List<ImageTileBasic> imageTiles = new List<ImageTileBasic>();
        private Component imageArea = null;
        private Layout bgLayout = null;
        private TextBox title = null;

        /// <summary>
        /// One flag per image slot, kept index-aligned with imageTiles. A flag is true when the
        /// tile bound to that slot has an empty unfocused icon.
        /// </summary>
        private List<bool> noUnfocusedImage = null;

        /// <summary>
        /// With a null attribute, a default attribute is used and UnitSize is not set here.
        /// Otherwise the width comes from backgroundSize and the height from the attribute.
        /// </summary>
        public MultiTileView(TileViewAttribute attribute) : base(null)
        {
            Focusable = true;

            if (attribute == null)
            {
                Attribute = new TileViewAttribute(VPGUIConfig.DEFAULT_FOCUSED_SCALE, VPGUIConfig.DEFAULT_SELECTED_SCALE, VPGUIConfig.DEFAULT_CONTENT_HEIGHT);
            }
            else
            {
                Attribute = attribute;
                UnitSize = new UnitSize(backgroundSize.Width, attribute.ViewHeight);
            }

            // Full background
            bgLayout = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "textFlexV",
                UnitSize = backgroundSize,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true,
            };
            bgLayout.LayoutParam.ItemGap = 1;
            bgLayout.LayoutParam.Align = Aligns.Center;
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Add(bgLayout);

            // Center 1 : add image area
            imageArea = new Component()
            {
                UnitSize = imageAreaSize,
            };
            bgLayout.Add(imageArea);

            // add image tile A
            var imageTileA = new ImageTileBasic("C_ImageTileBasic_03") { Name = "MoveablTile", Focusable = false, UnitSize = imageTileSize };
            imageTiles.Add(imageTileA);
            imageArea.Add(imageTileA);
            
            var mainImageA = imageTileA.GetElement("MainImage") as ImageBox;
            if (mainImageA != null)
            {
                // The main image is one unit smaller than the tile on each side and is centred in
                // it.
                mainImageA.UnitSize = new UnitSize(imageTileSize.Width - 1, imageTileSize.Height - 1);
                mainImageA.PivotPoint = Tizen.NUI.PivotPoint.Center;
                mainImageA.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                mainImageA.PositionUsesPivotPoint = true;
            }

            // add image tile B
            var imageTileB = new ImageTileBasic("C_ImageTileBasic_03") { Name = "MoveablTile", Focusable = false, UnitSize = imageTileSize };
            imageTiles.Add(imageTileB);
            imageArea.Add(imageTileB);
            
            var mainImageB = imageTileB.GetElement("MainImage") as ImageBox;
            if (mainImageB != null)
            {
                mainImageB.UnitSize = new UnitSize(imageTileSize.Width - 1, imageTileSize.Height - 1);
                mainImageB.PivotPoint = Tizen.NUI.PivotPoint.Center;
                mainImageB.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                mainImageB.PositionUsesPivotPoint = true;
            }

            // add image tile C
            var imageTileC = new ImageTileBasic("C_ImageTileBasic_03") { Name = "MoveablTile", Focusable = false, UnitSize = imageTileSize };
            imageTiles.Add(imageTileC);
            imageArea.Add(imageTileC);
            
            var mainImageC = imageTileC.GetElement("MainImage") as ImageBox;
            if (mainImageC != null)
            {
                mainImageC.UnitSize = new UnitSize(imageTileSize.Width - 1, imageTileSize.Height - 1);
                mainImageC.PivotPoint = Tizen.NUI.PivotPoint.Center;
                mainImageC.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                mainImageC.PositionUsesPivotPoint = true;
            }

            // Center 2 : add title
            title = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "title",
                UnitSize = textSize,
                ThemeTextColorChip = "CC_Basic1100",
                PointSize = CurrentState.PortraitMode ? Constant.T24 : Constant.T32,
                TextWeight = "QuavilorOneUI_600",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = 2,
            };
            // The title stretches to the background width but keeps the fixed height from
            // textSize.
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            title.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            bgLayout.Add(title);
            bgLayout.UpdateLayout();

            // Three entries, matching the three image slots that OnFocused iterates.
            noUnfocusedImage = new List<bool>(3) { false, false, false };
        }

        public override void BindData(TileViewModel data)
        {
            base.BindData(data);

            // Base binding has already run. For a model of another type, the method logs and
            // returns, leaving the images and title from any earlier bind.
            var viewModel = data as MultiTileViewModel;
            if (viewModel == null)
            {
                CoBACommon.FSLogger.Error("MultiTileViewModel is null");
                return;
            }

            List<Tile> tiles = viewModel.Tiles;

            // The localized device-count format is filled with the number of tiles.
            string text = string.Format(ResourceTts.Text(ResourceTts.TextType.DeviceCount), tiles.Count);
            title.Text = text;

            // Example, landscape with 3 tiles: 18 + 12 × 2 = 42 image units, view width 42 + 10 =
            // 52. Portrait with 2 tiles: 10 + 6 = 16, view width 22. Any other count keeps the
            // previous widths.
            if (tiles.Count == 2 || tiles.Count == 3)
            {
                int imageAreaSize = imageTileSize.Width + overlapImageSize * (tiles.Count - 1);  // image size + overlap image size 
                UnitSizeWidth = imageAreaSize + arrowGap;   // image area size + backgroud arrow size
                imageArea.UnitSizeWidth = imageAreaSize;    // centeralized images 
            }

            // Set data to image tiles
            if (tiles.Count == 2)
            {
                imageTiles[0].Hide();
                noUnfocusedImage[0] = false;
                for (int index = 0; index < tiles.Count; index++)
                {
                    imageTiles[index + 1].MainImageResourceURL = tiles[index].CurrentElement.FocusedIcon;
                    // Earlier tiles are more transparent. For 2 tiles the opacities are 0.8 and
                    // 1.0; for 3 tiles they are 0.6, 0.8 and 1.0. X positions step by
                    // overlapImageSize from 0.
                    imageTiles[index + 1].Opacity = 1f - (tiles.Count - index - 1) * 0.2f;
                    imageTiles[index + 1].UnitPositionX = index * overlapImageSize;
                    imageTiles[index + 1].Show();
                    imageTiles[index + 1].UpdateLayout();
                    // Slot 0 was reset to false above, so the hidden slot never gets the black
                    // overlay in OnFocused.
                    noUnfocusedImage[index + 1] = string.IsNullOrEmpty(tiles[index].CurrentElement.UnfocusedIcon);
                    CoBACommon.FSLogger.Debug($"MultiLauncherView.BindData FocusedIcon = {tiles[index].CurrentElement.FocusedIcon}, Opacity = {imageTiles[index + 1].Opacity}, PositionX = {imageTiles[index + 1].UnitPositionX}");
                }
            }
            else if (tiles.Count == 3)
            {
                for (int index = 0; index < tiles.Count; index++)
                {
                    imageTiles[index].MainImageResourceURL = tiles[index].CurrentElement.FocusedIcon;
                    imageTiles[index].Opacity = 1f - (tiles.Count - index - 1) * 0.2f;
                    imageTiles[index].UnitPositionX = index * overlapImageSize;
                    imageTiles[index].Show();
                    imageTiles[index].UpdateLayout();
                    noUnfocusedImage[index] = string.IsNullOrEmpty(tiles[index].CurrentElement.UnfocusedIcon);
                    CoBACommon.FSLogger.Debug($"MultiLauncherView.BindData FocusedIcon = {tiles[index].CurrentElement.FocusedIcon}, Opacity = {imageTiles[index].Opacity}, PositionX = {imageTiles[index].UnitPositionX}");
                }
            }
            CoBACommon.FSLogger.Debug($"MultiLauncherView.BindData tiles.Count = {tiles.Count}, title.Text = {text}");

            // Layouts are refreshed inner to outer after the widths and positions change.
            bgLayout.UpdateLayout();
            title.UpdateLayout();
            UpdateLayout();

            // The vertical offset is applied after the layout updates above.
            bgLayout.UnitPositionY = -3;
        }

        public override void OnFocused(TileViewModel tile, string tts = null)
        {
            base.OnFocused(tile, tts);

            // All three slots are visited, including a hidden one. The black overlay is applied
            // only when a flag is set and is not cleared here.
            for (int index = 0; index < 3; index++)
            {
                imageTiles[index].SetFocus();
                if (noUnfocusedImage[index])
                {
                    var mainImage = imageTiles[index].GetElement("MainImage") as ImageBox;
                    if (mainImage != null)
                    {
                        mainImage.OverlayColor = NUIColor.Black;
                    }
                }
            }
            title.SetFocus();
        }

        /// <summary>
        /// The title goes first. Each image tile is then detached from imageArea before it is
        /// disposed and nulled, so a repeated call skips it. The image area and background layout
        /// follow, then the base cleanup.
        /// </summary>
        public override void DisposeItem()
        {
            EraseUtil.DisposeAndEraseComponent(ref title);
            for (int index = 0; index < 3; index++)
            {
                if (imageTiles[index] != null)
                {
                    imageArea.Remove(imageTiles[index]);
                    imageTiles[index].Dispose();
                    imageTiles[index] = null;
                }
            }
            EraseUtil.DisposeAndEraseComponent(ref imageArea);
            EraseUtil.DisposeAndEraseLayout(ref bgLayout);
            base.DisposeItem();
        }
    }
}

/*
 * Renders one grid tile. The constructor fixes its size, focus scale and image scaling;
 * OnBindItemView copies an ArtGridItem's flags, thumbnail and texts into it; focus events add or
 * remove a stroke image drawn on top. A tile can be bound again to another item, so binding sets
 * each property it shows every time, including showing or hiding the subtext row. The stroke is
 * the only child this class keeps in a field, and it is removed on focus loss and on Dispose.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using ArtDataManagement = Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ArtGridItemView : ImageTileOverlay
    {
        ImageBox strokeLine; // Store new one to be updated when focus gained.

        #region Init

        public ArtGridItemView() : base("C_ImageTileOverlay_03")
        {
            UnitSize = GUIDefines.GridItemSize;
            VisibleMainInfoOnFocusedStateOnly = true;
            // When focused, the tile scales to 1.2 in X and Y and keeps Z at 1.0.
            UpdateStateProperty(StateUtility.Focused, "Scale", new Tizen.NUI.Vector3(1.2f, 1.2f, 1.0f));
            if (GetElement("MainImage") is ImageBox image)
            {
                image.ScaleType = ImageBox.ScaleTypes.CenterInside;
            }
        }

        #endregion

        #region Item View

        public void OnBindItemView(ArtGridItem item, int itemIndex)
        {
            // The name carries the index for logs, for example GridItem_(3).
            Name = $"GridItem_({itemIndex})";
            Focusable = true;
            Checked = item.Checked;
            Disabled = item.Disabled;
            CheckBoxVisibility = item.CheckBoxVisibility;

            // When no content is found, the flags above are already applied, but the image and
            // texts keep whatever this tile showed before.
            var content = item.ContentInfo;
            if (content == null)
            {
                ArtLog.E($"Content[{item.ContentID}] is null. The title and thumbnail of [{Name}] cannot be set.");
                return;
            }
            SetMainImage(content);

            // A null or empty title falls back to a localized placeholder string.
            MainText = string.IsNullOrEmpty(content.Title) ? ArtAppTextResources.Resources.COM_SID_UNKNOWN_KR_DOUBLE : content.Title;

            if (content.ContentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.PIXNET_N_PHOTO_LOADING ||
                content.ContentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.GOOGLE_ARTS ||
                content.ContentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.PIXNET_N_PHOTO_ERROR)
            {
                // hide subtext in case of Google Art, Loading, Error
                SubText1 = string.Empty;
                // The subtext layout is hidden here and shown again in the else branch, so a
                // reused view shows it for ordinary items.
                if (GetElement("TextTile") is TextTileBase textTile)
                {
                    if (textTile.GetElement("SubTextLayout") is Layout subTextLayout)
                    {
                        subTextLayout.Hide();
                    }
                }
            }
            else
            {
                SubText1 = content.ArtistName;
                if (GetElement("TextTile") is TextTileBase textTile)
                {
                    if (textTile.GetElement("SubTextLayout") is Layout subTextLayout)
                    {
                        subTextLayout.Show();
                    }
                }
            }

            ArtLog.I($"OnBindItemView... itemIndex:{itemIndex}, Checked:{Checked}, CheckBoxVisibility:{CheckBoxVisibility}");
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // Returning early once disposed means the stroke is cleared only on the first call.
            if (Disposed)
            {
                return;
            }
            HideStrokeLine();
            base.Dispose(type);
        }

        #endregion

        #region Event
        public override void OnFocusGained()
        {
            // The base focus handling runs first, then the stroke is added.
            base.OnFocusGained();
            ShowStrokeLine();
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
            HideStrokeLine();
        }
        #endregion

        #region UI

        void SetMainImage(Com.Quavilor.TV.ArtApp.DataManagement.Content content)
        {
            string thumbnailUrl = string.Empty;
            // Makes the same choice as ArtGridBridge.GetThumbnailUrl: bundled images for error and
            // loading, the small thumbnail once DownloadManager reports it downloaded, otherwise
            // the default image.
            if (content.ContentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.PIXNET_N_PHOTO_ERROR)
            {
                thumbnailUrl = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_photo_error.webp");
            }
            else if (content.ContentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.PIXNET_N_PHOTO_LOADING)
            {
                thumbnailUrl = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_photo_loading.webp");
            }
            else
            {
                thumbnailUrl = Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.Instance.CheckDownloaded(content.SmallThumbnailUrl, content.SmallThumbnailPath, content.PreInstalled) ?
                        content.SmallThumbnailPath : UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
            }

            MainImageResourceURL = thumbnailUrl;
        }

        void ShowStrokeLine()
        {
            // Hide after removing if any stroke exists.
            HideStrokeLine();
            // The stroke has the tile's size and is centered on the tile, so it frames it;
            // clearing first keeps at most one stroke when focus is gained again.
            strokeLine = new ImageBox()
            {
                Name = "Stroke_Line",
                UnitSize = GUIDefines.GridItemSize,
                ResourceUrl = UIUtil.GetResourcePath("lifestyle_home_img_focus_stroke_content.9.webp"),

                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true,
            };
            Add(strokeLine);
            strokeLine.RaiseToTop(); // Raise on release composite layer.
        }

        void HideStrokeLine()
        {
            // This runs even before any stroke exists, on the first focus gain and on Dispose of a
            // tile that was never focused.
            UIUtil.DisposeAndErase(ref strokeLine);
        }

        #endregion
    }
}

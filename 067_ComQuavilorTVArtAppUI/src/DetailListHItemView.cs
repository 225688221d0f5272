/*
 * Draws one related item as a tile with its title, artist and small thumbnail, using a bundled
 * default image until the thumbnail file has been downloaded. While the tile has focus it overlays
 * a stroke image of the same size. The overlay is created on focus gain and disposed on focus loss
 * and on dispose.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Color = Tizen.NUI.Color;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class DetailListHItemView : ImageTileBottom
    {
        private ImageBox strokeLine = null;

        public DetailListHItemView() : base("C_ImageTileBottom_05")
        {
            UnitSize = GUIDefines.DetailListItemSize;

            VisibleMainInfoOnFocusedStateOnly = true;

            if (GetElement("MainImage") is ImageBox mainImageBox)
            {
                mainImageBox.ScaleType = ImageBox.ScaleTypes.FitCenterCrop;
            }
        }

        /// <summary>
        /// Binding again after a download repeats the check below, so the tile switches from the
        /// default image to the downloaded file. An item whose ContentInfo is neither type keeps
        /// its previous texts and image.
        /// </summary>
        public void OnBindItemView(DetailListHItem item)
        {
            if (item.ContentInfo is Content content)
            {
                MainText = content.Title;
                SubText1 = content.ArtistName;
                bool isDownloaded = DownloadManager.Instance.CheckDownloaded(content.SmallThumbnailUrl, content.SmallThumbnailPath, content.PreInstalled);
                MainImageResourceURL = isDownloaded ? content.SmallThumbnailPath : UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
            }
            else if (item.ContentInfo is RelatedInfo relatedInfo)
            {
                MainText = relatedInfo.Name;
                // Related entries have no artist line, so the subtitle is cleared rather than left
                // over from an earlier binding.
                SubText1 = string.Empty;
                bool isDownloaded = DownloadManager.Instance.CheckDownloaded(relatedInfo.ThumbnailURL, relatedInfo.ThumbnailPath, false);
                MainImageResourceURL = isDownloaded ? relatedInfo.ThumbnailPath : UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
            }

            Focusable = true;

            this.UpdateLayout();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            // Disposes the overlay before the base dispose runs.
            HideStrokeLine();
            base.Dispose(type);
        }

        public override void OnFocusGained()
        {
            base.OnFocusGained();

            ShowStrokeLine();
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();

            HideStrokeLine();
        }

        private void ShowStrokeLine()
        {
            // Drops any existing overlay first, so repeated focus gains never stack two strokes.
            HideStrokeLine();

            strokeLine = new ImageBox()
            {
                Name = "Stroke_Line",
                UnitSize = GUIDefines.DetailListItemSize,
                ResourceUrl = UIUtil.GetResourcePath("lifestyle_home_img_focus_stroke_content.9.webp"),

                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
            };
            Add(strokeLine);
            // Raised above the tile's other children so the stroke is drawn over the image.
            strokeLine.RaiseToTop();
        }

        private void HideStrokeLine()
        {
            UIUtil.DisposeAndErase(ref strokeLine);
        }
    }
}

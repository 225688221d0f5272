/*
 * Builds the thumbnail area of a music player screen inside a background layout supplied by the
 * caller. RenderView reads a JSON parameter from the view info and, in a fixed order, paints the
 * background, adds an image row and a vertical text column, fills them with a thumbnail, title,
 * artist and a bottom spacer, then rebalances weights by the title's line count. The thumbnail is
 * a cached .jpg named by content_id when that file exists, otherwise a default image;
 * UpdateMaskView and OnThumbnailLoadFail swap it later. A high-contrast event subscription made in
 * the constructor is removed in DestroyView, and its handler repaints the background.
 */
using System.Collections.Generic;
using static Tizen.TV.Service.MyContents.Interop;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using LitJson;
using TextResources;

namespace Tizen.TV.Service.MyContents
{
    internal class MPThumbAreaView : FluxView
    {
        /// <summary>
        /// background layout of ThumbAreaView
        /// </summary>
        private Layout thumbareaLayout = null;

        /// <summary>
        /// Horizontal row holding the thumbnail; created by CreateImageLayout and disposed and set
        /// to null in DestroyView.
        /// </summary>
        private Layout imageLayout = null;
        /// <summary>
        /// Created only by AddThumbImageBox, so it stays null until RenderView passes its early
        /// checks; UpdateMaskView checks for that.
        /// </summary>
        private ImageBox thumb = null;

        /// <summary>
        /// The text column and its children are public; textLayout is disposed and set to null in
        /// DestroyView.
        /// </summary>
        public Layout textLayout = null;
        public TextBox titleText = null;
        public TextBox artistText = null;
        public Layout bottomLayout = null;

        /// <summary>
        /// Four floats used as the red, green, blue and alpha of the background; replaced on each
        /// HighContrast call.
        /// </summary>
        private float[] color = new float[4];

        /// <summary>
        /// The parent becomes the background layout; with a null parent RenderView returns early
        /// and HighContrast paints nothing.
        /// </summary>
        public MPThumbAreaView(Layout parent = null)
        {
            MCLogger.E("Constructor");
            // Must be matched by the Remove in DestroyView, which uses the same event name and
            // handler.
            EventMediator.On("EventTypeHighcontrastChange", onHighContrast);
            thumbareaLayout = parent;
        }

        /// <summary>
        /// Builds nothing and returns early when viewInfo, its parameter or the background layout
        /// is null.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            StreamLineLog.Start(85u, Interop.Streamline.AnnotateColor.Red, "ThumbAreaView.RenderView");
            MCLogger.E("start!");

            if (viewInfo == null)
            {
                MCLogger.E("viewInfo = null ");
                return;
            }

            JsonData param = null;
            // A non-null parameter of any type other than JsonData makes this cast throw
            // InvalidCastException; null passes through to the check below.
            param = (JsonData)viewInfo.currentViewInfo.Parameter;
            MCLogger.E(string.Format("param = [{0}]", param));

            if (param == null)
            {
                MCLogger.E("param = null ");
                return;
            }

            if (thumbareaLayout == null)
            {
                MCLogger.E("thumbareaLayout is null, return");
                return;
            }

            // Order matters: both layouts must exist before children are added to them, the spacer
            // is added after title and artist so it sits below them, and SetWeightByTextLine needs
            // both titleText and bottomLayout.
            HighContrast();
            CreateImageLayout();
            CreateTextLayout();
            AddThumbImageBox(param);
            AddTitleText(param);
            AddArtistText(param);
            CreateBottomLayout();
            SetWeightByTextLine();

            MCCommonFunction.UpdateLayout(thumbareaLayout);

            MCLogger.E("Create end!");
            StreamLineLog.End(85u);
        }

        private void CreateImageLayout()
        {
            imageLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR_HORIZONTAL) { Name = "thumbnailLayout" };
            imageLayout.LayoutParam.Padding.Top = MCOSDDefines.IMAGELAYOUT_TOP;
            imageLayout.LayoutParam.Padding.Bottom = 0;

            (imageLayout.LayoutParam as LayoutItemParam).WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_MATCH_PARENT;
            (imageLayout.LayoutParam as LayoutItemParam).HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FIXED;
            (imageLayout.LayoutParam as LayoutItemParam).Weight = MCOSDDefines.IMAGELAYOUT_HEIGHT;

            imageLayout.LayoutParam.Rearrange = RearrangeRules.APPLY_INTERNAL;
            imageLayout.LayoutParam.Align = Aligns.ALIGN_CENTER;
            imageLayout.Focusable = false;

            // Added first, so the image row sits above the text column in the background layout.
            thumbareaLayout.Add(imageLayout);
        }

        private void CreateTextLayout()
        {
            // Vertical column aligned to the bottom; it receives title, artist and the bottom
            // spacer in that order.
            textLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR_VERTICAL) { Name = "titleAndArtistLayout" };
            textLayout.Focusable = false;
            textLayout.LayoutParam.ItemGap = MCOSDDefines.TEXTLAYOUT_ITEMGAP;
            textLayout.LayoutParam.Align = Aligns.ALIGN_BOTTOM;
            textLayout.LayoutParam.Padding.Top = 4;

            (textLayout.LayoutParam as LayoutItemParam).WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_MATCH_PARENT;
            (textLayout.LayoutParam as LayoutItemParam).HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FIXED;
            (textLayout.LayoutParam as LayoutItemParam).Weight = MCOSDDefines.TEXTLAYOUT_HEIGHT;
            textLayout.LayoutParam.Rearrange = RearrangeRules.APPLY_INTERNAL;

            thumbareaLayout.Add(textLayout);
        }

        private void AddThumbImageBox(JsonData param)
        {
            MCLogger.E("");
            // The default image is set here and set again by the else branch below when no cached
            // thumbnail is found.
            thumb = new ImageBox()
            {
                Name = "musicplayerThumb",
                UnitSize = new UnitSize(MCOSDDefines.THUMB_WIDTH, MCOSDDefines.THUMB_HEIGHT),
                MaximumUnitSize = new UnitSize(1, 1),
                ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png"
            };

            thumb.Focusable = false;
            thumb.ClearBackground();
            // The mask applies to whatever the URL points to, including images set later by
            // UpdateMaskView or OnThumbnailLoadFail.
            thumb.AlphaMaskUrl = MCResourceController.GetMyContentsResourcePath("player_music_mask.png");

            // All parts must hold: param non-null, a non-null content_id key, a non-empty string,
            // and an existing file; for content_id 42 the file is the thumbnail base path plus
            // "42.jpg". The && order ensures the key is read only after ContainsKey succeeds.
            if ((param != null) && ((param.ContainsKey("content_id") && param["content_id"] != null)) && (!string.IsNullOrEmpty(param["content_id"].ToString())) && (checkThumbnailCache(MCThumbStorageUtil.GetMusicPlayerThumbnailBasePath() + param["content_id"].ToString() + ".jpg") == true))
            {
                MCLogger.E(" param[content_id] = [" + param["content_id"].ToString() + "]");
                thumb.ResourceUrl = MCThumbStorageUtil.GetMusicPlayerThumbnailBasePath() + param["content_id"].ToString() + ".jpg";
            }
            else
            {
                MCLogger.E(" use default thumb");
                thumb.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            }
            imageLayout.Add(thumb);
        }

        private void AddTitleText(JsonData param)
        {
            MCLogger.E("create title text");
            // The placeholder text is replaced below by the title or the unknown-item resource
            // string.
            titleText = new TextBox("C_TextBoxMultiLine_01")
            {
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = 48,
                TextColor = Color.White,
                Text = "Title text",
                MinimumUnitSize = new UnitSize(1, 1)
            };
            // Caps the title's height; TITLE_WEIGHT here is the single-line value that
            // SetWeightByTextLine may replace.
            titleText.MaximumUnitSize.Height = MCOSDDefines.TITLE_MAX_HEIGHT;

            titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_MATCH_PARENT;
            titleText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FIXED;
            titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;

            // A missing key or null value falls back to the unknown-item resource string.
            if ((param != null) && ((param.ContainsKey("title") && param["title"] != null)))
            {
                titleText.Text = (string)param["title"];
            }
            else
            {
                titleText.Text = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
            }

            MCLogger.E("render titleText : [" + titleText.Text + "]");
            titleText.Focusable = false;
            titleText.OverflowOption = 3;
            textLayout.Add(titleText);
            // LineCount is read after the box joins the text column; SetWeightByTextLine reads it
            // again after a layout refresh.
            MCLogger.E(string.Format("titleText line count： [{0}]", titleText.LineCount));
        }

        private void AddArtistText(JsonData param)
        {
            // Single-line style for the artist, whereas the title uses the multi-line style.
            artistText = new TextBox("C_TextBoxSingleLine_01")
            {
                MinimumUnitSize = new UnitSize(1, 1),
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = 28,
                TextColor = Color.White,
                Text = "Artist text"
            };

            MCLogger.E("render create artist");
            // Same fallback as the title: a missing or null artist shows the unknown-item string.
            if ((param != null) && ((param.ContainsKey("artist") && param["artist"] != null)))
            {
                artistText.Text = (string)param["artist"];
            }
            else
            {
                artistText.Text = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
            }
            MCLogger.E("create artistText.Text =  [" + artistText.Text + "]");

            artistText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_MATCH_PARENT;
            artistText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FIXED;
            artistText.LayoutParam.Weight = MCOSDDefines.ARTIST_WEIGHT;
            artistText.Focusable = false;
            textLayout.Add(artistText);
        }

        private void CreateBottomLayout()
        {
            bottomLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR_HORIZONTAL) { Name = "bottomLayout" };
            (bottomLayout.LayoutParam as LayoutItemParam).WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_MATCH_PARENT;
            (bottomLayout.LayoutParam as LayoutItemParam).HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FIXED;
            (bottomLayout.LayoutParam as LayoutItemParam).Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;

            // Added last in the column so the spacer sits beneath the artist.
            textLayout.Add(bottomLayout);
            // The layout is refreshed here, before SetWeightByTextLine reads titleText.LineCount.
            MCCommonFunction.UpdateLayout(thumbareaLayout);
        }

        /// <summary>
        /// Splits the column's weight between title and spacer: a LineCount of 2 selects
        /// TITLE_MULTILINE_WEIGHT and BOTTOMPADDING_MULTILINE_WEIGHT, 1 restores the single-line
        /// values, and 0 leaves the values set at creation, which are the same single-line ones.
        /// </summary>
        private void SetWeightByTextLine()
        {
            MCLogger.E(string.Format("title text line count： [{0}]", titleText.LineCount));
            if (titleText.LineCount > 1)
            {
                titleText.LayoutParam.Weight = MCOSDDefines.TITLE_MULTILINE_WEIGHT;
                (bottomLayout.LayoutParam as LayoutItemParam).Weight = MCOSDDefines.BOTTOMPADDING_MULTILINE_WEIGHT;
            }
            else if (titleText.LineCount == 1)
            {
                titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;
                (bottomLayout.LayoutParam as LayoutItemParam).Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
            }
        }

        public void UpdateThumbLayout()
        {
            MCLogger.E("");
            MCCommonFunction.UpdateLayout(thumbareaLayout);
        }

        /// <summary>
        /// Unsubscribes from high-contrast events, then disposes only the two child layouts; the
        /// background layout passed to the constructor is not disposed here.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView");

            EventMediator.Remove("EventTypeHighcontrastChange", onHighContrast);

            MCUtility.GetInstance().ComponentDispose(imageLayout);
            imageLayout = null;
            MCUtility.GetInstance().ComponentDispose(textLayout);
            textLayout = null;

            MCLogger.E("end !!!!");
        }

        /// <summary>
        /// Replaces the thumbnail image; a null or empty URL falls back to the default image, and
        /// when thumb has not been created only the layout refresh runs.
        /// </summary>
        public void UpdateMaskView(string imageurl)
        {
            StreamLineLog.Start(81u, Interop.Streamline.AnnotateColor.Red, "ThumbAreaView.UpdateMaskView");
            MCLogger.E("imageurl: [" + imageurl + "]");

            if ((imageurl == null) || (imageurl == ""))
            {
                MCLogger.E("imageurl = null");
                imageurl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            }

            if (thumb != null)
            {
                thumb.ResourceUrl = imageurl;
                MCLogger.E("current imageurl is updated");
            }

            MCCommonFunction.UpdateLayout(imageLayout);

            StreamLineLog.End(81u);
            MCLogger.E("end");
        }

        /// <summary>
        /// Only LOAD_FINISHED and READY count as success; LOADING, UNKNOWN, ERROR and any other
        /// status take the failure path, which resets the image to the default.
        /// </summary>
        private void Thumb_ResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            MCLogger.E("...... Thumb_ResourceReady");
            ImageBox imageView = sender as ImageBox;
            if (imageView == null)
            {
                MCLogger.E("imageView is null!");
                return;
            }

            MCLogger.E(string.Format("ThumbnailImageLoad Status : {0}", imageView.LoadingStatus));

            switch (imageView.LoadingStatus)
            {
                case ImageBox.LoadingStatusTypes.LOAD_FINISHED:
                case ImageBox.LoadingStatusTypes.READY:
                    OnThumbnailLoadSuccess();
                    break;
                case ImageBox.LoadingStatusTypes.UNKNOWN:
                case ImageBox.LoadingStatusTypes.ERROR:
                case ImageBox.LoadingStatusTypes.LOADING:
                default:
                    OnThumbnailLoadFail();
                    break;
            }
        }

        public void OnThumbnailLoadSuccess()
        {
            MCLogger.E("load thumbnail Success");
        }

        /// <summary>
        /// Swaps in the default image and refreshes the image row so it is redrawn.
        /// </summary>
        public void OnThumbnailLoadFail()
        {
            MCLogger.E(" OnThumbnailLoadFail");

            thumb.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            MCCommonFunction.UpdateLayout(imageLayout);
        }

        /// <summary>
        /// Checks only that the file exists on disk, not that it decodes as an image; load failures
        /// are handled by the status handler.
        /// </summary>
        private bool checkThumbnailCache(string thumb)
        {
            if (global::System.IO.File.Exists(thumb))
            {
                MCLogger.E("thumb: [" + thumb + "] Exists");
                return true;
            }
            MCLogger.E("thumb: [" + thumb + "] not Exists");
            return false;
        }

        /// <summary>
        /// Handler for EventMediator; the event payload is ignored and the background is recomputed
        /// from the current setting.
        /// </summary>
        public void onHighContrast(object o)
        {
            HighContrast();
        }

        /// <summary>
        /// Asks GetHighContrast for a color from "#000000" with 255 when high contrast is on and 0
        /// when off, and uses the four returned floats as the background RGBA; nothing changes when
        /// the background layout is null.
        /// </summary>
        public void HighContrast()
        {
            MCLogger.E(string.Format("MPThumbAreaView highContrast = [{0}]", MCCommonFunction.IsHighContrast()));
            if (thumbareaLayout != null)
            {
                color = MPMusicPlayerUtility.Instance.GetHighContrast("#000000", (MCCommonFunction.IsHighContrast() ? 255 : 0));
                thumbareaLayout.BackgroundColor = new Color(color[0], color[1], color[2], color[3]);
            }
        }
    }
}

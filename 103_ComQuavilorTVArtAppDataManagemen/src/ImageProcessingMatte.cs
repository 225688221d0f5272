/*
 * Builds a framed display image from a content image and a matte style, using OpenCvSharp.
 * ApplyMatte is the entry point: it picks a compose routine by matte type. Each routine resizes
 * the content in place and loads matte, bevel or shadow images from paths that Matte supplies. It
 * then layers them either by copying into sub-regions or through OverlayImage, which alpha-blends
 * pixel by pixel over raw bytes. Target sizes, rectangles and the portrait or landscape choice all
 * come from the MatteBase argument, and portrait mattes are turned 90° clockwise after loading.
 * The caller's content Mat is changed in place, and every failure is logged and rethrown as
 * ImageProcessingException.
 */
using System.Linq;
using System.IO;

using OpenCvSharp;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Has no instance fields, so the shared Instance and any other instance behave the same, and
    /// calls keep no state between them.
    /// </summary>
    sealed class ImageProcessingMatte
    {
        /// <summary>
        /// Shared instance used by callers and by ComposeCollageMatte for its channel conversion.
        /// </summary>
        static internal ImageProcessingMatte Instance { get; } = new ImageProcessingMatte();

        internal ImageProcessingMatte()
        {

        }

        /// <summary>
        /// Sends the content to one compose routine by matte type; three Modern variants share one
        /// routine, and four collage variants share another. composedMat is the new frame, except
        /// for MatteType.None, where it can be the content Mat itself or a view into it.
        /// </summary>
        internal void ApplyMatte(Mat contentMat, out Mat composedMat, MatteType matteType, MatteColor matteColor, MatteBase info)
        {
            try
            {
                switch (matteType)
                {
                    case MatteType.None:
                        ComposeNoneMatte(contentMat, out composedMat, info);
                        break;
                    case MatteType.ModernThin:
                    case MatteType.Modern:
                    case MatteType.ModernWide:
                        ComposeModernMatte(contentMat, out composedMat, matteType, matteColor, info);
                        break;
                    case MatteType.Shadowbox:
                        ComposeShadowboxMatte(contentMat, out composedMat, matteColor, info);
                        break;
                    case MatteType.Flexible:
                        ComposeFlexibleMatte(contentMat, out composedMat, matteColor, info);
                        break;
                    case MatteType.Panoramic:
                    case MatteType.Triptych:
                    case MatteType.Mixed:
                    case MatteType.Squares:
                        ComposeCollageMatte(contentMat, out composedMat, matteType, matteColor, info);
                        break;
                    // An unknown type is logged and returns null instead of throwing, so callers
                    // must check composedMat.
                    default:
                        ArtLog.E($"Not support type({matteType})!");
                        composedMat = null;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Every exception is wrapped again, including ImageProcessingException from the
                // compose routines, so the first cause sits one or more InnerException levels
                // down.
                ArtLog.E(ex.Message);
                throw new ImageProcessingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Fills the whole Max area with no frame by scaling the content to cover it and then
        /// cropping the centre.
        /// </summary>
        void ComposeNoneMatte(Mat contentMat, out Mat composedMat, MatteBase info)
        {
            try
            {
                ArtLog.I("src image, width = " + contentMat.Width.ToString() + ", height = " + contentMat.Height.ToString());
                // If the content already matches Max exactly, the same Mat object comes back
                // without any copy.
                var max = info.Max;
                if (contentMat.Width == max.Width && contentMat.Height == max.Height)
                {
                    composedMat = contentMat;
                    return;
                }

                // Takes the larger of the two ratios, so both sides reach at least Max (cover, not
                // fit). For example, 1920x1200 into 3840x2160 gives ratioW 2 and ratioH 1.8, so
                // the ratio is 2 and the result is 3840x2400.
                float ratioW = (float)max.Width / (float)contentMat.Width;
                float ratioH = (float)max.Height / (float)contentMat.Height;
                float ratio = ratioW < ratioH ? ratioH : ratioW;
                int width = (int)(contentMat.Width * ratio);
                int height = (int)(contentMat.Height * ratio);
                ArtLog.I($"ratioW:{ratioW},ratioH:{ratioH},ratio:{ratio},  res start {contentMat.Width}x {contentMat.Height} -> {width}x{height}");

                // Resizes into contentMat itself, so the caller's Mat object now holds the scaled
                // pixels.
                Cv2.Resize(contentMat, contentMat, new OpenCvSharp.Size(width, height));

                // After scaling, a source with the same aspect as Max needs no crop.
                if (contentMat.Height == max.Height && contentMat.Width == max.Width)
                {
                    composedMat = contentMat;
                    return;
                }

                // Centre crop of the overflow: in the 3840x2400 example, X is 0 and Y is
                // (2400-2160)/2 = 120.
                Rect rect = new Rect();
                rect.X = (width - max.Width) / 2;
                rect.Y = (height - max.Height) / 2;
                rect.Width = max.Width;
                rect.Height = max.Height;

                // SubMat is a view, so the result shares pixel data with the resized contentMat.
                composedMat = contentMat.SubMat(rect);
                ArtLog.I($"rect {rect.X}x {rect.Y} / {rect.Width}x{rect.Height} => compose image ({composedMat.Width} x {composedMat.Height})");
            }
            catch (System.Exception ex)
            {
                ArtLog.E(ex.Message);
                throw new ImageProcessingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds a Modern matte in layers. The content is cropped into a bevel-sized 3-channel
        /// canvas, and the bevel PNG is blended over it. That canvas is then copied into the centre
        /// of the full matte background.
        /// </summary>
        void ComposeModernMatte(Mat contentMat, out Mat composedMat, MatteType type, MatteColor matteColor, MatteBase info)
        {
            try
            {
                // Fits the content inside Max while keeping its aspect ratio. This can scale up as
                // well as down.
                Resize(ref contentMat, info.Max);
                ArtLog.I("src image, width = " + contentMat.Width.ToString() + ", height = " + contentMat.Height.ToString());

                var matteFileName = "";
                // If the colour has no entry, TryGetValue leaves the name null, so the path is
                // MATTE_PATH alone.
                Matte.dicMatteFileName.TryGetValue(matteColor, out matteFileName);
                var mattePath = Matte.MATTE_PATH + matteFileName;

                var bevelPath = Matte.GetMatteBevelPath(type, matteColor, info.Mode);

                // Missing resources become an ImageProcessingException here, which the catch below
                // wraps once more.
                if (!System.IO.File.Exists(mattePath) || !System.IO.File.Exists(bevelPath))
                {
                    throw new ImageProcessingException(mattePath + ", " + bevelPath + " isn't existance");
                }

                // Bevel size follows the variant: ModernWide and ModernThin have their own sizes,
                // and Modern uses the default.
                Size bevelSize = (type == MatteType.ModernWide) ?
                    info.ModernWideBevel : ((type == MatteType.ModernThin) ? info.ModernThinBevel : info.ModernBevel);
                // The new Mat is not cleared; its pixels are set by the content copy and the bevel
                // overlay that follow.
                Mat background = new Mat(bevelSize, MatType.CV_8UC3);

                // Throws if the fitted content is smaller than the artwork size for this variant.
                SetContentImageToBackground(contentMat, background, type, info);

                ArtLog.I(" bevelPath : " + bevelPath + " ");
                // Read with alpha kept, because OverlayImage reads channel 3 of the foreground as
                // opacity.
                Mat bevel = new Mat(bevelPath, ImreadModes.Unchanged);
                OverlayImage(background, bevel, new Point(0, 0));
                bevel.Dispose();

                ArtLog.I(" mattePath : " + mattePath + " ");
                // Loads the full-size matte as composedMat, rotated for portrait.
                GetShadowBackground(out composedMat, mattePath, info);

                // Offsets that centre the bevel canvas on the matte; the matte must be at least as
                // large as bevelSize in both directions, or the ROI below throws.
                int x = (composedMat.Width - background.Width) / 2;
                int y = (composedMat.Height - background.Height) / 2;
                ArtLog.I($" {composedMat.Width}, {background.Width}, x:{x} / {composedMat.Height}, {background.Height}, x :{y}/ {bevelSize.Width}, {bevelSize.Height}   ");

                // ROI header over composedMat; writing into it writes into the matte.
                Mat bg_ = new Mat(composedMat, new Rect(x, y, bevelSize.Width, bevelSize.Height));
                // CopyTo writes in place only when the matte is also 8-bit 3-channel; with any
                // other type, OpenCV gives bg_ new memory, and the matte is left as it was.
                background.CopyTo(bg_);

                background.Dispose();
                bg_.Dispose();

                ArtLog.I("compose image, width = " + composedMat.Width.ToString() + ", height = " + composedMat.Height.ToString());
            }
            catch (System.Exception ex)
            {
                ArtLog.E(ex.Message);
                throw new ImageProcessingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Brings a Mat to BGR in place: fewer than 3 channels are treated as grayscale, and more
        /// than 3 as BGRA. A 3-channel Mat is left as it is.
        /// </summary>
        internal void ConvertTo3Channel(ref Mat matr)
        {
            int srcChannels = matr.Channels();
            if(srcChannels != 3)
            {
                // GRAY2BGR expects exactly one channel, so a 2-channel input would make OpenCV
                // throw.
                if(srcChannels < 3) {
                    ArtLog.I($"Need to convert channel. current : {srcChannels} -> GRAY2BGR");
                    Cv2.CvtColor(matr, matr, ColorConversionCodes.GRAY2BGR);
                } else {
                    ArtLog.I($"Need to convert channel. current : {srcChannels} -> BGRA2BGR");
                    Cv2.CvtColor(matr, matr, ColorConversionCodes.BGRA2BGR);
                }
            }
        }

        /// <summary>
        /// Copies the same rectangle from src to result. Both Mats use one coordinate system, so
        /// the rect must lie inside each of them.
        /// </summary>
        void SubMatCopyToResult(ref Mat src, ref Mat result, Rect rect)
        {
            ArtLog.E($"src({src.Width}, {src.Height}), result({result.Width}, {result.Height}), rect({rect.X}, {rect.Y}, {rect.Width}, {rect.Height})");
            // The destination view only receives the pixels if src and result share the same type;
            // after the landscape collage conversion, that means a 3-channel matte.
            Mat src_ = src.SubMat(rect);
            Mat dest_ = result.SubMat(rect);
            src_.CopyTo(dest_);
        }

        /// <summary>
        /// Copies the collage panels of the given layout from the content into the matte at the
        /// same positions. Mixed has two panels, Triptych and Squares have three each, and
        /// Panoramic has one.
        /// </summary>
        bool ApplyContentToBackground(Mat contentMat, Mat LandBackgroundColorMat, MatteType type, MatteBase info)
        {
            ArtLog.I($"+ {type}");
            if(type == MatteType.Mixed)
            {
                SubMatCopyToResult(ref contentMat, ref LandBackgroundColorMat, info.MixedLeftRect);
                SubMatCopyToResult(ref contentMat, ref LandBackgroundColorMat, info.MixedRightRect);
            }
            else if(type == MatteType.Triptych)
            {
                SubMatCopyToResult(ref contentMat, ref LandBackgroundColorMat, info.TriptychLeftRect);
                SubMatCopyToResult(ref contentMat, ref LandBackgroundColorMat, info.TriptychCenterRect);
                SubMatCopyToResult(ref contentMat, ref LandBackgroundColorMat, info.TriptychRightRect);
            }
            else if(type == MatteType.Squares)
            {
                SubMatCopyToResult(ref contentMat, ref LandBackgroundColorMat, info.SquaresLeftRect);
                SubMatCopyToResult(ref contentMat, ref LandBackgroundColorMat, info.SquaresCenterRect);
                SubMatCopyToResult(ref contentMat, ref LandBackgroundColorMat, info.SquaresRightRect);
            } else if(type == MatteType.Panoramic) {
                SubMatCopyToResult(ref contentMat, ref LandBackgroundColorMat, info.PanoramicRect);
            } else {
                // Types outside the collage layouts copy nothing and return false;
                // ComposeCollageMatte ignores the result.
                return false;
            }
            ArtLog.E($"-");
            return true;
        }

        /// <summary>
        /// Scales mat in place to fit inside max while keeping its aspect ratio; a mat already
        /// equal to max is left untouched.
        /// </summary>
        internal void Resize(ref Mat mat, Size max)
        {
            if (mat.Width != max.Width || mat.Height != max.Height)
            {
                float ratioW = (float)max.Width / (float)mat.Width;
                float ratioH = (float)max.Height / (float)mat.Height;
                // The smaller ratio gives the fit. For example, 4000x3000 into 3840x2160 gives
                // ratioW 0.96 and ratioH 0.72, so the ratio is 0.72 and the result is 2880x2160.
                // The int casts truncate, so a side can land one pixel short.
                float ratio = ratioW > ratioH ? ratioH : ratioW;
                int width = (int)(mat.Width * ratio);
                int height = (int)(mat.Height * ratio);
                ArtLog.E($"ratioW:{ratioW},ratioH:{ratioH},ratio:{ratio},  res start {mat.Width}x {mat.Height} -> {width}x{height}");

                // The target is the same Mat, so the caller's object is changed even without the
                // ref being reassigned.
                Cv2.Resize(mat, mat, new Size(width, height));
                ArtLog.E($"res end ");
            }
        }

        /// <summary>
        /// Portrait collage: the content is centred on a rotated matte through alpha blending, and
        /// the bevel is centred and blended on top. The content needs an alpha channel here, which
        /// the caller checks (4 channels).
        /// </summary>
        void ComposePortraitCollageMatte(Mat contentMat, out Mat composedMat, MatteType type, string mattePath, string bevelPath, MatteBase info)
        {
            try
            {
                ArtLog.I("2-0 IsPortait");

                // Transpose followed by a flip around the Y axis turns the landscape matte 90°
                // clockwise into portrait.
                composedMat = new Mat(mattePath, ImreadModes.Unchanged);
                Cv2.Transpose(composedMat, composedMat);
                Cv2.Flip(composedMat, composedMat, FlipMode.Y);

                // Each collage type has its own fit box. Panoramic, and any other type, uses
                // PanoramicResizeMax.
                Size max = (type == MatteType.Mixed) ? info.MixedResizeMax
                    : ((type == MatteType.Triptych) ? info.TriptychResizeMax
                    : ((type == MatteType.Squares) ? info.SquaresResizeMax : info.PanoramicResizeMax));

                ArtLog.I($"2-3 max({max.Width}, {max.Height}), contentMat ({contentMat.Width}, {contentMat.Height}), {contentMat.Channels()}");

                // This is a second fit. The caller already fitted the content to
                // CollageContentSize.
                Resize(ref contentMat, max);
                ArtLog.I($"2-3 portraitBackgroundColorMat ({composedMat.Width}, {composedMat.Height}),  landBackgroundColorMat ({contentMat.Width}, {contentMat.Height}) {contentMat.Channels()}");

                // Centre offsets; a negative value, when the content is larger than the matte, is
                // clamped inside OverlayImage, and that part of the content is cut off.
                int x = (composedMat.Width - contentMat.Width) / 2;
                int y = (composedMat.Height - contentMat.Height) / 2;

                ArtLog.I($"2-4 Apply content({contentMat.Width}, {contentMat.Height}) {x},{y}");

                // Blends the content by its own alpha, so transparent pixels show the matte
                // through.
                OverlayImage(composedMat, contentMat, new Point(x, y));

                // The bevel is also centred by its own size, independent of the content size.
                Mat bevel = new Mat(bevelPath, ImreadModes.Unchanged);

                var bevelW = (composedMat.Width - bevel.Width) / 2;
                var bevelH = (composedMat.Height - bevel.Height) / 2;

                ArtLog.I($"2-5 bevel({bevel.Width}, {bevel.Height}) {bevelW},{bevelH}");

                OverlayImage(composedMat, bevel, new Point(bevelW, bevelH));

                bevel.Dispose();
            }
            catch (System.Exception ex)
            {
                ArtLog.E(ex.Message);
                throw new ImageProcessingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds a collage matte. Portrait mode blends a 4-channel content onto a rotated matte.
        /// Landscape mode converts the content to BGR, copies fixed panel rectangles into the
        /// matte, and then blends the bevel on top.
        /// </summary>
        void ComposeCollageMatte(Mat contentMat, out Mat composedMat, MatteType type, MatteColor matteColor, MatteBase info)
        {
            try
            {
                // Fits the content inside CollageContentSize; the landscape panel rectangles refer
                // to this fitted image.
                Resize(ref contentMat, info.CollageContentSize);

                ArtLog.I("src image, width = " + contentMat.Width.ToString() + ", height = " + contentMat.Height.ToString());

                var matteFileName = "";
                Matte.dicMatteFileName.TryGetValue(matteColor, out matteFileName);
                var mattePath = Matte.MATTE_PATH + matteFileName;

                var bevelPath = Matte.GetMatteBevelPath(type, matteColor, info.Mode);

                ArtLog.I($"mattePath({mattePath}), bevelPath({bevelPath}), Channels({contentMat.Channels()})");

                if (!System.IO.File.Exists(mattePath) || !System.IO.File.Exists(bevelPath))
                {
                    throw new ImageProcessingException(mattePath + ", " + bevelPath + " isn't existance");
                }

                // The portrait path needs alpha, so it rejects anything other than 4 channels
                // before composing.
                if(info.IsPortrait)
                {
                    if(contentMat.Channels() != 4)
                    {
                        throw new ImageProcessingException($"Channels({contentMat.Channels()}) error!");
                    }

                    ComposePortraitCollageMatte(contentMat, out composedMat, type, mattePath, bevelPath, info);
                    ArtLog.I($"Portrait compose image, width({composedMat.Width}), height({composedMat.Height})");
                } else {
                    // Landscape uses the matte as loaded, with no rotation.
                    composedMat = new Mat(mattePath, ImreadModes.Unchanged);
                    // Drops alpha or expands gray so panel copies match a 3-channel matte.
                    Instance.ConvertTo3Channel(ref contentMat);
                    // Uses ApplyContentToBackground; the matte must contain every panel rectangle,
                    // or SubMat throws.
                    ApplyContentToBackground(contentMat, composedMat, type, info);

                    // Centred bevel blended over the panels; it needs an alpha channel for
                    // OverlayImage.
                    Mat bevel = new Mat(bevelPath, ImreadModes.Unchanged);

                    int x = (composedMat.Width - bevel.Width) / 2;
                    int y = (composedMat.Height - bevel.Height) / 2;

                    OverlayImage(composedMat, bevel, new Point(x, y));
                    bevel.Dispose();

                    ArtLog.I($"Landscape compose image, width({composedMat.Width}), height({composedMat.Height})");
                }
            }
            catch (System.Exception ex)
            {
                ArtLog.E(ex.Message);
                throw new ImageProcessingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Shadowbox: draws an eight-piece shadow frame onto the matte and then copies the resized
        /// content on top, so the content covers the inner part of the shadow.
        /// </summary>
        void ComposeShadowboxMatte(Mat contentMat, out Mat composedMat, MatteColor matteColor, MatteBase info)
        {
            try
            {
                // First fits the content to Max. GetResizedContentSize then picks the final size
                // against the ShadowBoxMax threshold.
                Resize(ref contentMat, info.Max);

                ArtLog.I($"src image, width = {contentMat.Width}, height = {contentMat.Height}, mode = {info.Mode}");
                GetResizedContentSize(info, contentMat.Width, contentMat.Height, out int resizedContentWidth, out int resizedContentHeight);

                ArtLog.I("resizedContentWidth = " + resizedContentWidth.ToString() + ", resizedContentHeight = " + resizedContentHeight.ToString());

                // The matte path depends on the compose mode as well as the colour.
                string mattePath = Matte.GetMattePath(info.Mode, matteColor);
                GetShadowBackground(out composedMat, mattePath, info);

                // Eight shadow pieces in a fixed order: four corners, and the top, left, right and
                // bottom edges, indexed as laid out in points_x and points_y.
                Mat[] shadowResources = new Mat[8];
                for (int i = 0; i < shadowResources.Length; ++i)
                {
                    string resourcesPath = Matte.shadowsResourcePath[i];
                    shadowResources[i] = new Mat(resourcesPath, ImreadModes.Unchanged);
                    ArtLog.I("shadow " + i.ToString() + " = " + shadowResources[i].Width.ToString() + ", " + shadowResources[i].Height.ToString());
                }

                // Top-left corner of the centred content inside Max.
                int newContentPosX = (info.Max.Width - resizedContentWidth) / 2;
                int newContentPosY = (info.Max.Height - resizedContentHeight) / 2;
                int newContentWidth = resizedContentWidth;
                int newContentHeight = resizedContentHeight;
                ArtLog.I($"{newContentPosX}, {newContentPosY}, {newContentWidth}, {newContentHeight}");

                // Half the corner size: 30 pixels in the 2K modes, 60 otherwise. Corners start
                // this far outside the content edge.
                int dividePoint = info.Mode == ComposeMode.Landscape_2K || info.Mode == ComposeMode.Portrait_2K ? 30 : 60;

                // Pieces 0/2/5/7 are corners, 1/6 are top and bottom edges, and 3/4 are left and
                // right edges. For example, with Max 3840x2160, content 3000x2000 and d 60, posX
                // is 420: piece 0 is at x 360, piece 1 at x 480 with width 2880, and piece 2 at x
                // 3360, so the top row joins with no gap.
                int[] points_x = new int[8] { newContentPosX - dividePoint, newContentPosX + dividePoint, newContentPosX + newContentWidth - dividePoint,
                newContentPosX - dividePoint, newContentPosX + newContentWidth - dividePoint, newContentPosX - dividePoint,
                newContentPosX + dividePoint, newContentPosX + newContentWidth - dividePoint };
                int[] points_y = new int[8] { newContentPosY - dividePoint, newContentPosY - dividePoint, newContentPosY - dividePoint,
                newContentPosY + dividePoint, newContentPosY + dividePoint, newContentPosY + newContentHeight - dividePoint,
                newContentPosY + newContentHeight - dividePoint, newContentPosY + newContentHeight - dividePoint};

                // Transparent canvas (alpha 0) the size of Max, so areas without a shadow leave
                // the matte unchanged when blended.
                Mat matAll = new Mat(new Size(info.Max.Width, info.Max.Height), MatType.CV_8UC4);
                matAll.SetTo(new Scalar(255, 255, 255, 0));

                // Edges are stretched to the content side minus two half-corners (w - 2d), so they
                // fit between the corners.
                dividePoint *= 2;
                Cv2.Resize(shadowResources[1], shadowResources[1], new Size(resizedContentWidth - dividePoint, shadowResources[1].Height));
                Cv2.Resize(shadowResources[6], shadowResources[6], new Size(resizedContentWidth - dividePoint, shadowResources[6].Height));
                Cv2.Resize(shadowResources[3], shadowResources[3], new Size(shadowResources[3].Width, resizedContentHeight - dividePoint));
                Cv2.Resize(shadowResources[4], shadowResources[4], new Size(shadowResources[4].Width, resizedContentHeight - dividePoint));
               
                // Pieces are copied, not blended, into the canvas; each must be 4-channel 8-bit
                // for the copy to land in matAll. It must also lie inside Max, or the ROI throws.
                for (int i = 0; i < shadowResources.Length; ++i)
                {
                    Mat roi = new Mat(matAll, new Rect(points_x[i], points_y[i], shadowResources[i].Width, shadowResources[i].Height));
                    shadowResources[i].CopyTo(roi);
                    shadowResources[i].Dispose();
                    roi.Dispose();
                }

                // One alpha blend of the whole shadow layer onto the matte.
                OverlayImage(composedMat, matAll, new Point(0, 0));
                matAll.Dispose();

                ArtLog.I("content channel = " + contentMat.Channels().ToString());
                // Same rule as ConvertTo3Channel: the content becomes 3-channel so it can be
                // copied straight into the matte.
                if (contentMat.Channels() != 3)
                {
                    if (contentMat.Channels() < 3)
                    {
                        Cv2.CvtColor(contentMat, contentMat, ColorConversionCodes.GRAY2BGR);
                    }
                    else
                    {
                        Cv2.CvtColor(contentMat, contentMat, ColorConversionCodes.BGRA2BGR);
                    }
                }

                // Brings the content to exactly the size from GetResizedContentSize, so the ROI
                // below matches it.
                ResizeContent(contentMat, resizedContentWidth, resizedContentHeight, info);
                Mat composedMat_ = new Mat(composedMat, new Rect(newContentPosX, newContentPosY, contentMat.Width, contentMat.Height));
                contentMat.CopyTo(composedMat_);
                composedMat_.Dispose();

                ArtLog.I("compose image, width = " + composedMat.Width.ToString() + ", height = " + composedMat.Height.ToString());
            }
            catch (System.Exception ex)
            {
                ArtLog.E(ex.Message);
                throw new ImageProcessingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Flexible matte: like Shadowbox, but the content is copied first, and colour-specific
        /// bevel pieces are then blended over it, so the frame overlaps the content edges.
        /// </summary>
        void ComposeFlexibleMatte(Mat contentMat, out Mat composedMat, MatteColor matteColor, MatteBase info)
        {
            try
            {
                Resize(ref contentMat, info.Max);
                ArtLog.I($"src image, width = {contentMat.Width}, height = {contentMat.Height}, mode = {info.Mode}");

                GetResizedContentSize(info, contentMat.Width, contentMat.Height, out int resizedContentWidth, out int resizedContentHeight);

                string mattePath = Matte.GetMattePath(info.Mode, matteColor);
                GetShadowBackground(out composedMat, mattePath, info);

                int newContentPosX = (info.Max.Width - resizedContentWidth)/2;
                int newContentPosY = (info.Max.Height - resizedContentHeight)/2;
                ArtLog.I($"{newContentPosX}, {newContentPosY}, {resizedContentWidth}, {resizedContentHeight}");

                ArtLog.I("content channel = " + contentMat.Channels().ToString());
                // Converted to BGR before the copy so it matches the matte's channel layout.
                if(contentMat.Channels() != 3)
                {
                    if(contentMat.Channels() < 3)
                    {
                        Cv2.CvtColor(contentMat, contentMat, ColorConversionCodes.GRAY2BGR);
                    }
                    else
                    {
                        Cv2.CvtColor(contentMat, contentMat, ColorConversionCodes.BGRA2BGR);
                    }
                }

                // Content is placed before the frame pieces; swapping this order would hide the
                // bevel's inner edge under the content.
                ResizeContent(contentMat, resizedContentWidth, resizedContentHeight, info);
                Mat composedMat_ = new Mat(composedMat, new Rect(newContentPosX, newContentPosY, contentMat.Width, contentMat.Height));
                contentMat.CopyTo(composedMat_);
                composedMat_.Dispose();

                // Eight bevel pieces chosen by colour and index, in the same corner and edge order
                // as the shadowbox pieces.
                Mat[] shadowResources = new Mat[8];
                for (int i = 0; i < shadowResources.Length; ++i)
                {
                    string resourcesPath = Matte.GetFlxibleBeveResourcePath(matteColor, i);
                    shadowResources[i] = new Mat(resourcesPath, ImreadModes.Unchanged);
                    ArtLog.I("shadow " + i.ToString() + " = " + shadowResources[i].Width.ToString() + ", " + shadowResources[i].Height.ToString());
                }

                // Same half-corner offset and piece layout as Shadowbox.
                int dividePoint = info.Mode == ComposeMode.Landscape_2K || info.Mode == ComposeMode.Portrait_2K ? 30 : 60;

                int[] points_x = new int[8] { newContentPosX - dividePoint, newContentPosX + dividePoint, newContentPosX + resizedContentWidth - dividePoint,
                newContentPosX - dividePoint, newContentPosX + resizedContentWidth - dividePoint, newContentPosX - dividePoint,
                newContentPosX + dividePoint, newContentPosX + resizedContentWidth - dividePoint };
                int[] points_y = new int[8] { newContentPosY - dividePoint, newContentPosY - dividePoint, newContentPosY - dividePoint,
                newContentPosY + dividePoint, newContentPosY + dividePoint, newContentPosY + resizedContentHeight- dividePoint,
                newContentPosY + resizedContentHeight- dividePoint, newContentPosY + resizedContentHeight- dividePoint};

                Mat matAll = new Mat(new Size(info.Max.Width, info.Max.Height), MatType.CV_8UC4);
                matAll.SetTo(new Scalar(255, 255, 255, 0));

                dividePoint *= 2;
                Cv2.Resize(shadowResources[1], shadowResources[1], new Size(resizedContentWidth - dividePoint, shadowResources[1].Height));
                Cv2.Resize(shadowResources[6], shadowResources[6], new Size(resizedContentWidth - dividePoint, shadowResources[6].Height));
                Cv2.Resize(shadowResources[3], shadowResources[3], new Size(shadowResources[3].Width, resizedContentHeight - dividePoint));
                Cv2.Resize(shadowResources[4], shadowResources[4], new Size(shadowResources[4].Width, resizedContentHeight - dividePoint));

                // Each piece is copied into the transparent canvas and then released; out-of-range
                // positions make the ROI constructor throw.
                for (int i = 0; i < shadowResources.Length; ++i)
                {
                    Mat roi = new Mat(matAll, new Rect(points_x[i], points_y[i], shadowResources[i].Width, shadowResources[i].Height));
                    shadowResources[i].CopyTo(roi);
                    shadowResources[i].Dispose();
                    roi.Dispose();
                }

                // Blends the frame over matte and content alike, letting the bevel's alpha show
                // the content through.
                OverlayImage(composedMat, matAll, new Point(0, 0));
                matAll.Dispose();

                ArtLog.I("compose image, width = " + composedMat.Width.ToString() + ", height = " + composedMat.Height.ToString());
            }
            catch (System.Exception ex)
            {
                ArtLog.E(ex.Message);
                throw new ImageProcessingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Always ends with mat resized in place to exactly width x height; if the requested size
        /// does not keep mat's aspect ratio, the image is stretched.
        /// </summary>
        void ResizeContent(Mat mat, int width, int height, MatteBase info)
        {
            // A mat larger than Max in either direction is resized directly.
            if (mat.Width > info.Max.Width || mat.Height > info.Max.Height)
            {
                Cv2.Resize(mat, mat, new Size(width, height));
            }
            else
            {
                // Centred rectangle of the requested size; width and height must not exceed mat's
                // own size, or the ROI throws.
                Rect rect = new Rect((mat.Width - width) / 2, (mat.Height - height) / 2, width, height);
                Mat dummy = new Mat(mat, rect);
                mat.CopyTo(dummy);

                // The final resize sets the size that the callers' ROIs rely on.
                Cv2.Resize(mat, mat, new Size(width, height));
            }
        }

        /// <summary>
        /// Scales the content so one side matches the variant's artwork size, crops out the artwork
        /// area starting maskSize pixels along the other axis, and copies it into the centre of
        /// background.
        /// </summary>
        void SetContentImageToBackground(Mat content, Mat background, MatteType type, MatteBase info)
        {
            // Artwork size and mask offset follow the same Wide, Thin or default choice as the
            // bevel size.
            Size contentSize = (type == MatteType.ModernWide) ?
                info.ModernWideArtWork : ((type == MatteType.ModernThin) ? info.ModernThinArtWork : info.ModernArtWork);

            int maskSize = (type == MatteType.ModernWide) ?
                info.ModernWideMaskSize : ((type == MatteType.ModernThin) ? info.ModernThinMaskSize : info.ModernMaskSize);

            ArtLog.I($"type: {type.ToString()} width: {contentSize.Width}, height: {contentSize.Height}, maskSize: {maskSize}");

            int resizedContentWidth = 0;
            int resizedContentHeight = 0;
            ArtLog.I($"content.Width: {content.Width} info.Max.Width: {info.Max.Width}/ content.Height: {content.Height}, info.Max.Height: {info.Max.Height}");

            // Content smaller than the artwork size in either direction is rejected rather than
            // enlarged.
            if(content.Width < contentSize.Width || content.Height < contentSize.Height)
            {
                throw new ImageProcessingException("Content size is less than minimum");
            }

            // Converts the caller's Mat object in place, because Cv2.CvtColor writes into the same
            // Mat.
            ConvertTo3Channel(ref content);
            // Portrait matches heights and landscape matches widths. For example, a landscape
            // artwork 3000 wide with content 3840x2400 gives ratio 0.78125 and a resize to
            // 3000x1875.
            if (info.IsPortrait)
            {
                double ratio = (double)contentSize.Height / (double)content.Height;
                resizedContentHeight = contentSize.Height;
                resizedContentWidth = (int)(ratio * content.Width);
                ArtLog.I($"ratio:{ratio}, resizeContentWidth: {resizedContentWidth} , resizeContentHeight: {resizedContentHeight}");

                Cv2.Resize(content, content, new Size(resizedContentWidth, resizedContentHeight));
            }
            else
            {
                double ratio = (double)contentSize.Width / (double)content.Width;
                resizedContentWidth = contentSize.Width;
                resizedContentHeight = (int)(ratio * content.Height);
                ArtLog.I($"ratio:{ratio}, resizeContentWidth: {resizedContentWidth} , resizeContentHeight: {resizedContentHeight}");

                Cv2.Resize(content, content, new Size(resizedContentWidth, resizedContentHeight));
            }

            // The crop skips maskSize on the free axis. In the example, with mask 100 and artwork
            // height 1600, rows 100 to 1699 are kept. The resized side must reach maskSize plus
            // the artwork side, or SubMat throws.
            var cropRect = info.IsPortrait ? new Rect(maskSize, 0, contentSize.Width, contentSize.Height) : new Rect(0, maskSize, contentSize.Width, contentSize.Height);
            // Reassigns only the local parameter; the caller's Mat keeps the full resized image,
            // not the crop.
            content = content.SubMat(cropRect);

            ArtLog.I("crop content width = " + content.Width.ToString() + ", height = " + content.Height.ToString());

            int x = (background.Width - content.Width) / 2;
            int y = (background.Height - content.Height) / 2;

            ArtLog.I("x = " + x.ToString() + ", y = " + y.ToString());

            // Centred ROI; background must be at least the artwork size, and it must be 3-channel
            // for the copy to write into it.
            Mat background_ = new Mat(background, new Rect(x, y, content.Width, content.Height));
            content.CopyTo(background_);
        }

        /// <summary>
        /// Alpha-blends foreground onto background in place at location, reading the raw bytes. It
        /// treats foreground byte 3 as alpha, so it expects an 8-bit foreground with at least 4
        /// channels. Each background channel is blended with the foreground channel of the same
        /// index.
        /// </summary>
        void OverlayImage(Mat background, Mat foreground, Point location)
        {
            System.IntPtr backgroundData = background.Data;
            System.IntPtr foregroundData = foreground.Data;
            int foregroundStep = System.Convert.ToInt32(foreground.Step());
            int backgroundStep = System.Convert.ToInt32(background.Step());
            int foregroundChannels = foreground.Channels();
            int backgroundChannels = background.Channels();
            // A negative location is clamped to 0 here and for rows, and sourceX and sourceY then
            // start inside the foreground, so the part off the edge is skipped.
            int X = System.Math.Max(location.X, 0);

            // Rows run in parallel; each task writes only its own row of background, so no two
            // tasks write the same bytes.
            System.Threading.Tasks.Parallel.For(System.Math.Max(location.Y, 0), background.Height, (y) =>
            {
                int sourceY = y - location.Y;
                // Rows below the foreground's bottom edge do nothing.
                if (sourceY >= foreground.Height)
                {
                    return;
                }

                for (int x = X; x < background.Width; x++)
                {
                    int sourceX = x - location.X;
                    if (sourceX >= foreground.Width)
                    {
                        break;
                    }

                    // Indexing by Step handles ROI views and padded rows, because Step is the byte
                    // length of each row.
                    int sourceIndex = sourceY * foregroundStep + sourceX * foregroundChannels;
                    // Alpha of 0 skips the pixel, and 255 copies the foreground value.
                    float alpha_0 = (System.Runtime.InteropServices.Marshal.ReadByte(foregroundData, sourceIndex + 3)) / 255.0f;
                    // Blends as many channels as the background has; for a 4-channel background,
                    // the alpha byte is blended too.
                    for (int i = 0; alpha_0 > 0.0f && i < backgroundChannels; ++i)
                    {
                        byte c_0 = System.Runtime.InteropServices.Marshal.ReadByte(foregroundData, sourceY * foregroundStep + sourceX * foregroundChannels + i);
                        byte c_1 = System.Runtime.InteropServices.Marshal.ReadByte(backgroundData, y * backgroundStep + x * backgroundChannels + i);
                        // Convert.ToByte rounds to nearest. For example, alpha 128/255 (about
                        // 0.502), background 200 and foreground 0 give about 99.6, which rounds to
                        // 100.
                        System.Runtime.InteropServices.Marshal.WriteByte(backgroundData, (y * backgroundStep) + (backgroundChannels * x) + i,
                            System.Convert.ToByte((c_1 * (1.0f - alpha_0) + c_0 * alpha_0)));
                    }
                }
            });
        }

        // return resized width and resized height
        void GetResizedContentSize(MatteBase info, int width, int heigth, out int resizedWidth, out int resizedHeigth)
        {
            // ShadowBoxMax is the size the content is scaled toward, and Max is the limit that
            // starts a proportional fit. Every path sets both outputs.
            int thresholdWidth = info.ShadowBoxMax.Width;
            int thresholdHeight = info.ShadowBoxMax.Height;
            int maxWidth = info.Max.Width;
            int maxHeight = info.Max.Height;

            ArtLog.I($"max = {maxWidth}, {maxHeight} / {thresholdWidth}, {thresholdHeight}");

            resizedWidth = 0;
            resizedHeigth = 0;
            double ratio_x = 0.0;
            double ratio_y = 0.0;

            // Content larger than Max is fitted inside the threshold using the smaller ratio, so
            // the aspect ratio is kept.
            if (width > maxWidth || heigth > maxHeight)
            {
                ratio_x = (double)thresholdWidth / (double)width;
                ratio_y = (double)thresholdHeight / (double)heigth;

                ArtLog.I("ratioW : " + ratio_x.ToString() + ", ratioH : " + ratio_y.ToString());

                if (ratio_x < ratio_y)
                {
                    resizedWidth = (int)(ratio_x * width);
                    resizedHeigth = (int)(ratio_x * heigth);
                }
                else
                {
                    resizedWidth = (int)(ratio_y * width);
                    resizedHeigth = (int)(ratio_y * heigth);
                }

                ArtLog.I("resizedWidth : " + resizedWidth.ToString() + ", resizedHeigth : " + resizedHeigth.ToString());
                return;
            }

            // When both sides reach the threshold, the output is the threshold itself, and the
            // aspect ratio is not kept.
            if (width >= thresholdWidth && heigth >= thresholdHeight)
            {
                resizedWidth = thresholdWidth;
                resizedHeigth = thresholdHeight;

                ArtLog.I("resizedWidth : " + resizedWidth.ToString() + ", resizedHeigth : " + resizedHeigth.ToString());
                return;
            }

            // Only the width reaches the threshold, so the width is pinned to it and the height
            // scales by the same ratio. For example, a threshold of 3000x1700 with content
            // 3840x1600 gives ratio 0.78125 and a height of 1250.
            if (width >= thresholdWidth && heigth < thresholdHeight)
            {
                ratio_x = (double)thresholdWidth / (double)width;
                resizedWidth = thresholdWidth;
                resizedHeigth = (int)(ratio_x * heigth);

                ArtLog.I("ratioW : " + ratio_x.ToString() + ", resizedWidth : " + resizedWidth.ToString() + ", resizedHeigth : " + resizedHeigth.ToString());
                return;
            }

            // Only the height reaches the threshold, so the height is pinned and the width scales
            // by the same ratio.
            if (width < thresholdWidth && heigth >= thresholdHeight)
            {
                ratio_y = (double)thresholdHeight / (double)heigth;
                resizedWidth = (int)(ratio_y * width);
                resizedHeigth = thresholdHeight;

                ArtLog.I("ratioH : " + ratio_y.ToString() + ", resizedWidth : " + resizedWidth.ToString() + ", resizedHeigth : " + resizedHeigth.ToString());
                return;
            }

            // Content smaller than the threshold in both directions keeps its size; this is the
            // last remaining case, so it always matches when reached.
            if (width < thresholdWidth && heigth < thresholdHeight)
            {
                resizedWidth = width;
                resizedHeigth = heigth;

                ArtLog.I("resizedWidth : " + resizedWidth.ToString() + ", resizedHeigth : " + resizedHeigth.ToString());
            }
        }

        /// <summary>
        /// Loads the matte image unchanged, including alpha, and for portrait mode turns it 90°
        /// clockwise, matching the collage portrait path.
        /// </summary>
        void GetShadowBackground(out Mat background, string mattePath, MatteBase info)
        {
            background = new Mat(mattePath, ImreadModes.Unchanged);
            if (info.IsPortrait)
            {
                Cv2.Transpose(background, background);
                Cv2.Flip(background, background, FlipMode.Y);
            }
        }
    }
}

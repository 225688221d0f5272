/*
 * Wraps OpenCV for the art app's image work behind one shared instance. It resizes uploaded photos
 * to panel-sized originals and thumbnails based on 640 × 360, decodes images into tightly packed
 * RGB or RGBA byte arrays, swaps channel order in caller memory, fills transparent pixels with a
 * matte colour, and produces composed or blurred images. ProcessingMyPhotoImage drives the photo
 * path through CalculateAndResize, which asks CalculateResizeResolution for a target size and then
 * copies the file or calls Resize, and through MakeThumbnail, which repeats that for the
 * thumbnail. Compose decodes an image, optionally runs ApplyFilterEffect, then hands it to
 * ImageProcessingMatte and encodes the result. Several steps resize a Mat in place, so the order
 * in which callers read its size matters, and some methods return false on failure while others
 * rethrow ImageProcessingException.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using OpenCvSharp;
    using Tizen.TV.Multimedia.Aifw.Core;
    using Buffer = System.Buffer;

    /// <summary>
    /// Imageprocessing class
    /// </summary>
    public sealed class ImageProcessing
    {
        /// <summary>
        /// ART_MAX_UHD_3840
        /// </summary>
        internal static readonly int ART_MAX_UHD_3840 = 3840;

        /// <summary>
        /// ART_MAX_UHD_2160 
        /// </summary>
        internal static readonly int ART_MAX_UHD_2160 = 2160;

        /// <summary>
        /// ART_MAX_FHD_1920
        /// </summary>
        internal static readonly int ART_MAX_FHD_1920 = 1920;

        /// <summary>
        /// ART_MAX_FHD_1080 
        /// </summary>
        internal static readonly int ART_MAX_FHD_1080 = 1080;

        /// <summary>
        /// ART_SMALL_THUMB_WIDTH
        /// </summary>
        internal static readonly int ART_SMALL_THUMB_WIDTH = 640;

        /// <summary>
        /// ART_SMALL_THUMB_HEIGHT
        /// </summary>
        internal static readonly int ART_SMALL_THUMB_HEIGHT = 360;

        /// <summary>
        /// The constructor is private so Instance is the only object; the class keeps no instance
        /// fields, so the shared instance carries nothing from one call to the next.
        /// </summary>
        private ImageProcessing() { }

        /// <summary>
        /// Gets Instance of this class
        /// </summary>
        public static ImageProcessing Instance { get; } = new ImageProcessing();

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="srcPath">source path</param>
        /// <param name="destPath">destination path</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <param name="needAutoRotate">need auto rotate</param>
        /// <param name="isDownscale">is downscale</param>
        /// <returns>bool</returns>
        public bool Resize(string srcPath, string destPath, int width, int height, bool needAutoRotate, bool isDownscale = false)
        {
            // Resizes the image file at srcPath to exactly width × height, without keeping the
            // aspect ratio, and writes it to destPath in the format SaveImage infers from
            // destPath's extension. Returns the SaveImage result; any failure, including the
            // ImageProcessingExceptions thrown inside, comes out wrapped in a new
            // ImageProcessingException.
            try
            {
                ArtLog.I($"srcPath({srcPath}),destPath({destPath}),width({width}),height({height}),needAutoRotate({needAutoRotate}),isDownscale({isDownscale})");
                bool success = true;
                // OpenCV applies EXIF orientation when reading in Color mode but ignores it in
                // Unchanged mode, so needAutoRotate picks Color to get an upright 3-channel BGR
                // image; Unchanged keeps alpha and the stored depth instead.
                using var src = Cv2.ImRead(srcPath, needAutoRotate ? ImreadModes.Color : ImreadModes.Unchanged);
                if (src is null)
                {
                    throw new ImageProcessingException();
                }

                ArtLog.I($"src.Width({src.Width}),src.Height({src.Height})");

                // Need to check Width and Height.
                if ((src.Width <= 0) || (src.Height <= 0))
                {
                    // A file OpenCV cannot decode comes back as an empty 0 × 0 Mat rather than
                    // null, so this size check is what rejects it.
                    throw new ImageProcessingException($"Invalid Mat src Width({src.Width}) or Height({src.Height})");
                }

                if (isDownscale)
                {
                    // Area interpolation averages source pixels and is used only when the caller
                    // marks the call as a downscale; Linear covers everything else, including
                    // enlargement. Resizing into src itself replaces its pixel buffer.
                    Cv2.Resize(src, src, new Size(width, height), 0, 0, InterpolationFlags.Area);
                }
                else
                {
                    Cv2.Resize(src, src, new Size(width, height), 0, 0, InterpolationFlags.Linear);
                }

                success = src.SaveImage(destPath);
                src.Dispose();

                return success;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                // The original exception is kept as InnerException, so callers see the underlying
                // OpenCV or IO error behind the common exception type.
                throw new ImageProcessingException(e.Message, e);
            }
        }

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="srcMat">Source Mat</param>
        /// <param name="destPath">Destination Path</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="needAutoRotate">Need AutoRotate</param>
        /// <param name="isDownscale">Is Downscale</param>
        /// <returns>bool</returns>
        public bool Resize(ref Mat srcMat, string destPath, int width, int height, bool needAutoRotate, bool isDownscale = false)
        {
            // Performs the same exact-size resize as the path overload, but on a Mat the caller
            // owns. The resize happens in place, so after return srcMat holds the resized pixels
            // and is still the caller's to dispose. CalculateAndResize relies on this in-place
            // change.
            try
            {
                ArtLog.I($"destPath({destPath}),width({width}),height({height}),needAutoRotate({needAutoRotate}),isDownscale({isDownscale})");

                // A null Mat is rejected here; a 0 × 0 Mat passes this check and is caught by the
                // size check below.
                if (srcMat is null)
                {
                    throw new ImageProcessingException();
                }

                ArtLog.I($"src.Width({srcMat.Width}),src.Height({srcMat.Height})");

                // Need to check Width and Height.
                if ((srcMat.Width <= 0) || (srcMat.Height <= 0))
                {
                    throw new ImageProcessingException($"Invalid Mat src Width({srcMat.Width}) or Height({srcMat.Height})");
                }

                if (isDownscale)
                {
                    Cv2.Resize(srcMat, srcMat, new Size(width, height), 0, 0, InterpolationFlags.Area);
                }
                else
                {
                    Cv2.Resize(srcMat, srcMat, new Size(width, height), 0, 0, InterpolationFlags.Linear);
                }

                return srcMat.SaveImage(destPath);
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                throw new ImageProcessingException(e.Message, e);
            }
        }

        /// <summary>
        /// Calculate and resize
        /// </summary>
        /// <param name="srcMat">source mat</param>
        /// <param name="srcPath">source path</param>
        /// <param name="destPath">destination path</param>
        /// <param name="thumbnailType">Thumbnail type</param>
        /// <param name="fileType">File type</param>
        /// <returns>bool</returns>
        internal bool CalculateAndResize(ref Mat srcMat, string srcPath, string destPath, ThumbnailType thumbnailType, string fileType)
        {
            // Computes the target size for the thumbnail type, then either copies the source file
            // byte for byte when the size already matches, or resizes srcMat in place and saves
            // it. It never throws: errors, including File.Copy finding destPath already present,
            // are logged and give false, as does a thumbnail type CalculateResizeResolution does
            // not handle.
            try
            {
                int orgWidth = srcMat.Width;
                int orgHeight = srcMat.Height;
                int destWidth, destHeight;
                if (CalculateResizeResolution(orgWidth, orgHeight, out destWidth, out destHeight, thumbnailType))
                {
                    var needAutoRotate = (fileType == "jpeg") || (fileType == "jpg");
                    // Both sides must shrink for a downscale: 4000 × 3000 to 3840 × 2880 uses
                    // Area, while 1920 × 1080 to 3840 × 2160, or a case where only one side
                    // shrinks, uses Linear.
                    var isDownscale = (orgWidth > destWidth) && (orgHeight > destHeight);
                    ArtLog.I($"(srcWidth:{orgWidth}, srcHeight:{orgHeight} => destWidth:{destWidth}, destHeight:{destHeight}), needAutoRotate: {needAutoRotate}, isDownscale: {isDownscale}");
                    // When the sizes match, decoding and re-encoding are skipped and the original
                    // file bytes are kept; srcMat is left untouched in this branch.
                    if ((orgHeight == destHeight) && (orgWidth == destWidth))
                    {
                        ArtLog.I("Copy");
                        System.IO.File.Copy(srcPath, destPath);
                        return true;
                    }
                    else
                    {
                        ArtLog.I("Resize");
                        // Resize works on srcMat itself, so the caller's Mat object ends up at
                        // destWidth × destHeight.
                        return this.Resize(ref srcMat, destPath, destWidth, destHeight, needAutoRotate, isDownscale);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// get source image size
        /// </summary>
        /// <param name="srcPath">full path of the source image</param>
        /// <param name="width">width of the source image</param>
        /// <param name="height">height of the source image</param>
        public void GetImageSize(string srcPath, ref int width, ref int height)
        {
            // Decodes the whole image only to read its dimensions. Because Color mode applies EXIF
            // orientation, a rotated JPEG reports its upright size. Every failure is rethrown as
            // ImageProcessingException.
            try
            {
                using Mat mat = Cv2.ImRead(srcPath, ImreadModes.Color);
                // An unreadable file gives an empty Mat, which passes this null check and reports
                // 0 × 0.
                if (mat is null)
                {
                    throw new ImageProcessingException();
                }

                width = mat.Width;
                height = mat.Height;
                ArtLog.I("srcPath = " + srcPath + ", width = " + width + ", height = " + height);
                mat.Dispose();
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                throw new ImageProcessingException(e.Message, e);
            }
        }

        /// <summary>
        /// Check is supported image format or not.
        /// </summary>
        /// <param name="srcPath">source path</param>
        /// <returns>Support = true, not support = false</returns>
        public bool IsSupportImageFormat(string srcPath)
        {
            // A format counts as supported when OpenCV can decode the file at all: a full decode
            // is attempted in Unchanged mode, and any exception or empty result gives false.
            // Nothing is thrown to the caller.
            var retVal = true;
            try
            {
                using Mat mat = Cv2.ImRead(srcPath, ImreadModes.Unchanged);
                // Empty() catches missing files and unknown formats, for which OpenCV returns an
                // empty Mat rather than null.
                if (mat is null || mat.Empty())
                {
                    throw new Exception("invalid file");
                }

                mat.Dispose();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Convert to bitmap data
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="png">Is png</param>
        /// <param name="maxWidth">Max width</param>
        /// <param name="maxHeight">Max height</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="channel">Channel</param>
        /// <param name="rawBuffer">Raw buffer</param>
        /// <returns>bool</returns>
        public bool GetImageRawBuffer(byte[] buffer, bool png, int maxWidth, int maxHeight, out int width, out int height, out int channel, out byte[] rawBuffer)
        {
            // The outputs are set before the try so that every out parameter is assigned on every
            // return path, including the false return from the catch.
            var retVal = true;
            width = 0;
            height = 0;
            channel = 0;
            rawBuffer = null;
            // Decodes an encoded image from memory and scales it to fit inside maxWidth ×
            // maxHeight while keeping its aspect ratio. It then reorders the channels to RGB or
            // RGBA and copies the pixels into a packed array of width × height × channel bytes.
            // Any exception is logged and gives false.
            try
            {
                ArtLog.E($"{buffer.Length} {png}");
                // A png value of true selects Unchanged so an alpha channel survives; otherwise
                // Color forces 3-channel BGR.
                Mat src = Cv2.ImDecode(buffer, png ? ImreadModes.Unchanged : ImreadModes.Color);
                ArtLog.E($"decode done");
                if (src is null)
                {
                    throw new ImageProcessingException();
                }

                // PNG 3 channel or 4 channel
                channel = src.Channels();
                // The channel count is read before Resize, which does not change it. For example,
                // a 4000 × 3000 PNG with alpha and a 1920 × 1080 limit becomes 1440 × 1080 with
                // channel 4.
                Resize(ref src, new Size(maxWidth, maxHeight));
                // OpenCV holds pixels as BGR or BGRA; this conversion gives rawBuffer RGB or RGBA
                // order. Only the 3-channel and 4-channel cases have a matching code here.
                Cv2.CvtColor(src, src, channel == 4 ? ColorConversionCodes.BGRA2RGBA : ColorConversionCodes.BGR2RGB);

                height = src.Height;
                width = src.Width;
                // For example, 1440 × 1080 × 4 = 6,220,800 bytes. The single Marshal.Copy counts
                // one byte per sample and assumes no row padding.
                int bufferSize = height * width * channel;
                ArtLog.E($"{width}x{height}x{channel}={bufferSize}");
                rawBuffer = new byte[bufferSize];
                System.Runtime.InteropServices.Marshal.Copy(src.Data, rawBuffer, 0, bufferSize);
                src.Dispose();
                ArtLog.E($"done");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Convert to bitmap data
        /// </summary>
        /// <param name="path">Path</param>
        /// <param name="png">Is png</param>
        /// <param name="maxWidth">Max width</param>
        /// <param name="maxHeight">Max height</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="channel">Channel</param>
        /// <param name="rawBuffer">Raw buffer</param>
        /// <returns>bool</returns>
        public bool GetImageRawBuffer(string path, bool png, int maxWidth, int maxHeight, out int width, out int height, out int channel, out byte[] rawBuffer)
        {
            // Runs the same pipeline as the byte-array overload, but OpenCV reads the file itself.
            // With png false, Color mode also applies EXIF orientation before the size is fitted.
            var retVal = true;
            width = 0;
            height = 0;
            channel = 0;
            rawBuffer = null;
            try
            {
                ArtLog.E($"path({path}),  png({png})");
                Mat src = Cv2.ImRead(path, png ? ImreadModes.Unchanged : ImreadModes.Color);
                ArtLog.E($"decode done");
                if (src is null)
                {
                    throw new ImageProcessingException();
                }

                // PNG 3 channel or 4 channel
                channel = src.Channels();
                Resize(ref src, new Size(maxWidth, maxHeight));
                Cv2.CvtColor(src, src, channel == 4 ? ColorConversionCodes.BGRA2RGBA : ColorConversionCodes.BGR2RGB);

                height = src.Height;
                width = src.Width;
                int bufferSize = height * width * channel;
                ArtLog.E($"{width}x{height}x{channel}={bufferSize}");
                rawBuffer = new byte[bufferSize];
                System.Runtime.InteropServices.Marshal.Copy(src.Data, rawBuffer, 0, bufferSize);
                src.Dispose();
                ArtLog.E($"done");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Convert from RGBA to BGR
        /// </summary>
        /// <param name="buffer"> buffer </param>
        /// <param name="width"> width </param>
        /// <param name="height"> height </param>
        /// <param name="outBuffer"> output buffer </param>
        public void ConvertFromRGBAtoBGR(IntPtr buffer, int width, int height, out byte[] outBuffer)
        {
            // Wraps the caller's RGBA memory (width × height × 4 bytes) as a Mat without copying
            // it. Converting to 3 channels needs a new, smaller buffer, so the caller's memory
            // keeps its RGBA content and the BGR result of width × height × 3 bytes goes to
            // outBuffer; for 1920 × 1080 that is 6,220,800 bytes.
            outBuffer = new byte[height * width * 3];
            using Mat src = Mat.FromPixelData(height, width, MatType.CV_8UC4, buffer);
            Cv2.CvtColor(src, src, ColorConversionCodes.RGBA2BGR);
            System.Runtime.InteropServices.Marshal.Copy(src.Data, outBuffer, 0, height * width * 3);
            src.Dispose();
        }

        /// <summary>
        /// Convert from RGB to BGR
        /// </summary>
        /// <param name="buffer"> buffer </param>
        /// <param name="width"> width </param>
        /// <param name="height"> height </param>
        public void ConvertFromRGBtoBGR(IntPtr buffer, int width, int height)
        {
            using Mat src = Mat.FromPixelData(height, width, MatType.CV_8UC3, buffer);
            // Source and destination have the same size and type, so OpenCV writes the converted
            // pixels back into the wrapped memory. The swap therefore happens in the caller's
            // buffer, which must hold width × height × 3 bytes; that in-place write is the
            // method's only output.
            Cv2.CvtColor(src, src, ColorConversionCodes.RGB2BGR);
            src.Dispose();
        }

        /// <summary>
        /// Convert from BGR to RGB
        /// </summary>
        /// <param name="buffer"> buffer </param>
        /// <param name="width"> width </param>
        /// <param name="height"> height </param>
        public void ConvertFromBGRtoRGB(IntPtr buffer, int width, int height)
        {
            using Mat src = Mat.FromPixelData(height, width, MatType.CV_8UC3, buffer);
            // BGR and RGB differ only by swapping the first and third byte of each pixel, so this
            // is the same in-place swap as ConvertFromRGBtoBGR and likewise edits the caller's
            // buffer directly.
            Cv2.CvtColor(src, src, ColorConversionCodes.BGR2RGB);
            src.Dispose();
        }

        /// <summary>
        /// Apply Background color
        /// </summary>
        /// <param name="filePath"> path of file </param>
        /// <param name="red"> red </param>
        /// <param name="green"> green </param>
        /// <param name="blue"> blue </param>
        /// <returns>bool</returns>
        public bool ApplyBackgroundColor(string filePath, int red, int green, int blue)
        {
            // Rewrites a 4-channel image file in place: every fully transparent pixel (alpha 0)
            // becomes opaque in the given colour, while partly transparent and opaque pixels are
            // kept. An image without 4 channels is left untouched and gives false; read, write and
            // other errors are rethrown as ImageProcessingException.
            try
            {
                ArtLog.I("srcPath = " + filePath + ", r = " + red + ", g = " + green + ", b = " + blue);
                using Mat src = new Mat(filePath, ImreadModes.Unchanged);
                // Unchanged mode is needed because a Color read would drop the alpha channel, and
                // the 4-channel check below would then never pass.
                var channel = src.Channels();

                // Case of PNG, chaanel 4. Without alpha (e.g. a JPEG) no pixel is transparent, so
                // there is nothing to fill.
                if (channel != 4)
                {
                    ArtLog.I("Not support this channel = " + channel);
                    return false;
                }

                // Rows are processed in parallel, and each iteration reads and writes only the
                // pixels of its own row y, so no two iterations touch the same pixel.
                Parallel.For(0, src.Height, y =>
                {
                    for (int x = 0; x < src.Width; ++x)
                    {
                        var pixel = src.At<Vec4b>(y, x);
                        if (pixel.Item3 == 0)
                        {
                            // Mat stores BGRA, so Item0 takes blue and Item2 takes red. The
                            // components are cast straight to byte, so values are expected in
                            // 0–255.
                            pixel.Item0 = (byte)blue;
                            pixel.Item1 = (byte)green;
                            pixel.Item2 = (byte)red;
                            pixel.Item3 = 255;
                            src.Set(y, x, pixel);
                        }
                    }
                });

                // Overwrites the source file in the format given by filePath's extension; a PNG
                // keeps its alpha channel, now 255 wherever it was 0.
                var retVal = src.SaveImage(filePath);
                src.Dispose();

                return retVal;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                throw new ImageProcessingException(e.Message, e);
            }
        }

        /// <summary>
        /// run compose
        /// </summary>
        /// <param name="srcBuffer">source buffer</param>
        /// <param name="imagePath">image path</param>
        /// <param name="matteType">matte type</param>
        /// <param name="matteColor">matte color</param>
        /// <param name="filter">filter</param>
        /// <param name="destBuffer">destination buffer</param>
        /// <param name="mode">the compose mode using matte</param>
        public void Compose(byte[] srcBuffer, string imagePath, MatteType matteType, MatteColor matteColor, string filter, ref byte[] destBuffer, ComposeMode mode)
        {
            // Decodes an image from srcBuffer, or from imagePath when srcBuffer is null, so
            // srcBuffer wins when both are given. It optionally applies a style filter, applies
            // the matte for the mode and encodes the result into destBuffer. Missing input, an
            // empty buffer, an undecodable image or an unknown mode throw
            // ImageProcessingException. If ApplyMatte gives no result, destBuffer stays as passed
            // in.
            long startTime = GetTickMs();
            ArtLog.E($"###### [Start Compose] matteType({matteType}), matteColor({matteColor}), filter({filter}), mode({mode}) ######");
            if (srcBuffer is null && string.IsNullOrEmpty(imagePath))
            {
                throw new ImageProcessingException("srcBuffer or imagePath is null");
            }

            Mat mats1 = null;
            if (srcBuffer is null)
            {
                FileInfo fileInfo = new FileInfo(imagePath);
                // .webp and .png files keep their alpha through Unchanged; other files use
                // AnyDepth | AnyColor, which keeps the stored depth and colour layout. The
                // extension match is case-sensitive, so ".PNG" takes the second branch.
                var flags = (fileInfo.Extension == ".webp" || fileInfo.Extension == ".png") ? ImreadModes.Unchanged : (ImreadModes.AnyDepth | ImreadModes.AnyColor);
                mats1 = Cv2.ImRead(imagePath, flags);
                ArtLog.I($"###### content : path({imagePath}), Extension({fileInfo.Extension}), flags({flags}), Channels({mats1?.Channels()})");
            }
            else
            {
                // Buffer.ByteLength of a byte array equals its length, so this rejects an empty
                // array before it reaches ImDecode.
                var bufferLength = Buffer.ByteLength(srcBuffer);
                if (bufferLength == 0)
                {
                    throw new ImageProcessingException("bufferLength is zero");
                }

                ArtLog.I($"###### buffer length = {bufferLength}");
                // Buffer input is always decoded in Unchanged mode, so alpha in PNG or WebP data
                // is kept.
                mats1 = Cv2.ImDecode(srcBuffer, ImreadModes.Unchanged);
            }

            if (mats1 is null || mats1.Empty())
            {
                throw new ImageProcessingException("invalid file!");
            }

            ArtLog.I($"###### content size ({mats1.Width} * {mats1.Height})");

            // The mode is validated before the costly filter step, so an unknown mode fails
            // without running style transfer.
            if (!Matte.GetMatteInfo(mode, out MatteBase matte))
            {
                throw new ImageProcessingException("invalid mode");
            }

            // When a filter ran, the filtered Mat replaces mats1 and the old one is disposed.
            // ApplyFilterEffect may already have resized mats1 in place and converted it to 3
            // channels.
            if (ApplyFilterEffect(ref mats1, filter, out Mat filtered, matteType))
            {
                if (filtered != null)
                {
                    mats1.Dispose();
                    mats1 = filtered;
                }
            }

            long startTime1 = GetTickMs();
            ImageProcessingMatte.Instance.ApplyMatte(mats1, out Mat result, matteType, matteColor, matte);
            ArtLog.I($"###### [Matte][Time {GetTickMs() - startTime1} ms] matteType({matteType}), matteColor({matteColor})!");

            if (result != null)
            {
                // The encoder is chosen from mats1, not from result: 4 channels give PNG and
                // anything else gives JPEG at quality 100. A filtered mats1 has 3 channels, so a
                // filtered image is encoded as JPEG.
                var isPng = (mats1.Channels() == 4);
                if (isPng)
                {
                    Cv2.ImEncode(".png", result, out destBuffer);
                }
                else
                {
                    ImageEncodingParam param = new ImageEncodingParam(ImwriteFlags.JpegQuality, 100);
                    Cv2.ImEncode(".jpg", result, out destBuffer, param);
                }

                result.Dispose();
            }

            if (mats1 != null)
            {
                mats1.Dispose();
            }
            ArtLog.E($"###### [Finish Compose][Time {GetTickMs() - startTime} ms] matteType({matteType}), matteColor({matteColor}), filter({filter}), mode({mode})  ######");
        }

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="mat">source mat</param>
        /// <param name="maxSize">new size</param>
        internal void Resize(ref Mat mat, Size maxSize)
        {
            // Need to check Width and Height.
            if ((mat.Width <= 0) || (mat.Height <= 0))
            {
                throw new ImageProcessingException($"Invalid Mat Width({mat.Width}) or Height({mat.Height})");
            }

            // Fits mat inside maxSize while keeping the aspect ratio, using the smaller of the two
            // scale factors, and resizes in place. It enlarges as well as shrinks: 4000 × 3000
            // into 1920 × 1080 gives ratios 0.48 and 0.36, so 1440 × 1080, and 960 × 540 gives
            // ratio 2, so 1920 × 1080. A mat already exactly maxSize is left alone.
            if (mat.Width != maxSize.Width || mat.Height != maxSize.Height)
            {
                float ratioW = (float)maxSize.Width / (float)mat.Width;
                float ratioH = (float)maxSize.Height / (float)mat.Height;
                float ratio = ratioW > ratioH ? ratioH : ratioW;
                // The casts truncate toward zero, so fractional pixels are dropped rather than
                // rounded.
                var changedWidth = (int)(mat.Width * ratio);
                var changedHeight = (int)(mat.Height * ratio);
                ArtLog.E($"ratioW:{ratioW},ratioH:{ratioH},ratio:{ratio},  res start {mat.Width}x{mat.Height} -> {changedWidth}x{changedHeight}");
                Cv2.Resize(mat, mat, new Size(changedWidth, changedHeight), 0, 0, InterpolationFlags.Linear);
                ArtLog.E($"res end ");
            }
        }

        /// <summary>
        /// Apply gaussian blur effect
        /// </summary>
        /// <param name="imagePath"> image path </param>
        /// <param name="matteType"> matte type </param>
        /// <param name="matteColor"> matte color </param>
        /// <param name="bufferInfo"> buffer info </param>
        /// <param name="mode"> compose mode </param>
        /// <returns>bool</returns>
        public bool ApplyGaussianBlurEffect(string imagePath, MatteType matteType, MatteColor matteColor, out BufferInfo bufferInfo, ComposeMode mode)
        {
            // Builds a blurred, full-screen RGB background from an image file in three steps. It
            // applies an optional matte composite, then stretches the image to 1080 × 1920 for the
            // portrait modes or 1920 × 1080 otherwise, ignoring the aspect ratio, and then applies
            // a 9 × 9 Gaussian blur. bufferInfo starts empty and is filled only after the pixel
            // copy; any exception gives false.
            ArtLog.I("ApplyGaussianBlurEffect+");
            ArtLog.I("imagePath : " + imagePath + " matteType: " + matteType.ToString() + " matteColor: " + matteColor.ToString() + " compose mode : " + mode.ToString());
            bufferInfo = new BufferInfo(0, 0, 0, null);

            try
            {
                byte[] buffer = File.ReadAllBytes(imagePath);

                // Apply matte only
                if (matteType != MatteType.None)
                {
                    // The file bytes serve as both source and destination, so on success they are
                    // replaced by the encoded composite; if Compose produces no result they remain
                    // the original file bytes. A Compose exception reaches the catch below and
                    // gives false.
                    this.Compose(buffer, string.Empty, matteType, matteColor, "none", ref buffer, mode);
                }

                if (buffer is null)
                {
                    ArtLog.E("buffer is null");
                    return false;
                }

                // Color mode yields 3 channels, which the width × height × 3 size below depends
                // on.
                using (Mat mats1 = Cv2.ImDecode(buffer, ImreadModes.Color))
                {
                    if (mats1 is null)
                    {
                        ArtLog.E("mats is null");
                        return false;
                    }

                    if ((mode == ComposeMode.Portrait_2K) || (mode == ComposeMode.Portrait_4K))
                    {
                        Cv2.Resize(mats1, mats1, new Size(1080, 1920), 0, 0, InterpolationFlags.Linear);
                    }
                    else
                    {
                        Cv2.Resize(mats1, mats1, new Size(1920, 1080), 0, 0, InterpolationFlags.Linear);
                    }

                    Cv2.CvtColor(mats1, mats1, ColorConversionCodes.BGR2RGB);
                    // A sigma of 0 lets OpenCV derive sigma from the 9 × 9 kernel; Reflect101
                    // mirrors the pixels beyond the edges without repeating the border pixel.
                    Cv2.GaussianBlur(mats1, mats1, new Size(9, 9), 0, 0, BorderTypes.Reflect101);
                    var width = mats1.Width;
                    var height = mats1.Height;
                    // For example, 1920 × 1080 × 3 = 6,220,800 bytes of tightly packed RGB.
                    var size = width * height * 3;
                    byte[] rawBuffer = new byte[size];
                    System.Runtime.InteropServices.Marshal.Copy(mats1.Data, rawBuffer, 0, size);
                    bufferInfo.Width = width;
                    bufferInfo.Height = height;
                    bufferInfo.Size = size;
                    bufferInfo.Buffer = rawBuffer;
                    mats1.Dispose();
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// ApplyGaussianBlurEffect
        /// </summary>
        /// <param name="imagePath">imagePath</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <param name="size">size</param>
        /// <param name="rawBuffer">rawBuffer</param>
        /// <returns>bool</returns>
        public bool ApplyGaussianBlurEffect(string imagePath, int width, int height, out int size, out byte[] rawBuffer)
        {
            // Runs the same decode, RGB conversion and 9 × 9 blur as the overload above, without a
            // matte and with the caller choosing the output size, again a stretch that ignores the
            // aspect ratio. The size is width × height × 3; for example, 640 × 360 gives 691,200.
            ArtLog.I($"ApplyGaussianBlurEffect+. imagePath : {imagePath} width : {width} height : {height}");
            rawBuffer = null;
            size = 0;
            try
            {
                byte[] buffer = File.ReadAllBytes(imagePath);

                if (buffer is null)
                {
                    ArtLog.E("buffer is null");
                    rawBuffer = null;
                    return false;
                }

                using Mat mats1 = Cv2.ImDecode(buffer, ImreadModes.Color);
                if (mats1 is null)
                {
                    ArtLog.E("mat is null");
                    return false;
                }

                Cv2.Resize(mats1, mats1, new Size(width, height), 0, 0, InterpolationFlags.Linear);
                Cv2.CvtColor(mats1, mats1, ColorConversionCodes.BGR2RGB);
                Cv2.GaussianBlur(mats1, mats1, new Size(9, 9), 0, 0, BorderTypes.Reflect101);
                size = mats1.Width * mats1.Height * 3;
                rawBuffer = new byte[size];
                System.Runtime.InteropServices.Marshal.Copy(mats1.Data, rawBuffer, 0, size);
                mats1.Dispose();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Processing MyPhoto Image
        /// </summary>
        /// <param name="srcPath">Source path</param>
        /// <param name="destPath">Destination path</param>
        /// <param name="smallThumbnailPath">Small thumbnail path</param>
        /// <param name="matteID">Matte Id</param>
        /// <param name="fileType">File type</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="needResizeOriginal"> Resize same as Original or Not.</param>
        /// <returns>bool</returns>
        public bool ProcessingMyPhotoImage(string srcPath, string destPath, string smallThumbnailPath, string matteID, string fileType, out int width, out int height, bool needResizeOriginal = true)
        {
            // Turns an uploaded photo into a panel-sized original at destPath and a small
            // thumbnail at smallThumbnailPath, and reports the size of the original version
            // through width and height. With needResizeOriginal true, the source file is deleted
            // afterwards, even when the original resize fails. With it false, destPath is not
            // written and the source stays. Exceptions are rethrown as ImageProcessingException.
            try
            {
                var success = true;
                width = 0;
                height = 0;
                bool needAutoRotate = (fileType == "jpeg") || (fileType == "jpg");
                ArtLog.I($"srcPath({srcPath}), destPath({destPath}), smallThumbnailPath({smallThumbnailPath}), needAutoRotate({needAutoRotate})");

                // As in Resize, JPEG files are read in Color mode so that EXIF orientation is
                // applied before any size is measured.
                var src = Cv2.ImRead(srcPath, needAutoRotate ? ImreadModes.Color : ImreadModes.Unchanged);

                if (src is null)
                {
                    throw new ImageProcessingException();
                }

                int orgWidth = src.Width;
                int orgHeight = src.Height;

                ArtLog.I($"[mobileSendSize] Resize width:{orgWidth}, height:{orgHeight}");

                // Resize For Original
                if (needResizeOriginal && !this.CalculateAndResize(ref src, srcPath, destPath, ThumbnailType.Original, fileType))
                {
                    ArtLog.E("Resize fails");
                    src.Dispose();
                    System.IO.File.Delete(srcPath);
                    return false;
                }

                // These sizes are read after the original resize and before MakeThumbnail, because
                // CalculateAndResize has already resized src in place and MakeThumbnail shrinks
                // the same Mat object further. When the file was copied because the sizes matched,
                // src is unchanged and these are the decoded dimensions.
                width = src.Width;
                height = src.Height;

                // The thumbnail is built from the already resized Mat, not from the file. For
                // example, a 4000 × 3000 JPEG on a UHD panel is 3840 × 2880 at this point and
                // becomes a 640 × 480 thumbnail.
                if (!this.MakeThumbnail(src, fileType, srcPath, smallThumbnailPath, matteID, ThumbnailType.Small))
                {
                    ArtLog.E("Fail to make small thumbnail file ");
                    success = false;
                }

                src.Dispose();

                if (needResizeOriginal)
                {
                    System.IO.File.Delete(srcPath);
                }

                return success;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                throw new ImageProcessingException(e.Message, e);
            }
        }

        /// <summary>
        /// Make Thumbnail file from source.
        /// </summary>
        /// <param name="srcMath">Source Mat</param>
        /// <param name="fileType">File type</param>
        /// <param name="originalPath">Original Path</param>
        /// <param name="thumbnailPath">Thumbnail path</param>
        /// <param name="matteID">Matte ID</param>
        /// <param name="thumbnailType">Thumbnail type</param>
        /// <returns>bool</returns>
        private bool MakeThumbnail(Mat srcMath, string fileType, string originalPath, string thumbnailPath, string matteID, ThumbnailType thumbnailType)
        {
            // Resizes srcMath in place to the thumbnail size and writes it to thumbnailPath; for a
            // collage matte it then fills transparent pixels with the matte colour. Success is
            // decided by whether thumbnailPath exists afterwards, not by CalculateAndResize's
            // return. Thumbnails without alpha, such as JPEGs read in Color mode, get no fill, and
            // ApplyBackgroundColor exceptions propagate to the caller.
            ArtLog.I("thumbnailPath:  " + thumbnailPath + ", matteID:  " + matteID);

            // Resize
            this.CalculateAndResize(ref srcMath, originalPath, thumbnailPath, thumbnailType, fileType);

            // If collage type, background color should be apply.
            bool isCollage = MatteControl.Instance.IsCollageMatte(matteID);
            ArtLog.I($"isCollage:  {isCollage}");
            if (isCollage)
            {
                int red, green, blue;
                // The colour comes back as three separate ints, which ApplyBackgroundColor writes
                // as the B, G and R bytes of each filled pixel.
                MatteControl.Instance.GetMatteColor(matteID, out red, out green, out blue);
                this.ApplyBackgroundColor(thumbnailPath, red, green, blue);
            }

            if (!File.Exists(thumbnailPath))
            {
                ArtLog.E("Exists false!  " + thumbnailPath);
                return false;
            }

            ArtLog.E($"return true");
            return true;
        }

        /// <summary>
        /// apply filter effect
        /// </summary>
        /// <param name="matr"> matr </param>
        /// <param name="filter"> filter </param>
        /// <param name="result"> result </param>
        /// <param name="matteType"> matte type </param>
        /// <returns>result</returns>
        private bool ApplyFilterEffect(ref Mat matr, string filter, out Mat result, MatteType matteType)
        {
            // Runs a style-transfer filter when filter parses to a StyleTransferTargetStyle other
            // than None or TargetStyle_Max. Any other string, including one that fails to parse,
            // gives false with result null. On success, result is a new 3-channel Mat owned by the
            // caller, and matr itself may have been shrunk and converted to 3 channels in place.
            if (Enum.TryParse(filter, out StyleTransferTargetStyle targetStyle))
            {
                // None or Max, no filter
                if ((targetStyle != StyleTransferTargetStyle.None) &&
                    (targetStyle != StyleTransferTargetStyle.TargetStyle_Max))
                {
                    // Resize
                    long startTimeFilter = GetTickMs();
                    uint height = (uint)matr.Height;
                    uint width = (uint)matr.Width;
                    ArtLog.E($"+orig {height} x {width} = {width * height} ");

                    // Max 3,000,000 pixels
                    int preferredSize = 3000000;
                    // For example, 4000 × 3000 = 12,000,000 pixels is over the limit, so s = √0.25
                    // = 0.5 and the image becomes 2000 × 1500, exactly 3,000,000 pixels. Scaling
                    // both sides by the same s keeps the aspect ratio.
                    if (((double)height * (double)width) > preferredSize)
                    {
                        double s = Math.Sqrt((double)preferredSize / (double)(height * width));
                        int w = (int)(width * s);
                        int h = (int)(height * s);
                        ArtLog.E($"final {s} {w} {h}");
                        Cv2.Resize(matr, matr, new Size(w, h), 0, 0, InterpolationFlags.Area);
                    }

                    // The engine's output below is read back as 3-channel with the input's
                    // dimensions, so the input is converted to 3 channels first.
                    ImageProcessingMatte.Instance.ConvertTo3Channel(ref matr);

                    var channel = matr.Channels();
                    int cols = matr.Width;
                    int rows = matr.Height;
                    ArtLog.E($"width : {cols}, height : {rows}, channel : {channel} {matr.Type()}");
                    // This is a tightly packed copy for the engine; for example, 2000 × 1500 × 3 =
                    // 9,000,000 bytes.
                    int bufferSize = cols * rows * channel;
                    byte[] test = new byte[bufferSize];

                    System.Runtime.InteropServices.Marshal.Copy(matr.Data, test, 0, bufferSize);

                    using StyleTransfer styleTransfer = new StyleTransfer();
                    ArtLog.E($"StyleTransfer +");
                    styleTransfer.Init(StyleTransferEngine.Normal, targetStyle);
                    styleTransfer.Run(test, bufferSize, cols, rows, channel, out RgbData outputData);
                    ArtLog.E($"StyleTransfer -");
                    // The engine output is wrapped, without copying, as an 8-bit 3-channel Mat
                    // with the input's rows and cols. Clone gives result its own pixels, which
                    // stay valid after the wrapper is disposed.
                    using (Mat dest = Mat.FromPixelData(rows, cols, MatType.CV_8UC3, outputData.GetBuffer(), 0))
                    {
                        result = dest.Clone();
                        dest.Dispose();
                    }

                    ArtLog.I($"###### [Filter][Time {GetTickMs() - startTimeFilter} ms]- {matteType} return true!");
                    return true;
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// It calculates original resolution.
        /// </summary>
        /// <param name="orgWidth"> original width </param>
        /// <param name="orgHeight"> original height </param>
        /// <param name="newWidth"> new width </param>
        /// <param name="newHeight"> new height </param>
        private void CalculateResizeResolutionForOriginal(int orgWidth, int orgHeight, out int newWidth, out int newHeight)
        {
            // 1 : 1
            if (orgWidth == orgHeight)
            {
                // The target size for the original depends on the panel: an FHD panel caps at 1920
                // and 1080, any other at 3840 and 2160. A square image always becomes 1080 × 1080
                // or 2160 × 2160, whatever its own size.
                newWidth = newHeight = PanelInfo.IsFHDResolution() ? ART_MAX_FHD_1080 : ART_MAX_UHD_2160;
                ArtLog.I($"[mobileSendSize][1:1]       [Original]  {orgWidth}, {orgHeight} => {newWidth}, {newHeight}");
            }
            else if (orgWidth > orgHeight)
            {
                // 16:9
                int artMaxWidth = PanelInfo.IsFHDResolution() ? ART_MAX_FHD_1920 : ART_MAX_UHD_3840;
                int artMaxHeight = PanelInfo.IsFHDResolution() ? ART_MAX_FHD_1080 : ART_MAX_UHD_2160;
                double ratioW = ((double)artMaxWidth / (double)orgWidth);
                double ratioH = ((double)artMaxHeight / (double)orgHeight);
                // The larger of the two ratios is used, so one side matches the panel and the
                // other is at least as large. On UHD, 4000 × 3000 gives 0.96 and 0.72, so 3840 ×
                // 2880; 1920 × 1080 gives 3840 × 2160; 3000 × 1000 gives 1.28 and 2.16, so 6480 ×
                // 2160.
                double ratio = ratioW < ratioH ? ratioH : ratioW;
                newWidth = (int)(orgWidth * ratio);
                newHeight = (int)(orgHeight * ratio);
                ArtLog.I($"[mobileSendSize][{artMaxWidth}][{artMaxHeight}][Original]  {orgWidth}, {orgHeight} => {newWidth}, {newHeight}");
            }
            else
            {
                // 9:16
                int artMaxWidth = PanelInfo.IsFHDResolution() ? ART_MAX_FHD_1080 : ART_MAX_UHD_2160;
                int artMaxHeight = PanelInfo.IsFHDResolution() ? ART_MAX_FHD_1920 : ART_MAX_UHD_3840;
                double ratioW = ((double)artMaxWidth / (double)orgWidth);
                double ratioH = ((double)artMaxHeight / (double)orgHeight);
                // Portrait images use the panel turned sideways, 2160 × 3840 on UHD. For example,
                // 3000 × 4000 gives ratios 0.72 and 0.96, so 2880 × 3840.
                double ratio = ratioW < ratioH ? ratioH : ratioW;
                newWidth = (int)(orgWidth * ratio);
                newHeight = (int)(orgHeight * ratio);
                ArtLog.I($"[mobileSendSize][{artMaxWidth}][{artMaxHeight}][Original]  {orgWidth}, {orgHeight} => {newWidth}, {newHeight}");
            }
        }

        /// <summary>
        /// It calculates small thumbnail resolution.
        /// </summary>
        /// <param name="orgWidth"> original width </param>
        /// <param name="orgHeight"> original height </param>
        /// <param name="baseWidth"> base width </param>
        /// <param name="baseHeight"> base height </param>
        /// <param name="newWidth"> new width </param>
        /// <param name="newHeight"> new height </param>
        private void CalculateResizeResolutionForSmallThumbnail(int orgWidth, int orgHeight, int baseWidth, int baseHeight, out int newWidth, out int newHeight)
        {
            // Integer cross-multiplication tests for an exact 16:9 shape without division. For
            // example, 1920 × 1080 gives 17280 on both sides and maps straight to baseWidth ×
            // baseHeight.
            if (orgWidth * 9 == orgHeight * 16)
            {
                ArtLog.I("16:9");
                newWidth = baseWidth;
                newHeight = baseHeight;
            }
            else if (orgWidth * 9 < orgHeight * 16)
            {
                // Images taller than 16:9 keep width at baseWidth, and the height follows the
                // aspect ratio past baseHeight. So 4000 × 3000 becomes 640 × 480, and a portrait
                // 1080 × 1920 becomes 640 × 1137.
                ArtLog.I("Fit to width");
                double ratio = (double)(orgHeight) / (double)(orgWidth);
                ArtLog.I($"Org hight/width ratio : {(double)(orgHeight) / (double)(orgWidth)}");
                double calculatedHeight = (baseWidth) * ratio;
                newWidth = baseWidth;
                newHeight = (int)calculatedHeight;
            }
            else
            {
                // Images wider than 16:9 keep height at baseHeight, and the width grows past
                // baseWidth; for example, 3200 × 1000 becomes 1152 × 360. Either way, the result
                // covers the whole base box.
                ArtLog.I("Fit to height");
                double ratio = (double)(orgWidth) / (double)(orgHeight);
                ArtLog.I($"Org width/height: {(double)(orgWidth) / (double)(orgHeight)}");
                double calculatedWidth = (baseHeight) * ratio;
                newHeight = baseHeight;
                newWidth = (int)calculatedWidth;
            }

            ArtLog.I($"[Original]  {orgWidth}, {orgHeight} / {baseWidth}, {baseHeight} / {newWidth}, {newHeight}");
        }

        /// <summary>
        /// Calculate resize resolution.
        /// </summary>
        /// <param name="orgWidth">Original width</param>
        /// <param name="orgHeight">Original height</param>
        /// <param name="newWidth">New width</param>
        /// <param name="newHeight">New height</param>
        /// <param name="thumbnailType">Thumbnail type </param>
        /// <returns>bool</returns>
        internal bool CalculateResizeResolution(int orgWidth, int orgHeight, out int newWidth, out int newHeight, ThumbnailType thumbnailType)
        {
            ArtLog.I($"[Original]  {orgWidth}, {orgHeight}, {thumbnailType}");
            // Only Small and Original are handled; any other type sets both outputs to -1 and
            // returns false, which CalculateAndResize turns into a false return without touching
            // any file.
            bool success = true;
            switch (thumbnailType)
            {
                case ThumbnailType.Small:
                    this.CalculateResizeResolutionForSmallThumbnail(orgWidth, orgHeight, ART_SMALL_THUMB_WIDTH, ART_SMALL_THUMB_HEIGHT, out newWidth, out newHeight);
                    break;
                case ThumbnailType.Original:
                    this.CalculateResizeResolutionForOriginal(orgWidth, orgHeight, out newWidth, out newHeight);
                    break;
                default:
                    newWidth = -1;
                    newHeight = -1;
                    success = false;
                    break;
            }

            return success;
        }

        /// <summary>
        /// Get Tick Ms
        /// </summary>
        /// <returns>ms</returns>
        private long GetTickMs()
        {
            // DateTime ticks are 100 ns each, so dividing by 10,000 gives milliseconds. This is
            // wall-clock time, so the durations in the timing logs shift if the system clock
            // changes mid-call.
            long nowTime = DateTime.Now.Ticks / 1000 / 10;
            return nowTime;
        }
    }
}

/*
 * Shows photos in a clipped box on a Tizen NUI view, switching between two stacked image layers
 * with no animation, a crossfade, or a slide from a random edge. SetImage loads the file into an
 * ImageBuffer scaled to the box's aspect and puts it on the replace layer. The current layer gets
 * the image either at once or when the animation finishes. AutoCut then sizes or crops the view it
 * is given by the resize mode fixed at construction, using the natural image size and the optional
 * cut region that SetImage stores in fields. SetPosition changes the stored box size that AutoCut
 * and the slide offsets read.
 */
using System;
using System.IO;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

namespace PhotoCommonLCC
{
    /// <summary>
    /// Keeps two layers: imageCurrentBox holds the image on show and imageReplaceBox receives each
    /// new image first, so a transition can run between them.
    /// </summary>
    public class ImageBufferBox : ImageBoxBase
    {
        View viewMain;
        View imageCurrentBox;
        View imageReplaceBox;

        ImageView imageCurrent;
        ImageView imageReplace;
        Animation aniAlpha;
        Animation aniAlpha2;
        Animation aniSlide;
        /// <summary>
        /// Path of the latest image passed to SetImage; the slide handler and AutoCut read it, so a
        /// SetImage during a running animation changes what the handler loads.
        /// </summary>
        string currentImg;


        /// <summary>
        /// Box size kept as floats so aspect ratios divide without integer truncation; every
        /// scaling and crop calculation reads these.
        /// </summary>
        float sizeWidth, sizeHeight;
        DATA_TYPE.ERESIZE_MODE resizeMode;
        /// <summary>
        /// Holds the decoded pixels of the latest image; the fade handler reads this field when it
        /// fires, not when the fade began.
        /// </summary>
        Tizen.TV.NUI.ImageBuffer imageBuffer;
        /// <summary>
        /// Natural pixel size of the latest image, read from the file; the ratios in SetImage and
        /// AutoCut divide by these.
        /// </summary>
        float natHeight, natWidth;
        /// <summary>
        /// Caller's cut region in relative coordinates, or null when none was valid; SMART_CROP
        /// uses it in place of a computed crop.
        /// </summary>
        RelativeVector4 currentVector4;
        public ImageBufferBox(int width, int height, int x, int y, View parent, DATA_TYPE.ERESIZE_MODE resizeMode, bool flagCenter = true)
        {

            LOG.I("width : " + width + " height : " + height + " resize : " + resizeMode.ToString());
            sizeWidth = width;
            sizeHeight = height;
            this.resizeMode = resizeMode;
            // ClipChildren hides the parts of the sliding layer that lie outside the box until it
            // reaches the centre.
            viewMain = new View { Size2D = new Size2D(width, height), Position2D = new Position2D(x, y), ClippingMode = ClippingModeType.ClipChildren };
            // With centring, x and y place the box's centre relative to the parent's centre;
            // without it they are a plain offset.
            if(flagCenter)
            {
                viewMain.ParentOrigin = ParentOrigin.Center;
                viewMain.PositionUsesPivotPoint = true;
                viewMain.PivotPoint = PivotPoint.Center;
            }
            parent.Add(viewMain);

            imageCurrentBox = new View { Size2D = new Size2D(width, height), Position2D = new Position2D(0, 0), PositionUsesPivotPoint = true, ParentOrigin = ParentOrigin.Center, ClippingMode = ClippingModeType.ClipChildren };
            viewMain.Add(imageCurrentBox);

            imageCurrent = new ImageView { Size2D = new Size2D(width, height), Position2D = new Position2D(0, 0), PivotPoint = PivotPoint.Center, PositionUsesPivotPoint = true, ParentOrigin = ParentOrigin.Center, SynchronosLoading = true };
            imageCurrentBox.Add(imageCurrent);

            imageReplaceBox = new View { Size2D = new Size2D(width, height), Position2D = new Position2D(0, 0), PositionUsesPivotPoint = true, ParentOrigin = ParentOrigin.Center, ClippingMode = ClippingModeType.ClipChildren };
            viewMain.Add(imageReplaceBox);

            imageReplace = new ImageView { Size2D = new Size2D(width, height), Position2D = new Position2D(0, 0), PivotPoint = PivotPoint.Center, PositionUsesPivotPoint = true, ParentOrigin = ParentOrigin.Center, SynchronosLoading = true };
            imageReplaceBox.Add(imageReplace);

            // The animations are built once and replayed by SetImage; each targets a fixed layer,
            // so the layer roles never swap.
            aniAlpha = new Animation(DEFINE_INT.DURATION_FADE);
            aniAlpha2 = new Animation(DEFINE_INT.DURATION_FADE);
            // Together these crossfade: the replace layer goes to full opacity while the current
            // layer goes to zero over the same duration.
            aniAlpha.AnimateTo(imageReplaceBox, "Opacity", 1.0f, 0, DEFINE_INT.DURATION_FADE);
            aniAlpha2.AnimateTo(imageCurrentBox, "Opacity", 0.0f, 0, DEFINE_INT.DURATION_FADE);
            // After the fade, the current layer takes the buffer held at that moment and gets
            // cropped, so it holds the image on show.
            aniAlpha2.Finished += (object send, EventArgs ee) =>
            {
                LOG.W("ANI ALPHA END");
                TVImageView.SetImageBuffer(imageCurrent, imageBuffer);
                AutoCut(imageCurrent);
            };
            aniSlide = new Animation(DEFINE_INT.DURATION_FADE);
            aniSlide.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut);
            // Slides the replace layer from the offset SetImage gives it back to the centre,
            // easing out.
            aniSlide.AnimateTo(imageReplaceBox, "Position", new Position(0, 0, 0), 0, DEFINE_INT.DURATION_FADE);
            // After a slide the current layer loads the image by path rather than from the buffer,
            // then gets cropped like the replace layer.
            aniSlide.Finished += (object send, EventArgs ee) =>
            {
                LOG.W("ANI SLIDE END");
                imageCurrent.ResourceUrl = currentImg;
                AutoCut(imageCurrent);
            };
        }
        /// <summary>
        /// Stores the new size first so later crop and slide maths use it; the layers are reset to
        /// full box size, undoing any size FIT set, and no crop is recomputed until the next
        /// SetImage.
        /// </summary>
        public override void SetPosition(int width, int height, int x, int y)
        {
            LOG.I("width : " + width + " height : " + height);
            sizeWidth = width;
            sizeHeight = height;
            viewMain.Size2D = new Size2D(width, height);
            viewMain.Position2D = new Position2D(x, y);

            imageCurrentBox.Size2D = new Size2D(width, height);
            imageCurrentBox.Position2D = new Position2D(0, 0);

            imageCurrent.Size2D = new Size2D(width, height);
            imageCurrent.Position2D = new Position2D(0, 0);

            imageReplaceBox.Size2D = new Size2D(width, height);
            imageReplaceBox.Position2D = new Position2D(0, 0);

            imageReplace.Size2D = new Size2D(width, height);
            imageReplace.Position2D = new Position2D(0, 0);
        }
        public override void SetImage(string url, DATA_TYPE.EANIMATION_MODE ani, ImageCutResult cutRes = null)
        {
            LOG.E("type : " + ani.ToString() + " url : " + url);
            // A missing file leaves both layers and all stored state unchanged.
            if (File.Exists(url) == false)
            {
                LOG.E("Image File is not exist: " + url);
                return;
            }

            // Only one buffer is held at a time; the previous one is disposed before the next is
            // decoded.
            if (imageBuffer != null)
            {
                imageBuffer.Dispose();
                imageBuffer = null;
            }
            LOG.E("Start ImageBuffer");
            imageBuffer = new Tizen.TV.NUI.ImageBuffer(url);
            // The natural size comes from the file, and must be set before the ratios below and
            // the cut conversion.
            Size2D imageSize = ImageLoading.GetOriginalImageSize(url);
            natHeight = imageSize.Height;
            natWidth = imageSize.Width;

            // Scales the buffer so the image covers the box. Example: box 1920x1080 (1.78) and
            // image 4000x2000 (2.0) take the first branch, giving 2160x1080; image 3000x4000
            // (0.75) takes the second, giving 1920x2560.
            float ratioOrigin = sizeWidth / sizeHeight;
            float ratioNat = natWidth / natHeight;

            float width = natWidth;
            float height = natHeight;

            if (ratioOrigin < ratioNat)//가로형 -> 사각
            {
                height = sizeHeight;
                width = (natWidth / natHeight) * sizeHeight;
            }
            else if (ratioOrigin > ratioNat)
            {
                width = sizeWidth;
                height = sizeWidth * natHeight / natWidth;
            }
            else
            {
                height = sizeHeight * 2;
                width = sizeHeight * 2;
            }
            imageBuffer.Scale((uint)width, (uint)height, Interpolation.Cubic);

            TVImageView.SetImageBuffer(imageReplace, imageBuffer);
            // Raising the replace layer keeps it drawn above the current one, which the fade and
            // slide rely on.
            imageReplaceBox.RaiseToTop();
            // Set before any animation starts so the finished handlers and AutoCut see this
            // image's path.
            currentImg = url;

            // The previous cut region is always cleared, so an image without a valid cutRes falls
            // back to computed cropping.
            if (currentVector4 != null)
            {
                currentVector4.Dispose();
                currentVector4 = null;
            }
            if (cutRes != null && cutRes.IsValid())
            {
                // Conversion uses the natural size read above, so the region is relative to the
                // full-resolution image.
                currentVector4 = cutRes.ChangeToRelativeVector4(natWidth, natHeight);
            }

            // With no animation the current layer is updated at once, while the replace layer also
            // holds the image and stays on top.
            if (ani == DATA_TYPE.EANIMATION_MODE.NONE)
            {
                TVImageView.SetImageBuffer(imageCurrent, imageBuffer);
                AutoCut(imageCurrent);
            }
            else if(ani == DATA_TYPE.EANIMATION_MODE.OPACITY)
            {
                // Opacity is reset so every fade starts from the same state; Stop before Play
                // restarts an animation that is still running.
                imageReplaceBox.Opacity = 0;
                imageCurrentBox.Opacity = 1;
                aniAlpha.Stop();
                aniAlpha.Play();
                aniAlpha2.Stop();
                aniAlpha2.Play();
            }
            else //SLIDE
            {
                // Next(1, 5) returns 1 to 4, one per edge, each start point a full box height or
                // width away from the centre.
                int ran = new Random().Next(1, 5);
                switch (ran)
                {
                    case 1:
                        imageReplaceBox.Position2D = new Position2D(0, (int) sizeHeight);
                        break;
                    case 2:
                        imageReplaceBox.Position2D = new Position2D(0, (int)-sizeHeight);
                        break;
                    case 3:
                        imageReplaceBox.Position2D = new Position2D((int) sizeWidth, 0);
                        break;
                    case 4:
                        imageReplaceBox.Position2D = new Position2D((int)-sizeWidth, 0);
                        break;
                }
                aniSlide.Play();
            }
            // The replace layer is cropped at once in every mode; the current layer is cropped
            // here only without animation, otherwise when its handler fires.
            AutoCut(imageReplace);
        }

        /// <summary>
        /// Returns true only when the file has at least 24 bytes and its first three match the JPEG
        /// start bytes; shorter files and read errors other than a missing file or directory give
        /// false.
        /// </summary>
        bool IsJpegHeader(string url)
        {
            byte[] head = new byte[0x18];
            try
            {
                using (FileStream stream = File.OpenRead(url))
                {
                    if (stream.Length >= 0x18)
                    {
                        stream.Read(head, 0, 0x18);
                        if ((head[0] == 0xFF) && (head[1] == 0xD8) && (head[2] == 0xFF))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        LOG.E(string.Format("GetImageSize strange file size, len = {0}", stream.Length));
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                // A missing file or directory is logged and rethrown to the caller instead of
                // returning false.
                LOG.E("MESSAGE:" + e.Message);
                throw;
            }
            catch (FileNotFoundException e)
            {
                LOG.E("MESSAGE:" + e.Message);
                throw;
            }
            catch (Exception e)
            {
                LOG.E(e);
            }
            return false;
        }

        /// <summary>
        /// Reads the whole file into memory and walks its JPEG segments to the EXIF block, then
        /// returns true only for an orientation value of 5 to 8; no EXIF block, a bad header or any
        /// other value gives false.
        /// </summary>
        bool IsRotated(string url)
        {
            //image ImageFileType.JPEG
            using (FileStream stream = File.OpenRead(url))
            {
                byte[] bytes = new byte[stream.Length];
                int boundary, segmentLength;
                stream.Read(bytes, 0, (int)stream.Length);
                //JPEG ImageFileType's Orientation tag
                boundary = 0;
                segmentLength = 0;
                // Each segment must start with 0xFF; the post-increment consumes it, so the loop
                // stops at the first non-prefix byte or when fewer than four bytes remain.
                while (boundary + 3 < bytes.Length && bytes[boundary++] == 0xff)
                {
                    int marker = bytes[boundary];
                    //no more padding
                    if (marker == 0xff)
                    {
                        continue;
                    }
                    boundary++;
                    // === standalone tag
                    if (marker == 0xd8 || marker == 0x01)
                    {
                        continue;
                    }
                    // === end of image
                    if (marker == 0xd9 || marker == 0xda)
                    {
                        break;
                    }
                    // The big-endian length counts its own two bytes, so below 2 is malformed, and
                    // a segment running past the end of the file aborts.
                    segmentLength = Pack(bytes, boundary, 2, false);
                    if (segmentLength < 2 || boundary + segmentLength > bytes.Length)
                    {
                        return false;
                    }
                    // === APP1 tag - EXIF Data
                    if (marker == 0xe1 && segmentLength >= 8 && Pack(bytes, boundary + 2, 4, false) == 0x45786966 //Exif
                        && Pack(bytes, boundary + 6, 2, false) == 0)
                    {
                        // Skips the length field and the six-byte Exif header so boundary points
                        // at the TIFF header and segmentLength counts the bytes left.
                        boundary += 8;
                        segmentLength -= 8;
                        break;
                    }
                    boundary += segmentLength;
                    // Reset so that leaving the loop without an EXIF block skips the parse below.
                    segmentLength = 0;
                }
                //Found EXIF
                if (segmentLength > 8)
                {
                    //intel / motorola
                    int ifdTag = Pack(bytes, boundary, 4, false);
                    // The byte-order mark fixes the endianness of every later read.
                    if (ifdTag != 0x49492A00 && ifdTag != 0x4D4D002A)
                    {
                        return false;
                    }
                    bool littleEndian = ifdTag == 0x49492A00;
                    // The IFD offset is relative to the TIFF header; adding 2 steps over the entry
                    // count, so 10 is the smallest value that fits the 8-byte header plus count.
                    int ifdEntryBoundary = Pack(bytes, boundary + 4, 4, littleEndian) + 2;
                    if (ifdEntryBoundary < 10 || ifdEntryBoundary > segmentLength)
                    {
                        return false;
                    }
                    boundary += ifdEntryBoundary;
                    segmentLength -= ifdEntryBoundary;
                    ifdEntryBoundary = Pack(bytes, boundary - 2, 2, littleEndian);
                    while ((ifdEntryBoundary--) > 0)
                    {
                        // Each entry is 12 bytes with the tag at offset 0 and the value at offset
                        // 8; parsing stops once a whole entry no longer fits.
                        if (segmentLength < 12)
                        {
                            break;
                        }
                        if (Pack(bytes, boundary, 2, littleEndian) == 0x112) //EXIF_TAG_ORIENTATION
                        {
                            int orientation = Pack(bytes, boundary + 8, 2, littleEndian);
                            LOG.D("orientation: " + orientation);
                            switch (orientation)
                            {
                                case 0x5:
                                case 0x6:
                                case 0x7:
                                case 0x8:
                                    return true;
                            }
                            return false;
                        }
                        boundary += 12;
                        segmentLength -= 12;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Combines length bytes into an int, big-endian by default; little-endian reads the same
        /// bytes from the last back. Example: bytes 12 34 give 0x1234, or 0x3412 when littleEndian.
        /// </summary>
        int Pack(byte[] bytes, int offset, int length, bool littleEndian)
        {
            int step = 1;
            if (littleEndian)
            {
                offset += length - 1;
                step = -1;
            }
            int value = 0;
            while (length-- > 0)
            {
                value = (value << 8) | bytes[offset];
                offset += step;
            }
            return value;
        }


        /// <summary>
        /// Fits the given view to the box by resize mode from the stored box and natural sizes, so
        /// SetImage must have set them first.
        /// </summary>
        private void AutoCut(ImageView iv)
        {
            LOG.W(iv.IsResourceReady().ToString() + "/" + currentImg + " / nat H : " + natHeight + " nat W : " + natWidth);

            float rO = sizeWidth / sizeHeight;
            float rN = natWidth / natHeight;
            if (resizeMode == DATA_TYPE.ERESIZE_MODE.ZOOM)
            {
                // ZOOM crops to fill. Example: box 1920x1080, image 3000x4000: h is 2560, y is
                // (2560-1080)/2/2560 ≈ 0.289 and h2 ≈ 0.422, so the centre band is shown.
                if (rO > rN)
                {
                    float w = sizeWidth;
                    float h = natHeight / natWidth * sizeWidth;
                    float y = (h - sizeHeight) / 2 / h;
                    float h2 = sizeHeight / h;
                    iv.PixelArea = new RelativeVector4(0, y, 1, h2);
                }
                else
                {
                    // Image wider or equal in aspect: full height is kept and a centred horizontal
                    // band w2 wide is shown.
                    float h = sizeHeight;
                    float w = natWidth / natHeight * sizeHeight;
                    float x = (w - sizeWidth) / 2 / w;
                    float w2 = sizeWidth / w;
                    iv.PixelArea = new RelativeVector4(x, 0, w2, 1);
                }
            }
            else if (resizeMode == DATA_TYPE.ERESIZE_MODE.FIT)
            {
                // FIT resizes the view instead of cropping. Example: image 4000x2000 in a
                // 1920x1080 box gives 1920x960; 3000x4000 gives 810x1080.
                if (rO < rN)
                {
                    float w = sizeWidth;
                    float h = sizeWidth * natHeight / natWidth;
                    iv.Size2D = new Size2D((int)w, (int)h);
                }
                else
                {
                    float h = sizeHeight;
                    float w = sizeHeight * natWidth / natHeight;
                    iv.Size2D = new Size2D((int)w, (int)h);
                }
            } else if(resizeMode == DATA_TYPE.ERESIZE_MODE.SMART_CROP)
            {
                // An image whose size already matches the box is shown whole.
                if(sizeWidth == natWidth && sizeHeight == natHeight)
                {
                    LOG.I("no need to crop");
                    iv.PixelArea = new RelativeVector4(0, 0, 1, 1);
                    return;
                }
                // Without a caller cut region the crop is computed, the API version choosing
                // between SmartCrop and PhotoAnalysis, which take different arguments.
                if(currentVector4 == null)
                {
                    int version = Tizen.Common.DotnetUtil.TizenAPIVersion;

                    RelativeVector4 rel = new RelativeVector4();
                    switch(version)
                    {
                        case 4:
                            rel = SmartCrop.GetCropArea(currentImg, (int)sizeWidth, (int) sizeHeight, (int) natWidth, (int) natHeight);
                            break;
                        default:
                            rel = PhotoAnalysis.GetCropArea(iv, currentImg, (int)natHeight, (int)natWidth);
                            break;
                    }

                    iv.PixelArea = rel;
                }
                else
                {
                    LOG.I("apply currentVector4" + currentVector4.X + " " + currentVector4.Y + " " +  currentVector4.W + " " + currentVector4.Z);
                    iv.PixelArea = currentVector4;
                }
            }
            else
            {
                // Any other resize mode throws here, at the first AutoCut call.
                throw new Exception("cannot be happened");
            }

        }

        /// <summary>
        /// Hide and Show only change the outer box's opacity; the views stay attached and running
        /// animations keep playing.
        /// </summary>
        public override void Hide()
        {
            viewMain.Opacity = 0f;
        }

        public override void Show()
        {
            viewMain.Opacity = 1f;
        }
    }
}

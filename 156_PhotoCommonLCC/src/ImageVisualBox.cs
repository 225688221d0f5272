/*
 * Shows one photo inside a framed, shadowed, clipped box and fades it in once it is ready. The
 * constructor builds the view tree: an outer clipping view, an inner box holding a scaled-down
 * ImageView, a VisualView carrying a white BorderVisual, and a nine-patch shadow. It also prepares
 * the fade and slide animations. SetImage with no animation decodes and scales the file on a
 * worker task and hands the buffer to OnSetBuffer, which applies it and fades the box in; the
 * fade's Finished handler sets the flag that getImage returns. AutoCut turns the chosen resize
 * mode into a pixel area or a view size, and SetPosition resizes everything and hides the box
 * until the next image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace PhotoCommonLCC
{
    public class ImageVisualBox:ImageBoxBase
    {
        View viewMain;
        View imageCurrentBox;
        View imageReplaceBox;
        VisualView imageCurrent;
        VisualView imageReplace;
        ImageVisual currnetImage;
        ImageVisual replaceImage;
        BorderVisual currentBorder;
        BorderVisual replaceBoader;
        Animation aniAlpha;
        Animation aniAlpha2;
        Animation aniSlide;
        /// <summary>
        /// Path from the latest SetImage call; AutoCut also reads it for logging and smart
        /// cropping.
        /// </summary>
        string currentImg;
        /// <summary>
        /// Target photo size from the constructor or SetPosition; AutoCut compares its ratio with
        /// the image's natural ratio.
        /// </summary>
        float sizeWidth;
        float sizeHeight;
        DATA_TYPE.ERESIZE_MODE resizeMode;
        bool isD2D;
        RelativeVector4 mobileRes;
        ImageView scaleDownImageView;
        /// <summary>
        /// Decoded, scaled pixels passed from the worker task to OnSetBuffer; they are disposed
        /// there, or before a new decode starts.
        /// </summary>
        ImageBuffer scaleDownImageBuffer;
        /// <summary>
        /// Becomes true only when aniAlpha finishes fading the box in, and goes back to false in
        /// SetPosition.
        /// </summary>
        bool isSetImage;
        ImageView edgeShadowView;
        Rectangle shadowRectangle;

        public ImageVisualBox(int width, int height, int x, int y, View parent, DATA_TYPE.ERESIZE_MODE resizeMode, bool flagCenter = true)
        {
            LOG.I("width : " + width + " height : " + height + " resize : " + resizeMode.ToString());

            this.sizeWidth = width;
            this.sizeHeight = height;
            this.resizeMode = resizeMode;

            // The outer view is 38 by 34 pixels larger than the photo so the border and shadow
            // fit, and it clips anything drawn outside it.
            viewMain = new View
            {
                Size2D = new Size2D(width + 38, height + 34),
                Position2D = new Position2D(x, y),
                ClippingMode = ClippingModeType.ClipChildren
            };

            // Nine-patch shadow drawn with BorderOnly, so only the stretched edges of the image
            // appear around the photo.
            edgeShadowView = new ImageView()
            {
                Size2D = new Size2D(width + 27, height + 24),
                Position2D = new Position2D(0, 0),
                ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "shadow_9.png",
                SynchronosLoading = true,
                BorderOnly = true
            };
            shadowRectangle = new Rectangle(19, 19, 24, 10);
            edgeShadowView.Border = shadowRectangle;

            // With flagCenter, x and y offset the box from the parent's centre instead of from its
            // top-left corner.
            if (flagCenter)
            {
                viewMain.ParentOrigin = ParentOrigin.Center;
                viewMain.PositionUsesPivotPoint = true;
                viewMain.PivotPoint = PivotPoint.Center;
            }

            parent.Add(viewMain);

            imageCurrentBox = new View
            {
                Size2D = new Size2D(width + 27, height + 20),
                Position2D = new Position2D(0, 0),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                ClippingMode = ClippingModeType.ClipChildren
            };
            viewMain.Add(imageCurrentBox);

            // Target of the buffer decoded in SetImage's NONE path; it has the exact photo size,
            // so the buffer is scaled to match it.
            scaleDownImageView = new ImageView
            {
                Size2D = new Size2D(width, height),
                Position2D = new Position2D(0, 0),
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                SynchronosLoading = true
            };
            imageCurrentBox.Add(scaleDownImageView);

            imageCurrent = new VisualView
            {
                Size2D = new Size2D(width, height),
                Position2D = new Position2D(0, 0),
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
            };
            imageCurrentBox.Add(imageCurrent);

            // The border is 8 pixels wider and taller than the photo, is drawn 8 thick and is
            // centred on the VisualView, so it frames the photo edge.
            currentBorder = new BorderVisual()
            {
                Color = Color.White,
                BorderSize = 8.0f,
                Size = new Size2D(width + 8, height + 8),
                Position = new Vector2(0.0f, 0.0f),
                Origin = Visual.AlignType.Center,
                AnchorPoint = Visual.AlignType.Center
            };
            imageCurrent.AddVisual("currentBorder", currentBorder);


            // Added last, so the shadow is drawn above the photo and the border inside the same
            // clipping box.
            imageCurrentBox.Add(edgeShadowView);

            // Both fades last twice DURATION_FADE: aniAlpha takes the box's opacity to 1, and
            // aniAlpha2 takes it to 0.
            aniAlpha = new Animation((int)DEFINE_INT.DURATION_FADE*2);
            aniAlpha2 = new Animation((int)DEFINE_INT.DURATION_FADE*2);

            aniAlpha.AnimateTo(imageCurrentBox, "Opacity", 1f, 0,
                (int)DEFINE_INT.DURATION_FADE*2);
            // Completing the fade-in is the only place the ready flag is set.
            aniAlpha.Finished += (send, ee) =>
            {
                isSetImage = true;
                LOG.W("ANI ALPHA END : " + isSetImage.ToString());

            };

            aniAlpha2.AnimateTo(imageCurrentBox, "Opacity", 0f, 0,
                (int)DEFINE_INT.DURATION_FADE*2);
            aniAlpha2.Finished += (send, ee) =>
            {
                LOG.W("ANI ALPHA END");
                currnetImage.URL = currentImg;
                AutoCut(imageCurrent, currnetImage);
                aniAlpha.Play();
            };

            aniSlide = new Animation((int)DEFINE_INT.DURATION_FADE*2)
            {
                DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut)
            };
            aniSlide.Finished += (send, ee) =>
            {
                LOG.W("ANI SLIDE END");
                currnetImage.URL = currentImg;
                AutoCut(imageCurrent, currnetImage);
            };

        }
       

        

        /// <summary>
        /// Reports whether the last fade-in has completed, so callers can poll it to learn that the
        /// photo is visible.
        /// </summary>
        public bool getImage()
        {
            LOG.E("isSetImage : " + isSetImage.ToString());
            return isSetImage;
        }

        /// <summary>
        /// Recomputes every child size with the same offsets the constructor uses, but applies the
        /// position only to viewMain. It then hides the box and clears isSetImage, so the photo
        /// stays invisible until a new SetImage fades it in.
        /// </summary>
        public override void SetPosition(int width, int height, int x, int y)
        {
            LOG.E("Start SetPosition");
            this.sizeWidth = width;
            this.sizeHeight = height;
            viewMain.Size2D = new Size2D(width + 38, height + 34);
            viewMain.Position2D = new Position2D(x, y);
            imageCurrentBox.Size2D = new Size2D(width + 27, height + 20);
            scaleDownImageView.Size2D = new Size2D(width, height);
            imageCurrent.Size2D = new Size2D(width, height);
            currentBorder.Size = new Size2D(width + 8, height + 8);
            edgeShadowView.Size2D = new Size2D(width + 27, height + 24);
            LOG.E("End SetPosition");

            isSetImage = false;
            imageCurrentBox.Opacity = 0;
        }

        /// <summary>
        /// Detaches the view from its parent before disposing it, and clears the caller's variable
        /// through ref, so a second call on the same variable stops at the null check. Exceptions
        /// are logged and swallowed; if one is thrown, the reference is left unchanged.
        /// </summary>
        public static void DisposeView<T>(ref T view) where T : View
        {
            try
            {
                if (view == null)
                {
                    return;
                }

                LOG.D("DisposeView Step 1");

                if (view.GetParent() != null)
                {
                    LOG.D("DisposeView Step 2");

                    view.GetParent().Remove(view);
                }

                LOG.D("DisposeView Step 3");

                view.Dispose();
                view = null;
            }
            catch (Exception e)
            {
                LOG.E(e);
            }
        }

        /// <summary>
        /// The path is stored before the existence check, so a missing file still changes
        /// currentImg but leaves the displayed photo untouched.
        /// </summary>
        public override void SetImage(string url, DATA_TYPE.EANIMATION_MODE ani, ImageCutResult cutRes = null)
        {
                LOG.E("type : " + ani.ToString() + " url : " + url);

                currentImg = url;

                if (!File.Exists(currentImg))
                {
                    LOG.E("Image File is not exist: " + currentImg);
                    return;
                }

                isD2D = false;

                if (ani == DATA_TYPE.EANIMATION_MODE.NONE)
                {
                    // The size is read on the calling thread and captured by the task, which
                    // scales the decode to exactly this size.
                    var width = scaleDownImageView.Size2D.Width;
                    var height = scaleDownImageView.Size2D.Height;

                    // A buffer left over from an earlier decode that never reached OnSetBuffer is
                    // freed before the field is reused.
                    if (scaleDownImageBuffer != null)
                    {
                        scaleDownImageBuffer.Dispose();
                        scaleDownImageBuffer = null;
                    }

                    // The box is hidden so the old photo does not show while the new one decodes;
                    // OnSetBuffer fades it back in.
                    imageCurrentBox.Opacity = 0;
                    FSParallelThread.Task((o) =>
                    {
                        LOG.E("Start ImageBuffer");
                        // Decoding and cubic scaling run off the calling thread. The result is
                        // published only through the field, and then OnSetBuffer is sent through
                        // FSEventManager to apply it.
                        var buffer = new ImageBuffer(url);
                        buffer.Scale((uint)width, (uint)height, Interpolation.Cubic);
                        scaleDownImageBuffer = buffer;
                        LOG.E("End ImageBuffer");
                        FSEventManager.Send(OnSetBuffer);
                        return null;
                    }, null, false, 5000);
                }
                else if (ani == DATA_TYPE.EANIMATION_MODE.OPACITY)
                {
                    imageReplaceBox.Opacity = 0;
                    imageCurrentBox.Opacity = 1;

                    var width = imageReplace.Size2D.Width;
                    var height = imageReplace.Size2D.Height;

                    replaceImage.URL = url;

                    aniAlpha.Stop();
                    aniAlpha2.Stop();
                    aniAlpha2.Play();
                }
                else
                {
                    var width = imageReplace.Size2D.Width;
                    var height = imageReplace.Size2D.Height;

                    Random r = new Random();
                    int randNum = r.Next(1, 5);

                    switch (randNum)
                    {
                        case 1:
                            imageReplaceBox.Position2D = new Position2D(0, (int)this.sizeHeight);
                            break;
                        case 2:
                            imageReplaceBox.Position2D = new Position2D(0, -(int)this.sizeHeight);
                            break;
                        case 3:
                            imageReplaceBox.Position2D = new Position2D((int)this.sizeWidth, 0);
                            break;
                        default:
                            imageReplaceBox.Position2D = new Position2D(-(int)this.sizeWidth, 0);
                            break;
                    }

                    aniSlide.Play();

                }
        }

        /// <summary>
        /// Applies the buffer to scaleDownImageView, then disposes it and forces a garbage
        /// collection. If any step throws, the error is logged and the fade still runs. aniAlpha is
        /// stopped and replayed, and its Finished handler sets isSetImage.
        /// </summary>
        private void OnSetBuffer(FSEventManager.Object obj)
        {
            try
            {
                TVImageView.SetImageBuffer(scaleDownImageView, scaleDownImageBuffer);
                if (scaleDownImageBuffer != null)
                {
                    scaleDownImageBuffer.Dispose();
                    scaleDownImageBuffer = null;
                }
                GC.Collect();
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
            aniAlpha.Stop();
            aniAlpha.Play();
        }

        public void ImageCurrent_ResourceReady(object sender, ImageView.ResourceReadyEventArgs e)
        {
        }

        public void ImageReplace_ResourceReady(object sender, ImageView.ResourceReadyEventArgs e)
        {
        }

        /// <summary>
        /// f1 is the box aspect ratio and f2 is the image's natural aspect ratio. Comparing them
        /// picks which side of the image fits the box exactly in ZOOM and CUT modes.
        /// </summary>
        private void AutoCut(VisualView view, ImageVisual iv)
        {
            float h = view.NaturalSize2D.Height;
            float w = view.NaturalSize2D.Width;

            LOG.W(view.IsResourceReady().ToString() + "/" + this.currentImg + " / nat H : " + h + " nat W : " + w);

            float f1 = sizeWidth / sizeHeight;
            float f2 = w / h;

            if (isD2D)
            {
                iv.PixelArea = this.mobileRes;
            }
            else if (resizeMode == DATA_TYPE.ERESIZE_MODE.ZOOM)
            {
                // ZOOM fills the box and crops the overflow evenly. For a 1920x1080 box and a
                // 1000x1000 image, f1 is greater than f2, so the image is treated as 1920 tall: y
                // = (1920-1080)/2/1920 = 0.21875 and height = 1080/1920 = 0.5625, which keeps the
                // middle band.
                if (f1 > f2)
                {
                    float tmpW = sizeWidth;
                    float tmpH = ((h / w) * sizeWidth);

                    float y = ((tmpH - sizeHeight) / 2 / tmpH);
                    float height = sizeHeight / tmpH;
                    iv.PixelArea = new RelativeVector4(0, y, 1, height);
                }
                else
                {
                    float tmpH = sizeHeight;
                    float tmpW = ((w / h) * sizeHeight);

                    float x = ((tmpW - sizeWidth) / 2 / tmpW);
                    float width = sizeWidth / tmpW;
                    iv.PixelArea = new RelativeVector4(x, 0, width, 1);
                }
            }
            else if (resizeMode == DATA_TYPE.ERESIZE_MODE.CUT)
            {
                // CUT resizes the view so the whole image fits the box. A 4000x1000 image in a
                // 1920x1080 box gives 1920x480, and a 1000x1000 image gives 1080x1080.
                if (f1 < f2)
                {
                    float tmpW = sizeWidth;
                    float tmpH = (int)(sizeWidth * h / w);
                    view.Size2D = new Size2D((int)tmpW, (int)tmpH);
                }
                else
                {
                    float tmpH = sizeHeight;
                    float tmpW = (int)(sizeHeight * w / h);
                    view.Size2D = new Size2D((int)tmpW, (int)tmpH);
                }
            }
            else if (resizeMode == DATA_TYPE.ERESIZE_MODE.SMART_CROP)
            {
                // When the natural size already equals the box size, the full texture is used and
                // no analysis runs.
                if (sizeWidth == w && sizeHeight == h)
                {
                    LOG.I("no need to crop");
                    iv.PixelArea = new RelativeVector4(0,0,1,1);
                    return;
                }
                // API version 4 uses SmartCrop; other versions use PhotoAnalysis on the
                // VisualView.
                if (DotnetUtil.TizenAPIVersion == 4)
                    iv.PixelArea = SmartCrop.GetCropArea(this.currentImg, (int)sizeWidth, (int)sizeHeight, (int)w, (int)h);
                else
                    iv.PixelArea = PhotoAnalysis.GetCropArea(view, this.currentImg);
            }
            else
            {
                // Any other mode shows the whole texture stretched to the view.
                iv.PixelArea = new RelativeVector4(0, 0, 1, 1);
            }

        }

        /// <summary>
        /// Changes only viewMain's opacity; isSetImage and the inner box's opacity are left as they
        /// are.
        /// </summary>
        public override void Hide()
        {
            this.viewMain.Opacity = 0f;
        }

        public override void Show()
        {
            this.viewMain.Opacity = 1f;
        }
    }
}

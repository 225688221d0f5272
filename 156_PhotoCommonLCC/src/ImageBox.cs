/*
 * Displays a photo in a clipped area and changes to the next one by cut, cross-fade or slide. Two
 * layers sit in viewMain: imageCurrentBox holds the photo on screen, and imageReplaceBox takes
 * each new one and is raised above it. SetImage loads the new URL into the replace layer, then a
 * fade or slide brings it in; when that animation ends, the current layer is given the same URL so
 * the two match again. AutoCut fits each image to the area by zoom crop, letterbox resize or smart
 * crop, using the image's natural size and the stored width, height and mode.
 */
using System;
using Tizen;
using Tizen.NUI;
using Tizen.Common;
using Tizen.NUI.BaseComponents;

namespace PhotoCommonLCC
{
    public class ImageBox : ImageBoxBase
    {

        private Tizen.NUI.BaseComponents.View viewMain;
        private Tizen.NUI.BaseComponents.View imageCurrentBox;
        private Tizen.NUI.BaseComponents.View imageReplaceBox;

        private Tizen.NUI.BaseComponents.ImageView imageCurrent;
        private Tizen.NUI.BaseComponents.ImageView imageReplace;

        private Tizen.NUI.Animation aniAlpha;
        private Tizen.NUI.Animation aniAlpha2;

        private Tizen.NUI.Animation aniSlide;

        /// <summary>
        /// URL from the latest SetImage; the Finished handlers copy it into imageCurrent, so a
        /// newer call made before a transition ends wins.
        /// </summary>
        private string currentImg;

        /// <summary>
        /// The area that AutoCut fits images to and that slide start offsets use; updated by
        /// SetPosition.
        /// </summary>
        private float sizeWidth;
        private float sizeHeight;
        
        private DATA_TYPE.ERESIZE_MODE resizeMode;

        public ImageBox(int width, int height, int x, int y, View parent, DATA_TYPE.ERESIZE_MODE resizeMode, bool flagCenter = true)
        {

            LOG.I.Invoke("width : " + width + " height : " + height + " resize : " + resizeMode.ToString());
            sizeWidth = width;
            sizeHeight = height;
            this.resizeMode = resizeMode;

            viewMain = new Tizen.NUI.BaseComponents.View()
            {
                Size2D = new Size2D(width, height),
                Position2D = new Position2D(x, y),
                ClippingMode = ClippingModeType.ClipChildren
            };

            if (flagCenter)
            {
                viewMain.ParentOrigin = ParentOrigin.Center;
                viewMain.PositionUsesPivotPoint = true;
                viewMain.PivotPoint = PivotPoint.Center;
            }
            parent.Add(viewMain);

            imageCurrentBox = new Tizen.NUI.BaseComponents.View()
            {
                Size2D = new Size2D(width, height),
                Position2D = new Position2D(0, 0),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                ClippingMode = ClippingModeType.ClipChildren,
            };
            viewMain.Add(imageCurrentBox);

            // Both image views load synchronously, and AutoCut reads NaturalSize2D right after
            // ResourceUrl is set.
            imageCurrent = new Tizen.NUI.BaseComponents.ImageView()
            {
                Size2D = new Size2D(width, height),
                Position2D = new Position2D(0, 0),
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                SynchronosLoading = true,
            };
            imageCurrentBox.Add(imageCurrent);

            imageReplaceBox = new Tizen.NUI.BaseComponents.View()
            {
                Size2D = new Size2D(width, height),
                Position2D = new Position2D(0, 0),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                ClippingMode = ClippingModeType.ClipChildren
            };
            // Added after imageCurrentBox, so the replace layer starts above the current one.
            viewMain.Add(imageReplaceBox);

            imageReplace = new Tizen.NUI.BaseComponents.ImageView()
            {
                Size2D = new Size2D(width, height),
                Position2D = new Position2D(0, 0),
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                SynchronosLoading = true
            };
            imageReplaceBox.Add(imageReplace);

            aniAlpha = new Tizen.NUI.Animation(DEFINE_INT.DURATION_FADE);
            aniAlpha2 = new Tizen.NUI.Animation(DEFINE_INT.DURATION_FADE);

            // aniAlpha fades the replace layer in while aniAlpha2 fades the current layer out,
            // both over 1000 ms; SetImage plays the two together.
            aniAlpha.AnimateTo(imageReplaceBox, "Opacity", 1.0f, 0, DEFINE_INT.DURATION_FADE);

            aniAlpha2.AnimateTo(imageCurrentBox, "Opacity", 0.0f, 0, DEFINE_INT.DURATION_FADE);
            // When the fade-out ends, the current layer takes the new URL and is refitted, so it
            // holds the shown photo for the next change.
            aniAlpha2.Finished += (object  send,EventArgs ee) => {
                LOG.W.Invoke("ANI ALPHA END");
				
                imageCurrent.ResourceUrl = currentImg;
				AutoCut(imageCurrent);
            };
			
            aniSlide = new Tizen.NUI.Animation(DEFINE_INT.DURATION_FADE);
			// EaseOut makes the slide start fast and slow down as the layer reaches its place.
			aniSlide.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut);
			// Moves the replace layer from wherever SetImage placed it to offset 0,0 from the
			// centre.
			aniSlide.AnimateTo(imageReplaceBox, "Position", new Position(0, 0, 0), 0, DEFINE_INT.DURATION_FADE);

            aniSlide.Finished += (object send, EventArgs ee) => {
                LOG.W.Invoke("ANI SLIDE END");

                imageCurrent.ResourceUrl = currentImg;
                AutoCut(imageCurrent);
            };
        }

        /// <summary>
        /// Resizes every layer to the new area and recentres both boxes. The stored size changes
        /// AutoCut and slide distances for later images, but images already shown are not refitted
        /// here.
        /// </summary>
        public override void SetPosition(int width, int height, int x, int y)
        {
            LOG.I.Invoke("width : " + width + " height : " + height);
            this.sizeWidth = width;
            this.sizeHeight = height;
            this.resizeMode = resizeMode;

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

            LOG.E.Invoke("type : " + ani.ToString() + " url : " + url);

            // The new image always goes into the raised replace layer; the current layer is
            // updated only when a transition ends, or at once for NONE.
            imageReplace.ResourceUrl = url;
            imageReplaceBox.RaiseToTop();

            currentImg = url;
            // With NONE, the new image shows at once in the replace layer, and the current layer
            // is given it too.
            if (ani == DATA_TYPE.EANIMATION_MODE.NONE)
            {
                imageCurrent.ResourceUrl = url;
                AutoCut(imageCurrent);
            }
            else if (ani == DATA_TYPE.EANIMATION_MODE.OPACITY) {
                // Starting the replace layer transparent and the current layer opaque lets the two
                // 1000 ms fades cross from the old picture to the new one.
                imageReplaceBox.Opacity = 0;
                imageCurrentBox.Opacity = 1;
                aniAlpha.Stop();
                aniAlpha.Play();
                aniAlpha2.Stop();
                aniAlpha2.Play();
            }
            else
            {
                // Next(1,5) returns 1 to 4, one value per edge; SLIDE_RANDOM and SLIDE_SWITCH both
                // take this random path.
                var r = new System.Random().Next(1,5);

                // The layer starts one full area away, for example 1080 pixels below for a
                // 1920x1080 area, and aniSlide brings it to 0,0.
                switch (r)
                {
                    case 1: imageReplaceBox.Position2D = new Position2D(0, (int)sizeHeight); break; //下から
                    case 2: imageReplaceBox.Position2D = new Position2D(0, -(int)sizeHeight); break; //上から
                    case 3: imageReplaceBox.Position2D = new Position2D((int)sizeWidth, 0); break; //右から
                    default: imageReplaceBox.Position2D = new Position2D(-(int)sizeWidth, 0); break; //左から
                }

                // Both layers are made opaque because a cross-fade leaves the current layer at 0,
                // and an interrupted one can leave either layer partly faded.
                imageCurrentBox.Opacity = 1;
                imageReplaceBox.Opacity = 1;
                aniSlide.Play();
            }
			
            // Runs for every mode after the branch; with NONE, imageCurrent has already been
            // fitted above.
            AutoCut(imageReplace);
        }
		
		/// <summary>
		/// Fits iv to the sizeWidth x sizeHeight area from its natural size. ZOOM and SMART_CROP
		/// set PixelArea to show part of the image, LETTER_BOX resizes the view so the whole image
		/// fits, and NONE reaches the throw.
		/// </summary>
		private void AutoCut(ImageView iv)
        {
            float natH = iv.NaturalSize2D.Height;
            float natW = iv.NaturalSize2D.Width;

            LOG.W.Invoke(iv.IsResourceReady().ToString() + "/" + currentImg + " / nat H : " + natH + " nat W : " + natW);
            // 短い方を画面にあわせる。引き伸ばし方の調査。
            float ratioViewAndImg = sizeWidth / sizeHeight;
            float ratioImg = (float)natW / (float)natH;


            if (resizeMode == DATA_TYPE.ERESIZE_MODE.ZOOM)
            {
				float sw;
                float sh;
				
                // The image is narrower than the area, so its width is matched and the top and
                // bottom are cropped evenly. A 1000x1000 image in 1920x1080 gives sh = 1920, y =
                // 840/2/1920 = 0.21875 and height = 1080/1920 = 0.5625.
                if(ratioViewAndImg > ratioImg)
                {
					sw = sizeWidth;
					sh = (float)natH / (float)natW * sizeWidth;
					
					float y = (sh - sizeHeight) / 2 / sh;
					float height = sizeHeight / sh;

					iv.PixelArea = new RelativeVector4(0.0f, y, 1.0f, height);

                }
                else
                {
					// The image is wider, so its height is matched and the sides are cropped:
					// 3000x1000 in 1920x1080 gives sw = 3240, x = 660/3240 = 0.2037 and width =
					// 1920/3240 = 0.5926.
					sh = sizeHeight;
					sw = (float)natW / (float)natH * sizeHeight;
					
					float x = (sw - sizeWidth) / 2 / sw;
					float width = sizeWidth / sw;
                    
					iv.PixelArea = new RelativeVector4(x, 0.0f, width, 1.0f);
                }
			}
			else if (resizeMode == DATA_TYPE.ERESIZE_MODE.LETTER_BOX)
            {
                float dx;
                float dy;

                // Resizes the centred view instead of cropping. A wider image gets the full width,
                // so 3000x1000 in 1920x1080 becomes 1920x640; otherwise it gets the full height,
                // so 1000x1000 becomes 1080x1080.
                if (ratioViewAndImg < ratioImg)
                {
                    dx = sizeWidth;
                    dy = sizeWidth * natH / natW;

                    iv.Size2D = new Size2D((int)dx, (int)dy);
                }
                else
                {
                    dy = sizeHeight;
                    dx = sizeHeight * natW / natH;

                    iv.Size2D = new Size2D((int)dx, (int)dy);
                }
            }
            else if(resizeMode == DATA_TYPE.ERESIZE_MODE.SMART_CROP)
            {
                // An image exactly the size of the area is shown whole.
                if (sizeWidth == natW && sizeHeight == natH)
                {
                    LOG.I.Invoke("no need to crop");
                    iv.PixelArea = new RelativeVector4(0.0f, 0.0f, 1.0f, 1.0f);
                }
                else
                {
                    int apiVersion = DotnetUtil.TizenAPIVersion;
                    RelativeVector4 v = new RelativeVector4();    
                    LOG.I.Invoke("tizen version " + apiVersion);
                    // API version 5 and later crop with PhotoAnalysis on the loaded view; older
                    // ones use SmartCrop with the file path and both sizes. Both use currentImg,
                    // the latest URL.
                    if (apiVersion >= 5)
                    {
                        v = PhotoAnalysis.GetCropArea(iv, currentImg);
                    }
                    else {
                        v = SmartCrop.GetCropArea(currentImg,(int)sizeWidth, (int)sizeHeight, (int)natW, (int)natH);
                    }

                    iv.PixelArea = v;
                }
            }
            else
            {
                //ありえません。
                throw new Exception("cannot be happened");
            }
			
		}

        /// <summary>
        /// Hide and Show change only viewMain's opacity; running transitions are not stopped.
        /// </summary>
        public override void Hide()
        {
            viewMain.Opacity = 0;
        }

        public override void Show()
        {
            viewMain.Opacity = 1;
        }
    }
}

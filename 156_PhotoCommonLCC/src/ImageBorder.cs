/*
 * Shows an empty frame: an 8-pixel white border and a nine-patch edge shadow inside a clipping
 * view added to the parent. The constructor builds viewMain, then imageCurrentBox holding a
 * VisualView with the border visual, plus the shadow image. SetPosition resizes the parts, hides
 * the box and clears the ready flag. SetImage with NONE fades the box in over two fade durations,
 * and the animation's Finished handler sets the flag that getImage returns; other animation modes
 * leave the box as it is.
 */
using System;
using System.IO;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace PhotoCommonLCC
{
    public class ImageBorder: ImageBoxBase
    {

        private Tizen.NUI.BaseComponents.View viewMain;
        private Tizen.NUI.BaseComponents.View imageCurrentBox;

        private Tizen.NUI.BaseComponents.VisualView imageCurrent;
        private Tizen.NUI.ImageVisual currnetImage;

        private Tizen.NUI.BorderVisual currentBorder;

        private Tizen.NUI.Animation aniAlpha;

        private float sizeWidth;
        private float sizeHeight;

        private DATA_TYPE.ERESIZE_MODE resizeMode;

        /// <summary>
        /// Becomes true when the fade-in completes and false again in SetPosition; read through
        /// getImage.
        /// </summary>
        private bool isSetImage = false;
        private ImageView edgeShadowView;
        private Tizen.NUI.Rectangle shadowRectangle;

        /// <summary>
        /// With flagCenter, viewMain is pinned to the parent's centre, so x and y offset from that
        /// centre instead of the top-left corner.
        /// </summary>
        public ImageBorder(int width, int height, int x, int y, View parent, DATA_TYPE.ERESIZE_MODE resizeMode ,bool flagCenter = true)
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

            // The box is 27 wider and 20 taller than the image, 827x620 for 800x600. Its opacity
            // is not set here, so it starts visible until SetPosition or SetImage zeroes it.
            imageCurrentBox = new Tizen.NUI.BaseComponents.View() {
                Size2D = new Size2D(width+27, height+20),
                Position2D = new Position2D(0, 0),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                ClippingMode = ClippingModeType.ClipChildren,
            };
            viewMain.Add(imageCurrentBox);

            imageCurrent = new Tizen.NUI.BaseComponents.VisualView() {
                Size2D = new Size2D(width, height),
                Position2D = new Position2D(0, 0),
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center
            };
            imageCurrentBox.Add(imageCurrent);

            // The border visual is 8 larger than the image in each dimension, 808x608 for 800x600,
            // centred on the VisualView.
            currentBorder = new BorderVisual
            {
                Color = new Color(1.0f,1.0f,1.0f,1.0f),
                BorderSize = 8.0f,
                Size = new Size2D(width + 8, height + 8),
                Position = new Vector2(0.0f, 0.0f),
                Origin = Visual.AlignType.Center,
                AnchorPoint = Visual.AlignType.Center,
            };
            imageCurrent.AddVisual("currentBorder", currentBorder);

            edgeShadowView = new ImageView()
            {
                Size2D = new Size2D(width + 27, height + 24),
                Position2D = new Position2D(0, 0),
                ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "shadow_9.png",
                SynchronosLoading = true,
                BorderOnly = true,
            };

            // Border insets for the nine-patch shadow; with BorderOnly set, only the frame part of
            // shadow_9.png is drawn.
            shadowRectangle = new Tizen.NUI.Rectangle(19, 19, 24, 10);
            edgeShadowView.Border = shadowRectangle;
            imageCurrentBox.Add(edgeShadowView);

            // Animates the box from its current opacity to 1 over 2000 ms, twice DURATION_FADE.
            aniAlpha = new Tizen.NUI.Animation(DEFINE_INT.DURATION_FADE * 2);
            aniAlpha.AnimateTo(imageCurrentBox, "Opacity", 1.0f ,0,DEFINE_INT.DURATION_FADE* 2);
            // isSetImage turns true only here, after the 2000 ms fade runs to its end.
            aniAlpha.Finished += (object send, EventArgs ee) => {
                isSetImage = true;

                LOG.W.Invoke("ANI ALPHA END : " + isSetImage.ToString());
            };
        }

        /// <summary>
        /// Reports whether the last fade-in finished, and writes the flag to the error log on each
        /// call.
        /// </summary>
        public bool getImage()
        {
            LOG.E.Invoke("isSetImage : " + isSetImage.ToString());
            return isSetImage;
        }

        public override void SetPosition(int width, int height, int x, int y)
        {
            LOG.E.Invoke("Start SetPosition");
            // Unlike the constructor, viewMain is made 38 wider and 34 taller than the image,
            // 838x634 for 800x600.
            viewMain.Size2D = new Size2D(width+38, height+34);
            viewMain.Position2D = new Position2D(x, y);

            imageCurrentBox.Size2D = new Size2D(width+27, height+20);

            imageCurrent.Size2D = new Size2D(width, height);
            currentBorder.Size = new Size2D(width + 8, height + 8);
            edgeShadowView.Size2D = new Size2D(width + 27, height + 24);
            LOG.E.Invoke("End SetPosition");

            // Hides the box and clears the flag, so a later SetImage with NONE is needed to show
            // it again.
            isSetImage = false;
            imageCurrentBox.Opacity = 0; //画像をいったん全消し。
        }

        /// <summary>
        /// Detaches a view from its parent and disposes it; the ref parameter lets it null the
        /// caller's variable. Exceptions are logged and swallowed, so if Dispose throws, the
        /// caller's variable is left non-null.
        /// </summary>
        public static void DisposeView<T>(ref T view) where T : View
        {
            try {
                if (view == null) return; // 引数で渡されたViewがnullだった場合は何もしない。
                LOG.D.Invoke("DisposeView Step 1");

                if (view.GetParent() != null)
                {
                    LOG.D.Invoke("DisposeView Step 2");
                    view.GetParent().Remove(view);  // 生成したビューの親があった場合はビューツリーから除外する。
                }

                LOG.D.Invoke("DisposeView Step 3");
                view.Dispose();         // 自分自身を破棄する。           
                view = null;            // C#として参照している分に対する破棄。
            }catch(Exception ee) {
                LOG.E.Invoke(ee);
            }
        }

        public override void SetImage(string url, DATA_TYPE.EANIMATION_MODE ani, ImageCutResult cutRes = null)
        {
            LOG.E.Invoke("type : " + ani.ToString() + " url : " + url);

            // Only NONE restarts the fade. Zeroing opacity and stopping first makes every call
            // fade from 0 again, even in the middle of a fade.
            if (ani == DATA_TYPE.EANIMATION_MODE.NONE) {

                imageCurrentBox.Opacity = 0; //画像をいったん全消し。
                aniAlpha.Stop();
                aniAlpha.Play();
            }
        }

        /// <summary>
        /// Hide and Show change only viewMain's opacity, so the inner box's fade state and the
        /// ready flag are kept.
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

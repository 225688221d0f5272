/*
 * An image view with three modes chosen by constructor: a plain image with an optional mask, a
 * fixed image with a high-contrast alternative, or a focusable picker that steps through a list of
 * images. Every instance listens for high-contrast changes and, when the setting flips, re-picks
 * the current image from the normal or high-contrast list. In picker mode, focus draws a border,
 * prev and next keys or the mouse wheel move CurrentIndex, and touch down pulls focus to the view.
 * SetImageData instead fills the view with a generated QR code.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Multimedia.Vision;

using SecurityPluginsPackage = Tizen.TV.UIFramework.FluxApi;

namespace CSAccount.Common_Util.Widget
{
    public class SSOImageBox : ImageBox, IWidget
    {
        private bool needFocus;
        private bool isSelected;
        private string backgroundColorChip = string.Empty;
        private Color focusColor;
        private int boradWidth;

        /// <summary>
        /// SetCurrentImageResource changes nothing while the normal list is empty, which is the
        /// case until a constructor fills it.
        /// </summary>
        private readonly string[] imageList = { };
        private readonly string[] imageHcList = { };

        private WidgetMouseSupport mouseSupport = new WidgetMouseSupport();

        public ActionHandler.ClickHandler ClickAction { get; set; }
        public ActionHandler.FocusHandler FocusAction { get; set; }
        public ActionHandler.ClickHandler ImageChangeAction { get; set; }
        public WidgetSize WidgetSize { set => UnitSize = new UnitSize(value.Width, value.Height); }
        public WidgetSize StartPoint { get; set; }
        public WidgetSize MinWidgetSize { set => MinimumUnitSize = new UnitSize(value.Width, value.Height); }
        public WidgetSize MaxWidgetSize { set => MaximumUnitSize = new UnitSize(value.Width, value.Height); }
        /// <summary>
        /// Encodes url as a QR code and copies the generated pixels into a byte array. It wraps
        /// them as an RGB888 buffer and scales it to a square of QrSize times 8 pixels per side;
        /// for example, QrSize 10 gives 80 by 80. Nearest-neighbour scaling keeps the module edges
        /// sharp instead of blurring them. Any exception is logged and not rethrown.
        /// </summary>
        public void SetImageData(string url, int QrSize)
        {
            SSOLogger.Start();
            try
            {
                QrConfiguration config = new QrConfiguration(QrMode.Utf8, ErrorCorrectionLevel.Medium, 8);

                MediaVisionSource source = BarcodeGenerator.GenerateSource(url,config);
                byte[] saveImg = new byte[source.Buffer.Length];
                for(int i=0;i<source.Buffer.Length;i++)
                {
                    saveImg[i] = source.Buffer[i];
                }

                SSOLogger.Info(string.Format("{0} : {1} {2}", saveImg.Length, source.Width, source.Height));

                ImageBuffer imagebuffer = new ImageBuffer(saveImg, (uint)saveImg.Length, source.Width, source.Height, PixelFormat.RGB888);
                imagebuffer.Scale((uint)(QrSize*8),(uint)(QrSize * 8), Interpolation.NearestNeighbour);

                // The buffer is assigned before Reload and Show, and the generated source and the
                // local buffer are disposed only after that.
                ImageBuffer = imagebuffer;

                Reload();
                Show();
                source.Dispose();
                imagebuffer.Dispose();
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        public string BackgroundColorChip
        {
            set
            {
                backgroundColorChip = value;
                ColorSet.SetPlaneThemeColorChip(this, backgroundColorChip);
            }
            get => backgroundColorChip;
        }
        public int CurrentIndex { get; set; }
        /// <summary>
        /// Non-focusable with both image lists empty, so high-contrast changes leave the picture as
        /// the caller set it.
        /// </summary>
        public SSOImageBox(bool needAlphaMask = false)
        {
            EventMediator.On(SSOEvent.EVENT_HIGHCONTRAST_CHANGED, this.OnHighContrastChanged);

            BackgroundColor = Color.Transparent;
            MinimumUnitSize = new UnitSize(1, 1);
            Focusable = false;
            needFocus = false;

            //depends on model's apply, if true new model will have the own image mask as round shape image.
            if (needAlphaMask)
            {
                SetImageMask();
            }
        }

        /// <summary>
        /// Both lists hold one entry each, so their equal length lets a high-contrast change swap
        /// between image and hcImage at index 0.
        /// </summary>
        public SSOImageBox(string image, string hcImage)
        {
            EventMediator.On(SSOEvent.EVENT_HIGHCONTRAST_CHANGED, this.OnHighContrastChanged);

            BackgroundColor = Color.Transparent;
            MinimumUnitSize = new UnitSize(1, 1);
            Focusable = false;
            needFocus = false;
            CurrentIndex = 0;

            imageList = new String[] { image };
            imageHcList = new String[] { hcImage };
            ResourceUrl = DeviceInfo.IsHighContrast ? imageHcList[CurrentIndex] : imageList[CurrentIndex];
        }

        /// <summary>
        /// Picker mode. defaultIndex must lie inside list, since it indexes the array directly. The
        /// high-contrast list is kept only when its length equals list's; otherwise it stays empty
        /// and the normal images are always shown. A null or empty list leaves ResourceUrl unset.
        /// </summary>
        public SSOImageBox(string[] list, Color color, int width, int defaultIndex = 0, string[] hclist = null)
        {
            EventMediator.On(SSOEvent.EVENT_HIGHCONTRAST_CHANGED, this.OnHighContrastChanged);

            needFocus = true;
            Focusable = true;
            isSelected = false;

            FocusGained += this.OnFocusGained;
            FocusLost += this.OnFocusLost;
            KeyEvent += this.OnKeyEvent;

            mouseSupport.SetMouseEvent(this, this);

            CurrentIndex = defaultIndex;
            focusColor = color;
            boradWidth = width;

            if (null != list && list.Length > 0)
            {
                imageList = list;
                ResourceUrl = imageList[defaultIndex];

                if (hclist?.Length == list.Length)
                {
                    imageHcList = hclist;
                    if (DeviceInfo.IsHighContrast)
                    {
                        ResourceUrl = imageHcList[defaultIndex];
                    }
                }
            }

            // Pointing left and right navigation at the view itself keeps focus here when those
            // keys are pressed.
            LeftFocusableView = this;
            RightFocusableView = this;
            TouchEvent += OnTouchEvent;
            WheelEvent += OnWheelEvent;
        }

        /// <summary>
        /// Acts only while the view holds focus: a wheel Z of -1 steps back, and any other value
        /// steps forward. The event is always reported as handled.
        /// </summary>
        private bool OnWheelEvent(object sender, WheelEventArgs e)
        {
            SSOLogger.Start();
            if (e?.Wheel != null && e.Wheel.Type == Wheel.WheelType.MouseWheel && isSelected)
            {
                if (e.Wheel.Z == -1)
                {
                    SSOLogger.Info("Wheel Up!");
                    SetImageOnKeyOrMouseWheel(true);
                }
                else
                {
                    SSOLogger.Info("Wheel Down!");

                    SetImageOnKeyOrMouseWheel(false);
                }
            }
            return true;
        }
        /// <summary>
        /// Only the first touch point is checked. A down press moves focus here, which runs
        /// OnFocusGained, and the touch is always reported as handled.
        /// </summary>
        private bool OnTouchEvent(object sender, TouchEventArgs e)
        {
            SSOLogger.Start();
            if (e != null && e.Touch != null)
            {
                var state = e.Touch.GetState(0);

                SSOLogger.Info(string.Format("{0}", state));

                if (state == PointStateType.Down)
                {
                    FocusManager.Instance.SetCurrentFocusView(this);
                }
            }
            return true;
        }
        public bool ActionByReturnKeyOrMouseClick()
        {
            ClickAction?.Invoke(this);
            return true;
        }

        private void SetCurrentImageResource()
        {
            SSOLogger.Start(string.Format("{0}", CurrentIndex));
            // Does nothing if the index is out of range, so the picture is left unchanged; the
            // high-contrast image is used only when that list matches the normal list in length.
            if (imageList.Length > 0 && 0 <= CurrentIndex && CurrentIndex < imageList.Length)
            {
                ResourceUrl = DeviceInfo.IsHighContrast && imageHcList.Length == imageList.Length ? imageHcList[CurrentIndex] : imageList[CurrentIndex];
                SSOLogger.Info(ResourceUrl);
            }
        }

        /// <summary>
        /// Moves CurrentIndex by one within the list and stops at either end. ImageChangeAction is
        /// invoked even when the index did not move: with three images at index 2, next keeps index
        /// 2 but still calls it.
        /// </summary>
        private void SetImageOnKeyOrMouseWheel(bool isBack)
        {
            if (isBack)
            {
                if (CurrentIndex > 0)
                {

                    CurrentIndex--;
                    SetCurrentImageResource();
                }
            }
            else
            {
                if (CurrentIndex < (imageList.Length - 1))
                {
                    CurrentIndex++;
                    SetCurrentImageResource();
                }
            }
            ImageChangeAction?.Invoke(this);
        }

        /// <summary>
        /// Reacts on key down only. A return key runs the click action and reports the key handled.
        /// Prev and next step the image; those and all other keys return false, so the event goes
        /// on to other handlers.
        /// </summary>
        private bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            SSOLogger.Info();
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName + ", Disabled = " + Disabled.ToString());

                if (ActionHandler.IsClickReturn(e.Key.KeyPressedName))
                {
                    return ActionByReturnKeyOrMouseClick();
                }
                else if (e.Key.KeyPressedName == DeviceInfo.KEYNAME_PREV)
                {
                    SetImageOnKeyOrMouseWheel(true);
                }
                else if (e.Key.KeyPressedName == DeviceInfo.KEYNAME_NEXT)
                {
                    SetImageOnKeyOrMouseWheel(false);
                }
            }
            return false;
        }

        /// <summary>
        /// Only picker-mode boxes respond. The flag enables wheel stepping, and the border colour
        /// and width are set by name through SSOUtil.ReflectFileldSet before the layout refresh and
        /// the FocusAction call.
        /// </summary>
        private void OnFocusGained(object sender, System.EventArgs e)
        {
            SSOLogger.Start("OnFocusGained");
            if (needFocus)
            {
                isSelected = true;
                SSOLogger.Info(string.Format("{0} : {1}", focusColor, boradWidth));
                SSOUtil.ReflectFileldSet(this, "BorderlineColor", focusColor);
                SSOUtil.ReflectFileldSet(this, "BorderlineWidth", boradWidth);
                UpdateLayout();
                FocusAction?.Invoke(this);
            }
        }

        /// <summary>
        /// Clears the border by setting a transparent colour and zero width, and stops wheel
        /// stepping.
        /// </summary>
        private void OnFocusLost(object sender, System.EventArgs e)
        {
            SSOLogger.Start("OnFocusLost");

            if (needFocus)
            {
                isSelected = false;
                SSOUtil.ReflectFileldSet(this, "BorderlineColor", Color.Transparent);
                SSOUtil.ReflectFileldSet(this, "BorderlineWidth", 0);
                UpdateLayout();
            }
        }

        /// <summary>
        /// Focus, touch and mouse handlers are detached only for picker-mode boxes, the only ones
        /// that attached them. The high-contrast listener is removed for every box before base
        /// disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Info();
            if (needFocus)
            {
                TouchEvent -= OnTouchEvent;
                FocusGained -= OnFocusGained;
                FocusLost -= OnFocusLost;

                mouseSupport.RemoveMouseEvent(this);
            }

            EventMediator.Remove(SSOEvent.EVENT_HIGHCONTRAST_CHANGED, this.OnHighContrastChanged);
            
            base.Dispose(type);
        }
        /// <summary>
        /// The payload must be a boxed bool, since it is cast for logging; the image choice itself
        /// reads DeviceInfo.IsHighContrast.
        /// </summary>
        private void OnHighContrastChanged(object obj)
        {
            SSOLogger.Info("isHighcontrast = " + ((bool)obj).ToString());
            SetCurrentImageResource();
        }

        /// <summary>
        /// Applies the shared profile mask image with CropToMask turned off, then refreshes the
        /// layout.
        /// </summary>
        public void SetImageMask()
        {
            SSOLogger.Start();
            SSOUtil.ReflectFileldSet(this, "AlphaMaskUrl", Common_Data.SHARED_RES_PATH + "account_profile_normal.png");
            SSOUtil.ReflectFileldSet(this, "CropToMask", false);
            UpdateLayout();
        }

        /// <summary>
        /// Does the same as the instance method for any ImageBox; a null image is ignored.
        /// </summary>
        public static void SetImageMask(ImageBox img)
        {
            SSOLogger.Start();
            if (img != null)
            {
                SSOUtil.ReflectFileldSet(img, "AlphaMaskUrl", Common_Data.SHARED_RES_PATH + "account_profile_normal.png");
                SSOUtil.ReflectFileldSet(img, "CropToMask", false);
                img.UpdateLayout();
            }
        }
    }

}

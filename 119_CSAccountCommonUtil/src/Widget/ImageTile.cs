/*
 * Builds image tiles for account screens and sizes them from an ImageTileUnitSize.
 * SSOImageTileBasic takes its tile size from the unit size's image width and height, and builds
 * one check badge through SSOImageTile.RenderCheckIcon, sized from the icon width and height.
 * UpdatContent attaches or removes the badge. It also replaces the click and focus handlers that
 * key presses, mouse clicks and focus changes call. Dispose undoes the event hookups and disposes
 * the badge.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

using Tizen.TV.FLUX;

using SecurityPluginsPackage = Tizen.TV.UIFramework.FluxApi;

namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    /// Holds tile dimensions; each constructor sets only the values it takes, and the rest keep
    /// their default of zero.
    /// </summary>
    public class ImageTileUnitSize
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }

        public int IconWidth { get; set; }
        public int IconHeight { get; set; }

        public int SubIconWidth { get; set; }
        public int SubIconHeight { get; set; }

        public ImageTileUnitSize()
        {
            Width = Height = ImageWidth = ImageHeight = IconWidth = IconHeight = 0;
        }

        /// <summary>
        /// Sets only the image and icon sizes; Width, Height and both sub-icon sizes stay zero.
        /// </summary>
        public ImageTileUnitSize(int imw, int imh, int iw, int ih)
        {
            ImageWidth = imw;
            ImageHeight = imh;
            IconWidth = iw;
            IconHeight = ih;
        }
        public ImageTileUnitSize(int w, int h, int imw, int imh, int iw, int ih)
        {
            Width = w;
            Height = h;
            ImageWidth = imw;
            ImageHeight = imh;
            IconWidth = iw;
            IconHeight = ih;
        }
        public ImageTileUnitSize(int w, int h, int imw, int imh, int iw, int ih, int siw, int sih)
        {
            Width = w;
            Height = h;
            ImageWidth = imw;
            ImageHeight = imh;
            IconWidth = iw;
            IconHeight = ih;
            SubIconWidth = siw;
            SubIconHeight = sih;
        }
    }

    public class SSOImageTile
    {
        public static readonly string TILEBASIC3 = "C_ImageTileBasic_03";
        public static readonly string TILEBOTTOM6 = "C_ImageTileBottom_06";

        public static readonly int NormalWidth = 25;

        /// <summary>
        /// SelectType.Select gets the thumbnail check image; any other value gets the profile check
        /// image at full opacity. The badge's top-right corner is pinned to the top-right corner of
        /// whatever it is added to, so it sits inside that corner.
        /// </summary>
        public static ImageBox RenderCheckIcon(ImageTileUnitSize unitSize, SelectType sType)
        {
            ImageBox img = new ImageBox();
            if (sType == SelectType.Select)
            {
                img.ResourceUrl = SSOUtil.GetImageUrlInSSOResource("i_icon_thumbnailinfo_check.svg");
            }
            else
            {
                img.ResourceUrl = SSOUtil.GetImageUrlInSSOResource("account_profile_check.svg");
                img.Opacity = 1;
            }
            img.UnitSize = new UnitSize(unitSize.IconWidth, unitSize.IconHeight);
            img.ParentOrigin = ParentOrigin.TopRight;
            img.PivotPoint = PivotPoint.TopRight;
            img.PositionUsesPivotPoint = true;
            return img;
        }
    }

    public class SSOImageTileBasic :  Tizen.TV.FLUX.Component.ImageTileBasic, IWidget
    {
        public ActionHandler.ClickHandler ClickHandler { get; set; }
        public ActionHandler.FocusHandler FocusHandler { get; set; }
        public object ExtendInfo { get; set; }

        /// <summary>
        /// Setting this only stores the flag; only UpdatContent adds or removes the check badge.
        /// </summary>
        public bool IsChecked { get => isChecked; set => isChecked = value; }

        public string BackgroundColorChip
        {
            set => ColorSet.SetPlaneThemeColorChip(this, value);
        }


        /// <summary>
        /// Starts as the shared default instance and is replaced by the constructor's argument, so
        /// later size resets use the caller's values.
        /// </summary>
        private readonly ImageTileUnitSize unitSize = imageTileUnitSize;
        private readonly ImageBox checkIcon;
        private bool isChecked = false;
        private static readonly ImageTileUnitSize imageTileUnitSize = new ImageTileUnitSize();

        private readonly WidgetMouseSupport mouseSupport = new WidgetMouseSupport();

        /// <summary>
        /// The tile is sized from the image width and height, not from Width and Height. The badge
        /// is created here once but stays detached until UpdatContent is called with a checked
        /// state.
        /// </summary>
        public SSOImageTileBasic(ImageTileUnitSize usize, string preset, int mainTextHeight = 8) : base(preset)
        {
            SSOLogger.Start();

            Focusable = true;
            unitSize = usize;
            UnitSize = new UnitSize(unitSize.ImageWidth, unitSize.ImageHeight);

            FocusGained += ItemFocusGained;
            FocusLost += ItemFocusLost;

            if (this.GetElement("MainImage") is ImageBox mainimg)
            {
                ImageBoxColorSet.SetOverlayThemeColorPreset(mainimg, "CP_Info190");
            }
            checkIcon = SSOImageTile.RenderCheckIcon(usize, SelectType.Select);

            mouseSupport.SetMouseEvent(this, this);
        }

        public bool ActionByReturnKeyOrMouseClick()
        {
            SSOLogger.Start();
            ClickHandler?.Invoke(this);
            return true;
        }

        private void ItemFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start("ItemFocusGained ");
            FocusHandler?.Invoke(this);
        }

        private void ItemFocusLost(object sender, EventArgs e)
        {
            SSOLogger.Start("ItemFocusLost ");
        }

        /// <summary>
        /// A return key triggers the click handler on key down only. The key is still passed to the
        /// base tile afterwards, so the base handling runs as well.
        /// </summary>
        public override bool OnKey(Key key)
        {
            if (ActionHandler.IsClickReturn(key.KeyPressedName) && key.State == Key.StateType.Down)
            {
                SSOLogger.Start();
                ClickHandler?.Invoke(this);
            }

            return base.OnKey(key);
        }

        /// <summary>
        /// Both handlers are overwritten on every call, so leaving an argument out clears that
        /// handler. For example, UpdatContent(true) attaches the badge and drops any click and
        /// focus handlers set before. The overlay colour is reapplied each time.
        /// </summary>
        public void UpdatContent(bool ischeck, ActionHandler.ClickHandler clickH = null, ActionHandler.FocusHandler focusH = null)
        {
            SSOLogger.Start(string.Format("{0}", ischeck));

            isChecked = ischeck;

            FocusHandler = focusH;
            ClickHandler = clickH;

            if (isChecked)
            {
                this.Add(checkIcon);
            }
            else
            {
                this.Remove(checkIcon);
            }

            if (this.GetElement("MainImage") is ImageBox mainimg)
            {
                ImageBoxColorSet.SetOverlayThemeColorPreset(mainimg, "CP_Info190");
            }
            UpdateLayout();
        }

        /// <summary>
        /// Resets the size and stores the extra info and main image, then defers to the shorter
        /// overload; text and iscustomized reach only the log.
        /// </summary>
        public void UpdatContent(string text, string iconUrl, bool ischeck, bool iscustomized, object info, ActionHandler.ClickHandler clickH = null, ActionHandler.FocusHandler focusH = null)
        {
            SSOLogger.Start(string.Format("{0},  {1},  {2}, {3}", text, iconUrl, ischeck, iscustomized));
            ExtendInfo = info;

            UnitSize = new UnitSize(unitSize.ImageWidth, unitSize.ImageHeight);
            this.MainImageResourceURL = iconUrl;

            UpdatContent(ischeck, clickH, focusH);
        }

        /// <summary>
        /// Undoes the constructor's focus and mouse hookups before disposing the badge and the base
        /// tile.
        /// </summary>
        public void Dispose()
        {
            SSOLogger.Start();
            FocusGained -= ItemFocusGained;
            FocusLost -= ItemFocusLost;

            mouseSupport.RemoveMouseEvent(this);

            checkIcon?.Dispose();

            base.Dispose();
        }
    }
}

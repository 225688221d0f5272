/*
 * Displays one account as a focusable image tile, with an icon inside its "AdditionalInfo2"
 * element and the account id as main text, masked while the tile is unchecked. The full
 * UpdatContent overload fills the tile and stores the id, the customized flag and ExtendInfo. The
 * short overload and UpdatImage reuse that stored state, so the full overload should run first.
 * Checking adds a check icon and shows a MyAccountMenu held in ExtendInfo, linked below the tile
 * for focus; unchecking hides it. Return-key presses, mouse clicks and focus gains go to handlers
 * passed in on each update.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    public class SSOImageTileBottom : ImageTileBottom, IWidget
    {
        /// <summary>
        /// The initializer is replaced by the constructor argument, so every update reads the
        /// caller's sizes.
        /// </summary>
        private readonly ImageTileUnitSize unitSize = new ImageTileUnitSize();
        /// <summary>
        /// Built once in the constructor, then added to or removed from "AdditionalInfo2" on each
        /// update and released in Dispose.
        /// </summary>
        private readonly ImageBox checkIcon;
        /// <summary>
        /// Holds the unmasked id; only the full UpdatContent sets it, so it stays empty until that
        /// runs.
        /// </summary>
        private string iconAccountId = string.Empty;
        private readonly WidgetMouseSupport mouseSupport = new WidgetMouseSupport();
        /// <summary>
        /// Applied as the "TextTile" height by the full UpdatContent; the constructor default is 8.
        /// </summary>
        public int MainTextHeight { get; set; }
        /// <summary>
        /// Used only when it is a MyAccountMenu, which the tile shows, hides and links for focus.
        /// </summary>
        public object ExtendInfo { get; set; }
        public string IconAccountId { get { return iconAccountId; } }

        private bool isChecked;
        /// <summary>
        /// The setter only stores the flag; the check icon, text masking and menu change only
        /// through UpdatContent.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        public ActionHandler.ClickHandler ClickHandler { get; set; }
        public ActionHandler.FocusHandler FocusHandler { get; set; }
        /// <summary>
        /// Chooses how the icon is set: through MainImageResourceURL, or directly on the nested
        /// "MainImage" box.
        /// </summary>
        private bool isCustomized;

        public SSOImageTileBottom(ImageTileUnitSize usize, string preset, int mainTextHeight = 8) : base(preset)
        {
            SSOLogger.Start();
            Focusable = true;
            unitSize = usize;
            MainTextHeight = mainTextHeight;

            this.FocusGained += ItemFocusGained;
            this.FocusLost += ItemFocusLost;

            checkIcon = SSOImageTile.RenderCheckIcon(usize, SelectType.Check);
            // Registers this tile with the mouse helper; Dispose removes it again.
            mouseSupport.SetMouseEvent(this, this);
        }

        private void ItemFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start();
            FocusHandler?.Invoke(this);
        }

        private void ItemFocusLost(object sender, EventArgs e)
        {
            SSOLogger.Start();
        }

        /// <summary>
        /// Returns true even when no click handler is set.
        /// </summary>
        public bool ActionByReturnKeyOrMouseClick()
        {
            SSOLogger.Start();
            ClickHandler?.Invoke(this);
            return true;
        }

        public override bool OnKey(Tizen.NUI.Key key)
        {
            // Only the key-down state fires, so one press invokes the handler once; the key still
            // goes to base.OnKey, whose result is returned.
            if (ActionHandler.IsClickReturn(key.KeyPressedName) && key.State == Tizen.NUI.Key.StateType.Down)
            {
                SSOLogger.Start();
                ClickHandler?.Invoke(this);
            }
            return base.OnKey(key);
        }

        public void UpdatImage(string iconUrl)
        {
            SSOLogger.Start($"{iconUrl}, ");

            // If the element is missing, only the layout is refreshed.
            ImageTileBasic imageTileBasic = GetElement("AdditionalInfo2") as ImageTileBasic;
            if (imageTileBasic != null)
            {
                Component mainImgComponent;
                if (!isCustomized)
                {
                    imageTileBasic.MainImageResourceURL = iconUrl;
                }
                else
                {
                    // Customized tiles are updated through their "MainImage" element, the same
                    // one the full UpdatContent sets; both look up the element inside
                    // AdditionalInfo2.
                    mainImgComponent = imageTileBasic.GetElement("MainImage") as ImageBox;
                    if (mainImgComponent != null)
                    {
                        ((ImageBox)mainImgComponent).ResourceUrl = iconUrl;
                    }
                }
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// Updates check state and handlers only; omitted handlers become null and clear earlier
        /// ones. Icon, ExtendInfo and the customized flag are left as the full overload set them.
        /// </summary>
        public void UpdatContent(bool ischeck, ActionHandler.ClickHandler clickH = null, ActionHandler.FocusHandler focusH = null)
        {
            SSOLogger.Start($"{ischeck}");

            isChecked = ischeck;
            FocusHandler = focusH;
            ClickHandler = clickH;

            ImageTileBasic imageTileBasic = GetElement("AdditionalInfo2") as ImageTileBasic;
            if (imageTileBasic != null)
            {
                if (isChecked)
                {
                    imageTileBasic.Add(checkIcon);
                }
                else
                {
                    imageTileBasic.Remove(checkIcon);
                }
            }

            if (isChecked)
            {
                SSOLogger.Info(" is checked, so need to create my account btn");
                // A checked tile shows the full id taken from the last full update.
                this.MainText = iconAccountId;
                if (ExtendInfo != null)
                {
                    MyAccountMenu accMenu = ExtendInfo as MyAccountMenu;
                    if (!object.ReferenceEquals(accMenu, null))
                    {
                        // Links focus both ways so Down moves into the menu and Up comes back to
                        // this tile.
                        this.DownFocusableView = accMenu;
                        accMenu.UpFocusableView = this;
                        accMenu.ShowMenu();
                    }
                }
            }
            else
            {
                SSOLogger.Info("is not checked, so need to remove my account btn");
                if (ExtendInfo != null)
                {
                    MyAccountMenu accMenu = ExtendInfo as MyAccountMenu;
                    if (!object.ReferenceEquals(accMenu, null))
                    {
                        accMenu?.HideMenu();
                    }
                    // The down link is cleared only when ExtendInfo is set; otherwise it is left
                    // as it was.
                    this.DownFocusableView = null;
                }
                this.MainText = SSOUtil.AccountIdMasking(iconAccountId);
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// Stores every argument into the tile's state first, then sizes and anchors the icon area
        /// at the bottom center, sets the icon and check mark, and finally sets the text and the
        /// tile size.
        /// </summary>
        public void UpdatContent(string text, string iconUrl, bool ischeck, bool iscustomized, bool flagIconAlphaMask, object info, ActionHandler.ClickHandler clickH = null, ActionHandler.FocusHandler focusH = null, bool needTextMask = true)
        {
            SSOLogger.Start($"{text},  {iconUrl},  {ischeck}, {isCustomized}");

            isChecked = ischeck;
            FocusHandler = focusH;
            ClickHandler = clickH;
            ExtendInfo = info;
            isCustomized = iscustomized;
            this.iconAccountId = text;

            ImageTileBasic imageTileBasic = GetElement("AdditionalInfo2") as ImageTileBasic;
            if (imageTileBasic != null)
            {
                imageTileBasic.UnitSize = new UnitSize(unitSize.ImageWidth, unitSize.ImageHeight);
                imageTileBasic.ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
                imageTileBasic.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
                imageTileBasic.PositionUsesPivotPoint = true;

                SSOLogger.Info($"imageTileBasic.WidgetSize {unitSize.ImageWidth}, {unitSize.ImageHeight}");

                // The mask is put on "MainImage" before the icon URL is set further down.
                if (flagIconAlphaMask == true)
                {
                    SSOLogger.Info($"Need to Apply Alpha Mask");
                    ImageBox img = imageTileBasic.GetElement("MainImage") as ImageBox;
                    if (img != null)
                    {
                        img.ResourceUrl = "";
                        SSOImageBox.SetImageMask(img);
                        SSOLogger.Info($"Set AlphaMaskUrl{img.AlphaMaskUrl}");
                    }
                }
                else
                {
                    SSOLogger.Info($"Don't Need to Apply Alpha Mask");
                }

                Component mainImgComponent;
                if (!isCustomized)
                {
                    //Set the image of the AdditionalInfo2 element (View)
                    imageTileBasic.MainImageResourceURL = iconUrl;
                }
                else
                {
                    //Set the image of the AdditionalInfo2 element (View) manually
                    mainImgComponent = imageTileBasic.GetElement("MainImage") as ImageBox;
                    if (mainImgComponent != null)
                    {
                        ImageBox imgBox = mainImgComponent as ImageBox;
                        // Customized icons get 2 units of padding on each side and the
                        // "CP_Info190" overlay color.
                        imgBox.UnitPadding = new Tizen.NUI.Extents(2, 2, 2, 2);
                        imgBox.ResourceUrl = iconUrl;
                        ImageBoxColorSet.SetOverlayThemeColorPreset(imgBox, "CP_Info190");
                    }
                    imageTileBasic.UpdateLayout();
                }

                if (isChecked)
                {
                    imageTileBasic.Add(checkIcon);
                }
                else
                {
                    imageTileBasic.Remove(checkIcon);
                }
            }

            var titleInfo = GetElement("TextTile") as TextTileDoubleLine;
            if (titleInfo != null)
            {
                // The sub-text layout is hidden, so the text tile shows only its main line at
                // MainTextHeight.
                titleInfo.UnitSizeHeight = MainTextHeight;
                var layout = titleInfo.GetElement("SubTextLayout");
                layout.Hide();
            }

            SSOLogger.Info($"imageTileBasic.WidgetSize {unitSize.ImageWidth}, {unitSize.ImageHeight}");
            this.UnitSize = new UnitSize(unitSize.Width, unitSize.Height);
            // With needTextMask false, the text is shown as passed. With true, a checked tile
            // shows it unmasked, while an unchecked one shows SSOUtil.AccountIdMasking(text).
            this.MainText = text;
            if (needTextMask)
            {
                this.MainText = isChecked ? text : SSOUtil.AccountIdMasking(text);
            }

            // Tiles narrower than SSOImageTile.NormalWidth get the smaller T16 point size for
            // their main text.
            if (unitSize.Width < SSOImageTile.NormalWidth)
            {
                SSOLogger.Info("Small Image Tiles");
                var mainInfo = GetElement("MainInfo") as TextTileDoubleLine;
                if (mainInfo != null)
                {
                    var mainText = mainInfo.GetElement("MainText") as TextBox;
                    if (mainText != null)
                    {
                        mainText.PointSize = Constant.T16;
                    }
                    mainInfo.UpdateLayout();
                }
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Unhooks the focus handlers and mouse support before releasing the check icon and the
        /// base tile.
        /// </summary>
        public void Dispose()
        {
            SSOLogger.Start();
            this.FocusGained -= ItemFocusGained;
            this.FocusLost -= ItemFocusLost;
            mouseSupport.RemoveMouseEvent(this);

            checkIcon?.Dispose();
            base.Dispose();
        }
    }

    /// <summary>
    /// Event data for the end of an input, carrying whether the input method editor is shown; the
    /// parameterless constructor leaves IsIMEShow false.
    /// </summary>
    public class OnInputFinishEventArgs : EventArgs
    {
        public bool IsIMEShow { get; set; }

        public OnInputFinishEventArgs()
        {
        }

        public OnInputFinishEventArgs(bool isShow)
        {
            this.IsIMEShow = isShow;
        }
    }
}

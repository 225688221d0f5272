/*
 * Keeps typed references to the named elements of a tile card so the card can change texts, images
 * and sizes without looking them up each time. Initialize fills them once the card's preset has
 * built its tree; before that and after Dispose every reference is null. The Update methods switch
 * between image and text content and set padding, while UpdateSize applies orientation-specific
 * TileConst sizes and fonts and then refreshes every element from the innermost to the outermost.
 */
using Tizen.TV.FLUX.Component;

using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.TV.Service.ViewPlugin
{
    public class TileLayout
    {
        /// <summary>
        /// Each field is filled by Initialize from the element of the same name; the "as" cast
        /// gives null when the element is missing or of another type.
        /// </summary>
        public Layout mainFrameLayout = null;
        public Layout mainLayout = null;
        public Layout mainPadLayout = null;
        public Layout imageFrameLayout = null;
        public Layout imageBgLayout = null;
        public ImageBox mainImage = null;
        public TextBox imageText = null;
        public Layout textLayout = null;
        public Layout deviceTextLayout = null;
        public TextBox mainText = null;
        public TextBox deviceTypeText = null;
        public TileLayout()
        {
        }

        /// <summary>
        /// Only drops the references; the elements themselves, obtained from the card, are not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            this.mainFrameLayout = null;
            this.mainLayout = null;
            this.mainPadLayout = null;
            this.imageFrameLayout = null;
            this.imageBgLayout = null;
            this.mainImage = null;
            this.imageText = null;
            this.textLayout = null;
            this.deviceTextLayout = null;
            this.mainText = null;
            this.deviceTypeText = null;
        }

        /// <summary>
        /// Write-only, and does nothing while mainImage is null, for example before Initialize.
        /// </summary>
        public string ImageUrl
        {
            set
            {
                if(this.mainImage != null)
                    this.mainImage.ResourceUrl = value;
            }
        }

        /// <summary>
        /// For this and the next two properties, the getter returns null for a missing element, but
        /// the setter dereferences the element directly and throws NullReferenceException when it
        /// is null.
        /// </summary>
        public string DeviceTypeText
        {
            get
            {
                string deviceStr;
                deviceStr = deviceTypeText?.Text;
                return deviceStr;
            }
            set { this.deviceTypeText.Text = value; }
        }

        public string MainText
        {
            get
            {
                string txtStr;
                txtStr = this.mainText?.Text;
                return txtStr;
            }
            set { this.mainText.Text = value; }
        }

        public string ImageText
        {
            get
            {
                string txtStr;
                txtStr = this.imageText?.Text;
                return txtStr;
            }
            set { this.imageText.Text = value; }
        }

        /// <summary>
        /// Sets the background of the outer frame, not of the image area; a null frame makes it a
        /// no-op.
        /// </summary>
        public string BgImageUrl
        {
            set
            {
                if (this.mainFrameLayout != null)
                    this.mainFrameLayout.BackgroundImage = value;
            }
        }

        public void Initialize(Component comp)
        {
            FSLogger.Debug("Initialize");
            this.mainFrameLayout = comp.GetElement("mainFrameLayout") as Layout;
            this.mainLayout = comp.GetElement("mainLayout") as Layout;
            this.mainPadLayout = comp.GetElement("mainPadLayout") as Layout;
            this.imageFrameLayout = comp.GetElement("imageFrameLayout") as Layout;
            this.imageBgLayout = comp.GetElement("imageBgLayout") as Layout;
            this.mainImage = comp.GetElement("mainImage") as ImageBox;
            this.imageText = comp.GetElement("imageText") as TextBox;
            this.textLayout = comp.GetElement("textLayout") as Layout;
            this.deviceTextLayout = comp.GetElement("deviceTextLayout") as Layout;
            this.mainText = comp.GetElement("mainText") as TextBox;
            this.deviceTypeText = comp.GetElement("deviceTypeText") as TextBox;
            FSLogger.Debug($"Initialize {this.mainText}");
        }

        /// <summary>
        /// Switches the image area to text: the text is set, the image box takes the small size and
        /// the background layer gets padding 1. UpdateMainImage sets all three back, clearing the
        /// text and using padding 0, so each call fully defines the image area.
        /// </summary>
        public void UpdateImageText(string domainText, UnitSize size)
        {
            this.ImageText = domainText;
            this.mainImage.UnitSize = size; //imageTextBoxSize
            this.imageBgLayout.LayoutParam.Padding.All = 1;
        }

        public void UpdateMainImage(UnitSize size)
        {
            this.mainImage.UnitSize = size; //ImageSize
            this.ImageText = "";
            this.imageBgLayout.LayoutParam.Padding.All = 0;
        }

        public void UpdateTypeText(string typeText)
        {
            if(!string.IsNullOrEmpty(typeText))
            {
                this.DeviceTypeText = typeText;
            }
            else
            {
                this.deviceTypeText.Hide();
                this.deviceTextLayout.Hide();
            }
        }

        /// <summary>
        /// Refreshes from the texts and the image up through the enclosing layouts to the outer
        /// frame; null elements are skipped.
        /// </summary>
        private void Update()
        {
            this.mainText?.Update();
            this.deviceTypeText?.Update();
            this.imageText?.Update();
            this.mainImage?.Update();
            this.deviceTextLayout?.Update();
            this.textLayout?.Update();
            this.imageBgLayout?.Update();
            this.imageFrameLayout?.Update();
            this.mainPadLayout?.Update();
            this.mainLayout?.Update();
            this.mainFrameLayout?.Update();
        }

        public void UpdateSize(bool currentPortraitMode, bool isTest = false)
        {
            // Each element takes the portrait or landscape TileConst value; frame and main column
            // share the total size, and the image frame, background layer and image box share one
            // size.
            this.mainFrameLayout.UnitSize = currentPortraitMode? TileConst.workmode_totalSize_Portrait : TileConst.workmode_totalSize;
            this.mainLayout.UnitSize = currentPortraitMode ? TileConst.workmode_totalSize_Portrait : TileConst.workmode_totalSize;
            this.mainPadLayout.UnitSize = currentPortraitMode ? TileConst.workmode_padLayoutSize_Portrait: TileConst.workmode_padLayoutSize;
            this.imageFrameLayout.UnitSize = currentPortraitMode ? TileConst.workmode_imageFrameLayoutSize_Portrait : TileConst.workmode_imageFrameLayoutSize;
            this.imageBgLayout.UnitSize = currentPortraitMode ? TileConst.workmode_imageFrameLayoutSize_Portrait : TileConst.workmode_imageFrameLayoutSize;
            this.mainImage.UnitSize = currentPortraitMode ? TileConst.workmode_imageFrameLayoutSize_Portrait : TileConst.workmode_imageFrameLayoutSize;
            this.imageText.UnitSize = currentPortraitMode ? TileConst.workmode_imageTextBoxSize_Portrait : TileConst.workmode_imageTextBoxSize;
            this.textLayout.UnitSize = currentPortraitMode ? TileConst.workmode_textLayoutSize_Portrait : TileConst.workmode_textLayoutSize;
            this.deviceTextLayout.UnitSize = currentPortraitMode ? TileConst.workmode_deviceTextLayoutSize_Portrait : TileConst.workmode_deviceTextLayoutSize;
            this.deviceTypeText.UnitSize = currentPortraitMode ? TileConst.workmode_deviceTextBoxSize_Portrait : TileConst.workmode_deviceTextBoxSize;
            this.mainText.UnitSize = currentPortraitMode ? TileConst.workmode_mainTextLayoutSize_Portrait : TileConst.workmode_mainTextLayoutSize;

            // Outside portrait mode the main text still takes the portrait font size when workMode
            // is on; only landscape without workMode uses workmode_mainTextFontSize.
            this.mainText.PointSize = currentPortraitMode ? TileConst.workmode_mainTextFontSize_Portrait : ResourcePConScreen.workMode ? TileConst.workmode_mainTextFontSize_Portrait : TileConst.workmode_mainTextFontSize; 
            this.deviceTypeText.PointSize = currentPortraitMode ? TileConst.workmode_deviceTextFontSize_Portrait : TileConst.workmode_deviceTextFontSize;
            this.imageText.PointSize = currentPortraitMode ? TileConst.workmode_imageTextBoxFontSize_Portrait : TileConst.workmode_imageTextBoxFontSize;
            this.deviceTextLayout.LayoutParam.Padding.Top = currentPortraitMode ? TileConst.workmode_deviceTextLayoutTopPadding_Portrait : TileConst.workmode_deviceTextLayoutTopPadding;
            // With isTest the frame, pad row and image sizes are overwritten by the personal
            // constants, while text sizes, fonts and padding keep the values set above;
            // TileCard.UpdateSize passes no isTest, so it is false there.
            if(isTest)
            {
                this.mainFrameLayout.UnitSize = currentPortraitMode ? TileConst.workmode_personal_totalSize_Portrait : TileConst.workmode_personal_totalSize;
                this.mainLayout.UnitSize = currentPortraitMode ? TileConst.workmode_personal_totalSize_Portrait : TileConst.workmode_personal_totalSize;
                this.mainPadLayout.UnitSize = currentPortraitMode ? TileConst.workmode_padLayoutSize_personal_Portrait : TileConst.workmode_padLayoutSize_personal;
                this.imageFrameLayout.UnitSize = currentPortraitMode ? TileConst.workmode_imageFrameLayoutSize_personal_Portrait : TileConst.workmode_imageFrameLayoutSize_personal;
                this.imageBgLayout.UnitSize = currentPortraitMode ? TileConst.workmode_imageFrameLayoutSize_personal_Portrait : TileConst.workmode_imageFrameLayoutSize_personal;
                this.mainImage.UnitSize = currentPortraitMode ? TileConst.workmode_imageFrameLayoutSize_personal_Portrait : TileConst.workmode_imageFrameLayoutSize_personal;
            }
            // Runs last so the refresh sees every new size, font and padding.
            this.Update();
        }

    }
}

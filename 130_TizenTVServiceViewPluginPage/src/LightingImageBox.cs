/*
 * An image box that shows a landscape or portrait lighting image and mirrors itself horizontally
 * when the UI direction is not left-to-right. Init stores both URLs, applies the mirroring and
 * picks the image. Afterwards callers switch images through SetLightingResource. A
 * direction-change event reapplies the mirroring until disposal unsubscribes it.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class LightingImageBox : ImageBox
    {
        private string lightingURL = null;
        private string lightingURL_Portrait = null;

        public LightingImageBox() : base()
        {
            this.ThemeBackgroundColorChip = "CC_BG200";
            this.UnitSizeWidth = 1;
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchSelfParent;
            // The handler is removed again in Dispose.
            this.UIDirectionChangedEvent += UIDirectionChanged;
        }

        internal void Init(string landScapeURL, string portraitURL, bool portraitMode)
        {
            this.lightingURL = landScapeURL;
            this.lightingURL_Portrait = portraitURL;

            FSLogger.Debug("lightingURL = " + lightingURL + ", lightingURL_Portrait = " + lightingURL_Portrait);
            LightingRotation();
            SetLightingResource(portraitMode);
        }

        internal void SetLightingResource(bool currentPortraitMode)
        {
            string newResourceUrl = null;

            // Fallback order: the portrait URL in portrait mode if it is not blank, then the
            // landscape URL, else no image. Example: portrait mode with only a landscape URL shows
            // the landscape image.
            if (currentPortraitMode && !string.IsNullOrWhiteSpace(lightingURL_Portrait))
            {
                newResourceUrl = lightingURL_Portrait;
            }
            else if (!string.IsNullOrWhiteSpace(lightingURL))
            {
                newResourceUrl = lightingURL;
            }
            else
            {
                newResourceUrl = null;
            }

            // Assigning and relaying out only on a change means repeated calls with the same mode
            // leave ResourceUrl untouched.
            if (this.ResourceUrl != newResourceUrl)
            {
                this.ResourceUrl = newResourceUrl;

                FSLogger.Debug("ResourceUrl = " + this.ResourceUrl);
                this.UpdateLayout();
            }
        }

        private void LightingRotation()
        {
            // Any direction other than LTR rotates the box 180 degrees about the vertical axis,
            // which mirrors the lighting image left to right.
            if (SystemProperty.Instance.UIDirection == UIDirection.LTR)
            {
                this.Orientation = new Rotation(new Radian(new Degree(0.0f)), new Vector3(0.0f, 1.0f, 0.0f));
            }
            else
            {
                this.Orientation = new Rotation(new Radian(new Degree(180.0f)), new Vector3(0.0f, 1.0f, 0.0f));
            }

            this.UpdateLayout();
        }

        private void UIDirectionChanged(object sender, FluxView.DirectionChangedEventArgs e)
        {
            LightingRotation();
        }

        /// <summary>
        /// Unsubscribing before base disposal stops direction changes from reaching a disposed
        /// view.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Debug("Dispose");

            this.UIDirectionChangedEvent -= UIDirectionChanged;
            base.Dispose(type);
        }
    }
}

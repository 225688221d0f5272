/*
 * A rounded card that wraps one TileLayout and fills it from a UI JSON object: main text, an image
 * or an initial-letter image, a type label, and a background plane image. The constructor binds
 * tileLayout to the card, sets size, radius and plane color preset, and attaches the execute
 * handler. FocusCard and UnFocusCard swap the layout image and clear or restore the plane image
 * before moving focus. Each update method ends with UpdateLayout so the card redraws after its
 * properties change.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin {
    public class TileRoundedCard : RoundedCard {
        public TileLayout tileLayout = new TileLayout();

        /// <summary>
        /// The card is made non-focusable, so its focus state changes only through the explicit
        /// SetFocus and KillFocus calls in FocusCard and UnFocusCard.
        /// </summary>
        public TileRoundedCard(UnitSize size, EventHandler<ExecuteEventArgs> OnExcute, string preset = "C_HorizontalCard_01") : base(preset, 2) {
            FSLogger.Debug("Create round card");
            tileLayout.Initialize(this);
            UnitSize = size;
            Focusable = false;
            UnitRadius = 1;
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_TileCustomColorPreset";
            Execute += OnExcute;
            FSLogger.Debug("Create round card end");
        }

        protected override void Dispose(DisposeTypes type) {
            // Returning early on a second Dispose keeps tileLayout from being disposed twice.
            if (Disposed)   return;
            tileLayout.Dispose();
            base.Dispose(type);
        }

        /// <summary>
        /// An empty focusedImage keeps the current image. A non-empty bgImage clears the plane
        /// image unless isTest is set, so the focused card shows its plane color; UnFocusCard puts
        /// the background back.
        /// </summary>
        public void FocusCard(string focusedImage, string bgImage, bool isTest = false) {
            if (!string.IsNullOrEmpty(focusedImage)) {
                tileLayout.ImageUrl = focusedImage;
            }

            if (!string.IsNullOrEmpty(bgImage)) {
                if(!isTest)
                    PlaneImageResourceURL = "";
            }

            UpdateLayout();
            SetFocus();
        }


        public void UnFocusCard(string unfocusedImage, string bgImage) {
            if (!string.IsNullOrEmpty(unfocusedImage)) {
                tileLayout.ImageUrl = unfocusedImage;
            }

            if (!string.IsNullOrEmpty(bgImage)) {
                PlaneImageResourceURL = bgImage;
            }

            UpdateLayout();
            KillFocus();
        }
        /// <summary>
        /// The card size is set first, then the inner layout is resized for the orientation, then
        /// the card is laid out again.
        /// </summary>
        public void UpdateSize(bool currentPortraitMode,  UnitSize size, bool isTest = false) {
            UnitSize = size;
            tileLayout.UpdateSize(currentPortraitMode, isTest);
            this.UpdateLayout();
        }

        public void UpdateCard(JObject uiJson, UnitSize ImageSize, ref string title, ref string imageFouce, ref string bgImage, ref string typeText) {

            // A non-empty typeText reads "title_main" instead of "title". A missing key leaves
            // MainText null.
            if (!string.IsNullOrEmpty(typeText)) {
                tileLayout.MainText = uiJson["title_main"]?.ToString();
            } else {
                tileLayout.MainText = uiJson["title"]?.ToString();
            }

            // The initial-letter image and the "video" main image are both drawn 2 units smaller
            // in each dimension than ImageSize, for example 20x20 becomes 18x18.
            if(!string.IsNullOrEmpty(uiJson["firstCharAtDomain"]?.ToString())) {
                tileLayout.UpdateImageText(uiJson["firstCharAtDomain"]?.ToString(), new UnitSize(ImageSize.Width-2, ImageSize.Height-2));
            } else {
                if(uiJson["list_instanceId"]!=null && uiJson["list_instanceId"]?.ToString() == "video")
                    tileLayout.UpdateMainImage(new UnitSize(ImageSize.Width-2, ImageSize.Height-2));
                else
                    tileLayout.UpdateMainImage(ImageSize);
            }

            tileLayout.ImageUrl = imageFouce;
            PlaneImageResourceURL = bgImage;

            tileLayout.UpdateTypeText(typeText);

            this.UpdateLayout();       
        }

        public void HideItem() {
            tileLayout.deviceTypeText.Hide();
            tileLayout.imageText.Hide();
            tileLayout.mainText.Hide();
            tileLayout.mainImage.Hide();
        }

        /// <summary>
        /// Touch and Tap input are switched off, and raw touch events go to the given handler
        /// instead.
        /// </summary>
        public void DisableTouchForWorkmode(EventHandlerWithReturnType<object, View.TouchEventArgs,bool> OnTouch){
            InputEnabler["Touch"] = false;  
            InputEnabler["Tap"] = false;
            TouchEvent += OnTouch;
        }
    }
}

/*
 * Wraps a FLUX Card built from a named preset and drives the tile shown inside it. The constructor
 * lets the base class build the element tree from the preset, then binds a TileLayout to the named
 * elements so later calls reach them directly. UpdateCard fills the texts and images from a JSON
 * object. FocusCard and UnFocusCard swap the shown image and background before changing focus.
 * UpdateSize resizes the card and its inner elements, and both UpdateCard and UpdateSize end with
 * UpdateLayout so the new values are laid out.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public class TileCard : Card
    {
        /// <summary>
        /// Holds direct references to the card's named child elements; it stays empty until the
        /// constructor calls Initialize, and Dispose only clears those references.
        /// </summary>
        public TileLayout tileLayout = new TileLayout();
        /// <summary>
        /// base(preset) runs before this body, so the element tree described by the preset already
        /// exists when Initialize looks up its elements; the preset and color preset names used
        /// here are the ones PresetConfig.Init registers.
        /// </summary>
        public TileCard(UnitSize size, EventHandler<Component.ExecuteEventArgs> OnExcute, string preset = "C_HorizontalCard_01") : base(preset)
        {
            FSLogger.Debug("Create card");
            this.tileLayout.Initialize(this);
            this.UnitSize = size;
            this.Focusable = false;
            this.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_TileCustomColorPreset";
            this.Execute += OnExcute;
            FSLogger.Debug("Create card end");
        }

        /// <summary>
        /// The Disposed check turns a second call into a no-op; the TileLayout references are
        /// cleared before the base class disposes the card.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
                return;
            tileLayout.Dispose();
            base.Dispose(type);
        }

        public void EnableTouch(EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.TouchEventArgs, bool> OnTouch)
        {
            this.InputEnabler["Touch"] = true;
            this.InputEnabler["Tap"] = true;
            this.TouchEvent += OnTouch;
        }
        /// <summary>
        /// Turns touch and tap input off but still subscribes the handler; as with EnableTouch,
        /// each call adds the handler once more.
        /// </summary>
        public void DisableTouchForWorkmode(EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.TouchEventArgs, bool> OnTouch)
        {
            this.InputEnabler["Touch"] = false;
            this.InputEnabler["Tap"] = false;
            this.TouchEvent += OnTouch;
        }
        public void FocusCard(string focusedImage, string focusedImage_portrait,string bgImage, bool currentPortraitMode= false)
        {
            // In portrait mode the portrait image is used when present; otherwise focusedImage is
            // used, and an empty value leaves the current image in place. Example: portrait true
            // with an empty portrait URL falls back to focusedImage.
            if (currentPortraitMode && !string.IsNullOrEmpty(focusedImage_portrait))
                this.tileLayout.ImageUrl = focusedImage_portrait;
            else if (!string.IsNullOrEmpty(focusedImage))
                this.tileLayout.ImageUrl = focusedImage;
            // While focused, the frame background is cleared whenever a background is given;
            // UnFocusCard sets bgImage back.
            if (!string.IsNullOrEmpty(bgImage))
                this.tileLayout.BgImageUrl = "";
            this.SetFocus();
        }

        public void UnFocusCard(string unfocusedImage, string focusedImage_portrait, string bgImage, bool currentPortraitMode = false)
        {
            if (currentPortraitMode && !string.IsNullOrEmpty(focusedImage_portrait))
                this.tileLayout.ImageUrl = focusedImage_portrait;
            else if (!string.IsNullOrEmpty(unfocusedImage))
                this.tileLayout.ImageUrl = unfocusedImage;
            if (!string.IsNullOrEmpty(bgImage))
                this.tileLayout.BgImageUrl = bgImage;
            this.KillFocus();
        }

        public void UpdateCard(JObject uiJson, UnitSize ImageSize, UnitSize ImageSmallSize, string imageFouce, string bgImage, string typeText)
        {
            // A non-empty typeText selects the "title_main" key, otherwise "title" is used; a
            // missing key yields null through the ?. operator.
            if(!string.IsNullOrEmpty(typeText))
                this.tileLayout.MainText = uiJson["title_main"]?.ToString();
            else
                this.tileLayout.MainText = uiJson["title"]?.ToString();
            
            // A non-empty firstCharAtDomain shows that text in the image area at ImageSmallSize
            // with padding 1; otherwise the image is shown, at ImageSmallSize only when
            // list_instanceId is "video" and at ImageSize in every other case.
            if (!string.IsNullOrEmpty(uiJson["firstCharAtDomain"]?.ToString()))
            {
                this.tileLayout.UpdateImageText(uiJson["firstCharAtDomain"]?.ToString(), ImageSmallSize);
            }
            else
            {
                if (uiJson["list_instanceId"] != null && uiJson["list_instanceId"]?.ToString() == "video")
                    this.tileLayout.UpdateMainImage(ImageSmallSize);
                else
                    this.tileLayout.UpdateMainImage(ImageSize);
            }
            // Unlike FocusCard, these are set without an empty check, so an empty imageFouce or
            // bgImage replaces the current value.
            this.tileLayout.ImageUrl = imageFouce;
            this.tileLayout.BgImageUrl = bgImage;
            // An empty or null typeText hides the device-type text and its row.
            this.tileLayout.UpdateTypeText(typeText);
            this.UpdateLayout();
        }
        public void UpdateSize(bool currentPortraitMode, UnitSize size)
        {
            // The card size is set first, then the inner elements take the TileConst sizes for the
            // orientation, and UpdateLayout lays out both.
            this.UnitSize = size;
            this.tileLayout.UpdateSize(currentPortraitMode);
            this.UpdateLayout();
        }
    }
}

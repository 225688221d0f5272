using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.LifestyleHome.Util;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /**
     * @brief      This class is for background theme card
     */
    class VPLifestyleBGThemeCard : LifestyleViewPluginBase
    {
        public static readonly string CLASS_ID = "VPLifestyleBGThemeCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle background theme UI Element";

        /**
         * @brief      The overrided unfocusedSize
         */
        protected new UnitSize unfocusedSize { get { return GUICommonDef.BACKGROUND_THEME_CARD_SIZE(PortraitMode); } }

        /// <summary>
        /// This field is null before Create and after Destroy, which is why the focus handlers use
        /// ?. on it.
        /// </summary>
        private ImageTileBasic tileCard;
        private Layout tileTag;
        private string extraInfoIcon = string.Empty;
        private string defaultFocusedIcon = string.Empty;

        public VPLifestyleBGThemeCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleBGThemeCard");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleBGThemeCard(parent, CLASS_ID, instanceId);
        }

        /**
         * @brief      This function is to create the component of view plugin
         * @param[in]  myview The view
         * @param[in]  entity The entity include data
         */
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", this.ClassID, this.InstanceID);
            base.Create(myView, entity);

            this.FocusLine = FocusLineEffect.FOCUS_LINE;

            //Create card component
            tileCard = new ImageTileBasic("C_ImageTileBasic_01");
            // The card and its view both take the hidden unfocusedSize, which depends on
            // PortraitMode. UpdateSize must set both again when the orientation changes.
            tileCard.UnitSize = unfocusedSize;
            //Enable touch
            tileCard.EnableTouch();
            //Add card to container
            myView.Add(tileCard);

            myView.UnitSize = unfocusedSize;

            //Update view
            UpdateView(entity);
            // This runs after UpdateView so the layout includes the tag and opacity it just set.
            tileCard.UpdateLayout();
        }

        /**
         * @brief      This function is to delete the component when unloading the view plugin
         */
        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", this.ClassID, this.InstanceID);

            //Destroy tag component
            EraseUtil.DisposeAndEraseLayout(ref tileTag);

            //Destroy card component
            EraseUtil.DisposeAndEraseComponent(ref tileCard);

            base.Destroy();
        }

        /**
         * @brief      This method is to update layout when the view plugin focused
         * @param[in]  notifyEvent update layout if the value is false, or update layout and sent evevnt
         */
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnFocused {%s1} - {%s2}", this.ClassID, this.InstanceID);
            base.OnFocused(notifyEvent);

            //Set card focused ui
            tileCard?.SetFocus();
        }

        /**
         * @brief      This method is to update layout when the view plugin unfocused
         * @param[in]  selected The selected item
         * @param[in]  notifyEvent update layout if the value is false, or update layout and sent evevnt
         */
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnUnfocused {%s1} - {%s2}", this.ClassID, this.InstanceID);
            base.OnUnfocused(selected, notifyEvent);

            //Set card unfocused ui
            tileCard?.KillFocus();
        }

        /**
         * @brief      This function is to update component data when the view pluin refresh data from server side
         * @param[in]  entity The entity include data
         */
        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {%s1} - {%s2}", this.ClassID, this.InstanceID);
            base.Update(entity);

            // Update can arrive before Create or after Destroy, when tileCard is null. In that
            // case it returns here so the view is not touched.
            if (tileCard == null)
            {
                return;
            }

            //Update view
            UpdateView(entity);
            tileCard.UpdateLayout();
        }

        /**
         * @brief      This method is to collect the doxygen
         * @return     The doxygen
         */
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /**
         * @brief      This method is to updat view when update json
         * @param[in]  entity The entity include json information
         */
        private void UpdateView(Entity entity)
        {
            //Parse extension field
            JObject extension = UIJson?.Value<JObject>("extension");
            // A missing extension object or key leaves these fields null. The IsNullOrEmpty checks
            // below treat null the same as empty.
            extraInfoIcon = extension?.Value<string>("extra_info_icon");
            defaultFocusedIcon = extension?.Value<string>("default_focused_icon");
            // Only an explicit true dims the card. A missing or null "dim" restores normal
            // opacity, so a dim from an earlier update is undone.
            bool? dimIcon = extension?.Value<bool?>("dim");
            if (string.IsNullOrEmpty(extraInfoIcon) == false)
            {
                //Create tag ui component
                CreateExtraInfoIcon();
            }
            else
            {
                //Destroy tag ui component
                EraseUtil.DisposeAndEraseLayout(ref tileTag);
            }

            //Update dim opacity
            if (dimIcon != null && dimIcon.Value == true)
            {
                // UpdateView dereferences tileCard, so it must only run after tileCard exists.
                // Create builds it first, and Update checks for null before calling.
                tileCard.Opacity = GUICommonDef.DIM_OPACITY;
            }
            else
            {
                tileCard.Opacity = GUICommonDef.NORMAL_OPACITY;
            }

            UpdateImageBasedOnDummy();
        }

        /**
         * @brief      This method is to create the extra info icon
         */
        private void CreateExtraInfoIcon()
        {
            // This guard keeps the tag from being added a second time on repeated updates. Its
            // padding and size are then refreshed only through UpdateSize.
            if (tileTag != null)
            {
                return;
            }
            //Get additional area
            Layout additionalArea = tileCard.GetElement("AdditionalArea") as Layout;
            // When the template has no AdditionalArea, no tag is created, and tileTag stays null
            // for every later step.
            if (additionalArea != null)
            {
                //Update additionalArea layout
                additionalArea.LayoutParam.Padding.Left = GUICommonDef.BACKGROUND_THEME_CARD_TAG_LEFT_PADDING(PortraitMode);
                additionalArea.LayoutParam.Align = Aligns.BOTTOM | Aligns.RIGHT;
                additionalArea.LayoutParam.EnableRTL = true;
                //Create layout to render extra info icon
                tileTag = new Layout(LayoutTypes.LinearHorizontal) { UnitSize = GUICommonDef.CUSTOM_BG_TAG_SIZE(PortraitMode) };

                //Add to additional area
                additionalArea.Add(tileTag);
                additionalArea.UpdateLayout();
            }
        }

        /**
         * @brief      The overrided unfocusedUnitSize
         * @return     The unfocusedSize
         */
        public override UnitSize UnfocusedUnitSize()
        {
            // This returns the hidden unfocusedSize, so callers going through the base type still
            // get the background theme size.
            return unfocusedSize;
        }

        /**
         * @brief      This function is to update image according to dummy or not
         * @details    This function will update thumbnails and icon image according to dummy or not
         */
        public override void UpdateImageBasedOnDummy()
        {
            // A dummy card clears both the main image and the tag background. It keeps tileTag
            // itself, so a later non-dummy pass can fill it again without creating it anew.
            if (isDummy)
            {
                // Remove thumbnail image
                if (tileCard.GetElement("MainImage") is ImageBox image)
                {
                    image.ResourceUrl = string.Empty;
                }

                // Remove tag icon
                if (tileTag != null && tileTag.BackgroundImage != string.Empty)
                {
                    tileTag.BackgroundImage = string.Empty;
                }
            }
            else
            {
                // Which icon is shown depends on focus, so the focus handlers must lead to this
                // method being called again for the picture to swap.
                string url = this.Focused ? this.focusedIcon : this.unfocusedIcon;
                url = LifestyleDownloadManager.GetInstance().GetPath(url);
                // If the download manager gives no local path, defaultFocusedIcon is used as a
                // fallback, and only when it is non-empty. An empty url then leaves the main image
                // with no source.
                if (string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(defaultFocusedIcon))
                {
                    url = defaultFocusedIcon;
                }

                if (tileCard.GetElement("MainImage") is ImageBox image)
                {
                    image.ResourceUrl = url;
                    image.ScaleType = ImageBox.ScaleTypes.FIT_WIDTH;
                }

                // Show extra info image
                string extraIconUrl = LifestyleDownloadManager.GetInstance().GetPath(this.extraInfoIcon);
                // The background is set only when the path differs, so a repeated update with the
                // same icon does not reassign the image. This step does nothing while tileTag is
                // null, which happens when extra_info_icon is empty or AdditionalArea was not
                // found.
                if (tileTag != null && tileTag.BackgroundImage != extraIconUrl)
                {
                    tileTag.BackgroundImage = extraIconUrl;
                }
            }
        }

        /**
         * @brief      This method is to update card layout when update size
         */
        public override void UpdateSize()
        {
            this.MyFluxView.UnitSize = unfocusedSize;
            this.tileCard.UnitSize = unfocusedSize;

            //Update tag unit size
            if (tileTag != null)
            {
                // The tag's size and padding are refreshed only when it already exists. A tag
                // created later picks up the current PortraitMode values in CreateExtraInfoIcon.
                Layout additionalArea = tileCard.GetElement("AdditionalArea") as Layout;
                if (additionalArea != null)
                {
                    additionalArea.LayoutParam.Padding.Left = GUICommonDef.BACKGROUND_THEME_CARD_TAG_LEFT_PADDING(PortraitMode);
                    this.tileTag.UnitSize = GUICommonDef.CUSTOM_BG_TAG_SIZE(PortraitMode);
                }
            }
        }

        /**
         * @brief      This method is to get required image url for cache manager
         * @param[in]  entity The entity include json information
         * @return     The url with an (url, type) structure
         */
        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            List<(string, LifeStyleIconTypes)> lists = base.GetRequiredImageUrls(entity);

            // This reads extra_info_icon from UIJson, not from the entity passed in. Only http(s)
            // urls are queued for download, so an empty, null or local value adds nothing.
            string bg = UIJson?.Value<JObject>("extension")?.Value<string>("extra_info_icon");
            if (CommonFunction.StringStartWithHttp(bg))
            {
                lists.Add((bg, LifeStyleIconTypes.ThumbsIcon));
            }
            return lists;
        }
    }
}
